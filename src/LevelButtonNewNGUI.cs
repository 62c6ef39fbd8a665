/*
 * NGUI level button that shows a level's number, state icon and stars, and changes level by flying
 * off and back in. PreSetCampaignAndLevelIndex stores the next level. FlyAway tweens the button
 * away by flyOffset and calls FlyIn when the tween finishes. FlyIn applies the stored level and
 * tweens the button from currentPos + flyOffset back to currentPos. A button that is inactive in
 * the hierarchy skips the outward flight.
 */
using UnityEngine;

public class LevelButtonNewNGUI : LevelButtonNew
{
	public UILabel levelLabel;
	public UISprite icon;
	public UISprite stars;
	public float flyTime = 0.3f;
	public Vector3 flyOffset = new Vector3(0f, -1000f, 0f);

	Campaign nextCampaign;
	int nextLevelIndex;
	bool open;

	public void PreSetCampaignAndLevelIndex(Campaign newCampaign, int newLevelIndex)
	{
		nextCampaign = newCampaign;
		nextLevelIndex = newLevelIndex;
	}

	public void FlyIn(Vector3 currentPos)
	{
		// The sub-level is always reset to 0 here.
		SetCampaignAndLevelIndex(nextCampaign, nextLevelIndex, 0);
		transform.localPosition = currentPos + flyOffset;
		TweenPosition.Begin(gameObject, flyTime, currentPos);
	}

	public void FlyAway(Vector3 currentPos)
	{
		if (!gameObject.activeInHierarchy)
		{
			FlyIn(currentPos);
			return;
		}
		TweenPosition tween = TweenPosition.Begin(gameObject, flyTime, transform.localPosition - flyOffset);
		EventDelegate.Set(tween.onFinished, () => FlyIn(currentPos), true);
	}

	internal override void SetLevelIndex(int index)
	{
		levelIndex = index;
		currentLevel = The.campaigns.GetLevelByIndex(campaign, index, false);
		// A missing level hides the button and returns early, leaving open and the label from the
		// previous level.
		NGUITools.SetActiveSelf(gameObject, currentLevel != null);
		if (currentLevel == null)
		{
			return;
		}
		bool completed = ProgressLogic.IsLevelCompleted(currentLevel);
		bool current = ProgressLogic.IsLevelCurrent(currentLevel);
		open = completed || current || ProgressLogic.IsLevelUnlocked(currentLevel);
		transform.name = "LevelButton" + (int)campaign + "-" + levelIndex;
		levelLabel.text = currentLevel.IndexTotal.ToString();
		// For example, an unlocked, uncompleted level without requirements gets
		// "level-map-current", and a completed level with requirements gets
		// "level-map-requirements-done".
		icon.spriteName = (ProgressLogic.IsLevelWithRequirements(currentLevel) ? "level-map-requirements-" : "level-map-") + (completed ? "done" : open ? "current" : "locked");
		stars.spriteName = "star-map-" + (completed ? ProgressLogic.GetStars(currentLevel) : 0);
		NGUITools.SetActiveSelf(stars.gameObject, completed);
		if (currentGameObject != null)
		{
			NGUITools.SetActiveSelf(currentGameObject, current);
		}
		UIUtils.SetEnabled(transform, open);
	}

	void OnClick()
	{
		if (open && !IngamePopup.PopupsShown())
		{
			GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(currentLevel), false);
		}
	}
}
