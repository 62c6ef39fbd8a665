/*
 * Shows the current partner's currency icon on this object's sprite, refreshing it on Awake and on
 * each OnEnable, and hides the object when the returned icon name is empty.
 */
using UnityEngine;

public class PaymentsCurrencyIcon : MonoBehaviour
{

	private UISprite uISprite;

	void Awake()
	{
		uISprite = GetComponent<UISprite>();
        UpdateIcon();
	}
	
    void UpdateIcon()
    {
		var iconSpriteName = Payments.GetPartnerCurrencyIcon();
        if (iconSpriteName != string.Empty)
        {
			uISprite.transform.SetSpriteName(iconSpriteName);
        }
		else
		{
            NGUITools.SetActiveSelf(uISprite.gameObject, false);
        }
    }

    void OnEnable()
    {
        UpdateIcon();
    }
}
