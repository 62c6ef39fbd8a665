/*
 * Shows one resource value on a HUD widget, with the value picked by ListenerResourceType, and
 * opens the matching popup when Button is clicked. The component registers with GuiBase in Awake
 * and unregisters in OnDestroy. Start, OnEnable, focus and pause refresh it without animation.
 * UpdateResources reads the current value and passes it to one of the two SetText overloads, which
 * either write the text at once or animate it through TweenLabelText and AnimateListener. For
 * lives, timed unlimited lives and gift requests it also starts labelCountdown, and the
 * countdown's callbacks call UpdateResources again.
 */
using System;
using UnityEngine;

public class ResourcesListenerSmall : MonoBehaviour, IResourcesListener
{
	/// <summary>
	/// Falls back to a UILabel on this same object in Awake when left unassigned.
	/// </summary>
	public UILabel labelSmall;
	/// <summary>
	/// Shown and hidden apart from gameObject, so UpdateResources refuses to run when it is this
	/// object's own transform; hiding the timer would then hide the whole widget.
	/// </summary>
	public Transform labelTimer;
	public CountDown labelCountdown;
	/// <summary>
	/// Types with no case in UpdateResources throw ArgumentOutOfRangeException there, while the
	/// click handler does nothing for types it has no case for, such as Booster.
	/// </summary>
	public ResourceType ListenerResourceType;
	/// <summary>
	/// Read only for the Booster type.
	/// </summary>
	public SpellKind spellKind;
	/// <summary>
	/// Optional composite format with a {0} slot; null or empty shows the raw value, and "x{0}"
	/// with 5 shows "x5".
	/// </summary>
	public string Format;
	public Collider Button;
	/// <summary>
	/// Called after the lives countdown ends and the display has refreshed; only the below-max
	/// lives branch wires it.
	/// </summary>
	internal System.Action onTimerEnd;
	/// <summary>
	/// Copy of icon made by AnimateListener on first use and reused by later pulses.
	/// </summary>
	UISprite iconGhost;

	public UISprite icon;

	public UIButton errorButton;

	void OnDestroy()
	{
		RemoveResourceListener();
	}

	void Awake()
	{
		if (labelSmall == null)
			labelSmall = GetComponent<UILabel>();

		// Registration happens in Awake, so the listener is known to GuiBase before Start and the
		// first refresh.
		AddResourceListener();

		if (Button != null)
		{
			// Assigning onClick replaces any handler already set on that object's UIEventListener;
			// the display is refreshed with animation before the popup opens.
			UIEventListener.Get(Button.gameObject).onClick = delegate(GameObject a)
			{
				UpdateResources();
				switch (ListenerResourceType)
				{
					case ResourceType.Ruby:
						BuyScreenNew.ShowPopup();
						break;
					case ResourceType.Gift:
						// Gift tries friends first and login second; Friends below checks them in
						// the opposite order.
						if (Friends.IsFriendsSupported())
						{
							SendMassGiftPopup.ShowPopup(GiftType.LIFE);
						}
						else if (Auth.CanLogin())
						{
							LoginPopup.ShowPopup();
						}
						else
						{
							Friends.ShowMaxLevelLeaderboardsPopup();
						}
						break;
					case ResourceType.Friends:
						if (Auth.CanLogin())
						{
							LoginPopup.ShowPopup();
						}
						else if (Friends.IsFriendsSupported())
						{
							InviteFriendsPopup.ShowPopup();
						}
						else
						{
							Friends.ShowMaxLevelLeaderboardsPopup();
						}	
						break;
					case ResourceType.Life:
						GuiBase.ShowLifeAndVipPopup();
						break;
					case ResourceType.PremiumAccount:
						GuiBase.ShowLifeAndVipPopup();
						break;
					case ResourceType.Star:
						The.scenesLogic.LoadIncompletedLevel();
						break;
					case ResourceType.Campaigns:
						// Campaigns opens the selection popup only when one exists and otherwise
						// loads an unfinished level, which matches the Star action.
						if (CampaignSelectionScreen.PopupExists())
						{
							CampaignSelectionScreen.ShowPopup(The.scenesLogic.GetCurrentWorldmapCampaign());
						}
						else
						{
							The.scenesLogic.LoadIncompletedLevel();
						}
						break;
					case ResourceType.Mail:
						MailBoxPopup.ShowPopup();
						break;
					case ResourceType.Gold:
						BuyGoldBigScreenNew.ShowPopup();
						break;
				}
			};
		}

		if (errorButton != null)
		{
			// EventDelegate.Set replaces any delegates already on the button instead of adding
			// one.
			EventDelegate.Set(errorButton.onClick, ErrorPopup);
		}
	}

	void ErrorPopup()
	{
		ConfirmPopup.ShowPopup("Unstable internet connection", null);
	}

	void Start()
	{
		UpdateResources(true);
	}

	void OnEnable()
	{
		UpdateResources(true);
	}

	/// <summary>
	/// Focus and pause both refresh on gain and on loss, because the flag is ignored.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		UpdateResources(true);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		UpdateResources(true);
	}


	void Update()
	{
		if (Application.isEditor && !Application.isPlaying)
		{
		}
	}

	/// <summary>
	/// First decides whether to pulse by comparing the would-be text with the current text, then
	/// drops any running number tween and writes the formatted string.
	/// </summary>
	private void SetText(string newText, bool instant)
	{
		if (labelSmall == null)
			return;

		if (!instant)
		{
			if (string.IsNullOrEmpty(Format))
			{
				if (labelSmall.text != newText)
					AnimateListener();
			}
			else if (labelSmall.text != string.Format(Format, newText))
				AnimateListener();
		}

		// A tween left from SetText(int) would keep writing digits over this string.
		if (labelSmall.GetComponent<TweenLabelText>() != null)
			Destroy(labelSmall.GetComponent<TweenLabelText>());

		if (string.IsNullOrEmpty(Format))
			labelSmall.text = newText;
		else
			labelSmall.text = string.Format(Format, newText);
	}

	private void SetText(int newValue, bool instant)
	{
		if (labelSmall == null)
			return;

		// Only the instant path removes a running tween, so that the direct write below stays in
		// place.
		if (instant && labelSmall.GetComponent<TweenLabelText>() != null)
			Destroy(labelSmall.GetComponent<TweenLabelText>());

		if (!instant)
		{
			if (string.IsNullOrEmpty(Format))
			{
				if (labelSmall.text != newValue.ToString())
					AnimateListener();
			}
			else if (labelSmall.text != string.Format(Format, newValue))
				AnimateListener();
		}

		if (!instant)
		{
			// Counts the label up or down to newValue over half a second instead of writing the
			// text.
			var tween = TweenLabelText.Begin(
				labelSmall.gameObject, 0.5f, newValue);
			if (!string.IsNullOrEmpty(Format))
				tween.format = Format;
			
			int currentValue;
			// The start value is set only when the current text parses as a plain int; with Format
			// "x{0}" the text "x5" fails to parse and the tween keeps the start value Begin gave
			// it.
			if (int.TryParse(labelSmall.text, out currentValue))
				tween.from = currentValue;
		}
		else
		{
			if (string.IsNullOrEmpty(Format))
				labelSmall.text = newValue.ToString();
			else
				labelSmall.text = string.Format(Format, newValue);
		}
	}

	public void UpdateResources(bool instant)
	{
		// Every branch below toggles gameObject and these children on their own, so each
		// referenced child must be a separate object; the method stops before any update if one is
		// not.
		if (labelTimer == transform)
		{
			Debug.LogError("labelTimer same as transform!", gameObject);
			return;
		}
		if (labelSmall != null && labelSmall.transform == transform)
		{
			Debug.LogError("labelSmall same as transform!", gameObject);
			return;
		}
		if (labelCountdown != null && labelCountdown.transform == transform)
		{
			Debug.LogError("labelCountdown same as transform!", gameObject);
			return;
		}
		if (icon != null && icon.transform == transform)
		{
			Debug.LogError("icon same as transform!", gameObject);
			return;
		}
		if (errorButton != null && errorButton.transform == transform)
		{
			Debug.LogError("icon same as transform!", gameObject);
			return;
		}

		// In the editor outside play mode it shows "?" instead of reading game state.
		if (!Application.isEditor || Application.isPlaying)
		{
			switch (ListenerResourceType)
			{
				case ResourceType.Gold:
					SetText(The.progress.GetCurrentGold(), instant);
					break;
				case ResourceType.Ruby:
					SetText(Wealth.Get(WealthType.RUBIES), instant);
					break;
				case ResourceType.Life:
					if (Wealth.HasUnlimitedLives())
					{
						if (Wealth.HasUnlimitedLivesForever())
						{
							NGUITools.SetActiveSelf(labelTimer.gameObject, false);
						}
						else
						{
							// Timed unlimited lives count down to the enchant expiry; permanent
							// ones just hide the timer.
							var time = Wealth.GetEnchantExpiration(WealthType.UNLIMITED_LIVES);
							if (labelTimer != null && labelCountdown != null && time.HasValue)
							{
								NGUITools.SetActiveSelf(labelTimer.gameObject, true);
								// Remaining time is measured against the local clock and
								// truncated, so an expiry 90.7 s away gives 90, and one already
								// past gives a negative count.
								var d = time.Value - DateTime.Now;
								long seconds = (long)d.TotalSeconds;

								labelCountdown.SetTimer(seconds, The.rubySetup.WealthUpdateTimeout, false, errorButton);
								labelCountdown.SetSyncAction(UpdateResources);
								// On expiry an animated refresh runs again, which falls through to
								// the normal lives branch once unlimited lives have ended.
								labelCountdown.action = () => UpdateResources();
							}
						}

						NGUITools.SetActiveSelf(gameObject, true);
						// Shows "8" turned -90 degrees about Z; the other branch sets the rotation
						// back to zero so plain counts read upright.
						SetText("8", instant);
					    if (labelSmall != null)
					        labelSmall.transform.localRotation = Quaternion.Euler(0, 0, -90);
					}
					else
					{
                        if (labelSmall != null)
					        labelSmall.transform.localRotation = Quaternion.Euler(0, 0, 0);

                        int numberOfLives = Wealth.Get(WealthType.LIVES);
						// With MaxLives 5 and 3 lives the timer shows and counts to the next life;
						// at 5 it is hidden.
						if (numberOfLives < The.rubySetup.MaxLives)
						{
							if (labelTimer != null)
							{
								NGUITools.SetActiveSelf(labelTimer.gameObject, true);
							}
							SetText(numberOfLives, instant);

							if (labelTimer != null && labelCountdown != null)
							{
								var secondsTillNextLifeIsAvailable = Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES);

								labelCountdown.SetTimer(secondsTillNextLifeIsAvailable, The.rubySetup.WealthUpdateTimeout, false, errorButton);
								labelCountdown.SetSyncAction(UpdateResources);
								// When the countdown ends the count is refreshed and the timer
								// restarts for the following life, so it keeps running until the
								// cap is reached; then onTimerEnd is notified.
								labelCountdown.action = delegate()
								{
									UpdateResources();
									labelCountdown.SetTimer(Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES), The.rubySetup.WealthUpdateTimeout, false, errorButton);
									if (onTimerEnd != null)
										onTimerEnd();
								};
							}
						}
						else
						{
							if (labelTimer != null)
							{
								NGUITools.SetActiveSelf(labelTimer.gameObject, false);
							}
							SetText(numberOfLives, instant);
						}
						NGUITools.SetActiveSelf(gameObject, true);
					}
					break;
				case ResourceType.PremiumAccount:
					// The VIP label shows only for accounts without premium; premium accounts hide
					// the widget.
					if (!Wealth.IsPremiumAccount())
					{
						NGUITools.SetActiveSelf(gameObject, true);
						SetText(Localization.Get("HasVipSmall"), instant);
					}
					else
					{
						NGUITools.SetActiveSelf(gameObject, false);
					}
					break;
				case ResourceType.Gift:
					// The timer is hidden first and shown again only while a life request is
					// blocked and a positive delay remains.
					NGUITools.SetActiveSelf(labelTimer.gameObject, false);

					if (Friends.IsFriendsSupported())
					{
						NGUITools.SetActiveSelf(gameObject, true);
						SetText(Friends.GetGiftableFriendsCount(), instant);

						var canGet = Friends.CanRequest(GiftType.LIFE);
						var timeLeft = Friends.GetDelayTillNextRequest(GiftType.LIFE);

						if (!canGet && timeLeft > 0)
						{
							NGUITools.SetActiveSelf(labelTimer.gameObject, true);
							labelCountdown.SetTimer(timeLeft, The.rubySetup.WealthUpdateTimeout, false, errorButton);
							labelCountdown.SetSyncAction(UpdateResources);	
						}
					}
					else if (Auth.CanLogin())
					{
						NGUITools.SetActiveSelf(gameObject, true);
						SetText("0", instant);
					}
					else
					{
						NGUITools.SetActiveSelf(gameObject, false);
					}
					break;
				case ResourceType.Campaigns:
					if (!CampaignSelectionScreen.PopupExists())
					{
						// Uses NGUITools.SetActive here, not SetActiveSelf as the other branches
						// do.
						NGUITools.SetActive(gameObject, false);
					}
					else
					{
						NGUITools.SetActive(gameObject, true);

						var currentCampaign = The.scenesLogic.GetCurrentWorldmapCampaign();
						var totalStars = ProgressLogic.GetTotalStarsInCampaign(currentCampaign);
						var starsCollected = ProgressLogic.GetStarsInCampaign(currentCampaign);
						// 12 of 30 stars shows "12/30"; 30 of 30 shows the animated number 30.
						if (starsCollected == totalStars)
							SetText(starsCollected, instant);
						else
							SetText("" + starsCollected + "/" + totalStars, instant);
					}
					break;
				case ResourceType.Mail:
					if (!Mailbox.ShowMailBox())
					{
						NGUITools.SetActive(gameObject, false);
					}
					else if (The.progress != null)
					{
						NGUITools.SetActive(gameObject, true);
						int mailCount = The.progress.mailbox.Count();
						SetText(mailCount, instant);
					}
					break;
				case ResourceType.Friends:
					// Order of preference is a login prompt, then the friend count, then the
					// highest unlocked level with a "[cup]" prefix; with none of these the widget
					// hides.
					if (Auth.CanLogin())
					{
						NGUITools.SetActiveSelf(gameObject, true);
						SetText(Localization.Get("LoginSmall"), instant);
					}
					else if (Friends.IsFriendsSupported())
					{
						NGUITools.SetActiveSelf(gameObject, true);
						SetText(Friends.GetFriendsCount(), instant);
					}
					else if (Integration.EnabledLeaderboards())
					{
						var maxLevelReached = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
						if (maxLevelReached != null)
						{
							NGUITools.SetActiveSelf(gameObject, true);
							SetText("[cup]" + maxLevelReached.levelIndex + " ", instant);
						}
						else
						{
							NGUITools.SetActiveSelf(gameObject, false);
						}
					}
					else
					{
						NGUITools.SetActiveSelf(gameObject, false);
					}
					break;
				case ResourceType.Star:
					var totalTotalStars = ProgressLogic.GetTotalStars();
					var collectedTotalStars = totalTotalStars;
					if (collectedTotalStars == totalTotalStars)
						SetText(collectedTotalStars, instant);
					else
						SetText("" + collectedTotalStars + "/" + totalTotalStars, instant);
					break;
				case ResourceType.Booster:
					int boosterCount = GlobalLogic.GetBoosterCount(spellKind);
					SetText(boosterCount, instant);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		else
		{
			SetText("?", instant);
		}
	}

	public void RemoveResourceListener()
	{
		GuiBase.RemoveResourceListener(this);
	}

	public void AddResourceListener()
	{
		GuiBase.AddResourceListener(this);
	}

	public ResourceType GetResourceType()
	{
		return ListenerResourceType;
	}

	/// <summary>
	/// The animated overload, used by clicks and the countdown callbacks.
	/// </summary>
	public void UpdateResources()
	{
		UpdateResources(false);
	}

	/// <summary>
	/// Pulses only when this object has no UILabel of its own and an icon is set: the widget
	/// bounces from 1.2 back to 1 over one second while a copy of the icon grows to double size and
	/// fades from 1 to 0.
	/// </summary>
	public void AnimateListener()
	{
		var labelUI = gameObject.GetComponent<UILabel>();
		var isLabel = labelUI != null;

		if (!isLabel && icon != null)
		{
			transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			var tween = TweenScale.Begin(gameObject, 1f, Vector3.one);
			tween.method = UITweener.Method.BounceIn;

			if (icon != null)
			{
				if (iconGhost == null)
				{
					// The copy is made under the icon's parent, so it sits beside the icon in the
					// same space.
					iconGhost = NGUITools.AddChild(icon.transform.parent.gameObject, icon.gameObject).GetComponent<UISprite>();
				}

				if (iconGhost != null)
				{
					// Position and scale are reset to the icon's before each pulse, so an icon at
					// scale 1 always grows to 2 instead of building on the last pulse.
					iconGhost.transform.localPosition = icon.transform.localPosition;
					iconGhost.transform.localScale = icon.transform.localScale;

					TweenScale.Begin(iconGhost.gameObject, 1f, iconGhost.transform.localScale * 2);
					var tweenAlpha = TweenAlpha.Begin(iconGhost.gameObject, 1f, 0);
					tweenAlpha.from = 1f;
				}
			}
		}
	}
}
