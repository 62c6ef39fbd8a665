/*
 * Shows a loading screen while the menu scene loads in the background, then switches to it. Start
 * begins LoadMainMenu and fits the background and corner elements to the camera, and Update
 * animates the spinner and the pulsing sprite each frame. LoadMainMenu holds the new scene back
 * until its load reaches the activation threshold and a minimum display time has passed, easing
 * the bar to full in between, then shrinks the bar away and lets the scene activate.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class LoaderLogic : MonoBehaviour {
  public const float FadeTime = 1;
  public static bool WasBlackScreen = false;
  const float ScaleTime = 0.5f;
  public Transform resizedTransform;
  public Transform cornerObject;
  public Transform bottomObject;
  public GameObject loadingObject;
  public MeshRenderer backgroundMesh;
  public SpriteRenderer rotatingObject;
  public SpriteRenderer alphaObject;
  public SpriteRenderer loading;
  public SpriteRenderer loadingThumb;
  public SpriteRenderer background;
  private float waitTill;
  /// <summary>
  /// Counted in real time, so even a fast load keeps this screen up for two seconds; waitTill holds
  /// that deadline.
  /// </summary>
  private float minimumLoadingTime = 2.0f;

  void Awake() {
    AllLevels.InitializeLevels();
    SetProgress(0f);
  }

  void Start() {
    // The coroutine runs up to its first yield inside StartCoroutine, so the scene load is already
    // requested before Resize runs.
    StartCoroutine(LoadMainMenu());
    Resize();
  }

  void Update() {
    if (rotatingObject != null) {
      rotatingObject.transform.Rotate(0, 0, 1);
    }
    if (alphaObject != null) {
      // Real time keeps the pulse going even when Time.timeScale is zero; alpha swings between 0
      // and 1 about every 6.28 seconds.
      float alpha = (Mathf.Sin(Time.realtimeSinceStartup) + 1) / 2;
      alphaObject.color = new Color(1, 1, 1, alpha);
    }
  }

  private void SetProgress(float progress) {
    if (loading == null) return;
    loading.transform.localScale = new Vector3(progress, 1, 1);
    if (loadingThumb != null) {
      // center.x plus extents.x is the right edge of the bar's world bounds, so the thumb rides
      // the end of the bar at its own height and depth.
      loadingThumb.transform.position = new Vector3(loading.bounds.center.x + loading.bounds.extents.x, loadingThumb.transform.position.y, loadingThumb.transform.position.z);
    }
  }
  #region FitInScreen

  private void Resize() {
    // Both resize steps write resizedTransform.localScale, so when the mesh has a texture
    // ResizeMeshToScreen overwrites the sprite result.
    ResizeSpriteToScreen();
    MoveToCorner();
    ResizeMeshToScreen();
  }

  private void ResizeSpriteToScreen() {
    if (resizedTransform == null) {
      resizedTransform = transform;
    }
    if (background != null && background.sprite != null) {
      resizedTransform.localScale = new Vector3(1, 1, 1);
      var spriteWidth = background.sprite.bounds.size.x;
      var spriteHeight = background.sprite.bounds.size.y;
      var height = UIUtils.GetCameraHeight();
      var width = UIUtils.GetCameraWidth();
      var spriteResize = width / spriteWidth;
      var spriteResizeHeight = height / spriteHeight;
      var finalSize = spriteResize;
      var finalSizeHeight = spriteResizeHeight;
      // Both axes take the larger ratio so the sprite covers the screen at uniform scale: a 4x4
      // sprite on a 10x5 camera gives 2.5 and 1.25, both become 2.5, and the sprite spans 10x10,
      // overflowing vertically.
      if (spriteResize > spriteResizeHeight) {
        finalSizeHeight = spriteResize;
      }
      if (spriteResize < spriteResizeHeight) {
        finalSize = spriteResizeHeight;
      }
      resizedTransform.localScale = new Vector3(finalSize, finalSizeHeight, 1);
    }
  }

  private void MoveToCorner() {
    var height = UIUtils.GetCameraHeight();
    var width = UIUtils.GetCameraWidth();
    var margin = 1;
    if (cornerObject != null) {
      // Puts the corner element one unit in from the bottom-right of the view: a 10x6 view gives
      // (4, -2).
      cornerObject.localPosition = new Vector3((width / 2) - margin, -height / 2 + margin, 0);
    }
    if (bottomObject != null) {
      var bottomMargin = 0.2f;
      bottomObject.localPosition = new Vector3(0, -height / 2 + bottomMargin, 0);
    }
  }

  private void ResizeMeshToScreen() {
    if (resizedTransform == null) {
      resizedTransform = transform;
    }

    if (backgroundMesh != null && backgroundMesh.material != null && backgroundMesh.material.mainTexture != null) {
      resizedTransform.localScale = new Vector3(1, 1, 1);
      var textureWidth = backgroundMesh.material.mainTexture.width;
      var textureHeight = backgroundMesh.material.mainTexture.height;
      float meshTextureFitX = 1;
      float meshTextureFitY = 1;
      if (textureWidth > textureHeight) {
        meshTextureFitY = (float)textureHeight / (float)textureWidth;
      } else {
        meshTextureFitX = (float)textureWidth / (float)textureHeight;
      }

      var height = UIUtils.GetCameraHeight();
      var width = UIUtils.GetCameraWidth();
      var textureResize = width / meshTextureFitX;
      var textureResizeHeight = height / meshTextureFitY;
      var finalSize = textureResize;
      var finalSizeHeight = textureResizeHeight;
      // Keeps the texture ratio while covering the screen: a 2048x1536 texture gives fitY 0.75, so
      // on a 10x5 camera the ratios are 10 and 6.67, both become 10, and the scale is (10, 7.5).
      if (textureResize > textureResizeHeight) {
        finalSizeHeight = textureResize;
      }
      if (textureResize < textureResizeHeight) {
        finalSize = textureResizeHeight;
      }
      resizedTransform.transform.localScale = new Vector3(finalSize * meshTextureFitX, finalSizeHeight * meshTextureFitY, 1);
    }
  }
  #endregion

  private IEnumerator LoadMainMenu() {
    // Below 0.1 the coroutine stops with an error and the menu scene is never requested.
    if (Time.timeScale < 0.1f) {
      Debug.LogError("Wrong Time Scale: " + Time.timeScale + " - Aborting load");
      yield break;
    }
    waitTill = Time.realtimeSinceStartup + minimumLoadingTime;
    Application.backgroundLoadingPriority = ThreadPriority.Low;
    AsyncOperation async = SceneManager.LoadSceneAsync((int)Scenes.Menu);
    // With activation held back, Unity stops progress at 0.9, which is why the loop waits for 0.9
    // rather than 1.
    async.allowSceneActivation = false;
    float displayedProgress = 0;
    while (async.progress < 0.9f) {
      displayedProgress = async.progress;
      SetProgress(async.progress);
      yield return null;
    }
    Debug.Log("Loaded real");
    float loadedAt = Time.realtimeSinceStartup;
    // Eases the bar from its last reported value to full over the remaining minimum time: loaded
    // at 0.5 s with the bar at 0.8 and waitTill at 2 s, at 1.25 s t is 0.5 and the bar shows 0.9.
    // If loading outlasted the minimum, the loop is skipped and no division by zero occurs.
    while (Time.realtimeSinceStartup < waitTill) {
      float t = (Time.realtimeSinceStartup - loadedAt) / (waitTill - loadedAt);
      SetProgress(Mathf.Lerp(displayedProgress, 1f, t));
      yield return null;
    }

    // The shrink tween is started but not awaited; activation follows at once.
    HideProgress();

    Debug.Log("Loaded");
    async.allowSceneActivation = true;
    yield return async;
  }

  private void HideProgress() {
    Debug.Log("Hiding Progress - levles loaded!");
    TweenScale t = TweenScale.Begin(loadingObject, ScaleTime, Vector3.zero);
    t.method = UITweener.Method.EaseIn;
  }
}
