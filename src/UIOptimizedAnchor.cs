/*
 * Anchor set to run only once at start. UpdateAnchor reruns the base class's screen-size handling
 * on demand, and OnResize fires UICamera's resize callback when one is registered.
 */
using UnityEngine;
/// <summary>
/// 这玩意是对象自适应的处理的
/// </summary>
[ExecuteInEditMode()]
public class UIOptimizedAnchor : UIAnchor
{
    void Start()
    {
        runOnlyOnce = true;
        base.Start();
    }

    public void UpdateAnchor()
    {
        ScreenSizeChanged();
    }

    public static void OnResize()
    {
        if (UICamera.onScreenResize != null)
            UICamera.onScreenResize();
    }
}
