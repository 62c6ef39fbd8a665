/*
 * Shows a rewarded-video button whose state follows the ad manager for its placement. Every
 * instance subscribes to a static multicast callback. When any button's ad finishes with a reward,
 * all live buttons resync. A button is hidden, shown as ready, or shown disabled with a countdown.
 * While disabled, the countdown calls Sync again so the button re-evaluates itself.
 */
using System;
using UnityEngine;


public class VideoAdButton : SimpleButton
{
	public delegate void OnChangeVideoButtonState();

	/// <summary>
	/// Static and multicast, so each live button adds its Sync here in Awake and must remove it in
	/// OnDestroy.
	/// </summary>
	public static OnChangeVideoButtonState onChangeVideoButtonState;

	public UILabel rewardAmount;

	public CountDown countDown;

	public VideoAdsPlace place;

	public ParticleSystem particles;

	internal void DefaultFill()
	{
	}

	void Awake()
	{
		onChangeVideoButtonState += Sync;
		DefaultFill();
		Sync();
	}

	void OnDestroy()
	{
		onChangeVideoButtonState -= Sync;
	}

	private void EnableButton()
	{
		NGUITools.SetActiveSelf(gameObject, true);
		if (particles != null)
		{
			NGUITools.SetActiveSelf(particles.gameObject, true);
		}
		UIUtils.SetEnabled(transform, true);
	}

	private void SyncVisibility()
	{
		// A destroyed Unity object compares equal to null even though the C# reference is still
		// held, so this catches a callback on a destroyed button.
		if (this == null) // Sometimes this Object isn't removed from the SyncList
		{
			Debug.LogError("This Object already removed from syncing");
			return;
		}
		if (countDown == null)
		{
			// With no countdown assigned, the button is shown only while an ad is ready.
			NGUITools.SetActiveSelf(gameObject, UnityAdManager.IsReady(place));
		}
		else
		{
			if (UnityAdManager.IsReady(place))
			{
				Debug.Log("enabling video button...", this);
				EnableButton();
				NGUITools.SetActiveSelf(countDown.gameObject, false);
				if (rewardAmount != null)
				{
					NGUITools.SetActiveSelf(rewardAmount.gameObject, true);
				}
			}
			else
			{
				if (particles != null)
				{
					NGUITools.SetActiveSelf(particles.gameObject, false);
				}

				// Not ready and ads turned off for this placement: the button is hidden entirely.
				if (!UnityAdManager.IsAdvertisementsEnabled(place))
				{
					NGUITools.SetActiveSelf(gameObject, false);
				}
				else
				{
					NGUITools.SetActiveSelf(gameObject, true);
					// Ads are on but none is ready, so the button stays visible but cannot be
					// clicked.
					UIUtils.SetEnabled(transform, false);
					int timeLeft = UnityAdManager.TimeLeft(place);
					if (timeLeft > 0)
					{
						NGUITools.SetActiveSelf(countDown.gameObject, true);
						countDown.SetTimer(timeLeft, 0, false);
						// Both countdown hooks point at Sync, so the button refreshes once the
						// timer runs out.
						countDown.SetSyncAction(Sync);
						countDown.action = Sync;
						if (rewardAmount != null)
						{
							NGUITools.SetActiveSelf(rewardAmount.gameObject, true);
						}
					}
					else
					{
						NGUITools.SetActiveSelf(countDown.gameObject, false);
						if (rewardAmount != null)
						{
							NGUITools.SetActiveSelf(rewardAmount.gameObject, true);
						}
					}
				}
			}
		}

		// The reward text is refreshed in every branch, including when the button has just been
		// hidden.
		if (rewardAmount != null)
		{
			VideoAdEvent rewardConfig = UnityAdManager.GetConfig(place);
			if (rewardConfig != null)
			{
				rewardAmount.text = "+" + rewardConfig.rewardAmount;
			}
		}
	}

	protected override void Sync()
	{
		SyncVisibility();
	}

	public void Remove()
	{
		NGUITools.SetActiveSelf(gameObject, false);
	}

	private void OnAdFinished(bool result)
	{
		// A failed or skipped ad gives no reward and only refreshes this button.
		if (!result)
		{
			Sync();
			return;
		}

		string rewardResult = UnityAdManager.Reward(place);

		Debug.Log("OnAdFinished!!!");
		SmallItemPopup.ShowPopup(
			IconsHelper.Get(Icons.Ruby, IconSize.Normal),
			Localization.Get("VideoWatchedHeader"),
			rewardResult,
			string.Empty
		);

		// Notifies every subscribed button, this one included, so this button syncs here and again
		// below.
		if (onChangeVideoButtonState != null)
		{
			onChangeVideoButtonState();
		}

		Sync();
	}

	void OnClick()
	{
		if (UnityAdManager.IsReady(place))
		{
			UnityAdManager.ShowAdWhenReady(place, OnAdFinished);
		}
		else
		{
			SmallItemPopup.ShowPopup(
				IconsHelper.Get(Icons.Gift, IconSize.Normal),
				Localization.Get("VideoWatchedBeforeHeader"),
				Localization.Get("VideoWatchedDescr"),
				string.Empty
			);
		}

		SyncVisibility();
	}
}
