/*
 * Shows an integer price and a currency icon on a button.
 */
using UnityEngine;

namespace UI
{
	public class PriceButton : MonoBehaviour
	{
		public UILabel priceLabel;
		public UISprite currencyIcon;

		public void SetPrice(int price, RewardType currency)
		{
			if (priceLabel == null)
			{
				// Falls back to the first child label and keeps it for later calls.
				priceLabel = GetComponentInChildren<UILabel>();
			}
			if (priceLabel != null)
			{
				priceLabel.text = price.ToString();
			}
			if (currencyIcon != null)
			{
				currencyIcon.spriteName = IconsHelper.Convert(currency, null);
			}
		}
	}
}
