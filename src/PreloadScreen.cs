/*
 * Wraps scene loading in one shared loading-screen instance whose animations subclasses supply.
 * Load stores the target scene and progress callback on that instance and starts its opening
 * animation. A subclass then calls LoadStarted, which creates a marker object and starts the load.
 * Update ends the screen once the marker is gone, and LoadFinished clears the shared reference and
 * destroys the object.
 */
using System;
using UnityEngine;

public abstract class PreloadScreen : MonoBehaviour
{
	public float OpenAnimationTime = 0.4f;
	public float CloseAnimationTime = 0.5f;

	private static PreloadScreen shown;

	private string sceneName;
	/// <summary>
	/// -1 means the scene is chosen by name.
	/// </summary>
	private int sceneIndex = -1;
	private Action<float> onProgress;
	private GameObject sceneMarker;
	private bool loading;

	public static bool PrefabExists()
	{
		return GuiSettings.preloadScreen != null;
	}

	public static bool IsShown()
	{
		return shown != null;
	}

	public static void Load(int scene, Action onStarted, Action<float> setProgress)
	{
		Load(null, scene, onStarted, setProgress);
	}

	public static void Load(string scene, Action onStarted, Action<float> setProgress)
	{
		Load(scene, -1, onStarted, setProgress);
	}

	private static void Load(string name, int index, Action onStarted, Action<float> setProgress)
	{
		// onStarted runs first, whether or not a screen is shown.
		if (onStarted != null)
		{
			onStarted();
		}
		// Without a prefab the scene loads directly, with no screen.
		if (!PrefabExists())
		{
			The.scenesLogic.LoadScene(setProgress, name, index);
			return;
		}
		// A second Load while a screen is shown reuses it and overwrites its target.
		if (shown == null)
		{
			shown = Instantiate(GuiSettings.preloadScreen);
		}
		shown.sceneName = name;
		shown.sceneIndex = index;
		shown.onProgress = setProgress;
		shown._StartAnimation();
	}

	protected void LoadStarted()
	{
		// The marker is made before the load starts, and Update treats its disappearance as the
		// end of loading.
		sceneMarker = new GameObject("PreloadScreenScene");
		loading = true;
		The.scenesLogic.LoadScene(SetProgress, sceneName, sceneIndex);
	}

	protected void LoadFinished()
	{
		// Clears the shared reference only if it still points at this screen.
		if (shown == this)
		{
			shown = null;
		}
		Destroy(gameObject);
	}

	public void SetProgress(float progress)
	{
		_SetProgress(progress);
		if (onProgress != null)
		{
			onProgress(progress);
		}
	}

	public void EndAnimation()
	{
		loading = false;
		SetProgress(1f);
		_EndAnimation();
	}

	protected virtual void Update()
	{
		if (loading && sceneMarker == null)
		{
			EndAnimation();
		}
	}

	protected abstract void _StartAnimation();

	protected abstract void _EndAnimation();

	protected abstract void _SetProgress(float progress);
}
