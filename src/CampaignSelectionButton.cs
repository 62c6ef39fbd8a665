/*
 * Drives one campaign tile on the campaign selection screen. Whenever the tile is enabled, Sync
 * reads saved progress to choose which panels show: the highest unlocked campaign gets the active
 * look, other unlocked campaigns get the normal look with stars, and locked ones get the disabled
 * look. Sync also writes the star count and binds the click to StartCampaign. A click hands the
 * campaign to the owning campaignSelectionScreen and then closes that screen, either at once or
 * after a one-second zoom-and-spin animation. campaignSelectionScreen is internal and must be set
 * by the screen before any click.
 */
using System;
using UnityEngine;


	public class CampaignSelectionButton : MonoBehaviour
	{
		public bool buttonAnimation;
		public Campaign campaign;

		public GameObject enabledPanel;

		public GameObject starPanel;

		public GameObject activePanel;

		public GameObject activeObject;

		public GameObject enabledSubPanel;

		public GameObject disabledPanel;
		public GameObject scalePanel;

		public UILabel stars;

		public bool listCampaign=true;
		public bool listStar=true;
	
		internal CampaignSelectionScreen campaignSelectionScreen;

		/// <summary>
		/// Runs on every enable, so the tile reflects progress gained while it was hidden.
		/// </summary>
		void OnEnable()
		{
			Sync();
		}

		private void Sync()
		{
			// A campaign counts as locked while no progress is loaded, even if it would otherwise
			// be unlocked.
			if (The.progress != null && ProgressLogic.IsCampaignUnlocked(campaign))
			{
				if (campaign == ProgressLogic.GetMaxUnlockedCampaign())
				{
					NGUITools.SetActiveSelf(activeObject, true);
				}
				else
				{
					NGUITools.SetActiveSelf(activeObject, false);
				}
				// When activePanel is not assigned, the highest unlocked campaign falls through to
				// the normal enabled look, but activeObject is still shown.
				if (activePanel != null && campaign == ProgressLogic.GetMaxUnlockedCampaign())
				{
					NGUITools.SetActiveSelf(activePanel, true);
					NGUITools.SetActiveSelf(enabledPanel, false);
					NGUITools.SetActiveSelf(starPanel, false);
					NGUITools.SetActiveSelf(disabledPanel, false);
				}
				else
				{
					NGUITools.SetActiveSelf(activePanel, false);
					NGUITools.SetActiveSelf(enabledPanel, true);
					NGUITools.SetActiveSelf(starPanel, true);
					NGUITools.SetActiveSelf(disabledPanel, false);
				}
				UIUtils.SetEnabled(transform, true);
			}
			else
			{
				NGUITools.SetActiveSelf(activeObject, false);
				NGUITools.SetActiveSelf(activePanel, false);
				NGUITools.SetActiveSelf(enabledPanel, false);
				NGUITools.SetActiveSelf(starPanel, false);
				NGUITools.SetActiveSelf(disabledPanel, true);
				UIUtils.SetEnabled(transform, false);
			}
			// Text is earned over maximum stars; with 7 of 30 earned and listStar set, it reads
			// "7/30 [star]".
			if (stars != null)
			{
				string starIcon="";
				if(listStar){
					starIcon=" [star]";
				}
				stars.text = ProgressLogic.GetStarsInCampaign(campaign) + "/" + The.campaigns.GetMaxStarsInCampaign(campaign)+starIcon;				
			}
			UIButton button = GetComponent<UIButton>();
			if (button != null)
			{
				// Sync runs on each enable, so the click list is reset rather than added to, and
				// the campaign starts once per click.
				button.onClick.Clear();
				EventDelegate.Set(button.onClick, StartCampaign);
			}
		}

		public void StartCampaign()
		{
			// The 1000 ms close delay matches the 1 s length of the tweens, so the screen closes
			// as the animation ends.
			if (buttonAnimation)
			{
				// This button and all the others are disabled first, so no second campaign can
				// start while the animation plays.
				Disable();
				campaignSelectionScreen.DisableAllButtons();
				if (enabledPanel != null)
				{
					TweenAlpha.Begin(enabledPanel, 1f, 0f).method = UITweener.Method.EaseIn;
					TweenScale.Begin(enabledPanel, 1f, Vector3.one * 6f).method = UITweener.Method.EaseIn;
					TweenRotation.Begin(enabledPanel, 1f, Quaternion.Euler(0f, 0f, 24f)).method = UITweener.Method.EaseIn;
				}
				if (enabledSubPanel != null)
				{
					TweenScale.Begin(enabledSubPanel, 1f, Vector3.one * 6f).method = UITweener.Method.EaseIn;
					TweenRotation.Begin(enabledSubPanel, 1f, Quaternion.Euler(0f, 0f, -48f)).method = UITweener.Method.EaseIn;
				}
				campaignSelectionScreen.StartCampaign(campaign);
				UIUtils.SetTimeout(CloseCampaignSelectionScreen, 1000, "CloseCampaignSelectionScreen", true, false);
			}
			else
			{
				campaignSelectionScreen.StartCampaign(campaign);
				CloseCampaignSelectionScreen();
			}
		}

		void CloseCampaignSelectionScreen()
		{
			campaignSelectionScreen.Cancel();
		}

		/// <summary>
		/// Turns off every UIButtonScale on the tile so hover and press scaling stop, then disables
		/// input on the tile.
		/// </summary>
		public void Disable()
		{
			UIButtonScale[] buttonScales = transform.GetComponents<UIButtonScale>();
			foreach (UIButtonScale buttonScale in buttonScales)
			{
				buttonScale.enabled = false;
			}
			UIUtils.SetEnabled(transform, false);
		}
		public void CenterCampaignButton(){
			// Does nothing unless a UICenterOnClick sits on the same object.
			if(gameObject.GetComponent<UICenterOnClick>()!=null){
				gameObject.GetComponent<UICenterOnClick>().Center();
			}
			
		}
	}
