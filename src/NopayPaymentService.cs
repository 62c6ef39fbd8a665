/*
 * Offline payment service that never charges: it authorizes on its own after a short delay, buys
 * nothing, and seeds starting lives and rubies on first run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NopayPaymentService : StandalonePaymentService
{
	private void OnApplicationQuit()
	{
	}

	public override AuthRequest GetAuthRequest()
	{
		return null;
	}

	public override void Auth(string userID)
	{
		StartCoroutine(FakeAuth());
	}

	/// <summary>
	/// The 0.1 s wait defers completion to a later frame; Auth is marked ready before the save and
	/// authorized callbacks fire.
	/// </summary>
	private IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		global::Auth.SetReady();
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override void ParseParams(string userid = "")
	{
	}

	public override string GetPartnerName()
	{
		return "NOPAY";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	/// <summary>
	/// Authorization starts as soon as base setup finishes, with no login step.
	/// </summary>
	public override void Init(string userid)
	{
		base.Init(userid);
		Auth(userid);
	}

	public override void Purchase(PurchaseKind type)
	{
	}

	public override void OnFirstRun()
	{
		Wealth.Set(WealthType.LIVES, 5);
		Wealth.Set(WealthType.RUBIES, 20);
	}

	public override void SyncFriends(string syncData)
	{
	}

	public override string GetClientId()
	{
		return GlobalSetup.deviceID;
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();
	}

	public override Language GetDefaultLanguage()
	{
		return Language.English;
	}

	/// <summary>
	/// Shows the float price followed by the ruby tag inside the localized template.
	/// </summary>
	public override string GetItemPrice(PurchaseKind type)
	{
		return string.Format(Localization.Get("no_item_name_template"), Payments.GetItemPriceFloat(type) + " [ruby]");
	}
}
