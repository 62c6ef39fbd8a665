/*
 * Applies EnglishTexture to the cached SpriteRenderer and UI2DSprite on Start, on OnEnable and on
 * each LanguageUtils.onLanguageChange. Both are cached from this object in Start unless
 * UpdateLanguage(GameObject) retargets them. On the first enable OnEnable runs before Start, so
 * nothing is cached yet and the sprite is applied only from Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteByLanguage : MonoBehaviour
{
	public Sprite EnglishTexture;
		
	internal SpriteRenderer logoObject;
	internal UI2DSprite logoObjectUI;

	void Start()
	{
        SetSpriteRenderers(gameObject);
		UpdateLanguage();
	}

	void SetSpriteRenderers(GameObject go)
	{
		logoObject = go.GetComponent<SpriteRenderer>();
		logoObjectUI = go.GetComponent<UI2DSprite>();
	}

	void OnEnable()
	{
		UpdateLanguage();
	}

	void Awake()
	{
		LanguageUtils.onLanguageChange += UpdateLanguage;
	}

	void OnDestroy()
	{
		LanguageUtils.onLanguageChange -= UpdateLanguage;
	}

	public void UpdateLanguage()
	{
		UpdateLanguage(null);
	}

	void SetSprite(Sprite sprite)
	{
		if (logoObject != null)
			logoObject.sprite = sprite;
		if (logoObjectUI != null)
			logoObjectUI.sprite2D = sprite;
	}

	public void UpdateLanguage(GameObject newLogoObject)
	{
		// Passing an object switches the cached renderers to it for every later update.
		if (newLogoObject != null)
			SetSpriteRenderers(newLogoObject);

        if (logoObject != null || logoObjectUI != null)
        {
            if (EnglishTexture != null)
                SetSprite(EnglishTexture);
        }
	}
}
