/*
 * Plays the short life-lost animation after a level is lost and then leads on to the lose-level
 * popup. The two-argument ShowPopup reads the current lives and builds an onClose that opens
 * LoseLevelPopup with the right follow-up action. The four-argument ShowPopup logs campaign
 * failures and sets up the instance. It skips the animation when no popup exists or lives are
 * unlimited. SetLivesLeft schedules the label tween and an automatic Close.
 */
using UnityEngine;
using System;


public class LiveLostPopup : IngamePopup
{
    public UILabel livesLabel, minusLiveAnim, loseTextLabel;

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(LiveLostPopup));
    }

    public static void ShowPopup(LostCondition lostCondition, int lives, bool hasUnlimitedLives, Action onClose)
    {
        if (The.gameKind == GameKind.Campaign)
            StatisticCollector.SendEventHit("Levels", The.level.IndexTotal.ToString(), "Failed", 0);
        // When skipped, onClose is still run at once, so the flow continues to the lose popup.
        if (!PopupExists() || hasUnlimitedLives)
        {
            Debug.LogError("LiveLostPopup is null, while losing: " + lostCondition + " - Lives: " + lives + " VIP:" + hasUnlimitedLives);
            if (onClose != null)
                onClose();
            return;
        }
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(LiveLostPopup)) as LiveLostPopup;
        popup.SetLivesLeft(lostCondition, lives, hasUnlimitedLives);
        // Set after SetLivesLeft, but well before the timed Close it scheduled fires.
        popup.onClose = onClose;
        popup.CheckPausePopups();
        popup.StartAnimation();
    }

    void CheckPausePopups()
    {
        LevelPausePopup.CloseInstance();
    }

    internal void SetLivesLeft(LostCondition lostCondition, int lives, bool premium)
    {
        // Hidden now and faded in by the delayed tween.
        if (minusLiveAnim != null)
            minusLiveAnim.alpha = 0f;
        float minus_duration = 2f;

        // Timings in milliseconds: the tween starts at 700 and the popup closes at 2000 (800 in
        // bot mode). A lose text adds 700 to each, giving 1400 and 2700, and makes the tween 2.7
        // s.
        int delay = 700;
        int delayForClose = 2000;

        if (GlobalSetup.bot)
            delayForClose = 800;
         
        if (loseTextLabel != null)
        {
            loseTextLabel.text = Localization.Get(lostCondition.ToString());
            minus_duration += .7f;
            delay += 700;
            delayForClose += 700;
        }

        if (!premium)
        {
            minusLiveAnim.text = "-1";
            if (livesLabel != null)
                livesLabel.text = string.Format(Localization.Get("LivesLeftSimple"), lives + 1);
            UIUtils.SetTimeout(delegate
            {
                if (livesLabel != null)
                    livesLabel.text = string.Format(Localization.Get("LivesLeftSimple"), lives);
                if (minusLiveAnim != null)
                {
                    // The fade takes a third of the duration (about 0.67 s, or 0.9 s with a lose
                    // text) while the label moves to (-48, 60).
                    TweenAlpha.Begin(minusLiveAnim.gameObject, minus_duration / 3f, 1f);
                    TweenPosition.Begin(minusLiveAnim.gameObject, minus_duration, new Vector2(-48f, 60f));
                }
            }, delay, "LiveLostAnimation1", true, false);
        }
        else
        {
            // Here no life is taken, so the label shows -0 and the count shows the infinity sign.
            minusLiveAnim.text = "-0";
            if (livesLabel != null)
                livesLabel.text = string.Format(Localization.Get("LivesLeftSimple"), '∞');
            UIUtils.SetTimeout(delegate
            {
                if (minusLiveAnim != null)
                {
                    TweenAlpha.Begin(minusLiveAnim.gameObject, minus_duration / 3f, 1f);
                    TweenPosition.Begin(minusLiveAnim.gameObject, minus_duration, new Vector2(-48f, 60f));
                }
            }, delay, "LiveLostAnimation1Simple", true, false);
        }
        // Scheduled in both branches, so the popup always closes itself.
        UIUtils.SetTimeout(Close, delayForClose, "LiveLostAnimationAutoClose", true, false);
    }

    public static void ShowPopup(LostCondition lostCondition, Action onClose = null)
    {
        int lives = Wealth.Get(WealthType.LIVES);
        if (onClose == null)
        {
            // A replay is offered only when lives are still sufficient and the loss was not
            // manual; otherwise the lose popup's action quits the game. A caller-supplied onClose
            // replaces both.
            if (Wealth.IsLivesOk() && lostCondition != LostCondition.ManualLost)
            {
                LiveLostPopup.ShowPopup(lostCondition, lives, Wealth.HasUnlimitedLives(), delegate
                {
                    LoseLevelPopup.ShowPopup(lostCondition, The.scenesLogic.Replay);
                });
            }
            else
            {
                LiveLostPopup.ShowPopup(lostCondition, lives, Wealth.HasUnlimitedLives(), delegate
                {
                    LoseLevelPopup.ShowPopup(lostCondition, The.scenesLogic.QuitGame);
                });
            }
        }
        else
        {
            LiveLostPopup.ShowPopup(lostCondition, lives, Wealth.HasUnlimitedLives(), delegate
            {
                LoseLevelPopup.ShowPopup(lostCondition, onClose);
            });
        }
    }
}
