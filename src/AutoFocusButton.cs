/*
 * Draws attention to a button by pulsing its tween target, or the button itself, with a bounce
 * scale tween to 1.1 after a delay. In normal play the delay is 5 seconds and the tween ping-pongs
 * over 1 second. When GlobalSetup.bot is set, the delay is 0.5 seconds, the tween runs once, and
 * its end clicks the button through its UIButton and UIEventListener. Update restarts the
 * animation whenever the bot setting changes, and RemoveAutofocus stops the automatic click and
 * removes the component.
 */
using UnityEngine;

public class AutoFocusButton : MonoBehaviour
{
    /// <summary>
    /// The last bot setting seen, compared in Update to detect a change.
    /// </summary>
    bool currentBot = false;

    GameObject autoFocusButton;
    UIButton currentUIButton;

    /// <summary>
    /// Cleared by RemoveAutofocus so that a tween already finishing no longer clicks.
    /// </summary>
    bool alive;

    TweenScale tweenScale;

    private void Start()
    {
        currentBot = GlobalSetup.bot;
        StartAnimation();
    }

    void Awake()
    {
        currentUIButton = gameObject.GetComponent<UIButton>();
        if (currentUIButton != null && currentUIButton.tweenTarget != null)
        {
            // The UIButton's tween target is animated when one exists; otherwise the object itself
            // is.
            autoFocusButton = currentUIButton.tweenTarget;
        }
        if (autoFocusButton == null)
        {
            autoFocusButton = gameObject;
        }
    }

    void Update()
    {
        if (currentBot != GlobalSetup.bot)
        {
            currentBot = GlobalSetup.bot;
            Debug.Log("Bot setting changed to: " + currentBot + " for " + autoFocusButton.name);
            StartAnimation();
        }
    }

    public void RestartAnimation()
    {
        Debug.Log("Restart autofocus animation!", gameObject);
        StartAnimation();
    }

    void StartAnimation()
    {
        alive = true;
        const float DELAY = 5f;
        float delay = DELAY;
        if (GlobalSetup.bot) delay = 0.5f;
        // The delay is passed in milliseconds: 5000 normally, 500 in bot mode.
        UIUtils.SetTimeout(StartScaleTweening, (int)(delay * 1000), "AutoFocusButton", true);
    }

    void StartScaleTweening()
    {
        // Unity reports a destroyed component as null, so a timeout firing after removal does
        // nothing.
        if (this == null)
        {
            return;
        }
        Vector3 originalScale = Vector3.one;
        TweenScale scale = autoFocusButton.GetComponent<TweenScale>();
        if (scale != null && scale.enabled)
        {
            // For a tween this component started, from holds the pre-pulse scale; for another
            // running tween, to is the scale it settles at.
            originalScale = scale == tweenScale ? scale.from : scale.to;
        }
        else
        {
            originalScale = autoFocusButton.transform.localScale;
        }
            


        const float DURATION = 1f;
        UITweener.Style style = UITweener.Style.PingPong;
        if (GlobalSetup.bot)
        {
            style = UITweener.Style.Once;

            const float BOT_DURATION = 0.5f;

            tweenScale = TweenScale.Begin(autoFocusButton, BOT_DURATION, Vector3.one * 1.1f);
            autoFocusButton.transform.localScale = originalScale;
            tweenScale.from = originalScale;
            tweenScale.method = UITweener.Method.BounceOut;
            tweenScale.style = style;
            tweenScale.delay = 0f;
            EventDelegate.Set(tweenScale.onFinished, () =>
            {
                if (alive)
                {
                    if (currentUIButton != null)
                    {
                        // Runs the button's onClick delegates as a real click would.
                        EventDelegate.Execute(currentUIButton.onClick);
                    }
                    var listener = autoFocusButton.GetComponent<UIEventListener>();
                    if (listener != null)
                    {
                        listener.onClick(autoFocusButton);
                    }
                }
            }, true);
        }
        else
        {
            tweenScale = TweenScale.Begin(autoFocusButton, DURATION, Vector3.one * 1.1f);
            autoFocusButton.transform.localScale = originalScale;
            tweenScale.from = originalScale;
            tweenScale.method = UITweener.Method.BounceOut;
            tweenScale.style = style;
            tweenScale.delay = 0f;
        }
    }

    internal void RemoveAutofocus()
    {
        alive = false;
        NGUITools.Destroy(tweenScale);
        NGUITools.Destroy(this);
    }

    public static AutoFocusButton Set(GameObject autoFocusButton)
    {
        // Returns null for a null object; otherwise reuses the existing component so a button has
        // at most one.
        AutoFocusButton autoFocus = null;
        if (autoFocusButton != null)
        {
            autoFocus = autoFocusButton.GetComponent<AutoFocusButton>();
            if (autoFocus == null)
            {
                autoFocus = autoFocusButton.AddComponent<AutoFocusButton>();
            }
        }
        return autoFocus;
    }
}
