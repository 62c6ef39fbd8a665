/*
 * Fades the alpha of a UILabel's effect colors, top and bottom together, by lerping from one alpha
 * to another as the tween's factor runs from 0 to 1. The label is looked up once and cached.
 */
using UnityEngine;

/// <summary>
/// Tween the alpha of the label's effect color.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Label Effect Alpha")]
public class TweenLabelEffectAlpha : UITweener
{
    public float from = 1;
    public float to = 1;

    private bool mCached = false;
    private UILabel mLabel;

    private void Cache()
    {
        mCached = true;
        mLabel = GetComponent<UILabel>();
    }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public float value
    {
        get
        {
            if (!mCached) Cache();
            // With no UILabel, the value reads as fully opaque and writes do nothing.
            if (mLabel != null) return mLabel.effectColor.a;
            return 1f;
        }
        set
        {
            if (!mCached) Cache();

            if (mLabel != null)
            {
                // Only alpha changes; both colors keep their red, green and blue.
                mLabel.effectColor = new Color(mLabel.effectColor.r, mLabel.effectColor.g, mLabel.effectColor.b, value);
                mLabel.effectColorBottom = new Color(mLabel.effectColorBottom.r, mLabel.effectColorBottom.g, mLabel.effectColorBottom.b, value);

            }
        }
    }

    /// <summary>
    /// For example, from 1 to 0 at factor 0.25 gives alpha 0.75.
    /// </summary>
    override protected void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
    /// <summary>
    /// Tween the value.
    /// </summary>

    static public TweenLabelEffectAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenLabelEffectAlpha comp = Begin<TweenLabelEffectAlpha>(go, duration);
        // Starts from the label's current alpha, so a fade continues from wherever it is.
        comp.from = comp.value;
        comp.to = alpha;

        // A zero or negative duration jumps straight to the end value.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
        }
        return comp;
    }
    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue() { from = value; }

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() { to = value; }

    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() { value = from; }

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { value = to; }
}
