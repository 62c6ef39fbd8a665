/*
 * Drives one popup window's life: it is shown with a short delayed slide-in and hidden with a
 * tweened slide-out, while a static list tracks every popup so that depth, pausing, back-button
 * handling and tiled positioning all work across popups. A show runs StartDefaultAnimation, then
 * PrepareDepth (depth offset, input blocker, pause, alpha tweens), then waits a few frames in
 * Update before RealStartAnimation, and StartAnimationCompleted re-enables input. Close leads to
 * SlowHide, whose tween-finished callback unpauses, runs onClose, deactivates, and for
 * non-persistent popups destroys the object and drops it from the list. Subclasses hook in through
 * the Manual* and Before/After virtual methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * All popup UIs must be not directly children of UIRoot, because its layout settings cannot be easily changed. 
 */

public class IngamePopup : MonoBehaviour {
    /// <summary>
    /// Depth used for the first popup when no other popup is shown and settled; later popups stack
    /// above it.
    /// </summary>
    private const int PopupStartDepth = 500;
    /// <summary>
    /// Added to the top shown popup's main panel depth for each new popup, e.g. 500 + 290 = 790 for
    /// the second popup.
    /// </summary>
    private const int PopupDepthOffset = 290;

    public UIButton CloseCross;
    public UIButton CloseButton;

    /**Fallback*/
    public GameObject AutoFocusButton;

    /// <summary>
    /// Autofocus component created for the current focus target; kept so its autofocus can be
    /// removed before switching to another button.
    /// </summary>
    private AutoFocusButton autoFocusButtonComponent;
    public bool wideScreen;
    public int minWideScreenWidth;

    internal Action onClose;
    public bool persistent;
    /// <summary>
    /// True from PrepareDepth until SlowHide starts; visible counts, Escape handling and the pause
    /// logic read this flag.
    /// </summary>
    private bool popupShown;

    /// <summary>
    /// True while the close tween runs; it stops a second hide, a delayed start, and tile moves on
    /// a popup that is leaving.
    /// </summary>
    private bool popupInHidingProcess;

    /// <summary>
    /// Full-screen invisible widget with a box collider at depth 50000, created once in
    /// SetCollider; it is active only during animations so clicks cannot reach the buttons.
    /// </summary>
    private GameObject disableCollider;

    public delegate void OnPopupCountChange();

    /// <summary>
    /// Static event raised whenever the popup list or a popup's shown state changes; listeners
    /// recount with GetVisiblePopupCount and GetAllPopupCount.
    /// </summary>
    public static OnPopupCountChange onPopupCountChange;

    private UIWidget disableColliderWidget;
    /// <summary>
    /// The main panel plus every child panel, rebuilt by UpdatePanelsAndTextures; depth offsets and
    /// alpha tweens are applied to this list.
    /// </summary>
    internal List<UIPanel> panels = new List<UIPanel>();
    private UIPanel mainUIPanel;
    private MainPanel mainPanelForAnimation;
    private SidePanel sidePanelForAnimation;
    internal ProgressAbstract currentPlayer;
    internal IngamePopup parentPopup;
    /// <summary>
    /// Shared by all popups: set only when a popup paused a game that was running, so Unpause never
    /// resumes a pause that something else started.
    /// </summary>
    private static bool wasPausedByPopup;
    private UnityEngine.Object postEffect;
    internal WindowBackgroundCloser windowBackgroundCloser;
    /// <summary>
    /// tickEnabled, tickPassed and tickCount delay RealStartAnimation by MaxTickCount Update frames
    /// after StartDefaultAnimation.
    /// </summary>
    private bool tickPassed;
    private bool tickEnabled;
    private int tickCount;
    private System.Action onEscAction;
    private int MaxTickCount = 4;

    /// <summary>
    /// Ordered oldest to newest; SetCollider moves a popup to the end on each show, so the last
    /// entries are the most recent popups.
    /// </summary>
    public static List<IngamePopup> popups = new List<IngamePopup>();

    /// <summary>
    /// Each frame this handles the back button for the topmost popup, runs the subclass update
    /// while shown, and counts the start delay. With MaxTickCount 4, RealStartAnimation runs on the
    /// fourth Update after StartDefaultAnimation.
    /// </summary>
    protected void Update() {
        if (Utils.BackButtonWasPressed()) {
            CloseLast();
        }
        if (popupShown) {
            ManualUpdate();
        }
        if (tickEnabled && !tickPassed) {
            tickCount++;
            if (tickCount >= MaxTickCount) {
                tickPassed = true;
                RealStartAnimation();
            }
        }
    }


    /// <summary>
    /// Removing the popup here keeps a destroyed popup out of the static list and notifies count
    /// listeners.
    /// </summary>
    protected void OnDestroy() {
        RemovePopupFromList(this);
        ManualOnDestroy();
    }

    /// <summary>
    /// Runs on every show, not only once. EventDelegate.Set replaces the click list, so repeated
    /// shows do not stack Close handlers; ManualAwake and ManualStart also run again each time.
    /// </summary>
    private void AwakeFirst() {
        mainUIPanel = GetComponent<UIPanel>();
        mainPanelForAnimation = GetComponentInChildren<MainPanel>();
        sidePanelForAnimation = GetComponentInChildren<SidePanel>();
        if (CloseCross != null) {
            EventDelegate.Set(CloseCross.onClick, Close);
        }
        if (CloseButton != null) {
            EventDelegate.Set(CloseButton.onClick, Close);
        }
        ManualAwake();
        ManualStart();
    }

    protected internal virtual bool
        AutofocusSetFromCode() {
        return false;
    }

    protected internal virtual int GetMinVersion() {
        return 1;
    }

    protected internal virtual int GetVersion() {
        return 1;
    }

    /// <summary>
    /// Returns null when the popup passes its checks, otherwise a message. It fails when the
    /// minimum version is above the version, or when other buttons exist but no autofocus is found
    /// and the subclass does not set one from code.
    /// </summary>
    public string GetIntegrityCheckError() {
        if (GetMinVersion() > GetVersion()) {
            return string.Format("Version {0} is smaller than {1}", GetVersion(), GetMinVersion());
        }
        if (!PopupManager.HasPopupAutoFocus(this) && PopupManager.HasPopupAutoFocusOtherButtons(this) && !AutofocusSetFromCode()) {
            return "cant detect autofocus";
        }
        return null;
    }

    protected virtual void ManualUpdate() {
    }

    protected virtual void ManualOnDestroy() {
    }

    protected virtual void ManualAwake() {
    }

    protected virtual void ManualStart() {
    }

    private void RemovePopupFromList(IngamePopup ingamePopup) {
        if (ingamePopup == null) {
            return;
        }
        if (popups.Contains(ingamePopup)) {
            popups.Remove(ingamePopup);
            SyncVisibility();
        }
    }

    private void SyncVisibility() {
        if (onPopupCountChange != null) {
            onPopupCountChange.Invoke();
        }
    }

    /// <summary>
    /// Removing and then re-adding moves this popup to the end of the list, so it becomes the
    /// newest entry even if it was already listed. The blocker is built only on the first call and
    /// starts inactive at the UI root size. Panels are re-collected afterwards, so ApplyDepth sees
    /// child panels added since the last show.
    /// </summary>
    protected void SetCollider() {
        RemovePopupFromList(this);

        if (!popups.Contains(this)) {
            popups.Add(this);
            SyncVisibility();
        }
        if (disableCollider == null) {
            disableCollider = new GameObject("DisableCollider");
            disableCollider.gameObject.layer = gameObject.layer;
            disableCollider.transform.parent = transform;
            disableCollider.transform.localScale = Vector3.one;
            disableCollider.transform.localPosition = new Vector3(0, 0, 0);
            disableColliderWidget = disableCollider.AddComponent<UIWidget>();

            disableColliderWidget.autoResizeBoxCollider = true;
            disableColliderWidget.depth = 50000;
            disableColliderWidget.width = GuiBase.GetUIRootWidth();
            disableColliderWidget.height = GuiBase.GetUIRootHeight();
            disableCollider.SetActive(false);
            disableCollider.AddComponent<BoxCollider>();
            NGUITools.UpdateWidgetCollider(disableCollider);
        }
        UpdatePanelsAndTextures();
    }

    /// <summary>
    /// Does nothing if the game is already paused, which leaves the flag clear so that closing the
    /// popup will not unpause.
    /// </summary>
    protected void Pause() {
        if (!GlobalLogic.IsPaused()) {
            GlobalLogic.Pause();
            wasPausedByPopup = true;
        }
    }

    /// <summary>
    /// Resumes only when a popup did the pausing and no popup is still shown. SlowHide clears
    /// popupShown before its tween ends, so the closing popup is not counted.
    /// </summary>
    protected void Unpause() {
        if (wasPausedByPopup && GetVisiblePopupCount() == 0) {
            GlobalLogic.Unpause();
            wasPausedByPopup = false;
        }
    }

    protected void RestoreState() {
    }

    /// <summary>
    /// Tweens move the MainPanel child when there is one, otherwise the whole popup.
    /// </summary>
    public GameObject GetAnimationObject() {
        if (mainPanelForAnimation != null) {
            return mainPanelForAnimation.gameObject;
        }
        return gameObject;
    }

    /// <summary>
    /// Unity's overloaded equality makes this == null true for a destroyed component; callers get
    /// null and a warning instead of an exception.
    /// </summary>
    public GameObject GetGameObject() {
        if (this == null || gameObject == null) {
            Debug.LogWarning("GameObject || this = null for " + name);
            return null;
        }
        return gameObject;
    }

    private void UpdatePanelsAndTextures() {
        panels = new List<UIPanel>();
        if (mainUIPanel != null) {
            panels.Add(mainUIPanel);
        }

        foreach (UIPanel panel in transform.GetComponentsInChildren<UIPanel>(true)) {
            if (!panels.Contains(panel)) {
                panels.Add(panel);
            }
        }
    }

    internal void StartAnimation() {
        StatisticCollector.SendEventHit("Popups", gameObject.name, "Shown", -1);
        StartDefaultAnimation();
    }

    private float GetStartAlpha(UIPanel uiPanel) {
        return 1f;
    }

    private float GetStartAlpha(UITexture uiTexture) {
        return 1f;
    }

    /// <summary>
    /// The old target loses its autofocus before the new one gets it. If the new button's UIButton
    /// is disabled, no new autofocus is set.
    /// </summary>
    internal void SetAutoFocusButton(GameObject newAutoFocusButton) {
        if (autoFocusButtonComponent != null) {
            autoFocusButtonComponent.RemoveAutofocus();
        }
        AutoFocusButton = newAutoFocusButton;
        StartAutoFocusButtonAnimation();
    }


    /**
     * Although this method may look like PrepareStartAnimation it has another purpose - it prepares this popup UI for the calculation of popup panels position.
     */

    internal void PrepareDepth(bool calculateDepth = true) {
        int lastDepth = 0;
        if (calculateDepth) {
            lastDepth = GetLastDepth() + PopupDepthOffset;
        }
        UICamera.selectedObject = null;
        StartAutoFocusButtonAnimation();
        ButtonScaling.ResetDelay();
        Pause();
        SetCollider();
        BeforeStartAnimation();
        popupShown = true;
        SyncVisibility();
        if (GuiSettings.AlphaAnimationsPopups()) {
            foreach (UIPanel panel in panels) {
                panel.alpha = 0;
                TweenAlpha alpha = TweenAlpha.Begin(panel.gameObject, 0.3f, GetStartAlpha(panel));
                alpha.from = 0;
            }
        }

        ApplyDepth(lastDepth);
        postEffect = GuiSettings.AddPostEffect(postEffect);
        PrepareAnimation();
    }

    /// <summary>
    /// Fallback order: the assigned button if it and its parents are active, then CloseButton, then
    /// CloseCross, then null. A fallback close button is returned without checking whether it is
    /// active.
    /// </summary>
    public GameObject GetAutoFocusButton() {
        GameObject autoFocusGameObject = AutoFocusButton;
        if (autoFocusGameObject == null || (autoFocusGameObject != null &&
                                            (autoFocusGameObject.activeSelf == false || autoFocusGameObject.activeInHierarchy == false))) {
            if (CloseButton != null) {
                autoFocusGameObject = CloseButton.gameObject;
            }
            else if (CloseCross != null) {
                autoFocusGameObject = CloseCross.gameObject;
            }
            else {
                autoFocusGameObject = null;
            }
        }
        return autoFocusGameObject;
    }

    private void StartAutoFocusButtonAnimation() {
        GameObject autoFocusGameObject = GetAutoFocusButton();
        if (autoFocusGameObject != null) {
            UIButton uiButton = autoFocusGameObject.GetComponent<UIButton>();
            if (uiButton != null && uiButton.isEnabled == false) {
                Debug.Log("Autofocus button is not enableeeed");
                return;
            }
        }
        // The global:: prefix is needed because the AutoFocusButton field hides the type name. A
        // null target is passed through when no button is found.
        autoFocusButtonComponent = global::AutoFocusButton.Set(autoFocusGameObject);
    }

    /**
     * This is called after ApplyDepth.
     */

    internal void PrepareAnimation() {
        DisableButtons();
        GuiSettings.SetStartPosition(GetAnimationObject().transform, mainPanelForAnimation, new Vector3());
        if (sidePanelForAnimation != null) {
            sidePanelForAnimation.transform.localPosition = sidePanelForAnimation.GetStartPosition();
        }
    }

    /// <summary>
    /// When MaxTickCount is 0 the slide-in starts in the same frame; otherwise Update starts it
    /// after that many frames.
    /// </summary>
    internal void StartDefaultAnimation() {
        GetGameObject().SetActive(true);
        AwakeFirst();
        PrepareDepth(true);
        if (MaxTickCount == 0) {
            RealStartAnimation();
        }
        else {
            tickEnabled = true;
            tickPassed = false;
        }
    }

    /// <summary>
    /// A popup closed during the frame delay is not started, because SlowHide has cleared
    /// popupShown. The move tween calls StartAnimationCompleted when it ends. The scale tween
    /// widens x from 0.7 to 1 over 0.3 s. mainUIPanel must exist.
    /// </summary>
    internal void RealStartAnimation() {
        if (IsPopupNotShownOrInHidingProcess()) {
            Debug.LogWarning("Popup " + gameObject.name + " is not shown or already in iding process! Shown: " + popupShown + " In hiding: " + popupInHidingProcess);
            return;
        }

        GetGameObject().SetActive(true);
        tickEnabled = false;
        tickPassed = true;
        Vector3 startPosition = Vector3.zero;
        GuiSettings.StartPopupMovement(GetAnimationObject(), startPosition, StartAnimationCompleted, null, 0);
        ResetPopupPositions();
        if (GuiSettings.HasPopupScaleAnimation()) {
            TweenScale scaleTween = TweenScale.Begin(GetAnimationObject(), 0.3f, Vector3.one);
            scaleTween.from = new Vector3(0.7f, 1, 1);
            GuiSettings.SetEaseMethod(scaleTween, UITweener.Method.BubblingIn);
        }
        EnableGameObject();

        mainUIPanel.Refresh();
    }

    /// <summary>
    /// The side panel opens only for the popup in focus. This may run more than once, because
    /// ResetPopupPositions also passes it as the tile-move callback.
    /// </summary>
    internal void StartAnimationCompleted() {
        if (IsInFocus() && sidePanelForAnimation != null) {
            sidePanelForAnimation.Show();
        }
        EnableButtons();
        AfterStartAnimation();
    }

    private void EnableGameObject() {
        if (GetGameObject() != null) {
        }
    }

    private void DisableGameObject() {
        if (GetGameObject() != null) {
            NGUITools.SetActiveSelf(GetGameObject(), false);
        }
    }

    /// <summary>
    /// Adds to existing depths instead of setting them, so a panel at 10 with offset 790 ends at
    /// 800.
    /// </summary>
    private void ApplyDepth(int depthIndex) {
        foreach (UIPanel panel in panels) {
            panel.depth += depthIndex;
        }
    }

    /// <summary>
    /// Registers panels created under root after the show and lifts them by the main panel's depth.
    /// Panels already in the list are skipped so their offset is not applied twice.
    /// </summary>
    public void ApplyDepth(Transform root) {
        foreach (UIPanel panel in root.GetComponentsInChildren<UIPanel>()) {
            if (!panels.Contains(panel)) {
                panel.depth += mainUIPanel.depth;
                panels.Add(panel);
            }
        }
    }


    protected virtual void AfterStartAnimation() {
    }

    /// <summary>
    /// Compares GameObjects so the caller's own popup is skipped. Each Close starts a tween, and
    /// list removal happens in the tween callback, not during this loop.
    /// </summary>
    public static void CloseAllButThis(IngamePopup currentPopup) {
        foreach (IngamePopup popup in popups) {
            if (popup.gameObject != currentPopup.gameObject) {
                popup.Close();
            }
        }
    }

    protected virtual void BeforeStartAnimation() {
    }

    /// <summary>
    /// Builds keyboard or gamepad navigation. Content buttons come first, then CloseButton and
    /// CloseCross are added last. Each button's right/down links point to the previous one, and the
    /// previous button's left/up links point back, but only where both of that pair are unset. The
    /// first button whose collider is enabled is marked startsSelected. It is toggled off and on so
    /// UIButtonKeys runs its enable logic again, and it is selected if nothing active is selected,
    /// otherwise it only gets a hover.
    /// </summary>
    private void AddUIButtonKeys() {
        List<GameObject> uiButtons = new List<GameObject>();
        foreach (UIButton uiButton in transform.GetComponentsInChildren<UIButton>()) {
            if (CloseCross != null && uiButton.gameObject == CloseCross.gameObject) {
                continue;
            }
            if (CloseButton != null && uiButton.gameObject == CloseButton.gameObject) {
                continue;
            }
            if (!uiButtons.Contains(uiButton.gameObject)) {
                uiButtons.Add(uiButton.gameObject);
            }
        }
        foreach (UIImageButton uiButton in transform.GetComponentsInChildren<UIImageButton>()) {
            if (CloseCross != null && uiButton.gameObject == CloseCross.gameObject) {
                continue;
            }
            if (CloseButton != null && uiButton.gameObject == CloseButton.gameObject) {
                continue;
            }
            if (!uiButtons.Contains(uiButton.gameObject)) {
                uiButtons.Add(uiButton.gameObject);
            }
        }
        if (CloseButton != null) {
            uiButtons.Add(CloseButton.gameObject);
        }
        if (CloseCross != null) {
            uiButtons.Add(CloseCross.gameObject);
        }
        GameObject prevUiButton = null;
        foreach (var uiButton in uiButtons) {
            Debug.Log(uiButton.name);
            UIButtonKeys buttonKeys = uiButton.GetComponent<UIButtonKeys>() ?? uiButton.AddComponent<UIButtonKeys>();
            if (prevUiButton != null) {
                var prevButtonKeys = prevUiButton.GetComponent<UIButtonKeys>();
                if (buttonKeys.selectOnRight == null && buttonKeys.selectOnDown == null) {
                    buttonKeys.selectOnRight = prevButtonKeys;
                    buttonKeys.selectOnDown = prevButtonKeys;
                }
                if (prevButtonKeys.selectOnLeft == null && prevButtonKeys.selectOnUp == null) {
                    prevButtonKeys.selectOnLeft = uiButton.GetComponent<UIButtonKeys>();
                    prevButtonKeys.selectOnUp = uiButton.GetComponent<UIButtonKeys>();
                }
            }

            prevUiButton = uiButton;
        }
        foreach (GameObject uiButton in uiButtons) {
            if (uiButton.GetComponent<Collider>().enabled) {
                Debug.Log("Activew: " + uiButton.name);
                uiButton.GetComponent<UIButtonKeys>().startsSelected = true;
                uiButton.GetComponent<UIButtonKeys>().enabled = false;
                uiButton.GetComponent<UIButtonKeys>().enabled = true;
                if (!NGUITools.GetActive(UICamera.selectedObject)) {
                    UICamera.selectedObject = uiButton;
                }
                else {
                    UICamera.Notify(uiButton, "OnHover", true);
                }
                break;
            }
        }
    }

    protected virtual void BeforeClose() {
    }

    public bool IsActive() {
        return gameObject.activeSelf && popupShown;
    }

    /// <summary>
    /// Tile layout and focus checks count only popups that are shown and not closing.
    /// </summary>
    public bool IsActiveForMove() {
        return IsActive() && popupInHidingProcess == false;
    }


    internal bool IsPopupNotShownOrInHidingProcess() {
        return !popupShown || popupInHidingProcess;
    }

    /// <summary>
    /// Does nothing for popups that are not shown or are already closing, so repeated Close calls
    /// are ignored. popupShown is cleared before the tween so counts and Unpause treat this popup
    /// as gone at once. The end position adds the close offsets, and y is clamped to the UI root
    /// height, e.g. 100 + 2000 is cut to 1280 on a 1280-high root. The one-shot finish callback
    /// clears the hiding flag, unpauses, runs onClose only when closing, and runs the popup queue.
    /// It then deactivates the object, and destroys and unlists it unless persistent; persistent
    /// popups stay listed but hidden.
    /// </summary>
    public void SlowHide(bool close = false) {
        if (this == null) {
            Debug.LogWarning("Popup already terminated! Cannot slowHide");
            return;
        }
        if (IsPopupNotShownOrInHidingProcess()) {
            Debug.LogWarning("Not Hiding popup " + popupShown + "-" + popupInHidingProcess + " - " + transform.name);
            return;
        }


        CheckInvisiblePopups(mainUIPanel.depth);

        BeforeClose();
        GuiSettings.RemovePostEffect(postEffect);

        if (popupShown || popupInHidingProcess) {
            popupShown = false;
            SyncVisibility();
            popupInHidingProcess = true;
            DisableButtons();
            if (GuiSettings.AlphaAnimationsPopups()) {
                TweenAlpha allPopupTween = TweenAlpha.Begin(GetGameObject(), 0.3f, 0);
                allPopupTween.from = 1;
                foreach (UIPanel panel in panels) {
                    if (panel != null) {
                        TweenAlpha.Begin(panel.gameObject, 0.3f, 0);
                    }
                }
            }
            Vector3 originalPosition = GetAnimationObject().transform.localPosition;
            Vector3 endPosition = originalPosition +
                                  new Vector3(GuiSettings.ShowHidePositionCloseX(), GuiSettings.ShowHidePositionCloseY(), 0f);
            //Small hack to fix left side popups
            endPosition.y = Mathf.Min(endPosition.y, GuiBase.GetUIRootHeight());

            if (sidePanelForAnimation != null) {
                sidePanelForAnimation.Hide();
            }
            if (windowBackgroundCloser != null) {
                windowBackgroundCloser.EndAnimation(0.3f);
            }
            TweenPosition tweenPosition = TweenPosition.Begin(GetAnimationObject(), 0.3f, endPosition);
            tweenPosition.from = originalPosition;
            GuiSettings.SetEaseMethod(tweenPosition, UITweener.Method.BubblingOut);

            if (GuiSettings.HasPopupScaleAnimation()) {
                TweenScale scaleTween = TweenScale.Begin(GetAnimationObject(), 0.3f, new Vector3(0.7f, 1, 1));
                GuiSettings.SetEaseMethod(scaleTween, UITweener.Method.BubblingOut);
            }
            tweenPosition.onFinished.Clear();

            EventDelegate.Set(tweenPosition.onFinished, () => {
                GameObject popupObject = GetGameObject();
                popupInHidingProcess = false;
                Unpause();
                if (close && onClose != null) {
                    onClose.Invoke();
                }

                GuiBase.RunPopupQueue();
                if (popupObject == null) {
                    Debug.LogError("Game object already is null!");
                    return;
                }
                NGUITools.SetActiveSelf(popupObject, false);
                if (close && !persistent) {
                    NGUITools.Destroy(popupObject);
                    RemovePopupFromList(this);
                }
                ResetPopupPositions();
            }, true);
            GuiSettings.PlayClosePopupSound();
        }
        else {
            DisableGameObject();
            if (close) {
                if (onClose != null) {
                    onClose.Invoke();
                }
                if (!persistent) {
                    NGUITools.Destroy(GetGameObject());
                }
            }
        }
    }


    /// <summary>
    /// Clearing onClose first closes the popup without running its close callback.
    /// </summary>
    public void Cancel() {
        onClose = null;
        Close();
    }

    public void Close() {
        ZenmerexHelper.HideBanner();
        SlowHide(true);
    }

    /// <summary>
    /// The blocker is resized on each use so it still covers the root after the screen size
    /// changes. It needs SetCollider to have run first, otherwise only a warning is logged.
    /// </summary>
    protected void DisableButtons() {
        if (disableCollider != null) {
            disableCollider.SetActive(true);
            disableColliderWidget.width = GuiBase.GetUIRootWidth();
            disableColliderWidget.height = GuiBase.GetUIRootHeight();
        }
        else {
            Debug.LogWarning("disable collider not found!");
        }
    }

    protected void EnableButtons() {
        if (disableCollider != null) {
            disableCollider.SetActive(false);
        }
        else {
            Debug.LogWarning("disable collider not found!");
        }
    }

    /*
  * Only popups shown are counted
  */

    private int GetLastDepth() {
        int visiblePopupCount = GetVisiblePopupCount();
        if (visiblePopupCount > 0) {
            IngamePopup ingamePopup = popups[popups.Count - 1];
            foreach (IngamePopup popup in popups) {
                if (popup.popupShown && !popup.popupInHidingProcess) {
                    ingamePopup = popup;
                    continue;
                }
            }
            if (ingamePopup.IsPopupNotShownOrInHidingProcess()) {
                return PopupStartDepth;
            }
            UIPanel lastPanel = ingamePopup.mainUIPanel;
            return lastPanel.depth;
        }
        return PopupStartDepth;
    }

    /// <summary>
    /// Only the newest shown or closing popup reacts. A closing one has popupShown false, so the
    /// key is ignored during a close tween.
    /// </summary>
    private static void CloseLast() {
        if (popups.Count > 0) {
            IngamePopup popup = GetLastVisiblePopup();
            if (popup != null && popup.popupShown) {
                popup.OnEscape();
            }
        }
        else {
            Debug.Log("No popups found!");
        }
    }

    internal void SetOnEscapeAction(System.Action action) {
        onEscAction = action;
    }

    /// <summary>
    /// A custom Escape action takes priority. Otherwise the popup closes only if it has a close
    /// button or an onClose callback, so popups without these stay open.
    /// </summary>
    private void OnEscape() {
        if (onEscAction != null) {
            Debug.Log("Executing on ESC command for " + name);
            onEscAction.Invoke();
        }
        else if (CloseCross != null || this.CloseButton != null || onClose != null) {
            Close();
        }
        else {
            Debug.Log("Unable to close via-Esc");
        }
    }

    /// <summary>
    /// Popups in their close tween are not counted because popupShown is already false.
    /// </summary>
    public static int GetVisiblePopupCount() {
        if (popups.Count == 0) {
            return 0;
        }
        int visibleCount = 0;
        foreach (IngamePopup ingamePopup in popups) {
            if (ingamePopup.popupShown) {
                visibleCount++;
            }
        }
        return visibleCount;
    }

    public static int GetAllPopupCount() {
        return popups.Count;
    }

    public static IngamePopup GetLastVisiblePopup() {
        return popups.FindLast(popup => popup.popupShown || popup.popupInHidingProcess);
    }

    /// <summary>
    /// Also reports true in a game scene while the config options panel is open and not in its
    /// one-level mode, even with no popups.
    /// </summary>
    public static bool PopupsShown() {

        if (The.scenesLogic.IsGameScene() &&ConfigPanel.instance != null &&  ConfigPanel.instance.optionPanelShown && !ConfigPanel.instance.IsOneLevel()) {
            return true;
        }

        return GetVisiblePopupCount() > 0;
    }

    private static void CheckInvisiblePopups(int thisDepth) {
    }

    /// <summary>
    /// Refreshes autofocus on every listed popup. With tiles on, shown popups that are not closing
    /// get indexes from count-1 down to 0 in list order, so the newest is 0; for three popups that
    /// is 2, 1, 0. Side panels of all but index 0 are hidden.
    /// </summary>
    private static void ResetPopupPositions() {

        foreach (IngamePopup popup in popups) {
            popup.StartAutoFocusButtonAnimation();
        }
        if (GuiSettings.EnabledPopupTiles()) {
            int shownPopup = 0;
            List<IngamePopup> popupCopy = new List<IngamePopup>();
            foreach (IngamePopup popup in popups) {
                if (popup.IsActiveForMove()) {
                    shownPopup++;
                    popupCopy.Add(popup);
                    continue;
                }
            }
            shownPopup--;

            foreach (IngamePopup popup in popupCopy) {
                GuiSettings.StartTilesMove(popup.GetAnimationObject(), shownPopup, false, popup.StartAnimationCompleted);
                if (popup.sidePanelForAnimation != null && shownPopup != 0) {
                    popup.sidePanelForAnimation.Hide();
                }
                shownPopup--;
            }
        }
    }

    /// <summary>
    /// With tiles, scanning starts from the newest popup and the first shown, non-closing one
    /// decides the result: true only if it is this popup. With tiles off, or with no such popup, it
    /// returns true.
    /// </summary>
    private bool IsInFocus() {
        if (GuiSettings.EnabledPopupTiles()) {
            int shownPopup = 0;
            for (int i = popups.Count - 1; i >= 0; i--) {
                IngamePopup popup = popups[i];
                if (popup.IsActiveForMove()) {
                    if (popup == this && shownPopup == 0) {
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    continue;
                }
            }
        }
        return true;
    }

    public void Reset() {
        Debug.Log("Resetting popup:" + name);
    }

    public void SetAsPreloaded() {
        Debug.Log("SetAsPreloaded popup:" + name);
        // Moving the popup 100000 units on every axis puts it far outside the visible UI while it
        // stays loaded.
        transform.localPosition = Vector3.one * 100000;
    }
}
