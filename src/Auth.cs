/*
 * Holds the process-wide login state and answers login, logout and capability questions. Most
 * checks forward to The.paymentService when Payments.PaymentServiceExists() is true, and otherwise
 * fall back to a fixed answer or to The.config. Logout and Unregister first clear the accepted
 * user agreement in Prefs and save, then act on the payment service. Unregister also cleans the
 * mailbox, resets the saved account and the wealth, reports stats and asks the server to delete
 * data before unregistering with the payment service.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

internal static class Auth{
	public static AuthData currentAuth;
	public static LoginData loginData;
	public static bool isReady = false;
	/// <summary>
	/// Set once the missing-service message has been logged, so GetClientUid reports it only on the
	/// first such call.
	/// </summary>
	private static bool wasWarning = false;
	
	public static string GetClientUid()
	{
		if (The.paymentService == null) 
		{
			if (!wasWarning)
			{
				wasWarning = true;
				Debug.Log ("Payment service = NULL while getting client Uid");
			}
			
			// Callers get an empty id, not null, while no payment service is set.
			return string.Empty;
		}
		return The.paymentService.GetClientId();
	}

	public static bool IsReady()
	{
		return isReady;
	}
	
	public static bool HasLogedInWithPartner(){
		// A non-empty stored auth_info string counts as an earlier partner login;
		// GetAuthorizationInfo parses the same value.
		return !string.IsNullOrEmpty(Prefs.GetString(PrefsKind.auth_info, string.Empty));
	}
	
	public static void SetReady(){
		isReady = true;
	}

	public static AuthorizationInfo GetAuthorizationInfo() {
		return AuthorizationInfo.Deserialize(Prefs.GetString(PrefsKind.auth_info, string.Empty));
	}
	
	public static bool IsAuthorized(){
		return currentAuth != null;
	}

	public static bool CanLoginWithOk() {
		if (Payments.PaymentServiceExists())
			return The.paymentService.CanLoginWithOk();
		else {
			return false;
		}
	}

	public static bool CanLogout() {
		if (Payments.PaymentServiceExists())
		{
			return The.paymentService.CanLogout();
		}
		else {
			return false;
		}
	}

	public static bool CanUnregister() {
		if (Payments.PaymentServiceExists())
			return The.paymentService.CanUnregister();
		else {
			return false;
		}
	}

	public static PartnerKind GetCurrentPartnerKind() {
		if (Payments.PaymentServiceExists())
			return The.paymentService.GetCurrentPartnerKind();
		else {
			return The.config.partner;
		}
	}

	public static bool CanLoginWithGoogle() {
		if (Payments.PaymentServiceExists())
		{
			return The.paymentService.CanLoginWithGoogle();
		}
		else {
			return false;
		}
	}

	public static void Logout() {
		Prefs.SetInt(PrefsKind.userAgreementAccepted, 0);
		Prefs.Save();
		
		if (Payments.PaymentServiceExists()) {
			Debug.Log("Logging out from :" + The.paymentService.GetPartnerName());
			The.paymentService.Logout();
		}
		else {
			Debug.LogError("No paymentService to logout from!");
		}
	}

	public static void Unregister()
	{
		Prefs.SetInt(PrefsKind.userAgreementAccepted, 0);
		Prefs.Save();
		
		// Clean all mail
		The.progress.mailbox.CleanAll();
		
		// Save new profile
		Saves.ResetAccount();
		
		// Сбрасываем баланс
		Wealth.playerWealth = new ServerSynchronizedWealth();
		Wealth.SaveCurrentState();

        CampaignLevelIndex lvlIdx = ProgressLogic.GetMaxUnlockedLevelAndCampaign();

        // A missing unlocked level is reported as index 0.
        UnregisterStat.ReportUnregisterStat(lvlIdx != null ? lvlIdx.GetTotalIndex() : 0, Wealth.Get(WealthType.RUBIES));
		
		Server.SendPostRequest(DeleteDataRequest.CreateRequest(), null);
		
		The.paymentService.Unregister(() => { });
	}

	public static bool CanLoginWithFacebook() {
		if (Payments.PaymentServiceExists())
			return The.paymentService.CanLoginWithFacebook();
		else {
			return false;
		}
	}

	public static bool CanPlay() {
		if (Payments.PaymentServiceExists ()) {
			return The.paymentService.CanPlay ();
		} else {
			// Unlike the other checks, play is allowed when no payment service exists.
			return true;
		}
	}

	public static bool CanLoginWith(PartnerKind kind) {
		if (Payments.PaymentServiceExists())
			return The.paymentService.CanLoginWith(kind);
		else {
			return The.config.supportedPartnersSet.Contains(kind);
		}
	}

	public static bool CanLoginWithKakao() {
		if (Payments.PaymentServiceExists())
			return The.paymentService.CanLoginWithKakao();
		else {
			return false;
		}
	}


	public static bool CanLogin() {
		// True as soon as any of the Facebook, Google, OK or Kakao checks passes, evaluated left
		// to right.
		return CanLoginWithFacebook() || CanLoginWithGoogle() || CanLoginWithOk() || CanLoginWithKakao();
	}

	public static bool CanGiftsBeSentInGeneral(){
		// Gifts need both a login result in loginData and authentication enabled by IsAuthEnabled.
		if (loginData == null)
			return false;
		if (!IsAuthEnabled())
			return false;
		
		return true;
	}

	public static bool IsAuthEnabled()
	{
		// Three gates are checked in order: the global AUTH_DISABLED flag, a missing partner
		// config, and the partner config's own authDisabled setting. Any one of them turns auth
		// off.
		if (The.config.HasFlag(Flag.AUTH_DISABLED)) {
			return false;
		}

		if (The.partnerSetup.currentPartnerConfig == null) {
			return false;
		}

		return !The.partnerSetup.currentPartnerConfig.authDisabled;
	}
	
	public static bool CanGiftsBeSentNow(){
		// True if at least one friend can currently be asked for a life gift; an empty friend list
		// yields false.
		foreach (var friend in Friends.GetFriends()) {
			if (friend.CanRequest(GiftType.LIFE))
				return true;
		}
		return false;
	}
}

public class AuthData {
	internal string loginToken;

	public AuthData(string loginToken) {
		this.loginToken = loginToken;
	}

	/// <summary>
	/// Attaches the stored token as a loginToken header to an outgoing request.
	/// </summary>
	internal void WrapRequest(AbstractRequest request) {
		request.AddHeader("loginToken", loginToken);
	}
}
