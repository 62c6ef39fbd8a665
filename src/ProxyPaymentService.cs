/*
 * Decorator that forwards each overridden call to the service given to SetPaymentService.
 * OnAuthorized is the only member that adds behavior: after the wrapped service handles it, all
 * login buttons are synced. Members of AbstractPaymentService that are not overridden here, such
 * as Init and GetItemPriceReal, run the base implementation on the proxy itself rather than on the
 * wrapped service. Forwarding calls made before SetPaymentService dereference a null field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProxyPaymentService:AbstractPaymentService {
    /// <summary>
    /// Protected so that subclasses can reach the wrapped service directly.
    /// </summary>
    protected AbstractPaymentService paymentService;

    /// <summary>
    /// Can be called again at any time; later calls then go to the new service.
    /// </summary>
    public void SetPaymentService(AbstractPaymentService paymentService) {
        this.paymentService = paymentService;
    }

    public override void ProcessGift(GiftResponse giftResponse) {
        paymentService.ProcessGift(giftResponse);
    }

    public override AuthRequest GetAuthRequest() {
        return paymentService.GetAuthRequest();
    }

    public override void Auth(string userID) {
        paymentService.Auth(userID);
    }

    public override void Purchase(PurchaseKind type) {
        paymentService.Purchase(type);
    }

    public override void OnFirstRun() {
        paymentService.OnFirstRun();
    }

    public override void SyncFriends(string syncData) {
        paymentService.SyncFriends(syncData);
    }

    public override string GetClientId() {
        return paymentService.GetClientId();
    }

    public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime) {
        paymentService.OnWealthChanged(type, newValue, delta, txType, updateTime);
    }

    public override void ParseParams(string userid = "") {
        paymentService.ParseParams(userid);
    }

    public override void IncomeTimerEnded(WealthType wealthType) {
        paymentService.IncomeTimerEnded(wealthType);
    }

    public override void CallStreamPublish(ShareObject shareObject, bool automatic) {
        paymentService.CallStreamPublish(shareObject, automatic);
    }

    public override string GetItemPrice(PurchaseKind type) {
        return paymentService.GetItemPrice(type);
    }

    public override string GetItemPriceLocalized(PurchaseKind kind) {
        return paymentService.GetItemPriceLocalized(kind);
    }

    public override void OnAuthorized() {
        paymentService.OnAuthorized();
        // Runs after the wrapped service's handler, so the buttons reflect the state that handler
        // produced.
        IntegrationCallbacks.SyncAllLoginButtons();
    }

    public override Language GetDefaultLanguage() {
        return paymentService.GetDefaultLanguage();
    }

    public override string GetPartnerName() {
        return paymentService.GetPartnerName();
    }

    public override void OverwriteUserId(string userid) {
        paymentService.OverwriteUserId(userid);
    }

    public override void InviteFriends(List<FriendInfo> friendList) {
        paymentService.InviteFriends(friendList);
    }

    public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
    }
}
