/*
 * Loading overlay that persists across scene loads: _StartAnimation fades the background in, then
 * fires onAnimationCompleted, shows the loader and the progress bar and calls LoadStarted.
 * _EndAnimation waits one second, fades the loader and the background out, then fires
 * onAnimationFinishCompleted and calls LoadFinished. Progress values pass straight through to the
 * bar.
 */
using UnityEngine;
using System;

public class LoaderPreloadScreen : PreloadScreen
{
    public UIWidget Background;
    public UIWidget Loader;
    public UIProgressBar LoadingProgress;
    public Action onAnimationCompleted;
    public Action onAnimationFinishCompleted;
    /// <summary>
    /// The new modifier hides the base fields of the same name; here the 0.4 s value times the
    /// fade-in and the 0.5 s value times the fade-out.
    /// </summary>
    private new float OpenAnimationTime = 0.5f;
    private new float CloseAnimationTime = 0.4f;

    public static PreloadScreen instance;

    protected override void _StartAnimation()
    {
        transform.parent = null;
        DontDestroyOnLoad(transform.gameObject);
        transform.localPosition = new Vector3(20000, 20000, 20000);

        // Progress starts hidden and at zero, so the previous load's value isn't shown during the
        // fade-in.
        HideProgress();
        TweenAlpha bgFadeTween = TweenAlpha.Begin(Background.gameObject, CloseAnimationTime, 1f);
        bgFadeTween.from = 0;
        EventDelegate.Set(bgFadeTween.onFinished, () =>
        {
            if (onAnimationCompleted != null)
                onAnimationCompleted();
            ShowProgress();
            LoadStarted();
        }, true);
    }

    private void HideProgress()
    {
        Loader.alpha = 0;
        LoadingProgress.alpha = 0;
        SetProgress(0);
    }

    private void ShowProgress()
    {
        TweenAlpha.Begin(Loader.gameObject, 0.3f, 1f).from = 0;
        TweenAlpha.Begin(LoadingProgress.gameObject, 0.3f, 1f).from = 0;
    }

    protected override void _EndAnimation()
    {
        // Cancels any pending Invoke of EndAnimation so it doesn't run again after this.
        CancelInvoke("EndAnimation");
        GuiBase.ResizeScreen();
        TweenAlpha texturesFadeTween = TweenAlpha.Begin(Loader.gameObject, OpenAnimationTime, 0f);
        TweenAlpha bgFadeTween = TweenAlpha.Begin(Background.gameObject, OpenAnimationTime, 0f);
        texturesFadeTween.delay = 1f;
        bgFadeTween.delay = 1f;
        EventDelegate.Set(bgFadeTween.onFinished, () =>
        {
            if (onAnimationFinishCompleted != null)
                onAnimationFinishCompleted();
            LoadFinished();
        }, true);
    }

    protected override void _SetProgress(float progress)
    {
        if (LoadingProgress != null)
        {
            LoadingProgress.value = progress;
        }
    }


}
