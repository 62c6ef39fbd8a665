/*
 * Leaderboard row showing a friend's name, place and score, with photo loading. SetMe replaces the
 * name with a localized label and switches the background sprite.
 */
using UnityEngine;

public class FriendScore : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel placeLabel;
	public UILabel scoreLabel;
	public UITexture photo;
	public UISprite loading;
	public UISprite background;
	public UIDragScrollView dragScroll;

	internal FriendInfo friendInfo;

	public void SetFriendInfo(FriendInfo thisFriendInfo)
	{
		friendInfo = thisFriendInfo;
		if (nameLabel != null)
		{
			nameLabel.text = friendInfo.GetName();
		}
		if (photo != null && loading != null)
		{
			friendInfo.GetPhoto(loading.gameObject, photo.gameObject);
		}
	}

	public void SetMe()
	{
		if (nameLabel != null)
		{
			nameLabel.text = Localization.Get("FriendScoreMe");
		}
		if (background != null)
		{
			background.spriteName = "friend-score-me";
		}
	}

	/// <summary>
	/// Unassigned labels are skipped, so the row can leave any of them out.
	/// </summary>
	public void SetPlace(int place)
	{
		if (placeLabel != null)
		{
			placeLabel.text = place.ToString();
		}
	}

	public void SetScore(int score)
	{
		if (scoreLabel != null)
		{
			scoreLabel.text = score.ToString();
		}
	}
}
