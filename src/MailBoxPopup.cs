/*
 * Shows the player's mailbox as a list of buttons, newest first, and lets the player accept every
 * item or a single one. Accepting an item removes it from the saved mailbox, destroys its button
 * and applies its effect through Process. CanAccept blocks life rewards while lives are full. The
 * popup registers as a Mail resource listener from ManualStart until close or destroy, and
 * UpdateResources rebuilds the whole list through Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MailBoxPopup : IngamePopup, IResourcesListener
{
	public MailBoxButton buttonPrefab;
	public GameObject panel;
	public UIToggle selectAllButton;
	public UIButton acceptButton;
	public GameObject noMessagesObject;

	/// <summary>
	/// Spacing passed to SetPosition together with each row's index.
	/// </summary>
	public int paddingY = 160;
	List<MailBoxButton> items = new List<MailBoxButton>();

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(MailBoxPopup));
	}

	public static void ShowPopup()
	{
		if (PopupExists())
		{
			MailBoxPopup currentPopup = PrefabLibrary.GetPreloadedPopup(typeof(MailBoxPopup)) as MailBoxPopup;
			currentPopup.Init();
			currentPopup.StartAnimation();
		}
		else
		{
			Debug.LogWarning("MailBoxPopup not found!");
		}
	}

	protected override void ManualOnDestroy()
	{
		RemoveResourceListener();
	}

	protected override void ManualStart()
	{
		AddResourceListener();
	}

	private void Init()
	{
		// The template stays hidden, and only clones made from it are shown.
		NGUITools.SetActiveSelf(buttonPrefab.gameObject, false);

		// Old rows are destroyed before the rebuild, so repeated Init calls from
		// UpdateResources do not duplicate entries.
		items.ForEach(delegate(MailBoxButton button) {
			NGUITools.Destroy(button.gameObject);
		});
		items = new List<MailBoxButton>();

		if (The.progress.mailbox.Count() > 0)
		{
			int position = 0;

			// Negating sentTime sorts in descending order: times 100 and 200 become -100 and -200,
			// so the item sent at 200 is listed first.
			IOrderedEnumerable<MailboxItem> sortedMailbox = The.progress.mailbox.GetItems().OrderBy(x => -x.sentTime);
			foreach(MailboxItem item in sortedMailbox)
			{
				MailBoxButton newItem = NGUITools.AddChild(panel, buttonPrefab.gameObject).GetComponent<MailBoxButton>();
				newItem.SetItem(item);
				newItem.SetPosition(position, paddingY);
				position++;
				NGUITools.SetActiveSelf(newItem.gameObject, true);
				items.Add(newItem);
			}

			NGUITools.SetActive(noMessagesObject, false);
			UIUtils.SetEnabled(acceptButton, true);
		}
		else
		{
			NGUITools.SetActive(noMessagesObject, true);
			DisableButton();
		}

		// Set replaces any earlier handler, so re-running Init keeps one binding per control.
		EventDelegate.Set(selectAllButton.onChange, SelectAll);
		EventDelegate.Set(acceptButton.onClick, Accept);
	}

	private void SelectAll()
	{
		if(items != null)
		{
			foreach(MailBoxButton mailBoxButton in items)
			{
				mailBoxButton.Selected = selectAllButton.value;
			}
		}
	}

	/// <summary>
	/// Loops over a copy because accepted rows are removed from items during the loop. CanAccept
	/// reads the current lives for each item. With MaxLives 5, 4 lives and two life gifts, the
	/// first gift brings lives to 5 and the second is refused. The warning then shows and the popup
	/// stays open with that row.
	/// </summary>
	private void Accept()
	{
		int itemAmount = 0;
		List<MailBoxButton> itemsCopy = new List<MailBoxButton>(items);
		bool alreadyPopupShows = false;

		foreach(MailBoxButton button in itemsCopy)
		{
			MailboxItem item = button.GetMailboxItem();
			if (CanAccept(item))
			{
				The.progress.mailbox.RemoveByMailboxItem(item);
				items.Remove(button);
				Destroy(button.gameObject);
				Process(item);
				itemAmount++;
			}
			else
			{
				alreadyPopupShows = true;
			}
		}

		if (alreadyPopupShows)
		{
			ConfirmPopup.ShowPopup(Localization.Get("LivesAlreadyFull"));
		}
		else
		{
			if (itemAmount > 0)
			{
				GuiBase.UpdateResourceListeners(ResourceType.Mail, "We removed " + itemAmount + " items in mail box");
			}
			Close();
		}
	}

	protected override void BeforeClose()
	{
		base.BeforeClose();
		RemoveResourceListener();
	}

	/// <summary>
	/// After a removal, the remaining rows are re-laid out from index 0 to close the gap, and the
	/// popup closes once the list is empty.
	/// </summary>
	public void AcceptSingle(MailBoxButton gift)
	{
		MailboxItem item = gift.GetMailboxItem();

		if (!CanAccept(item))
		{
			SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Warning), Localization.Get("LivesAlreadyFull"));
			return;
		}
		The.progress.mailbox.RemoveByMailboxItem(item);
		items.Remove(gift);
		Destroy(gift.gameObject);
		Process(item);
		int position = 0;
		foreach (MailBoxButton newItem in items)
		{
			newItem.SetPosition(position, paddingY);
			position++;
		}

		GuiBase.UpdateResourceListeners(ResourceType.Mail, "We removed 1 item in mail box");

		if (items.Count <= 0)
		{
			Close();
		}
	}

	private void DisableButton()
	{
		UIUtils.SetEnabled(acceptButton, false);
	}

	/// <summary>
	/// Only lives are capped. Life gifts, and messages that carry a positive LIFE reward, are
	/// refused at MaxLives. Every other item returns true.
	/// </summary>
	private bool CanAccept(MailboxItem item)
	{
		// hardcoded
		if (item.type == GiftType.LIFE)
		{
			return Wealth.Get(WealthType.LIVES) < The.rubySetup.MaxLives;
		}
		else if (item.type == GiftType.MESSAGE)
		{
			if (item.items.Any(bonusItem => bonusItem.amount > 0 && bonusItem.type == RewardType.LIFE.ToString()))
			{
				return Wealth.Get(WealthType.LIVES) < The.rubySetup.MaxLives;
			}
		}

		return true;
	}

	private void Process(MailboxItem item)
	{
		// Check for existence sender

		FriendInfo sender = Friends.GetFriendInfo(item.senderUid);
		List<FriendInfo> senders = new List<FriendInfo>();

		// An unknown sender that is not the current client is logged unless the item is a life
		// gift. Any sender that is not found, including the client itself, is replaced by a
		// FriendInfo holding only the uid.
		if (sender == null && item.senderUid != Auth.GetClientUid())
		{
			if (item.type != GiftType.LIFE)
			{
				Debug.LogError("Sender does not exist: " + item.senderUid);
			}
				
			senders.Add(new FriendInfo() { uid = item.senderUid });
		}
		else if (sender != null)
		{
			senders.Add(sender);
		}
		else
		{
			senders.Add(new FriendInfo() { uid = item.senderUid });
		}

		switch (item.type)
		{
			case GiftType.LIFE:
				{
					Wealth.Add(WealthType.LIVES, 1, TransactionType.LifeGift);
					GuiBase.UpdateResourceListeners(ResourceType.Life, "We consumed the life gift");
					break;
				}

			case GiftType.UNLOCK:
				{
					Friends.AcceptGiftRequest(senders, item.id);
					Debug.Log("Unlock key request accepted");
					break;
				}

			case GiftType.GIFT:
				{
					Friends.AcceptGiftRequest(senders, item.id);
					Debug.Log("Life request accepted");
					break;
				}


			case GiftType.MESSAGE:
				{
					Debug.Log("Process message request: give bonuses to user");
					ProcessMessageRewards(item);
					break;
				}

			default:
				{
					Debug.LogWarning("Mailbox popup doesn't know how to process request: " + item.type);
					break;
				}
		}


		if (item.Expired())
		{
			Debug.LogWarning("Item " + item.type + " already expired");
			return;
		}
	}

	void ProcessMessageRewards(MailboxItem item)
	{
		// Each reward's type string is parsed into RewardType. A name that fails to parse is
		// logged and skipped, and the remaining rewards are still processed.
		foreach (BonusItem post in item.items)
		{
            try
            {
                RewardHelper.Process((RewardType)Enum.Parse(typeof(RewardType), post.type), post.amount, post.item, post.item);
            }
            catch (Exception)
            {
                Debug.LogError("Wrong item type:" + post.type);
            }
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

	public void UpdateResources()
	{
		Init();
	}

	public void AnimateListener()
	{

	}

	/// <summary>
	/// Mail is the resource type this listener reports.
	/// </summary>
	public ResourceType GetResourceType()
	{
		return ResourceType.Mail;
	}
}
