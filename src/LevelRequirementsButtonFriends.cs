/*
 * Shows the friend count unlock requirement of a level. When the player has enough friends, the
 * invite buttons are hidden and unlocking is offered. Otherwise invite buttons are created once,
 * then rebound on each sync. Either way, the labels show the current count against the required
 * count. A level whose requirement is not friends hides the panel.
 */
using UnityEngine;


	public class LevelRequirementsButtonFriends : LevelRequirementsButton
	{
		public UILabel friendsPanelName;

		public UILabel friendsPanelDescr;

		public UIButton InviteFriendsButton;

		public InviteButtons inviteButtons;

		public override void DisableButton()
		{
			Debug.Log("Hiding:" + InviteFriendsButton.name, InviteFriendsButton.gameObject);
			UIUtils.SetEnabled(InviteFriendsButton, false);
		}
	

		public override void Sync (LevelConfigAbstract newCurrentLevelConfig)
		{	
			base.Sync (newCurrentLevelConfig);
			if (levelRequirements.IsFriends ()) {
				if (levelRequirements.FitsFriends ()) {
					if (inviteButtons != null) {
						NGUITools.SetActive (inviteButtons.gameObject, false);
					}
					ShowAndEnableUnlockButton ();
				} else {
					// The invite buttons are created only the first time and reused after that, so
					// repeated syncs do not add duplicates.
					if (inviteButtons == null) {
						inviteButtons = InviteButtons.Generate (gameObject, InviteFriendsButton, Invite);
					}
                    inviteButtons.SyncInviteButton(Invite);
					if (levelRequirements.Fits (newCurrentLevelConfig)) {
						DisableButton ();
					}
				}
				// The first format argument is the current friend count and the second is the
				// required count.
				friendsPanelName.text = string.Format (Localization.Get ("friendsPanelName"), Friends.GetFriendsCount (), levelRequirements.GetFriends ());
				friendsPanelDescr.text = string.Format (Localization.Get ("friendsPanelDescr"), levelRequirements.GetFriends ());
			} else {
				HideButton ();
			}
		}

		/// <summary>
		/// When login is possible, the login popup comes first and opens the invite popup as its
		/// callback. Otherwise invites open directly if friends are supported, or a warning popup
		/// shows.
		/// </summary>
		private void Invite ()
		{
			if (Auth.CanLogin ()) {
				LoginPopup.ShowPopup (InviteFriends, false);
			} else {
				if (Friends.IsFriendsSupported ()) {
					InviteFriends ();
				} else {
					Debug.LogError ("Leaderboards disabled/Friends disabled/Login disabled");
					SmallItemPopup.ShowPopup (Icons.Warning, "Friends not supported!", null);
				}
			}
		}

		private void InviteFriends ()
		{
			InviteFriendsPopup.ShowPopup (null, false);
		}
	}
