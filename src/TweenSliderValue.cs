/*
 * Tweens a fill value on the same object, using a UIProgressBar when one exists and otherwise a
 * sprite's fill amount. With neither, reads give 0 and writes do nothing. Begin starts from the
 * current value and finishes at once when the duration is zero or less.
 */
using UnityEngine;

public class TweenSliderValue : UITweener
{
	public float from;
	public float to;

	public float value
	{
		get
		{
			UIProgressBar bar = GetComponent<UIProgressBar>();
			if (bar != null)
			{
				return bar.value;
			}
			UIBasicSprite sprite = GetComponent<UIBasicSprite>();
			return sprite != null ? sprite.fillAmount : 0f;
		}
		set
		{
			UIProgressBar bar = GetComponent<UIProgressBar>();
			UIBasicSprite sprite = GetComponent<UIBasicSprite>();
			if (bar != null)
			{
				bar.value = value;
			}
			else if (sprite != null)
			{
				sprite.fillAmount = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Factor 0.25 from 0.2 to 1 gives 0.4.
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenSliderValue Begin(GameObject go, float duration, float value)
	{
		TweenSliderValue comp = Begin<TweenSliderValue>(go, duration);
		comp.from = comp.value;
		comp.to = value;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
