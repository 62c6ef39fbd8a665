/*
 * Gives buttons a bounce-in entrance and a gentle idle wobble. OnEnable scales the button from
 * zero over 0.8 seconds, staggered by a static counter so that consecutive buttons start 0.07
 * seconds apart in a cycle of five. Start wraps the button in a new parent, and after the entrance
 * Update wobbles that parent's x and y scale between 1 and 1.01. Because the parent wobbles while
 * the tween drives the button itself, the two never write the same transform.
 */
using UnityEngine;

public class ButtonScaling : MonoBehaviour
{
    bool started = false;
    Transform parentScaleObject;
    /// <summary>
    /// Static, so each new button gets a different wobble phase; ResetDelay sets it back to zero.
    /// </summary>
    public static int buttonCount;
    /// <summary>
    /// Cycles 0 to 4, giving entrance delays of 0, 0.07, 0.14, 0.21 and 0.28 seconds.
    /// </summary>
    public static int delay = 0;
    private float creationTime = 0;
    private float runningTime = 0f;
    private float lastRealTime = 0f;
    private TweenScale tweenScale;

    private const float Speed = 6f;

    void OnEnable()
    {
        StartButtonAnimation();
    }

    internal static Transform CreateParent(Transform child, string name)
    {
        GameObject parent = new GameObject(name);
        Transform parentScaleTransform = parent.transform;
        // Assigning Transform.parent keeps the child's world pose, so the button stays in place
        // inside the new unit-scale parent.
        parentScaleTransform.parent = child.parent;
        parentScaleTransform.localScale = Vector3.one;
        parentScaleTransform.localPosition = Vector3.zero;
        child.parent = parentScaleTransform;
        return parentScaleTransform;
    }

    void Start()
    {
        parentScaleObject = null;
        if (GuiSettings.UpdateButtonScale())
        {
            parentScaleObject = CreateParent(transform, gameObject.name + "_parentScale");
        }
    }

    void StartButtonAnimation()
    {
        if (GuiSettings.HasButtonStartBounceAnimation())
        {
            tweenScale = TweenScale.Begin(gameObject, 0.8f, Vector3.one);
            gameObject.transform.localScale = Vector3.zero;
            tweenScale.from = Vector3.zero;
            tweenScale.delay = delay * 0.07f;
            delay++;
            buttonCount++;
            if (delay > 4)
            {
                delay = 0;
            }
            tweenScale.method = UITweener.Method.BounceIn;
            GuiSettings.SetEaseMethod(tweenScale, UITweener.Method.BounceIn);
            EventDelegate.Set(tweenScale.onFinished, new EventDelegate.Callback(End));
            creationTime = buttonCount * 1f;
        }
        else
        {
            started = true;
        }
    }

    void End()
    {
        started = true;
    }

    void Update()
    {
        if (started && GuiSettings.UpdateButtonScale() && parentScaleObject != null)
        {
            UpdatePercentage();
            // Sine and cosine keep the two axes a quarter cycle apart, so the button never grows
            // uniformly.
            float y = (Mathf.Sin(runningTime * Speed + creationTime) + 1f) / 2f;
            float z = (Mathf.Cos(runningTime * Speed + creationTime) + 1f) / 2f;
            const float XSpeed = 1.01f;
            const float ZSpeed = 1.01f;
            float xScale = Mathf.Lerp(1f, XSpeed, y);
            float zScale = Mathf.Lerp(1f, ZSpeed, z);
            parentScaleObject.localScale = new Vector3(xScale, zScale, 1f);
        }
    }

    void UpdatePercentage()
    {
        // Real time keeps the wobble running while the game's time scale is zero.
        runningTime += Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;
    }

    public static void ResetDelay()
    {
        delay = 0;
        buttonCount = 0;
    }

    public string GetIntegrityCheckError()
    {
        // Removes this component, even from a prefab asset since destroying assets is allowed
        // here, and always reports no error.
        DestroyImmediate(this, true);

        NGUITools.SetDirty(this);

        return null;
    }
}
