/*
 * NGUI tweener that drives no property itself. On each update it hands the factor and the finished
 * flag to a callback supplied by the caller.
 */
using System;
using UnityEngine;

/// <summary>
/// Tween that passes its factor to a delegate.
/// </summary>
[AddComponentMenu("NGUI/Tween/TweenDelegate")]
public class TweenDelegate : UITweener
{
    public Action<float, bool> ActionDelegate;
    public float from;
    public float to = 1;

    override protected void OnUpdate(float factor, bool isFinished)
    {
        if (ActionDelegate != null)
            ActionDelegate(factor, isFinished);
    }
    /// <summary>
    /// Tween the value.
    /// </summary>

    static public TweenDelegate Begin(GameObject go, float duration, Action<float, bool> actionDelegate)
    {
        // Begin<T> comes from UITweener and reuses or adds the component on go. A null delegate is
        // allowed and simply skips updates.
        TweenDelegate comp = Begin<TweenDelegate>(go, duration);
        comp.ActionDelegate = actionDelegate;
        comp.to = 1;
        comp.from = 0;
        return comp;
    }

}
