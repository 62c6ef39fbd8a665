/*
 * Lets the player pick friends to ask for gifts or send lives to in bulk. ManualStart only wires
 * the buttons, and the grid is filled when ReloadFriends runs. That refills the pool of eligible
 * friends, then either creates up to maxItemCount buttons or gives every existing button a new
 * friend. Each button takes a random friend out of the pool. Checkbox callbacks keep
 * checkedFriends in step, and SendRequests hands that list to Friends with Close as the
 * completion.
 */
using System.Collections.Generic;

using UnityEngine;
using UObject = UnityEngine.Object;
using System;

public class MassPopupGeneral : IngamePopup
{	
	public FriendButton extistingFriendButtonPrefab;
	public GameObject existingFriendsPanel;
	public UIButton sendGiftsButton;
	public UIToggle selectAll;
	public GameObject noFriendsLabel;
	public UIButton reloadButton;
	bool selectedAll = false;
	
    /// <summary>
    /// Keyed by uid; GetRandomFriend removes each pick, so no friend appears on two buttons until
    /// the pool is rebuilt.
    /// </summary>
    internal Dictionary<string, FriendInfo> availableRandomFriends = new Dictionary<string, FriendInfo>();
    internal List<FriendInfo> checkedFriends = new List<FriendInfo>();
    internal List<FriendButton> friendButtonsList = new List<FriendButton>();
	
	/// <summary>
	/// Grid layout used by SetPosition: column step, row step, origin and total slots split across
	/// rows.
	/// </summary>
	public int spacing = 144;
	public int spacingY = 190;
	public int paddingX = -144;
	public int paddingY = 90;
	public int maxItemCount = 6;
	public int rows = 2;

    internal GiftType giftType = GiftType.GIFT;

    protected override void ManualStart()
    {
		if(reloadButton != null)
		{
			EventDelegate.Set(reloadButton.onClick, ReloadFriends);
		}
		
		if(selectAll != null)
		{
			EventDelegate.Set(selectAll.onChange, SelectAll);
		}
		
		EventDelegate.Set(sendGiftsButton.onClick, SendRequests);
      
    }

	void SendRequests()
	{
		// GIFT and UNLOCK are requested from the checked friends, while LIFE is sent to them; any
		// other type only logs a warning.
		if(giftType == GiftType.GIFT || giftType == GiftType.UNLOCK)
		{
            Friends.RequestGifts(checkedFriends, giftType, Close);
		}
        else if (giftType == GiftType.LIFE)
		{
			Friends.SendGifts(checkedFriends, Close);
		}
		else
		{
			UnityEngine.Debug.LogWarning ("Wrong gift type for mass send:" + giftType);
		}
        
	}

	void SelectAll()
	{
		if(selectedAll == true)
		{
			foreach(FriendButton button in friendButtonsList)
			{
				button.SetCheckboxChecked(true);
			}
			
			selectedAll = false;
		}
		else
		{
			foreach(FriendButton button in friendButtonsList)
			{	
				button.SetCheckboxChecked(false);
			}
			
			selectedAll = true;
		}
	}
	
    internal void ReloadFriends()
	{
        UpdateFriendList ();
	}
	


    private void GetOtherFriend(FriendButton friend)
    {
        var randomFriend = GetRandomFriend();

        // Pool exhausted: the button leaves the list and is hidden, and CompressList moves the
        // remaining buttons into consecutive slots.
        if (randomFriend == null)
        {
            if (friendButtonsList.Contains(friend))
                friendButtonsList.Remove(friend);
			
            NGUITools.SetActive(friend.gameObject, false);
			CompressList();
            return;
        }
        // The button is restarted and reset to show its new friend.
        friend.SetFriendInfo(randomFriend, MonsterKind.None, 100, 100);
        friend.ManualStart();
        friend.Reset();
    }

	void CompressList()
	{
		int counterX=0;
		foreach(FriendButton button in friendButtonsList)
		{
			SetPosition(button, counterX);
			counterX ++;
		}
	}
	
    void UpdateFriendList()
    {
        ResetRandomFriends();
        checkedFriends.Clear();
        if (friendButtonsList != null && friendButtonsList.Count > 0)
        {
            UnityEngine.Debug.Log("friend list not empty!");
            // Iterates over a copy because GetOtherFriend may remove buttons from
            // friendButtonsList.
            foreach (var friend in new List<FriendButton>(friendButtonsList))
            {
                GetOtherFriend(friend);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Friend list is empty");
            AddFriendButtons();
            if (sendGiftsButton != null)
                global::AutoFocusButton.Set(sendGiftsButton.gameObject);
        }
    }

	protected internal override bool AutofocusSetFromCode()
	{
		return true;
	}
	
    FriendInfo GetRandomFriend()
    {
        if (availableRandomFriends.Count == 0)
        {
            UnityEngine.Debug.Log("Available friends count = 0");
            return null;
        }

        // Range with ints excludes the upper bound, so the index is always within the values
        // copied out on the next line.
        int randomIndex = UnityEngine.Random.Range(0, availableRandomFriends.Count);
        var friendList = new List<FriendInfo>(availableRandomFriends.Values);
        FriendInfo randomFriend = friendList[randomIndex];
        availableRandomFriends.Remove(randomFriend.uid);
        return randomFriend;
    }

    void ResetRandomFriends()
    {
        availableRandomFriends.Clear();
		// Replaced by a fresh dictionary from Friends, which is what GetRandomFriend draws from.
		availableRandomFriends = Friends.GetFriendsCanRequest(giftType, false);
        if (availableRandomFriends.Count == 0)
        {
            // With nobody to ask, the invite popup is shown with Close as its callback, and this
            // popup is closed as well.
            GiftNotSentInvitePopup.ShowPopup(Close);
            UnityEngine.Debug.Log("No friends found to ask lives!!");
        }
        
		if(availableRandomFriends.Count == 0)
			Close();
    }

	void AddFriendButtons()
	{
		friendButtonsList = new List<FriendButton>();
		for(int i = 0; i < maxItemCount; i++)
		{
			AddFriendButton(i);
		}
		
		// The no-friends label shows only when no button could be created because the pool or
		// prefab was missing.
		if(friendButtonsList.Count == 0)
		{
			if(noFriendsLabel != null)
			{
				NGUITools.SetActiveSelf (noFriendsLabel, true);
			}
		}
		else
		{
			if(noFriendsLabel != null)
			{
				NGUITools.SetActiveSelf (noFriendsLabel, false);
			}
		}
	}
	
    /// <summary>
    /// Adds are skipped for friends already in the list, so repeated check events leave no
    /// duplicates.
    /// </summary>
    void CheckboxCallback(FriendInfo friendInfo, bool Checked)
    {
        if (Checked)
        {
            if (!checkedFriends.Contains(friendInfo))
            {
                checkedFriends.Add(friendInfo);
            }
        }
        else
        {
            checkedFriends.Remove(friendInfo);
        }
    }
	
	/// <summary>
	/// A prefab set on this popup wins over the shared one from GuiSettings.
	/// </summary>
	GameObject GetFriendPickPrefab()
	{
		if(extistingFriendButtonPrefab != null)
			return extistingFriendButtonPrefab.gameObject;
		else
			return GuiSettings.GetFriendPickPrefab();
	}
	
	void AddFriendButton(int x)
	{
		if(GetFriendPickPrefab() == null)
		{
			UnityEngine.Debug.LogError ("Friend prefab is null!");
			return;
		}
		
		FriendInfo randomFriend = GetRandomFriend();

        if (randomFriend != null)
        {
            var friendObject = NGUITools.AddChild(existingFriendsPanel, GetFriendPickPrefab());
            FriendButton friend = friendObject.GetComponent<FriendButton>();
            
			SetPosition(friend, x);
			
			UnityEngine.Debug.Log ("Set friend: " + giftType);
            friend.GiftType = giftType;
            friend.CheckboxCallback(CheckboxCallback);
            friend.SetFriendInfo(randomFriend, MonsterKind.None, 100, 100);
            friend.SetAfterSendAction(GetOtherFriend);
            friend.ManualStart();
            // Every new button starts selected: its friend is added to checkedFriends, and the
            // checkbox is then synced from that list.
            CheckboxCallback(friend.friendInfo, true);
            friend.CheckboxCheck(checkedFriends);            
            friendButtonsList.Add(friend);
			
        }
    }
	
	void SetPosition(FriendButton friend, int x)
	{
		
		// Example: 6 items over 2 rows gives 3 per row. Slot 4 then lands in column 1, row 1, at
		// (-144 + 144, 90 - 190) = (0, -100). More rows than items would make this 0, so 3 is used
		// instead.
		int numberPerRow = maxItemCount/rows;
		if(numberPerRow == 0)
		{
			numberPerRow = 3;
		}
		
		friend.transform.localPosition = new UnityEngine.Vector3(
			paddingX + (x % numberPerRow) * spacing, 
			paddingY - (x / numberPerRow) * spacingY, -1);
		friend.slotNumber = x;
	}
}
