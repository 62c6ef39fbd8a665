/*
 * Shows the ruby unlock requirement of a level. When the player has enough rubies, the ruby button
 * is hidden and unlocking is offered. Otherwise the ruby button opens the ruby buy screen. The
 * labels show the current rubies against the required amount. A level whose requirement is not
 * rubies hides the panel.
 */
using UnityEngine;


	public class LevelRequirementsButtonRuby : LevelRequirementsButton
	{
		public UILabel rubyPanelName;

		public UILabel rubyPanelDescr;

		public UIButton RubyButton;

		public override void DisableButton()
		{
			Debug.Log("Hiding:" + RubyButton.name, RubyButton.gameObject);
			UIUtils.SetEnabled(RubyButton, false);
		}


		public override void Sync (LevelConfigAbstract newCurrentLevelConfig)
		{		
			base.Sync (newCurrentLevelConfig);
			if (levelRequirements.IsRuby ()) {
				if (levelRequirements.FitsRuby ()) {
					if (RubyButton != null) {
						NGUITools.SetActive (RubyButton.gameObject, false);
					}
					ShowAndEnableUnlockButton ();
				} else {
					if (RubyButton != null) {
						EventDelegate.Set (RubyButton.onClick, Buy);
					}
					// When the level's requirements fit as a whole, the ruby button is disabled,
					// though still visible.
					if (levelRequirements.Fits (newCurrentLevelConfig)) {
						DisableButton ();
					}
				}
				// The first argument is the current ruby balance and the second is the required
				// amount.
				rubyPanelName.text = string.Format (Localization.Get ("rubyPanelName"), Wealth.Get (WealthType.RUBIES), levelRequirements.GetRuby ());
				rubyPanelDescr.text = string.Format (Localization.Get ("rubyPanelDescr"), levelRequirements.GetRuby ());
			} else {
				HideButton ();
			}
		}

		private void Buy ()
		{
			BuyScreenNew.ShowPopup (null);
		}
	}
