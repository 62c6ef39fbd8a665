/*
 * SkinSprite pairs a sprite and an atlas with a skin name; SpriteChooserDependingOnSkin removes
 * itself as soon as it wakes, and Update repeats the removal if the flag is still unset.
 */
using UnityEngine;

[System.Serializable]
public class SkinSprite {
	public Sprite sprite;
	public UIAtlas atlas;
	public string skin;
}

[ExecuteInEditMode]
public class SpriteChooserDependingOnSkin : MonoBehaviour {
	bool destroyed;
	void Update() {
		if (!destroyed) {
			Debug.Log("Destroy this script forever!", this.gameObject);
			NGUITools.Destroy(this);
		}
	}

	void Awake() {
		Debug.Log("Destroy this script forever!", this.gameObject);
		NGUITools.Destroy(this);
		destroyed = true;
	}
}
