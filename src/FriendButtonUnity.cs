/*
 * Shows a friend's first name, and loads the photo when both the photo and the loading sprite are
 * assigned.
 */
using UnityEngine;

public class FriendButtonUnity : MonoBehaviour
{
	public UILabel nameLabel;
	public UITexture photo;
	public UISprite loading;

	internal FriendInfo friendInfo;

	public void SetFriendInfo(FriendInfo newFriendInfo)
	{
		friendInfo = newFriendInfo;
		if (nameLabel != null)
		{
			nameLabel.text = friendInfo.GetName();
		}
		if (photo != null && loading != null)
		{
			friendInfo.GetPhoto(loading.gameObject, photo.gameObject);
		}
	}
}
