/*
 * Moves an object to a target along a curved path. Each update blends a half-circle offset path
 * that starts at from with the straight line from from to to. Weight shifts from the curve to the
 * line as the factor grows, so the path begins at from and ends exactly at to.
 */
using UnityEngine;

/// <summary>
/// Tween the object's position.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Rounded Fly")]
public class TweenRoundedFly : UITweener
{
    /// <summary>
    /// Base radius of the arc in position units. It is scaled by the world x scale for absolute
    /// moves, and by side horizontally.
    /// </summary>
    const float radius = 300f;

    public Vector3 from;
    public Vector3 to;
    public bool absolute = false;

    Transform mTrans;

    public float pow = 1;
    public float side = 1;
    public float animDirection = 1;
    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    /// <summary>
    /// Tween's current value.
    /// </summary>
    public Vector3 value
    {
        get
        {
            return absolute ? cachedTransform.position : cachedTransform.localPosition;
        }
        set
        {
            if (absolute) cachedTransform.position = value;
            else cachedTransform.localPosition = value;
        }
    }

    void Awake()
    {

    }

    override protected void OnUpdate(float factor, bool isFinished)
    {
        float lossyScale = 1f;
        if (absolute)
        {
            lossyScale = cachedTransform.lossyScale.x;
        }
        float sideRadius = radius * lossyScale * side;
        float currRadius = radius * lossyScale;
        // The angle runs from π/2 at factor 0 to −π/2 at factor 1. The arc offset is therefore
        // (0,0) at the start, (−sideRadius, animDirection·radius) halfway, and (−2·sideRadius, 0)
        // at the end.
        float angle = (Mathf.PI * (1 - factor) - Mathf.PI / 2);
        float offsetRoundedx = sideRadius * Mathf.Sin(angle) - sideRadius;
        float offsetRoundedy = animDirection * currRadius * Mathf.Cos(angle);
        Vector3 offsetRounded = from + new Vector3(offsetRoundedx, offsetRoundedy, 0);
        Vector3 offsetNormal = from * (1 - factor) + to * factor;
        // Example with radius 300, scale 1, side 1, direction 1, from (0,0) and to (100,0): at
        // factor 0.5 the curve point is (−300,300) and the line point is (50,0), giving
        // (−125,150).
        value = offsetRounded * (1 - factor) + offsetNormal * factor;
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    static public TweenRoundedFly Begin(GameObject go, float duration, Vector3 pos, bool absolute = false)
    {
        TweenRoundedFly comp = Begin<TweenRoundedFly>(go, duration);
        comp.absolute = absolute;
        comp.from = comp.value;
        comp.to = pos;
        comp.animDirection = 1;
        // When the target is above the start, the vertical bulge is flipped downward.
        if(comp.from.y < comp.to.y)
        {
            comp.animDirection = -1;
        }
        // A zero or negative duration jumps to the target and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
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
