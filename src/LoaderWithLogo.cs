/*
 * Shows a logo splash while the menu scene loads in the background and switches only when both are
 * done. Awake blackens and hides the logo mesh and grows the corner element; Start reads the logo
 * image from disk and begins the scene load. Once the image arrives, StartAnimation fades the logo
 * in, LogoShown starts a timer and a watcher, and once the scene is ready and the timer or a click
 * has come, EndAnimation fades it out. AnimationFinish sets the flag LoadMainMenuAndLogo polls
 * before activating the scene; a missing image sets that flag at once.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class LoaderWithLogo : MonoBehaviour
{
    public const float FadeTime = 1;
    /// <summary>
    /// Minimum seconds the logo stays fully shown, counted in scaled time by WaitForSeconds.
    /// </summary>
    private const float ShowTime = 5;

	/// <summary>
	/// Static, so it keeps its value after the scene changes; EndAnimation sets it.
	/// </summary>
	public static bool WasBlackScreen = false;
    private const float ScaleTime = 0.5f;
    public Transform resizedTransform;
    public Transform cornerObject;
    public Transform bottomObject;
    public GameObject loadingObject;
    public MeshRenderer backgroundMesh;
    public MeshRenderer backgroundPixel;
    public SpriteRenderer rotatingObject;
    public SpriteRenderer alphaObject;
    public SpriteRenderer loading;
    public SpriteRenderer loadingThumb;
    public SpriteRenderer background;
    /// <summary>
    /// Flags that join the coroutines and tween callbacks: textureLoaded gates StartAnimation,
    /// levelsLoaded plus the timer or click gate EndAnimation, and animationFinished releases the
    /// scene switch.
    /// </summary>
    internal bool animationStarted;
    internal bool textureLoaded;
    internal bool levelsLoaded;
    internal bool animationFinished;
    private bool secondsCompleted;
    private bool clicked;

    void Awake()
    {
        AllLevels.InitializeLevels();
        // Outside play mode nothing is prepared or loaded, though Start still calls Resize.
        if (Application.isPlaying)
        {
            SetProgress(0);
            PrepareAnimation();
        }
    }

    void Start()
    {
        if (Application.isPlaying)
        {
			// Both coroutines run side by side; neither waits for the other, and the flags are
			// what join them.
			StartCoroutine (StartDownloadTexture (GetTextureFilename()));

            StartCoroutine(LoadMainMenuAndLogo());
        }
        Resize();
    }

    void Update()
    {
        if (rotatingObject != null)
        {
            rotatingObject.transform.Rotate(0, 0, 1);
        }
        if (alphaObject != null)
        {
            float alpha = (Mathf.Sin(Time.realtimeSinceStartup) + 1) / 2;
            alphaObject.color = new Color(1, 1, 1, alpha);
        }
    }

    private void SetProgress(float progress)
    {
		// Logs on every call, which is once per frame while the scene loads.
		Debug.Log ("Setting progress:" + progress);

        if (loading != null)
        {
			loading.transform.localScale = new Vector3(progress, 1, 1);
        }
        // The thumb position needs the bar's bounds, so it is skipped without a bar; its x is the
        // bar's right edge.
        if (loadingThumb != null && loading != null)
        {
            loadingThumb.transform.position = new Vector3(loading.bounds.center.x + loading.bounds.extents.x, loadingThumb.transform.position.y, loadingThumb.transform.position.z);
        }
    }

    #region FitInScreen

    private void PrepareAnimation()
    {
        // Needs backgroundPixel and backgroundMesh assigned. Both start black, and the mesh stays
        // hidden until StartAnimation turns it on.
        backgroundPixel.transform.localPosition = Vector3.zero;
        backgroundMesh.transform.localPosition = Vector3.zero;
        backgroundMesh.material.color = Color.black;
        backgroundPixel.material.color = Color.black;
        NGUITools.SetActiveSelf(backgroundMesh.gameObject, false);
        ShowCorner();

        Resize();
    }

    private void Resize()
    {
        ResizeSpriteToScreen();
        MoveToCorner();
        ResizeMeshToScreen();
    }

    private void ResizeSpriteToScreen()
    {
        if (resizedTransform == null)
        {
            resizedTransform = transform;
        }
        if (background != null && background.sprite != null)
        {
            resizedTransform.localScale = new Vector3(1, 1, 1);
            var spriteWidth = background.sprite.bounds.size.x;
            var spriteHeight = background.sprite.bounds.size.y;
            var height = UIUtils.GetCameraHeight();
            var width = UIUtils.GetCameraWidth();
            var spriteResize = width / spriteWidth;
            var spriteResizeHeight = height / spriteHeight;
            var finalSize = spriteResize;
            var finalSizeHeight = spriteResizeHeight;
            // Taking the larger ratio on both axes covers the screen at uniform scale, cropping
            // the overflowing axis.
            if (spriteResize > spriteResizeHeight)
            {
                finalSizeHeight = spriteResize;
            }
            if (spriteResize < spriteResizeHeight)
            {
                finalSize = spriteResizeHeight;
            }
            resizedTransform.localScale = new Vector3(finalSize, finalSizeHeight, 1);
        }
    }

    private void MoveToCorner()
    {
        var height = UIUtils.GetCameraHeight();
        var width = UIUtils.GetCameraWidth();
        var margin = 1;
        if (cornerObject != null)
        {
            cornerObject.localPosition = new Vector3((width / 2) - margin, -height / 2 + margin, 0);
        }
        if (bottomObject != null)
        {
            var bottomMargin = 0.2f;
            bottomObject.localPosition = new Vector3(0, -height / 2 + bottomMargin, 0);
        }
    }

    private void ResizeMeshToScreen()
    {
        if (resizedTransform == null)
        {
            resizedTransform = transform;
        }

        if (backgroundMesh != null && backgroundMesh.material != null && backgroundMesh.material.mainTexture != null)
        {
            resizedTransform.localScale = new Vector3(1, 1, 1);
            var textureWidth = backgroundMesh.material.mainTexture.width;
            var textureHeight = backgroundMesh.material.mainTexture.height;
            float meshTextureFitX = 1;
            float meshTextureFitY = 1;
            // A 1536x2048 portrait texture gives fitX 0.75; on a 10x5 camera the ratios are 13.33
            // and 5, both become 13.33, and the scale is (10, 13.33), keeping the 3:4 ratio.
            if (textureWidth > textureHeight)
            {
                meshTextureFitY = (float)textureHeight / (float)textureWidth;
            }
            else
            {
                meshTextureFitX = (float)textureWidth / (float)textureHeight;
            }

            var height = UIUtils.GetCameraHeight();
            var width = UIUtils.GetCameraWidth();
            var textureResize = width / meshTextureFitX;
            var textureResizeHeight = height / meshTextureFitY;
            var finalSize = textureResize;
            var finalSizeHeight = textureResizeHeight;
            if (textureResize > textureResizeHeight)
            {
                finalSizeHeight = textureResize;
            }
            if (textureResize < textureResizeHeight)
            {
                finalSize = textureResizeHeight;
            }
            resizedTransform.transform.localScale = new Vector3(finalSize * meshTextureFitX, finalSizeHeight * meshTextureFitY, 1);
        }
    }
    #endregion

    private static string GetTextureFilename()
    {
        string url;
        var root = Application.dataPath;
        // A macOS player's dataPath lies inside the app bundle, so two levels up reaches the
        // folder holding the app; a Windows player goes one level up from its data folder. In the
        // editor root stays the project's Assets folder.
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            root += "/../../";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            root += "/../";
        }

        if (Application.isEditor)
        {
            url = "file://" + root + "/SplashScreens/iPadHighResPortraitSplashScreen1536x2048.png";
        }
        else
        {
            url = "file://" + root + "/logo/logo.jpg";
        }


        Debug.Log("LogoScene texture: " + url);
        return url;
    }

    private IEnumerator StartDownloadTexture(string url)
    {
        Debug.Log("Start Downloading texsture: " + url);
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("Finish Downloading: " + url);
        if (www.error != null)
        {
            Debug.Log("Downloading error:" + www.error);
            www.Dispose();
            // On failure falls back to the texture on background's material, or passes null so the
            // logo is skipped.
            if (background != null && background.material.mainTexture != null)
            {
                Debug.Log("setting fallback");
                SetTexture((Texture2D)background.material.mainTexture);
            }
            else
            {
                SetTexture(null);
            }
        }
        else
        {
            SetTexture(www.texture);
            www.Dispose();
        }
    }

    

    private void SetTexture(Texture2D mTex)
    {
        // Set before branching so StartAnimation, called next, sees the texture as ready.
        textureLoaded = true;
        Debug.Log("Setting texture loaded!");
        if (mTex != null)
        {
            backgroundMesh.material.mainTexture = mTex;
            StartAnimation();
        }
        else
        {
            Debug.LogError("texture is null! animationFinished! = true");
            // With no image there is nothing to fade, so the scene switch is released as soon as
            // loading reaches 0.9.
            AnimationFinish();
        }
    }

    private IEnumerator LoadMainMenuAndLogo()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        
        Debug.Log("LoadingMainMenu");
        AsyncOperation async = SceneManager.LoadSceneAsync((int)Scenes.Menu);
        async.allowSceneActivation = false;
        // Progress halts at 0.9 while activation is held back, so this loop ends once everything
        // but activation is done.
        while (async.progress < 0.9f)
        {
            SetProgress(async.progress);
            yield return null;
        }
        if (!levelsLoaded)
        {
            HideProgress();
            // Also lets WaitingBeforeEndAnimation proceed.
            levelsLoaded = true;
        }
        // Waits for AnimationFinish, reached after the fade-out or directly when no image loaded.
        while (!animationFinished)
        {
            yield return null;
        }
        Debug.Log("Animation finished and scenes loaded!");
        async.allowSceneActivation = true;
        yield return async;
    }

    public void StartAnimation()
    {
        // Runs once, and only after SetTexture; other calls just log an error.
        if (textureLoaded)
        {
            if (!animationStarted)
            {
                animationStarted = true;
                if (!animationFinished)
                {
                    // Runs again because ResizeMeshToScreen fits the mesh only once its material
                    // has a main texture.
                    Resize();
                    Debug.Log("Animate Logo color to white");
                    NGUITools.SetActiveSelf(backgroundMesh.gameObject, true);
                    // Fades black to white over FadeTime after a FadeTime delay, so the logo is
                    // fully shown two seconds after this call.
                    var t = TweenColor.Begin(backgroundMesh.gameObject, FadeTime, Color.white);
                    t.from = Color.black;
                    t.delay = FadeTime;
                    
					UIUtils.SetTimeout(() => {Music.Play(MusicTrackKind.MainMenu, false);}, 1500, "LoaderStartMainMenuMusic", true, false);

                    // Set replaces earlier onFinished callbacks, so LogoShown is the only one.
                    EventDelegate.Set(t.onFinished, LogoShown);
                }
                else
                {
                    Debug.Log("Animation already finished :/ no texture?!");
                }
            }
            else
            {
                Debug.LogError("Animation already started!!");
            }
        }
        else
        {
            Debug.LogError("Texture not loaded yet!");
        }
    }

    private void LogoShown()
    {
        Debug.Log("Logo shown, start coroutines 5 sec, click and wait for levels");
        StartCoroutine(WaitFor5Seconds());
        StartCoroutine(WaitingBeforeEndAnimation());
    }

    private IEnumerator WaitFor5Seconds()
    {
        // Scaled time: a Time.timeScale of zero keeps this from completing.
        yield return new WaitForSeconds(ShowTime);
        secondsCompleted = true;
        Debug.Log("Seconds completed");
    }

    private IEnumerator WaitingBeforeEndAnimation()
    {
        // Loops until the scene has loaded and the timer or a click has come: with levels loaded 2
        // s into the logo it ends at 5 s, with levels at 7 s it ends at 7 s.
        while (!levelsLoaded || (!secondsCompleted && !clicked))
        {
            yield return null;
        }
        EndAnimation();
    }

    private void EndAnimation()
    {
        Debug.Log("Animate Logo color to black");
        // Fades to transparent white, so only alpha changes from the shown white.
        var t = TweenColor.Begin(backgroundMesh.gameObject, FadeTime, new Color(1, 1, 1, 0));
        HideCorner();
        // The end of the fade-out calls AnimationFinish, which releases the scene switch.
        EventDelegate.Set(t.onFinished, AnimationFinish);
        // Set as the fade-out begins, not when it ends.
        WasBlackScreen = true;
    }

    private void AnimationFinish()
    {
        Debug.Log("Animation finished!");
        animationFinished = true;
    }

    private void HideProgress()
    {
        Debug.Log("Hiding Progress - levles loaded!");
        TweenScale t = TweenScale.Begin(loadingObject, ScaleTime, Vector3.zero);
        t.method = UITweener.Method.EaseIn;
    }

    private void HideCorner()
    {
        Debug.Log("Hiding corner - animation is about to finish!!");
        if (cornerObject != null)
        {
            TweenScale t = TweenScale.Begin(cornerObject.gameObject, ScaleTime, Vector3.zero);
            t.method = UITweener.Method.EaseIn;
        }
    }

    private void ShowCorner()
    {
        Debug.Log("Showing corner - animation is about to begin.. when texture is ready");
        if (cornerObject != null)
        {
            // Grows the corner from zero to a fixed scale with ease-out, then activates it so the
            // tween can run.
            TweenScale t = TweenScale.Begin(cornerObject.gameObject, ScaleTime, Vector3.one*0.4441571f);
            t.method = UITweener.Method.EaseOut;
            t.from = Vector3.zero;
            NGUITools.SetActiveSelf(cornerObject.gameObject, true);
        }
    }
}
