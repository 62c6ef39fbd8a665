/*
 * Shows the star unlock requirement of a level. When the total stars suffice, the stars button is
 * hidden and unlocking is offered. Otherwise the button loads the first incomplete level so the
 * player can earn more. The labels pick a done or not-done text from the star totals. A level
 * whose requirement is not stars hides the panel.
 */
using UnityEngine;


	public class LevelRequirementsButtonStars : LevelRequirementsButton
	{

		public UILabel starPanelName;

		public UILabel starPanelDescr;

		public UIButton StarsButton;

		override public void DisableButton()
		{
			// Unlike most siblings, this override tolerates an unassigned button.
			if (StarsButton != null) {
				Debug.Log("Hiding:" + StarsButton.name, StarsButton.gameObject);
				UIUtils.SetEnabled(StarsButton, false);
			}
		}

		public override void Sync (LevelConfigAbstract newCurrentLevelConfig)
		{		
			base.Sync (newCurrentLevelConfig);
			if (levelRequirements.IsStars ()) {
				if (levelRequirements.FitsStars ()) {
					if (StarsButton != null) {
						NGUITools.SetActive (StarsButton.gameObject, false);
					}
					ShowAndEnableUnlockButton ();
				} else {
					if (StarsButton != null) {
						EventDelegate.Set (StarsButton.onClick, delegate {
							Debug.Log ("Loading first incomplete level - earn more stars!");
							The.scenesLogic.LoadIncompletedLevel ();
						});
					}
					if (levelRequirements.Fits (newCurrentLevelConfig)) {
						DisableButton ();
					}
				}
				int totalStars = ProgressLogic.GetTotalStars ();
				int stars = levelRequirements.GetStars ();
				// With 12 of 20 stars the starsPanelName text is used; with 20 or more,
				// starsPanelNameDone.
				if (totalStars < stars) {
					starPanelName.text = string.Format (Localization.Get ("starsPanelName"), totalStars, stars);
				} else {
					starPanelName.text = string.Format (Localization.Get ("starsPanelNameDone"), totalStars, stars);
				}
				starPanelDescr.text = string.Format (Localization.Get ("starsPanelDescr"), stars);
			} else {
				HideButton ();
			}
		}
	}
