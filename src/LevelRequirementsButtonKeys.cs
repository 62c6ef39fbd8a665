/*
 * Shows the key unlock requirement of a level. Sync binds a buy button that trades rubies for the
 * remaining keys and then unlocks the level. When the player lacks keys, the ask button is bound
 * to a mass key request. It also lists up to maxFriends friends who have sent keys. A level whose
 * requirement is not keys hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;


	public class LevelRequirementsButtonKeys : LevelRequirementsButton
	{

		public UILabel keyAmount;

		public UIButton AskKeysButton;

		public UIButton BuyKeysButton;

		public UILabel PriceButton;

		public FriendButton friendScorePrefab;

		public GameObject friendListPanel;

		public UIGrid ButtonGrid;

		/// <summary>
		/// Holds the friend rows this panel created, so each AddFriends destroys them before
		/// building new ones.
		/// </summary>
		private List<FriendButton> friendScores = new List<FriendButton>();

		public int maxFriends = 3;
	

		public override void DisableButton()
		{
			Debug.Log("Hiding:" + AskKeysButton.name, AskKeysButton.gameObject);
			UIUtils.SetEnabled(AskKeysButton, false);
		}

		/// <summary>
		/// When keys are short, one slot is held back: with maxFriends 3 and 1 of 3 keys, at most 2
		/// friends are listed; with enough keys, up to 3. The count is checked after a row is
		/// added, so a non-empty list always yields at least one row.
		/// </summary>
		private void AddFriends (int currentKeys, int neededKeys)
		{

			// This local hides the field of the same name; the prefab comes from the field when
			// set, otherwise from GuiSettings.
			GameObject friendScorePrefab = GetFriendScorePrefab ();
			if (friendScorePrefab == null) {
				Debug.LogWarning ("scorePrefab not set");
				return;
			}
			if (friendListPanel == null) {
				Debug.LogWarning ("friendListPanel not set");
				return;
			}
			foreach (FriendButton oldFriendScore in friendScores) {
				NGUITools.Destroy (oldFriendScore.gameObject);
			}
			friendScores.Clear ();
			int friendsCount = 0;
			int friendsMax = maxFriends;
			if (currentKeys < neededKeys) {
				friendsMax--;
			}
			Debug.Log ("Total friends with keys:" + Friends.ListFriendsKeys ());
			Debug.Log ("currentKeys:" + currentKeys+" neededKeys:"+neededKeys+" maxFriends:"+maxFriends);
			foreach (FriendInfo friend in Friends.ListFriendsKeys()) {
				FriendButton friendScore = NGUITools.AddChild (friendListPanel, GetFriendScorePrefab ()).GetComponent <FriendButton>();
				friendScore.SetFriendInfo (friend);
				friendScores.Add (friendScore);
				friendsCount++;
				if (friendsCount >= friendsMax) {
					break;
				}
			}
			// The grid is repositioned only after all rows are added, so the new rows are laid out
			// once.
			if (ButtonGrid != null) {
				ButtonGrid.Reposition ();
			}
		}

		GameObject GetFriendScorePrefab ()
		{
			if (friendScorePrefab != null) {
				return friendScorePrefab.gameObject;
			}
			return GuiSettings.GetFriendScorePrefab ();
		}

		public override void Sync (LevelConfigAbstract newCurrentLevelConfig)
		{		
			base.Sync(newCurrentLevelConfig);
			// The buy button is bound even when the requirement is not keys, and is enabled only
			// while the level's requirements do not fit.
			if (BuyKeysButton != null)
			{
				EventDelegate.Set(BuyKeysButton.onClick, BuyKeys);
				if (levelRequirements.Fits(newCurrentLevelConfig))
				{
					UIUtils.SetEnabled(BuyKeysButton, false);
				}
				else
				{
					UIUtils.SetEnabled(BuyKeysButton, true);
				}
			}
			if (levelRequirements.IsKeys())
			{
				if (levelRequirements.FitsKeys(currentLevelConfig.Campaign, currentLevelConfig.Index))
				{
					if (AskKeysButton != null)
					{
						NGUITools.SetActive(AskKeysButton.gameObject, false);
					}
					ShowAndEnableUnlockButton();
				}
				else
				{
					if (AskKeysButton != null)
					{
						EventDelegate.Set(AskKeysButton.onClick, AskKeys);
					}
					if (levelRequirements.Fits(newCurrentLevelConfig))
					{
						DisableButton();
					}
				}
				// The price shown is the flat level unlock price, not a per-key price.
				PriceButton.text = GetKeysPrice().ToString();
				int currentKeys = ProgressLogic.GetKeys(currentLevelConfig.Campaign, currentLevelConfig.Index);
				int neededKeys = levelRequirements.GetKeys();
				keyAmount.text = string.Format(Localization.Get("keyAmount"), currentKeys, neededKeys);
				AddFriends (currentKeys, neededKeys);
			}
			else
			{
				HideButton();
			}
		}

		private void AskKeys()
		{
			AskMassKeysPopup.ShowPopup(GiftType.UNLOCK, null);
		}

		private int GetKeysPrice()
		{
			int keysPrice = The.rubySetup.LevelUnlockPrice;
			return keysPrice;
		}

		private int NeededKeys()
		{
			// Returns the keys still missing for this level, which BuyKeys adds after payment.
			return ProgressLogic.GetRemainingKeys(currentLevelConfig.Campaign, currentLevelConfig.Index);
		}

		private void BuyKeys()
		{
			// Rubies are taken first; keys are added and the level unlocked only when that
			// succeeds, otherwise the ruby buy screen opens.
			if (Wealth.Consume(WealthType.RUBIES, GetKeysPrice(), TransactionType.ConvertRubiesToKeys))
			{
				ProgressLogic.AddKeys(NeededKeys(), currentLevelConfig.Campaign, currentLevelConfig.Index);
				UnlockLevel();
			}
			else
			{
				BuyScreenNew.ShowPopup(null);
			}
		}
	}
