// Stand-in for NGUI's NGUITools: child creation, activation and destruction helpers; a sound is set on the main camera's AudioSource.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else SetActiveSelf(go, false);
	}

	static void Activate(Transform t)
	{
		SetActiveSelf(t.gameObject, true);
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go.activeSelf != state) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		foreach (Transform child in go.transform)
			SetActive(child.gameObject, state);
	}

	/// <summary>
	/// Always calls Object.Destroy, while NGUI uses DestroyImmediate when the application is not
	/// playing.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is Transform) obj = ((Transform)obj).gameObject;
		if (obj is GameObject) ((GameObject)obj).transform.SetParent(null);
		Object.Destroy(obj);
	}

	/// <summary>
	/// Destroys at once even outside the editor, while NGUI falls back to Object.Destroy there.
	/// </summary>
	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T comp = go.GetComponent<T>();
		for (Transform t = go.transform.parent; t != null && comp == null; t = t.parent) comp = t.GetComponent<T>();
		return comp;
	}

	// Plays the clip on an AudioSource of the main camera, as NGUI plays it beside the listener.
	public static void PlaySound(AudioClip clip)
	{
		Camera camera = Camera.main;
		if (clip == null || camera == null) return;
		AudioSource source = camera.GetComponent<AudioSource>() ?? camera.gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}

	public static void SetDirty(Object obj) { }

	/// <summary>
	/// Does nothing here, while NGUI resizes the object's box collider to fit its widgets.
	/// </summary>
	public static void UpdateWidgetCollider(GameObject go) { }
}
