/*
 * Base for campaign map level buttons. Each button keeps its campaign, level and sub-level, passes
 * mouse-up to CampaignMapUnity and finds the neighbouring button by index. Subclasses redraw in
 * SetLevelIndex, which both SetCampaignAndLevelIndex and ResetLevelIndex call. Friend faces live
 * in one static dictionary keyed by uid and shared by all buttons, so each friend has one face
 * that moves between buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class LevelButtonNew : MonoBehaviour
{
	static Dictionary<string, FriendButtonUnity> friendsOnMap = new Dictionary<string, FriendButtonUnity>();

	public Campaign campaign;
	public int levelIndex;
	public int subLevelIndex;
	public GameObject currentGameObject;
	public GameObject textureOnCompleted;
	public GameObject textureOnActive;

	internal LevelConfigAbstract currentLevel;

	internal abstract void SetLevelIndex(int index);

	public void SetCampaignAndLevelIndex(Campaign newCampaign, int newLevelIndex, int newSubLevelIndex)
	{
		campaign = newCampaign;
		subLevelIndex = newSubLevelIndex;
		SetLevelIndex(newLevelIndex);
	}

	public void ResetLevelIndex()
	{
		SetLevelIndex(levelIndex);
	}

	void OnMouseUp()
	{
		CampaignMapUnity.GetInstance().OnLevelButtonUp(this);
	}

	public LevelButtonNew GetPrevLevelButtonIndex()
	{
		// Above sub-level 0, the previous button is in the same level, aiming at subLevelIndex-1.
		// At sub-level 0 it is in the previous level, aiming at int.MaxValue so that the nearest
		// match is that level's highest sub-level.
		CampaignLevelIndex prev = subLevelIndex > 0 ? CampaignLevelIndex.ConstructValidLevelIndex(campaign, levelIndex) : CampaignLevelIndex.GetPrevLevelIndex(campaign, levelIndex);
		return FindButtonByClosestIndex(prev, subLevelIndex > 0 ? subLevelIndex - 1 : int.MaxValue, CampaignMapUnity.GetInstance().GetLevelButtonList());
	}

	public static LevelButtonNew FindButtonByClosestIndex(CampaignLevelIndex campaignLevelIndex, int subIndex, List<LevelButtonNew> buttons)
	{
		LevelButtonNew found = null;
		if (campaignLevelIndex != null)
		{
			foreach (LevelButtonNew button in buttons)
			{
				if (button.campaign == campaignLevelIndex.campaign && button.levelIndex == campaignLevelIndex.levelIndex
					&& (found == null || Math.Abs(button.subLevelIndex - subIndex) < Math.Abs(found.subLevelIndex - subIndex)))
				{
					found = button;
				}
			}
		}
		return found;
	}

	public static void ClearFriendsOnMap()
	{
		foreach (FriendButtonUnity friend in friendsOnMap.Values)
		{
			if (friend != null)
			{
				Destroy(friend.gameObject);
			}
		}
		friendsOnMap.Clear();
	}

	// Puts the face of the friend (or of the player) beside this button, moving it from where it was unless instant.
	public void AddFriend(FriendButtonUnity newPrefab, FriendInfo friendInfo, bool instant, bool me)
	{
		FriendButtonUnity friend;
		// Missing entries, and entries whose face was destroyed, get a new child made from the
		// prefab.
		if (!friendsOnMap.TryGetValue(friendInfo.uid, out friend) || friend == null)
		{
			friend = NGUITools.AddChild(gameObject, newPrefab.gameObject).GetComponent<FriendButtonUnity>();
			friendsOnMap[friendInfo.uid] = friend;
		}
		friend.transform.SetParent(transform, true);
		friend.SetFriendInfo(friendInfo);
		// Faces stack half a unit apart by how many this button holds, counting the one just
		// parented: the first gets y 0, the second 0.5. The player sits left, friends right.
		Vector3 place = new Vector3(me ? -1f : 1f, 0.5f * (GetComponentsInChildren<FriendButtonUnity>().Length - 1), 0f);
		if (instant)
		{
			friend.transform.localPosition = place;
		}
		else
		{
			TweenPosition.Begin(friend.gameObject, 1f, place);
		}
	}
}
