/*
 * Shows itself only when a MoreGames popup prefab is registered, and opens that popup on click.
 */
using UnityEngine;

public class MoreGamesButton : SimpleButton
{
	void Start()
	{
		Sync();
	}

	protected override void Sync()
	{
		NGUITools.SetActiveSelf(gameObject, MoreGamesPopup.PopupExists());
	}

	private void OnClick()
	{
		MoreGamesPopup.ShowPopup();
	}

	public void Remove()
	{
		NGUITools.Destroy(gameObject);
	}
}
