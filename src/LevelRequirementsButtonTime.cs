/*
 * Shows the waiting time unlock requirement of a level. When the time has passed, the countdown is
 * zeroed and unlocking is offered. Otherwise the unlock button stays visible but disabled while a
 * countdown runs, and the countdown is given ReSync so it can rerun Sync.
 */
using UnityEngine;


	public class LevelRequirementsButtonTime : LevelRequirementsButton
	{
		public CountDown timeCountdown;

		public override void DisableButton()
		{
		}
	
		public override void Sync (LevelConfigAbstract newCurrentLevelConfig)
		{		
			base.Sync (newCurrentLevelConfig);
			if (levelRequirements.IsTime ()) {
				if (levelRequirements.FitsTime (newCurrentLevelConfig.Campaign, newCurrentLevelConfig.Index)) {
					timeCountdown.SetTimer (0f, 1000, false, null);
					ShowAndEnableUnlockButton ();
				} else {
					DisableUnlockButton ();
					// Remaining seconds are the unlock time minus the current Unix time, floored
					// at zero; an unlock time 90 s ahead gives 90.
					timeCountdown.SetTimer (Mathf.Max (0f, (float)(levelRequirements.GetTime (currentLevelConfig.Campaign, currentLevelConfig.Index) - Utils.GetUnixTime ())), 0, false, null);
					timeCountdown.SetSyncAction (ReSync);
					if (levelRequirements.Fits (newCurrentLevelConfig)) {
						DisableButton ();
					}
				}
			} else {
				HideButton ();
			}
		}
	}
