/*
 * Sets up invite buttons so that one callback is bound to a generic button and to the buttons of
 * each partner network. Only the button for the current partner, or the generic one, stays
 * visible. SyncInviteButton must run first: it selects the button that SetAutoFocus hands to an
 * IngamePopup and that SetButtonPositionAndEnable moves.
 */
using UnityEngine;

public class InviteButtons : MonoBehaviour {
    public UIButton InviteButton;
    public UIButton InviteButtonFb;
    public UIButton InviteButtonOk;
    public UIButton InviteButtonGoogle;
    public UIButton InviteButtonVK;
    public UIButton InviteButtonKakao;
    internal EventDelegate.Callback InviteAction;

    /// <summary>
    /// Every present button is first bound to the same callback, partner buttons are hidden and the
    /// generic button is shown. If friends are supported, one partner button is then chosen by
    /// partner kind, with any unlisted kind using the Facebook button. If friends are not
    /// supported, the generic button is hidden as well, so nothing stays visible.
    /// </summary>
    internal void SyncInviteButton(EventDelegate.Callback inviteFunction) {
        this.InviteAction = inviteFunction;
        if (InviteButtonFb != null) {
            NGUITools.SetActive(InviteButtonFb.gameObject, false);
            EventDelegate.Set(InviteButtonFb.onClick, inviteFunction);
        }
        if (InviteButtonOk != null) {
            NGUITools.SetActive(InviteButtonOk.gameObject, false);
            EventDelegate.Set(InviteButtonOk.onClick, inviteFunction);
        }
        if (InviteButtonGoogle != null) {
            NGUITools.SetActive(InviteButtonGoogle.gameObject, false);
            EventDelegate.Set(InviteButtonGoogle.onClick, inviteFunction);
        }
        if (InviteButtonVK != null) {
            NGUITools.SetActive(InviteButtonVK.gameObject, false);
            EventDelegate.Set(InviteButtonVK.onClick, inviteFunction);
        }
        if (InviteButtonKakao != null) {
            NGUITools.SetActive(InviteButtonKakao.gameObject, false);
            EventDelegate.Set(InviteButtonKakao.onClick, inviteFunction);
        }
        if (InviteButton != null) {
            NGUITools.SetActive(InviteButton.gameObject, true);
            EventDelegate.Set(InviteButton.onClick, inviteFunction);
        }
        if (Friends.IsFriendsSupported()) {
            switch (Auth.GetCurrentPartnerKind()) {
                case PartnerKind.Vk:
                    EnableInviteButton(InviteButtonVK);
                    break;
                case PartnerKind.Ok:
                case PartnerKind.OkAndroid:
                    EnableInviteButton(InviteButtonOk);
                    break;
                case PartnerKind.GooglePlus:
                    EnableInviteButton(InviteButtonGoogle);
                    break;
                case PartnerKind.Kakao:
                case PartnerKind.KakaoUnauthorized:
                    EnableInviteButton(InviteButtonKakao);
                    break;
                case PartnerKind.Facebook:
                    EnableInviteButton(InviteButtonFb);
                    break;
                default:
                    EnableInviteButton(this.InviteButtonFb);
                    break;
            }
        }
        else {
            DisableMainInviteButton();
        }
    }

    /// <summary>
    /// Button that was left visible; it is null until SyncInviteButton picks a partner button or
    /// falls back to the generic one.
    /// </summary>
    private GameObject autoFocusButton;

    /// <summary>
    /// A present partner button replaces the generic one. If the partner button is missing, the
    /// generic button stays visible and becomes the focus target; this assumes InviteButton is
    /// assigned.
    /// </summary>
    private void EnableInviteButton(UIButton newInviteButton) {
        if (newInviteButton != null) {
            this.autoFocusButton = newInviteButton.gameObject;
            NGUITools.SetActive(this.autoFocusButton, true);
            DisableMainInviteButton();
        }
        else {
            this.autoFocusButton = this.InviteButton.gameObject;
        }
    }

    private void DisableMainInviteButton() {
        if (InviteButton != null) {
            NGUITools.SetActive(InviteButton.gameObject, false);
        }
    }

    /// <summary>
    /// Attaches a new component to go with only the generic button and action set, and logs an
    /// error naming go. The caller must still run SyncInviteButton.
    /// </summary>
    public static InviteButtons Generate(GameObject go, UIButton inviteButton, EventDelegate.Callback inviteAction) {
        Debug.LogError("No invite button present:" + go.name, go);
        InviteButtons inviteButtons = go.AddComponent<InviteButtons>();
        inviteButtons.InviteButton = inviteButton;
        inviteButtons.InviteAction = inviteAction;
        return inviteButtons;
    }

    /// <summary>
    /// Does nothing until SyncInviteButton has picked a button.
    /// </summary>
    public void SetAutoFocus(IngamePopup ingamePopup) {
        if (this.autoFocusButton != null) {
            ingamePopup.SetAutoFocusButton(this.autoFocusButton);
            AutoFocusButton.Set(autoFocusButton);
        }
    }

    /// <summary>
    /// Needs SyncInviteButton to have chosen a button first; the button is moved in local space and
    /// activated.
    /// </summary>
    public void SetButtonPositionAndEnable(Vector3 position) {
        this.autoFocusButton.transform.localPosition = position;
        NGUITools.SetActive(autoFocusButton, true);
    }
}
