/*
 * Turns a parsed JSON object into an instance of the class named by a type hint string, and
 * returns it as object for the caller to cast. DeserializeJson switches on the hint and passes the
 * whole JSON object to that class's own static DeserializeJson, so each class decides which keys
 * it reads and how it treats missing ones. HouseAdHistory and HouseAppInfo write their own class
 * name under the "_t" key when they serialize, which is the same string that selects them here. No
 * state is kept between calls.
 */
using Boomlagoon.JSON;
using UnityEngine;


public static class AutoJsonDecoder 
{
	
	/// <summary>
	/// Matching is an exact, case-sensitive string comparison, so a hint of "houseadhistory" falls
	/// to the default branch. The json argument is passed on as is; for the classes whose code is
	/// shown, a null object yields null rather than an exception. A new serializable type needs a
	/// case here whose string equals the value it writes under "_t".
	/// </summary>
	public static object DeserializeJson(JsonObject json, string typeHint) {
		switch(typeHint) {
		case "ServerSynchronizedWealth": return ServerSynchronizedWealth.DeserializeJson(json);
		case "WealthEnchant": return WealthEnchant.DeserializeJson(json);
		case "BonusHistory": return BonusHistory.DeserializeJson(json);
		case "InitPayment": return InitPayment.DeserializeJson(json);
		case "AuthorizationInfo": return AuthorizationInfo.DeserializeJson(json);
		case "SaveLogInfo": return SaveLogInfo.DeserializeJson(json);
		case "GetWealthRequest": return GetWealthRequest.DeserializeJson(json);
		case "ReferralRequest": return ReferralRequest.DeserializeJson(json);
		case "CampaignAttributionRequest": return CampaignAttributionRequest.DeserializeJson(json);
		case "SyncFriendsRequest": return SyncFriendsRequest.DeserializeJson(json);
		case "SyncMyInfoRequest": return SyncMyInfoRequest.DeserializeJson(json);
		case "IsFriendsRegisteredRequest": return IsFriendsRegisteredRequest.DeserializeJson(json);
		case "IsFriendsOnlineRequest": return IsFriendsOnlineRequest.DeserializeJson(json);
		case "LevelDoneRequest": return LevelDoneRequest.DeserializeJson(json);
		case "LevelFailedRequest": return LevelFailedRequest.DeserializeJson(json);
		case "GetFriendInfoRequest": return GetFriendInfoRequest.DeserializeJson(json);
		case "GiftRequest": return GiftRequest.DeserializeJson(json);
		case "PlayerInfoRequest": return PlayerInfoRequest.DeserializeJson(json);
		case "SaveProgressRequest": return SaveProgressRequest.DeserializeJson(json);
		case "LoginToken": return LoginToken.DeserializeJson(json);
		case "PlayerInfoResponse": return PlayerInfoResponse.DeserializeJson(json);
		case "GiftResponse": return GiftResponse.DeserializeJson(json);
		case "FriendInfoResponse": return FriendInfoResponse.DeserializeJson(json);
		case "SaveProgressState": return SaveProgressState.DeserializeJson(json);
		case "TransactionContainer": return TransactionContainer.DeserializeJson(json);
		case "BonusResponse": return BonusResponse.DeserializeJson(json);
		case "DailyBonusConfig": return DailyBonusConfig.DeserializeJson(json);
		case "SyncFriend": return SyncFriend.DeserializeJson(json);
		case "ReportTransactionsRequest": return ReportTransactionsRequest.DeserializeJson(json);
		case "Transaction": return Transaction.DeserializeJson(json);
		case "P": return P.DeserializeJson(json);
		case "SaveTransaction": return SaveTransaction.DeserializeJson(json);
		case "SaveTransactions": return SaveTransactions.DeserializeJson(json);
		case "W": return W.DeserializeJson(json);
		case "Payment": return Payment.DeserializeJson(json);
		case "AuthRequest": return AuthRequest.DeserializeJson(json);
		case "AuthRequestWithData": return AuthRequestWithData.DeserializeJson(json);
		case "ErrorRequest": return ErrorRequest.DeserializeJson(json);
		// The hint "Error" is the one case whose string differs from the class it builds, so a
		// payload tagged "Error" becomes an ErrorException.
		case "Error": return ErrorException.DeserializeJson(json);
		case "GetFriendsResponse": return GetFriendsResponse.DeserializeJson(json);
		case "FriendInfo": return FriendInfo.DeserializeJson(json);
		case "CustomPrice": return CustomPrice.DeserializeJson(json);
		case "SpecialEvent": return SpecialEvent.DeserializeJson(json);
		case "ChallengeEvent": return ChallengeEvent.DeserializeJson(json);
		case "VideoAdEvent": return VideoAdEvent.DeserializeJson(json);
		case "SaleEvent": return SaleEvent.DeserializeJson(json);
		case "TriggerData": return TriggerData.DeserializeJson(json);
		case "OfferData": return OfferData.DeserializeJson(json);
		case "LevelsStatus": return LevelsStatus.DeserializeJson(json);
		case "CampaignInfo": return CampaignInfo.DeserializeJson(json);
		case "BonusHistoryHolder": return BonusHistoryHolder.DeserializeJson(json);
		case "Artifact": return Artifact.DeserializeJson(json);
		case "RewardsStatus": return RewardsStatus.DeserializeJson(json);
		case "Challenge": return Challenge.DeserializeJson(json);
		case "LevelUpdateInfo": return LevelUpdateInfo.DeserializeJson(json);
		case "CampaignProgress": return CampaignProgress.DeserializeJson(json);
		case "LevelProgress": return LevelProgress.DeserializeJson(json);
		case "MailboxItem": return MailboxItem.DeserializeJson(json);
		case "Mailbox": return Mailbox.DeserializeJson(json);
		case "BonusItem": return BonusItem.DeserializeJson(json);
		case "LevelFriendScoresRequest": return LevelFriendScoresRequest.DeserializeJson(json);
		case "LevelFriendScoresResponse": return LevelFriendScoresResponse.DeserializeJson(json);
		case "GetStarsRequest": return GetStarsRequest.DeserializeJson(json);
		case "GetStarsResponse": return GetStarsResponse.DeserializeJson(json);
		case "LevelConfigPatchRequest": return LevelConfigPatchRequest.DeserializeJson(json);
		case "LevelConfigPatchResponse": return LevelConfigPatchResponse.DeserializeJson(json);
		case "LevelConfigPatch": return LevelConfigPatch.DeserializeJson(json);
		case "RegisterGCMRequest": return RegisterGCMRequest.DeserializeJson(json);
		case "RegisterFCMRequest": return RegisterFCMRequest.DeserializeJson(json);
		case "HouseAdHistory": return HouseAdHistory.DeserializeJson(json);
		case "HouseAppInfo": return HouseAppInfo.DeserializeJson(json);
		case "ScheduledTaskStatusRequest": return ScheduledTaskStatusRequest.DeserializeJson(json);
		// An unknown hint, or a null typeHint (which matches no case), logs an error and returns
		// null, so callers must check the result before casting instead of expecting an exception.
		default : {
				// string.Concat treats a null hint as empty, so the message is still logged rather
				// than throwing.
				Debug.LogError(string.Concat("Unknown type hint ", typeHint));
				return null;
			}
		}
	}
}
