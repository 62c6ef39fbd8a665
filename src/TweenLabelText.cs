/*
 * Tweens the number on a UILabel between two integers, optionally as minutes and seconds and
 * wrapped in a format string. Begin starts from the number the label shows now, and when the
 * duration is zero or less it applies the end value at once and disables the tween.
 */
using UnityEngine;

public class TweenLabelText : UITweener
{
	public int from;
	public int to;
	public string format;
	public bool seconds;

	private UILabel mLabel;

	public UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponent<UILabel>();
			}
			return mLabel;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (label == null)
		{
			return;
		}
		// Halfway from 10 to 20 shows 15, and the finished frame always shows exactly to.
		int value = isFinished ? to : Mathf.RoundToInt(from + (to - from) * factor);
		string text = seconds ? value / 60 + ":" + (value % 60).Format00() : value.ToString();
		label.text = string.IsNullOrEmpty(format) ? text : string.Format(format, text);
	}

	public static TweenLabelText Begin(GameObject go, float duration, int value)
	{
		TweenLabelText comp = Begin<TweenLabelText>(go, duration);
		int current;
		// When the label text isn't an integer, the tween starts from the to value left by the
		// previous tween.
		comp.from = comp.label != null && int.TryParse(comp.label.text, out current) ? current : comp.to;
		comp.to = value;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
