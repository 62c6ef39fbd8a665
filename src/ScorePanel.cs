/*
 * Drives a level's score display: Sync reads the current score and the three star thresholds,
 * tweens the score label, lights stars as thresholds are passed and moves the star markers and
 * progress bar to fractions of the third-star threshold. SyncTime does the same for timed levels,
 * measuring against the level's time limit and dimming stars as the value falls below each
 * threshold. The star logic is static so other screens can call it directly, but it shares static
 * flags and sprites that Awake resets in play mode, and it uses ProgressLogic's per-level star
 * sets so each star's effects play only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class ScorePanel : MonoBehaviour {
    /// <summary>
    /// Width and height of the region stars are laid out in when no radial positioner is set: x
    /// spans the left-to-right track, and y scales the curve's output.
    /// </summary>
    public Vector2 starsAreaSize = new Vector2(500, 50);
    public UILabel score;
    [Header("Stars")]
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
    public List<UISprite> additionalStar1;
    public List<UISprite> additionalStar2;
    public List<UISprite> additionalStar3;
    public Vector2 starsOffset = new Vector2();
    /// <summary>
    /// Maps a star's fraction along the track to a vertical offset, which is then multiplied by
    /// starsAreaSize.y.
    /// </summary>
    public AnimationCurve starsCurve;
    [Tooltip("This is only for testing, since I fould it kinda hard drawing gizmos for this thing")]
    [Range(-1f, 1f)]
    public float starsTestShift = 0;

    [Header("GO")]
    public List<GameObject> additionalGo1;
    public List<GameObject> additionalGo2;
    public List<GameObject> additionalGo3;

    [Header("Progress bars")]
    public UISlider progressBarReal;
    [Outdated("Use progressBarReal")]
    public UISprite progressBar;
    [Outdated("Use progressBarReal")]
    public UIBasicSprite progressBarFilled;

    [Header("Sizes and Positions")]
    public bool editorPreview;
    public int GlowWidth;
    [Outdated("Suggested to make smaller sprite")]
    public int StartWidth;
    /// <summary>
    /// Multiplies every fraction, for the bar fill and the star placement alike, so the bar and the
    /// markers stay aligned.
    /// </summary>
    public float FinishKoef = 1;
    /// <summary>
    /// Usable bar width for the legacy width-tween mode; Sync refreshes it from the slider's
    /// foreground width minus GlowWidth when a slider is present.
    /// </summary>
    int maxWidth = 450;
    /// <summary>
    /// When set, fractions are squared before FinishKoef is applied, e.g. 0.5 becomes 0.25, which
    /// slows the early progress.
    /// </summary>
    public bool steeperCurve = false;
    /// <summary>
    /// When assigned, stars are placed by this component instead of by the lerp-and-curve layout.
    /// </summary>
    public RadialTransformPosition radialStarPosition;

    [Header("Amazing sprites")]
    public bool useAmazingSpritesInsteadOfText;
    public GameObject amazingTextureStar1;
    public GameObject amazingTextureStar2;
    public GameObject amazingTextureStar3;

    /// <summary>
    /// Copied from the instance fields in Awake so the static star methods can reach them; all
    /// panels share them, and the last panel to wake sets them.
    /// </summary>
    private static GameObject amazingSprite1;
    private static GameObject amazingSprite2;
    private static GameObject amazingSprite3;

    private static bool amazing = false;

    /// <summary>
    /// Set once a missing star has been dimmed so it isn't recolored on every sync; cleared again
    /// when the star is earned.
    /// </summary>
    private static bool star1AlreadyPassive;
    private static bool star2AlreadyPassive;
    private static bool star3AlreadyPassive;

    public bool setStarsPositions = true;

    public void Sync() {
        int currentScore = (int)The.gameLogicAbstract.score;
        int targetScore = The.levelAbstract.GetNeededScoreFor(1);
        float starSecondKoef = The.levelAbstract.GetNeededScoreFor(2);
        float starThirdKoef = The.levelAbstract.GetNeededScoreFor(3);
        // A zero first threshold falls back to 100, and a zero second or third threshold falls
        // back to the first, so the divisor starThirdKoef below is never zero; the star lighting
        // still uses the level's own thresholds.
        if (targetScore == 0) {
            Debug.LogWarning("targetScore is 0 " + The.levelAbstract.Name, The.levelAbstract.gameObject);
            targetScore = 100;
        }
        if (starSecondKoef == 0) {
            Debug.LogWarning("Second star koef is 0 " + The.levelAbstract.Name, The.levelAbstract.gameObject);
            starSecondKoef = targetScore;
        }
        if (starThirdKoef == 0) {
            Debug.LogWarning("Third star koef is 0 " + The.levelAbstract.Name, The.levelAbstract.gameObject);
            starThirdKoef = targetScore;
        }
        SetScore(score, currentScore);

        SetStarsActive(The.levelAbstract, currentScore, star1, star2, star3, "star-active", "star-passive", additionalStar1: additionalStar1, additionalStar2: additionalStar2, additionalStar3: additionalStar3, additionalGo1: additionalGo1, additionalGo2: additionalGo2, additionalGo3: additionalGo3, additionalActiveSpriteName: "topStarActive");

        // The bar fill is the score as a fraction of the third-star threshold. Example: thresholds
        // 1000/2000/4000 and a score of 3000 give 0.75, or 0.5625 with steeperCurve, before
        // FinishKoef; the stars sit at 0.25, 0.5 and 1 before SetStarPosition applies the same
        // shaping.
        float prec = currentScore / starThirdKoef;
        if (steeperCurve) {
            prec *= prec;
        }
        prec *= FinishKoef;

        float star1Prec = targetScore / starThirdKoef;
        float star2Prec = starSecondKoef / starThirdKoef;
        float star3Prec = starThirdKoef / starThirdKoef;
        if (setStarsPositions) {
            SetStarPosition(star1, star1Prec);
            SetStarPosition(star2, star2Prec);
            SetStarPosition(star3, star3Prec);
        }

        if (progressBarReal != null) {
            // Anchors are refreshed first so the width read next reflects the current layout.
            progressBarReal.foregroundWidget.ResetAndUpdateAnchors();
            maxWidth = progressBarReal.foregroundWidget.width - GlowWidth;

            // Eases the slider to the new fraction over 0.3 s instead of jumping there.
            TweenSliderValue.Begin(progressBarReal.gameObject, 0.3f, prec).method = UITweener.Method.EaseOut;
        }

        if (progressBar != null) {
            // Legacy mode: the width is clamped at maxWidth, so scores past the third threshold
            // don't overflow the bar; e.g. maxWidth 450 and prec 0.5 give 225 plus StartWidth.
            var w = (int)Mathf.Min(maxWidth, maxWidth * prec) + StartWidth;
            TweenWidth.Begin(progressBar, 0.3f, w).method = UITweener.Method.EaseOut;
        }
        if (progressBarFilled != null) {
            // Mathf.Lerp clamps its input, so the fill stays within 0 to 1.
            progressBarFilled.fillAmount = Mathf.Lerp(0, 1f, prec);
        }
        ExtendedSync(prec);
    }

    /// <summary>
    /// Hook for subclasses, called at the end of Sync with the final bar fraction; it does nothing
    /// here.
    /// </summary>
    protected virtual void ExtendedSync(float currentPerc) {
    }

    public static void SetScore(UILabel score, int currentScore, string format = null) {
        if (score != null) {
            // Counts the label up to the new score over 0.5 s; a null label is ignored.
            TweenLabelText.Begin(score.gameObject, 0.5f, currentScore).format = format;
        }
    }

    public static void SetTimeScore(
        UILabel score,
        float currentScore,
        string format = null) {
        // Writes the time straight to the label without a tween; format is not used.
        score.text = ConvertTime(currentScore);
    }

    /// <summary>
    /// Resets the shared static state in play mode only, so edit-mode previews leave it alone; the
    /// reset keeps the dimmed-star flags from an earlier panel from carrying over.
    /// </summary>
    void Awake() {
        if (Application.isPlaying) {
            starsTestShift = 0;
            star1AlreadyPassive = false;
            star2AlreadyPassive = false;
            star3AlreadyPassive = false;
            amazing = useAmazingSpritesInsteadOfText;
            amazingSprite1 = amazingTextureStar1;
            amazingSprite2 = amazingTextureStar2;
            amazingSprite3 = amazingTextureStar3;
        }
    }

    /// <summary>
    /// Lights each star whose threshold levelScores has reached, in order: star 2 needs star 1, and
    /// star 3 needs star 2. Stars not reached are dimmed, at most once until they are earned.
    /// Sprite-swap mode is chosen only when both sprite names are given and star1's atlas contains
    /// both; otherwise stars are tinted white or half-grey. With animation false, earned stars are
    /// just set active on each call, with no effects and no set updates.
    /// </summary>
    public static void SetStarsActive(
        LevelConfigAbstract currentLevel,
        int levelScores,
        UISprite star1,
        UISprite star2,
        UISprite star3,
        string activeSpriteName = "star-active",
        string passivSpriteName = "star-passive",
        bool animation = true,
        List<UISprite> additionalStar1 = null,
        List<UISprite> additionalStar2 = null,
        List<UISprite> additionalStar3 = null,
        List<GameObject> additionalGo1 = null,
        List<GameObject> additionalGo2 = null,
        List<GameObject> additionalGo3 = null,
        string additionalActiveSpriteName = "topStarActive",
        string additionalPassivSpriteName = "star-passive") {
        bool useSprites = false;
        var activeColor = new Color(1, 1, 1, 1);
        var passiveColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        if (!string.IsNullOrEmpty(activeSpriteName) && !string.IsNullOrEmpty(passivSpriteName)
            && star1.atlas != null
            && star1.atlas.GetSprite(activeSpriteName) != null && star1.atlas.GetSprite(passivSpriteName) != null) {
            useSprites = true;
        }

        bool gotStar1 = false;
        bool gotStar2 = false;
        bool gotStar3 = false;
        // Example: thresholds 1000/2000/4000 and 2500 points light stars 1 and 2 and dim star 3.
        if (levelScores >= currentLevel.GetNeededScoreFor(1)) {
            GetStarForLevel(
                ProgressLogic.gotStar1, "FirstStar", star1, additionalStar1,
                additionalGo1, currentLevel, activeColor, activeSpriteName,
                useSprites, additionalActiveSpriteName, animation,
                The.soundManager != null ? The.soundManager.GetGotStar1() : null);
            gotStar1 = true;
            star1AlreadyPassive = false;

        }
        if (gotStar1 &&
            levelScores >= currentLevel.GetNeededScoreFor(2)) {
            GetStarForLevel(
                ProgressLogic.gotStar2, "SecondStar", star2, additionalStar2,
                additionalGo2, currentLevel, activeColor, activeSpriteName,
                useSprites, additionalActiveSpriteName, animation,
                The.soundManager != null ? The.soundManager.GetGotStar2() : null);
            gotStar2 = true;
            star2AlreadyPassive = false;
        }
        if (gotStar2 &&
            levelScores >= currentLevel.GetNeededScoreFor(3)) {
            GetStarForLevel(
                ProgressLogic.gotStar3, "ThirdStar", star3, additionalStar3,
                additionalGo3, currentLevel, activeColor, activeSpriteName,
                useSprites, additionalActiveSpriteName, animation,
                The.soundManager != null ? The.soundManager.GetGotStar3() : null);
            gotStar3 = true;
            star3AlreadyPassive = false;
        }

        if (!gotStar1 && !star1AlreadyPassive) {
            star1AlreadyPassive = true;
            SetSpriteColor(star1, passiveColor, passivSpriteName, useSprites);
        }
        if (!gotStar2 && !star2AlreadyPassive) {
            star2AlreadyPassive = true;
            SetSpriteColor(star2, passiveColor, passivSpriteName, useSprites);
        }
        if (!gotStar3 && !star3AlreadyPassive) {
            star3AlreadyPassive = true;
            SetSpriteColor(star3, passiveColor, passivSpriteName, useSprites);
        }
    }

    /// <summary>
    /// Activates one earned star. With animation on, the effects run only the first time this level
    /// is added to the given set: the sprite or tint change, the extra sprites renamed, the extra
    /// objects shown, a ghost animation and, when SPAWN_TEXT_STAR is set, either the matching
    /// amazing object or localized big text, plus the clip unless voices are muted. Later calls for
    /// the same level change nothing. With animation off, the star is only recolored.
    /// </summary>
    private static void GetStarForLevel(
        HashSet<LevelConfigAbstract> gotStarForLevel,
        string getStarLocalizationKey,
        UISprite star,
        IEnumerable<UISprite> additionalStars,
        IEnumerable<GameObject> additionalGameObjects,
        LevelConfigAbstract currentLevel,
        Color activeColor,
        string activeSpriteName,
        bool useSprites,
        string additionalActiveSpriteName,
        bool animation,
        AudioClip clipToPlay) {
        if (animation) {
            if (!gotStarForLevel.Contains(currentLevel)) {
                SetSpriteColor(star, activeColor, activeSpriteName, useSprites);

                if (additionalStars != null) {
                    foreach (var starSprite in additionalStars) {
                        if (starSprite != null) {
                            starSprite.spriteName = additionalActiveSpriteName;
                        }
                    }
                }


                if (additionalGameObjects != null) {
                    foreach (var gameObject in additionalGameObjects) {
                        if (gameObject != null) {
                            NGUITools.SetActiveSelf(gameObject, true);
                        }
                    }
                }

                if (star != null) {
                    UIUtils.AnimateGhost(star.gameObject);
                }
                if (The.config.HasFlag(Flag.SPAWN_TEXT_STAR)) {

                    if (amazing) {
                        // The key also picks the amazing object; any key other than the first two
                        // shows the third.
                        if (getStarLocalizationKey == "FirstStar") {
                            amazingSprite1.SetActive(true);
                        }
                        else if (getStarLocalizationKey == "SecondStar") {
                            amazingSprite2.SetActive(true);
                        }
                        else {
                            amazingSprite3.SetActive(true);
                        }
                    }
                    else {
                        GuiBase.SpawnBigText(Localization.Get(getStarLocalizationKey));
                    }
                    if (clipToPlay != null && !SoundUtils.IsVoicesMuted()) {
                        SoundUtils.PlaySound(clipToPlay);
                    }
                }

                // Recording the level is what stops the effects from repeating on later syncs.
                gotStarForLevel.Add(currentLevel);
            }
        }
        else {
            SetSpriteColor(star, activeColor, activeSpriteName, useSprites);
        }
    }

    /// <summary>
    /// Time-based counterpart: stars are lost as levelScores drops below each threshold, checked
    /// from star 3 down. Each loss animates once per level, because the level is then added to the
    /// matching ProgressLogic set. At or above a threshold, that star and the ones below it are set
    /// active. It always uses sprite swapping with the star-active and star-passive names.
    /// </summary>
    public static void SetStarsActiveReverse(LevelConfigAbstract currentLevel, int levelScores, UISprite star1, UISprite star2, UISprite star3) {
        var activeColor = new Color(1, 1, 1, 1);
        var passiveColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        if (levelScores < currentLevel.GetNeededScoreFor(3)) {
            if (!ProgressLogic.gotStar3.Contains(currentLevel)) {
                if (star3 != null) {
                    UIUtils.AnimateGhost(star3.gameObject);
                }
                SetSpriteColor(star3, passiveColor, "star-passive", true);
                ProgressLogic.gotStar3.Add(currentLevel);
            }

            if (levelScores < currentLevel.GetNeededScoreFor(2)) {
                if (!ProgressLogic.gotStar2.Contains(currentLevel)) {
                    if (star2 != null) {
                        UIUtils.AnimateGhost(star2.gameObject);
                    }
                    SetSpriteColor(star2, passiveColor, "star-passive", true);
                    ProgressLogic.gotStar2.Add(currentLevel);
                }


                if (levelScores < currentLevel.GetNeededScoreFor(1)) {
                    if (!ProgressLogic.gotStar1.Contains(currentLevel)) {
                        if (star1 != null) {
                            UIUtils.AnimateGhost(star1.gameObject);
                        }
                        SetSpriteColor(star1, passiveColor, "star-passive", true);
                        ProgressLogic.gotStar1.Add(currentLevel);
                    }
                }
                else {
                    SetSpriteColor(star1, activeColor, "star-active", true);
                }
            }
            else {
                SetSpriteColor(star1, activeColor, "star-active", true);
                SetSpriteColor(star2, activeColor, "star-active", true);
            }

        }
        else {
            SetSpriteColor(star1, activeColor, "star-active", true);
            SetSpriteColor(star2, activeColor, "star-active", true);
            SetSpriteColor(star3, activeColor, "star-active", true);
        }
    }
    /// <summary>
    /// A null star is logged and skipped. In sprite mode the sprite is swapped and MakePixelPerfect
    /// resizes the widget to the new sprite, while the saved localScale is put back so the
    /// transform's scaling survives; otherwise only the color changes.
    /// </summary>
    private static void SetSpriteColor(UISprite star, Color spriteColor, string spriteName, bool useSprites) {
        if (star == null) {
            Debug.Log("No sprite found for:!" + spriteName);
            return;
        }
        if (useSprites) {
            star.spriteName = spriteName;
            var tempLocalScale = star.transform.localScale;
            star.MakePixelPerfect();
            star.transform.localScale = tempLocalScale;

        }
        else
            star.color = spriteColor;
    }

    /// <summary>
    /// Minutes and seconds, e.g. 125 gives 2:05.
    /// </summary>
    private static string ConvertTime(float time) {
        return string.Format("{0:0}:{1:00}", Mathf.RoundToInt(time) / 60, Mathf.RoundToInt(time) % 60);
    }

    /// <summary>
    /// Works like Sync, but the value is a time, and fractions are taken of the level's time limit
    /// as adjusted by GlobalLogic. Stars are compared against the time rounded up, e.g. 12.2 counts
    /// as 13. The bar and the star markers update only when progressBarReal is assigned.
    /// </summary>
    public void SyncTime(float time) {
        Debug.Log("Sync time");
        float currentScore = time;
        int targetScore = The.levelAbstract.GetNeededScoreFor(1);
        float starSecondKoef = The.levelAbstract.GetNeededScoreFor(2);
        float starThirdKoef = The.levelAbstract.GetNeededScoreFor(3);
        float timeLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.levelAbstract, The.levelAbstract.TimeLimit);
        SetTimeScore(score, currentScore);
        SetStarsActiveReverse(The.levelAbstract, Mathf.CeilToInt(currentScore), star1, star2, star3);
        if (progressBarReal != null) {
            progressBarReal.foregroundWidget.ResetAndUpdateAnchors();
            maxWidth = progressBarReal.foregroundWidget.width - GlowWidth;
            float prec = currentScore / timeLimit;
            if (steeperCurve) {
                prec *= prec;
            }
            float star1Prec = targetScore / timeLimit;
            float star2Prec = starSecondKoef / timeLimit;
            float star3Prec = starThirdKoef / timeLimit;

            prec *= FinishKoef;
            TweenSliderValue.Begin(progressBarReal.gameObject, 0.3f, prec).method = UITweener.Method.EaseOut;
            SetStarPosition(star1, star1Prec);
            SetStarPosition(star2, star2Prec);
            SetStarPosition(star3, star3Prec);
        }
    }

    /// <summary>
    /// Places one star at fraction perc, applying the same squaring and FinishKoef as the bar so
    /// the marker lines up with the fill. In the default layout, x runs from -starsAreaSize.x/2 to
    /// +starsAreaSize.x/2, clamped by Lerp, e.g. 0.5 with width 500 gives 0 plus starsOffset.x; y
    /// comes from starsCurve, and z is kept.
    /// </summary>
    void SetStarPosition(UISprite uiSprite, float perc) {
        if (uiSprite==null) {
            return;
        }
        Transform trans = uiSprite.transform;
        if (radialStarPosition == null) {
            if (steeperCurve) {
                perc *= perc;
            }
            perc *= FinishKoef;
            var newX = Mathf.Lerp(-starsAreaSize.x / 2f, starsAreaSize.x / 2f, perc + starsTestShift) + starsOffset.x;
            var newY = starsCurve.Evaluate(perc + starsTestShift) * starsAreaSize.y + starsOffset.y;
            trans.localPosition = new Vector3(newX, newY, trans.localPosition.z);
        }
        else {
            if (steeperCurve) {
                perc *= perc;
            }
            perc *= FinishKoef;
            radialStarPosition.SetRadialPosition(trans, perc);
        }
    }
}
