/*
 * Shows the VIP unlock requirement of a level. When the player qualifies for this level, the VIP
 * button is hidden and unlocking is offered. Otherwise the VIP button starts the premium
 * subscription purchase, and it is disabled when the level's requirements already fit. A level
 * whose requirement is not VIP hides the panel.
 */
using UnityEngine;


	public class LevelRequirementsButtonVip : LevelRequirementsButton
	{

		public UIButton VipButton;

		public UILabel vipButtonLabel;

		public override void DisableButton()
		{
			Debug.Log("Hiding:" + VipButton.name, VipButton.gameObject);
			UIUtils.SetEnabled(VipButton, false);
		}
	
		public override void Sync (LevelConfigAbstract newCurrentLevelConfig)
		{		
			base.Sync (newCurrentLevelConfig);
			if (levelRequirements.IsVip ()) {
				if (levelRequirements.FitsVip (newCurrentLevelConfig.Campaign, newCurrentLevelConfig.Index)) {
					if (VipButton != null) {
						NGUITools.SetActive (VipButton.gameObject, false);
					}
					ShowAndEnableUnlockButton ();
				} else {
					if (VipButton != null) {
						// The click only starts the purchase; the panel updates on the next Sync.
						EventDelegate.Set (VipButton.onClick, delegate {
							Payments.Purchase (PurchaseKind.premium_account_subscription);
						});
					}
					if (levelRequirements.Fits (newCurrentLevelConfig)) {
						DisableButton ();
					}
				}
			} else {
				HideButton ();
			}
		}
	}
