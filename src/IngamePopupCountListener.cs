/*
 * Hides or shows one UI object and one world object depending on whether any popup is listed, and
 * can print the visible and total popup counts to a label. It subscribes to IngamePopup's static
 * count event in Awake and unsubscribes in OnDestroy. It also recounts on Start, OnEnable and
 * CallResize. The tile moves run only when the listed count goes from zero to non-zero or back.
 */
using UnityEngine;

public class IngamePopupCountListener : MonoBehaviour {
    public UILabel label;
    public GameObject enableDisableGameObject;
    public GameObject enableDisableGameObjectWorld;

    /// <summary>
    /// Last total count seen, so Change runs only when the total differs from the previous call.
    /// </summary>
    private int prevPopupCount = 0;
    /// <summary>
    /// Tracks the current state so Hide and Show start a tile move only on a real switch, not on
    /// every recount.
    /// </summary>
    private bool visible = true;

    internal void Awake() {
        IngamePopup.onPopupCountChange += OnPopupCountChange;
        OnPopupCountChange();
    }

    private void OnDestroy() {
        IngamePopup.onPopupCountChange -= OnPopupCountChange;
    }

    public void CallResize() {
        OnPopupCountChange();
    }

    private void Start() {
        OnPopupCountChange();
    }

    void OnEnable() {
        OnPopupCountChange();
    }

    /// <summary>
    /// Uses the total list count, not the visible count, so hidden persistent popups still keep the
    /// objects hidden.
    /// </summary>
    protected virtual void OnPopupCountChange() {
        int allPopups = IngamePopup.GetAllPopupCount();
        int visiblePopups = IngamePopup.GetVisiblePopupCount();
        if (label != null) {
            label.text = "Visible:" + visiblePopups + " - all:" + allPopups;
        }
        if (allPopups != prevPopupCount) {
            prevPopupCount = allPopups;
            Change();
        }
        if (allPopups > 0) {
            if (visible) {
                Hide();
                visible = false;
            }
        }
        else {
            if (!visible) {
                Show();
                visible = true;
            }
        }
    }

    private void Change() {
        return;
    }

    /// <summary>
    /// Tile index -1 moves the objects out. The final argument tells StartTilesMove whether it is
    /// the world-space object.
    /// </summary>
    private void Hide() {
        if (enableDisableGameObject != null) {
            GuiSettings.StartTilesMove(enableDisableGameObject, -1, false, null);
        }
        if (enableDisableGameObjectWorld != null) {
            GuiSettings.StartTilesMove(enableDisableGameObjectWorld, -1, true, null);
        }
    }

    /// <summary>
    /// Tile index 0 moves the objects back into place.
    /// </summary>
    private void Show() {
        if (enableDisableGameObject != null) {
            GuiSettings.StartTilesMove(enableDisableGameObject, 0, false, null);
        }
        if (enableDisableGameObjectWorld != null) {
            GuiSettings.StartTilesMove(enableDisableGameObjectWorld, 0, true, null);
        }
    }
}
