/*
 * Stands in for a store and social partner with local behaviour. Init runs the base setup and then
 * Auth. Auth either sends a device auth request or, when auth is disabled, goes straight to
 * OnAuthorized, which marks auth and saves ready. Purchases are granted at once through Payments
 * without any store. SyncFriends parses a JSON friend array and posts it to the server, which
 * returns the friend list to store.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

class CheatsPaymentService : StandalonePaymentService
{
    public override AuthRequest GetAuthRequest()
    {
        return new DeviceAuthRequest(GlobalSetup.deviceID, "ANDROID", string.Empty);
    }

	public override void Auth(string userID)
    {
        if (global::Auth.IsAuthEnabled())
        {
            // When the request is sent, readiness is expected to come from the auth flow's
            // completion through OnAuthorized.
            StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
        }
        else
        {
            OnAuthorized();
        }
    }

    public override void OnAuthorized()
    {
        // The base handling runs first; after it, auth readiness and then save readiness are
        // signalled in that order.
        base.OnAuthorized();
        
        global::Auth.SetReady();
        
        Integration.OnAuthorizationSuccessSaveReady();
    }

    public override void ParseParams(string userid = "")
    {
    }

    public override void InviteFriends(List<FriendInfo> friendList)
    {
        Debug.Log("Inviting friends:" + GetPartnerName());
    }

    public override string GetPartnerName()
    {
        return "DUA";
    }

    public override void OverwriteUserId(string userid)
    {
    }

    public override void Init(string userid)
    {
        // Base setup must run before Auth, because Auth may build a request and start a coroutine.
        base.Init(userid);
        Auth(userid);
    }

	public override void Purchase(PurchaseKind type)
    {
        switch(type)
        {
            case PurchaseKind.premium_account:
                // Premium and no-ads pass 1 for both numeric arguments instead of a ruby count.
                Payments.PurchaseMade(type, 1, 1, string.Empty, string.Empty, string.Empty);
                break;
            case PurchaseKind.no_ads:
                Payments.PurchaseMade(type, 1, 1, string.Empty, string.Empty, string.Empty);
                break;
            default:
                // For other kinds, the first number is the current ruby balance plus the item's
                // value, and the second is the value alone. For example, with 100 rubies and an
                // item worth 50, it passes 150 and 50.
                Payments.PurchaseMade(type, Wealth.Get(WealthType.RUBIES) + Payments.GetItemValue(type), Payments.GetItemValue(type), string.Empty, string.Empty, string.Empty);
                break;
        }
    }

    public override void OnFirstRun()
    {
    }

    public override void SyncFriends(string syncData)
    {
        // Null, empty or this literal marker string means there is no friend data, so nothing is
        // sent.
        if (string.IsNullOrEmpty(syncData) || syncData == "TestVKFriends")
        {
            return;
        }

        JSONArray array = JSONArray.Parse(syncData);
        // An empty array sends no request.
        if (array.Length > 0)
        {
            List<SyncFriend> fList = new List<SyncFriend>();
            foreach (JSONValue jFriend in array)
            {
                SyncFriend sFriend = SyncFriend.Deserialize(jFriend.ToString());
                fList.Add(sFriend);
            }

            List<AbstractRequest> requets = new List<AbstractRequest>();

            foreach (SyncFriend sf in fList)
            {
                // Each parsed friend is rebuilt as a fresh request with its last argument null.
                requets.Add(new SyncFriend(sf.uid, sf.name, sf.photo, sf.lastName, null));
            }

            Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), requets, (request) => 
            {
                GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                // The server's list replaces the local friends only when it is present; a failed
                // request is ignored by the empty error callback.
                if (response.friends != null)
                {
                    Friends.UpdateFriends(response.friends);
                }
            }, (request) => 
            {
            });
        }
    }

    public override string GetClientId()
    {
        return GlobalSetup.deviceID;
    }

    public override Language GetDefaultLanguage()
    {
        return Language.English;
    }

    public override bool EnabledLeaderboards()
    {
        return true;
    }
}
