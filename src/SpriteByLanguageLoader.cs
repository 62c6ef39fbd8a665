/*
 * Points a shared SpriteByLanguage at this object by calling its UpdateLanguage with this
 * GameObject on Awake, OnEnable and each language change, which retargets that component's
 * renderers here and sets the sprite.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteByLanguageLoader : MonoBehaviour
{	
	public SpriteByLanguage textureByLanguage;
	GameObject gameObjectTexture;

	void Awake()
	{
		gameObjectTexture = gameObject;

		UpdateLanguage();

		LanguageUtils.onLanguageChange += UpdateLanguage;
	}

	void OnDestroy()
	{
		LanguageUtils.onLanguageChange -= UpdateLanguage;
	}

	void OnEnable()
	{
		UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		if (textureByLanguage != null)
			textureByLanguage.UpdateLanguage(gameObjectTexture);
	}
}
