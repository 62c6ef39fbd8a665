/*
 * Shows the level intro popup and closes it on its own after a delay. ShowPopup does nothing but
 * log while a win, lose or life-lost popup is open. Otherwise it takes the preloaded instance,
 * fills it through SetLevel and starts its animation. SetLevel stores the level, and Init fills
 * the win-condition panel, the labels, the stars and the unit image. SetText then arms a named
 * timeout that calls StartClose. When no prefab exists, onClose runs at once, so the caller's flow
 * goes on either way.
 */
using System;
using UnityEngine;

public class MissionPopup : IngamePopup
{
    [Tooltip("Label for level description")]
    public UILabel text;

    [Tooltip("Will show \"level\" and number")]
    public UILabel levelName;

    [Tooltip("levelName will show only level number")]
    public UILabel LevelNumber;

    [Tooltip("Will show only localised \"level\" text")]
    public UILabel LevelText;

    public UI2DSprite unitTexture;

    public StarsWidget starsWidget;

    public WinConditionPanel winConditionPanel;

    public GameObject noWinConditionPanel;

    private LevelConfigAbstract currentLevel;

    /// <summary>
    /// Delay given to UIUtils.SetTimeout before the popup closes itself. SetText lowers it to 800
    /// when GlobalSetup.bot is set, and because the popup instance is preloaded and reused, the
    /// lower value then stays.
    /// </summary>
    public int closeTimeout = 3000;

    protected internal override bool AutofocusSetFromCode()
    {
        return true;
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(MissionPopup));
    }

    /// <summary>
    /// Compares exact runtime types in the shared popups collection, so a subclass of these popup
    /// types does not count as shown.
    /// </summary>
    static public bool WinLosePopupsShown() {
        foreach (IngamePopup popup in popups) {
            if (popup.GetType() == typeof(WinLevelPopup)) {
                return true;
            }
            if (popup.GetType() == typeof(LoseLevelPopup)) {
                return true;
            }
            if (popup.GetType() == typeof(LiveLostPopup)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When a win or lose popup is already open, onClose is never called, only a warning is logged.
    /// </summary>
    public static void ShowPopup(LevelConfigAbstract level, Action onClose = null)
    {
        if (!WinLosePopupsShown()) {
            if (PopupExists())
            {
                MissionPopup missionPopup = PrefabLibrary.GetPreloadedPopup(typeof(MissionPopup)) as MissionPopup;
                missionPopup.SetLevel(level);
                missionPopup.onClose = onClose;
                missionPopup.StartAnimation();
            }
            else
            {
                if (onClose != null) {
                    onClose ();
                }
            }
        } else {
            Debug.LogWarning ("Mission popup not shown - already won/lost");
        }
    }

    /// <summary>
    /// Reads currentLevel, so SetLevel must run first. As an example, if the "LevelName" text is
    /// "Level {0}", LevelText gets "Level " (everything before the first brace) and levelName gets
    /// "Level 12" for IndexTotal 12.
    /// </summary>
    public void SetText(String targetText)
    {
        if (levelName != null)
        {
            levelName.text = string.Format(Localization.Get("LevelName"), currentLevel.IndexTotal);
        }

        if (LevelText != null)//LevelText
        {
            LevelText.text = Localization.Get("LevelName").Split('{')[0];
        }

        if (LevelNumber != null)
        {
            LevelNumber.text = currentLevel.IndexTotal.ToString();
        }

        if (text != null)
        {
            text.text = targetText;
        }

        if (GlobalSetup.bot) {
            closeTimeout = 800;
        }

        // The timer is named, and it starts on every call, so each show of the popup schedules its
        // own auto close.
        UIUtils.SetTimeout(StartClose, closeTimeout,"MissionPopupAutoClose");
    }

    private void StartClose() {
        // The Unity null check catches a popup destroyed before the timer fires. Skipping popups
        // already hiding stops a second Close after a manual close.
        if (this != null && !IsPopupNotShownOrInHidingProcess()) {
            Close ();
        }
    }

    public void SetLevel(LevelConfigAbstract level)
    {
        currentLevel = level;
        Init();
    }

    private void Init()
    {
        // The win-condition panel is only given the level and the close action when the helper
        // reports that it exists. Its close action lets it dismiss this popup.
        if (WinConditionPanel.WinConditionPanelExists(winConditionPanel, noWinConditionPanel))
        {
            winConditionPanel.SetCurrentLevel(currentLevel);
            winConditionPanel.SetCloseAction(Close);
        }

        SetText(currentLevel.GetShortTargetText());

        // Returning here also skips the unit image, so a prefab without a stars widget never shows
        // the unit.
        if (starsWidget == null)
        {
            return;
        }

        // The current score is cast to int, which drops any fraction before the stars widget sees
        // it.
        starsWidget.SetLevelConfig(currentLevel, (int)The.gameLogicAbstract.score, false);
        if (unitTexture != null)
        {
            MonsterKind race = Races.RaceMonster(currentLevel.GetRace());
            SetUnitTexture(unitTexture, race);
        }
    }

    protected override void AfterStartAnimation()
    {
        if (winConditionPanel != null)
        {
            winConditionPanel.StartAnimation();
        }
    }

    public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        // The kind is passed by ref, so SetTexture may replace it with the kind it actually used.
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
        if (tween != null)
        {
            // Rewinding the tween to its start makes the slide-in play again each time the reused
            // popup is shown.
            tween.tweenFactor = 0f;
            tween.PlayForward();
            tween.enabled = true;
        }
    }
}
