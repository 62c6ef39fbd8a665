/*
 * Shows a level's score, target, best score and one to three star or medal sprites, and can
 * animate the stars earned. SetLevelConfig must run first. It stores the level and score, takes
 * the best-score star count into gotMaxStars and fills the labels. It then either shows final
 * states, or zeroes the score and sets passive star states while recording how many stars to
 * animate. StartAnimation then tweens the score label and brings in stars one after another
 * through AnimateStar's completion callbacks. Static helpers turn star thresholds and time limits
 * into label text without needing an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for displaying and reading scores for levels
/// Also updates dynamically.
/// </summary>
[ExecuteInEditMode]
public class StarsWidget : MonoBehaviour
{
    /// <summary>
    /// Sprite names for a summary sprite showing 0 to 3 stars, chosen by SetStarCount.
    /// </summary>
    private const String StarMap0 = "star-map-0";
    private const String StarMap1 = "star-map-1";
    private const String StarMap2 = "star-map-2";
    private const String StarMap3 = "star-map-3";

    /// <summary>
    /// Also reused as the alpha of dimmed and passive star colours, not only as a tween duration.
    /// </summary>
    private const float StarAnimTime = 0.4f;

    /// <summary>
    /// Size and position arguments passed to UIUtils.AnimateGhostBack for each star.
    /// </summary>
    private const float PosTween = 20;
    private const float SizeTween = 50;

    private LevelConfigAbstract currentLevel;
    /// <summary>
    /// Stars earned by the stored best score, not the current one; GotStar compares against this.
    /// </summary>
    private int gotMaxStars = 0;

    // label for current level score
    public UILabel scoreLabel;

    // label for target score (for next star)
    public UILabel nextTargetLabel;

    // label for best score target (for next star)
    public UILabel scoreBestLabel;

    // the stars
    public UISprite star1, star2, star3, starIcon;

    // labels for stars
    public UILabel star1label;

    public UILabel star2label;
    public UILabel star3label;

    //activate to set medals
    public bool medals;

    //Is time score?
    public bool timeScore;
    
    /// <summary>
    /// formatScore wraps score text in the YourScoreFormat string; formatStarScore uses
    /// ScoreStarFormat1 to ScoreStarFormat3 for the threshold labels.
    /// </summary>
    public bool formatScore;
    public bool formatStarScore;
    
    private int currentScore;

    /// <summary>
    /// Index 0 holds a null placeholder so star N sits at index N; PrepareAnimation fills these
    /// lists lazily.
    /// </summary>
    List<GameObject> stars = new List<GameObject>();
    List<Vector3> starPos = new List<Vector3>();

    /// <summary>
    /// Star count for the current score, set through SetStars; the animation chain stops after this
    /// many stars.
    /// </summary>
    private int newAnimatedStarsCount;

    /// <summary>
    /// Sets the level config.
    /// </summary>
    /// <param name="newcurrentLevel">Newcurrent level.</param>
    /// <param name="newCurrentScore">New current score.</param>
    /// <param name="animation">If set to <c>true</c> animation.</param>
    public void SetLevelConfig(LevelConfigAbstract newcurrentLevel, int newCurrentScore = 0, bool animation = false)
    {
        this.currentLevel = newcurrentLevel;
        this.currentScore = newCurrentScore;

        int bestScore = ProgressLogic.GetLevelScores(this.currentLevel.Campaign, this.currentLevel.Index);

        // A zero score means the stored best is shown, so the widget can display saved progress
        // without a fresh result.
        if (this.currentScore == 0)
        {
            this.currentScore = bestScore;
        }

        // currentStarCount comes from the shown score and drives how many stars animate.
        // gotMaxStars comes from the stored best and decides which sprites look earned, so a
        // replay scoring below the best can animate fewer stars than are shown as earned.
        int currentStarCount = ProgressLogic.GetStars(this.currentLevel, this.currentScore);

        if(this.starIcon!=null)
            SetStarCount(this.currentLevel, this.starIcon);

        this.gotMaxStars = ProgressLogic.GetStars(this.currentLevel, bestScore);

        this.SetCurrentTarget();
        this.SetBestScore(bestScore);

        // set stars labels
        SetStarsLabels(this.currentLevel, star1label, star2label, star3label, timeScore, formatStarScore);

        if (animation)
        {
            // In animation mode the score label starts at 0, and the stars show the best-score
            // state at partial alpha until StartAnimation runs.
            this.SetCurrentScore(0);
            this.SetStarsPassive();

            // animate later
            this.SetStars(currentStarCount, gotMaxStars);
        }
        else
        {
            this.SetCurrentScore(this.currentScore);
            this.SetStarsActive();
        }
    }

    public static void SetStarCount(LevelConfigAbstract currentLevel, UISprite stars)
    {
        if (currentLevel != null)
        {
            int levelScores = ProgressLogic.GetLevelScores(currentLevel.Campaign, currentLevel.Index);

            // A completed level whose stored score is above 2 but below the one-star threshold
            // still shows one star. Example: with a threshold of 500, a stored score of 300 and
            // the level completed, levelScores becomes 500 and star-map-1 is chosen.
            if( levelScores > 2
                && levelScores < currentLevel.GetNeededScoreFor(1)
                && The.progress != null
                && ProgressLogic.IsLevelCompleted(currentLevel))
            {
                levelScores = currentLevel.GetNeededScoreFor(1);
            }
            
            // got any stars ?
            if (levelScores >= currentLevel.GetNeededScoreFor(1))
            {
                // try get 2 - stars
                if (levelScores >= currentLevel.GetNeededScoreFor(2))
                {
                    // try get 3 - stars
                    if (levelScores >= currentLevel.GetNeededScoreFor(3))
                    {
                        stars.spriteName = StarsWidget.StarMap3;
                    }
                    else
                    {
                        // Example: with thresholds 500/1000/1500, a stored score of 1200 passes
                        // the first two checks and fails the third, giving star-map-2.
                        stars.spriteName = StarsWidget.StarMap2;
                    }
                }
                else
                {
                     stars.spriteName = StarsWidget.StarMap1;
                }
            }
            else
            {
                stars.spriteName = StarsWidget.StarMap0;
            }
        }
        else
        {
            stars.spriteName = StarsWidget.StarMap0;
        }
    }

    public static void SetStarsLabels(LevelConfigAbstract currentLevel, UILabel star1Label = null, UILabel star2Label = null, UILabel star3Label = null, bool timeScore = false, bool formatStarScore = false)
    {
        if(star1Label != null)
        {
            star1Label.text = GetScoreTextByStars(currentLevel, 1, timeScore, formatStarScore);
        }
        if(star2Label != null)
        {
            star2Label.text = GetScoreTextByStars(currentLevel, 2, timeScore, formatStarScore);
        }
        if(star3Label != null)
        {
            star3Label.text = GetScoreTextByStars(currentLevel, 3, timeScore, formatStarScore);
        }
    }

    /// <summary>
    /// For time scores the threshold is shown as remaining time through GetScoreText. The one-star
    /// label uses score 0, which therefore shows the full limit.
    /// </summary>
    static string GetScoreTextByStars(LevelConfigAbstract currentLevel, int stars, bool timeScore, bool formatStarScore)
    {
        int target = currentLevel.GetNeededScoreFor(stars);
        if(timeScore)
        {
            int score = (stars == 1) ? 0 : target;
            return GetScoreText(currentLevel, score, true, formatStarScore);
        }
        else
        {
            if(formatStarScore)
            {
                return string.Format(Localization.Get("ScoreStarFormat" + stars), target);
            }
            return target.ToString();
        }
    }

    static string GetScoreText(LevelConfigAbstract currentLevel, int score, bool timeScore, bool formatScore)
    {
        score = GetScore(currentLevel, score, timeScore);
        string text = string.Empty;
        if(timeScore)
        {
            // Splits seconds into minutes and two-digit seconds: 125 gives 2:05. score / 60 is
            // already integer division before Mathf.Floor.
            text = string.Format("{0:0}:{1:00}", Mathf.Floor(score / 60), score % 60);
        }
        else
        {
            text = score.ToString();
        }
        if(formatScore)
        {
            return string.Format(Localization.Get("YourScoreFormat"), text);
        }
        return text;
    }

    public static int GetScore(LevelConfigAbstract currentLevel, int score, bool timeScore)
    {
        // For timed levels the value is the limit minus the score: a limit of 120 after dynamic
        // difficulty with a score of 45 gives 75. Other levels pass the score through unchanged.
        return timeScore ? GlobalLogic.GetLimitUsingDynamicDifficulty(currentLevel, currentLevel.TimeLimit)- score  : score;
    }

    private bool GotStar(int starNumber)
    {
        return (gotMaxStars >= starNumber);
    }

    private void SetStarActiveAfterAnimation(UISprite star, int starNumber)
    {
        if (medals)
        {
            // Star numbers 1, 2 and 3 map to bronze, silver and gold; any other number keeps
            // bronze.
            String sprite = "medal-bronze";
            switch (starNumber)
            {
                case 1:
                    sprite = "medal-bronze";
                    break;
                case 2:
                    sprite = "medal-silver";
                    break;
                case 3:
                    sprite = "medal-gold";
                    break;
            }
            SetSpriteColor(star, Color.white, sprite);
        }
        else
        {
            SetSpriteColor(star, Color.white, "star");
        }
    }

    private void SetStarsPassive()
    {
        if (star1 == null)
        {
            Debug.Log("No stars in widget!");
            return;
        }

        UIAtlas atlas = star1.atlas;

        if (medals)
        {
            // Both passive colours use 0.4 alpha, so earned and unearned stars differ only in RGB
            // until they are animated.
            Color disabledColor = new Color(0, 0, 0, StarAnimTime);
            Color enabledColor = new Color(1, 1, 1, StarAnimTime);

            SetSpriteColor(star1, GotStar(1) ? enabledColor : disabledColor, "medal-bronze");
            SetSpriteColor(star2, GotStar(2) ? enabledColor : disabledColor, "medal-silver");
            SetSpriteColor(star3, GotStar(3) ? enabledColor : disabledColor, "medal-gold");
        }
        else
        {
            Color disabledColor = new Color(0, 0, 0, StarAnimTime);
            Color enabledColor = new Color(1, 1, 1, StarAnimTime);

            if (atlas == null)
            {
                Debug.LogError("No atlas found!!", gameObject);
            }
            else
            {
                // When the atlas has dedicated disabled and pressed sprites, the state is shown by
                // sprite choice with a white colour instead of by tinting.
                if (atlas.GetSprite("star__disabled") != null && atlas.GetSprite("star__pressed") != null)
                {
                    SetSpriteColor(star1, Color.white, GotStar(1) ? "star__pressed" : "star__disabled");
                    SetSpriteColor(star2, Color.white, GotStar(2) ? "star__pressed" : "star__disabled");
                    SetSpriteColor(star3, Color.white, GotStar(3) ? "star__pressed" : "star__disabled");
                }
                else
                {
                    SetSpriteColor(star1, GotStar(1) ? enabledColor : disabledColor, "star");
                    SetSpriteColor(star2, GotStar(2) ? enabledColor : disabledColor, "star");
                    SetSpriteColor(star3, GotStar(3) ? enabledColor : disabledColor, "star");
                }
            }
        }
    }

    private void SetStarsActive()
    {
        // Unlike SetStarsPassive, which checks only star1, this returns if any of the three stars
        // is missing.
        if (star1 == null || star2 == null || star3 == null)
        {
            return;
        }

        Color disabledColor = new Color(0, 0, 0, StarAnimTime);
        Color enabledColor = Color.white;

        UIAtlas atlas = star1.atlas;

        if (medals)
        {
            SetSpriteColor(star1, GotStar(1) ? enabledColor : disabledColor, "medal-bronze");
            SetSpriteColor(star2, GotStar(2) ? enabledColor : disabledColor, "medal-silver");
            SetSpriteColor(star3, GotStar(3) ? enabledColor : disabledColor, "medal-gold");
        }
        else
        {
            // Only star__disabled is required here; earned stars use the plain star sprite.
            if (atlas.GetSprite("star__disabled") != null)
            {
                SetSpriteColor(star1, Color.white, GotStar(1) ? "star" : "star__disabled");
                SetSpriteColor(star2, Color.white, GotStar(2) ? "star" : "star__disabled");
                SetSpriteColor(star3, Color.white, GotStar(3) ? "star" : "star__disabled");
            }
            else
            {
                SetSpriteColor(star1, GotStar(1) ? enabledColor : disabledColor, "star");
                SetSpriteColor(star2, GotStar(2) ? enabledColor : disabledColor, "star");
                SetSpriteColor(star3, GotStar(3) ? enabledColor : disabledColor, "star");
            }
        }
    }

    private static void SetSpriteColor(UISprite star, Color spriteColor, string spriteName)
    {
        if (star != null)
        {
            star.spriteName = spriteName;
            star.color = spriteColor;
        }
        else
        {
            Debug.Log("No star found for: " + spriteName);
        }
    }

    /// <summary>
    /// Sets the current target.
    /// </summary>
    private void SetCurrentTarget()
    {
        if (this.nextTargetLabel != null)
        {
            nextTargetLabel.text = currentLevel.GetTargetText();
        }
    }

    /// <summary>
    /// Sets the current score.
    /// </summary>
    /// <param name="score">Score.</param>
    /// <param name="setAnimation">If set to <c>true</c> set animation.</param>
    public void SetCurrentScore(int score, bool setAnimation = false)
    {
        if(scoreLabel != null)
        {
            if(setAnimation)
            {
                // The tween target is GetScore's value, so timed levels count toward the remaining
                // time, and seconds mode formats it as time. The tween's start is forced to 0.
                TweenLabelText tween = TweenLabelText.Begin(scoreLabel.gameObject, 1, GetScore(this.currentLevel, score, this.timeScore));
                if(formatScore)
                {
                    tween.format = Localization.Get("YourScoreFormat");
                }
                tween.from = 0;
                tween.seconds = this.timeScore;
            }
            else
            {
                this.scoreLabel.text = GetScoreText(this.currentLevel, score, this.timeScore, this.formatScore);
            }
        }
    }

    /// <summary>
    /// Sets the best score.
    /// </summary>
    /// <param name="levelScores">Level scores.</param>
    public void SetBestScore(int levelScores)
    {
        if (this.scoreBestLabel != null)
        {
            // A best score of 0 or less clears the label.
            if (levelScores > 0)
            {
                this.scoreBestLabel.text = string.Format(Localization.Get("YourScoreBest"), GetScoreText(this.currentLevel, levelScores, this.timeScore, false));
            }
            else
            {
                this.scoreBestLabel.text = string.Empty;
            }
        }
    }

    public void StartTestAnimation()
    {
        Debug.Log("StartTestAnimation");
        // Replaces the global game logic and level with generated test data, then reconfigures
        // with animation on.
        The.gameLogicAbstract = GuiTestUtils.GenerateRandomGameLogic();
        The.levelAbstract = GuiTestUtils.GetDevLevel();
        this.SetLevelConfig(The.levelAbstract, (int)The.gameLogicAbstract.score, true);
    }

    void PrepareAnimation()
    {
        // The lists are filled only once; later calls keep the objects and positions captured on
        // the first call.
        if (stars.Count == 0)
        {
            stars = new List<GameObject> {null, star1.gameObject, star2.gameObject, star3.gameObject
                                         };
        }

        if (starPos.Count == 0)
        {
            starPos = new List<Vector3> {Vector3.zero, star1.transform.localPosition, star2.transform.localPosition, star3.transform.localPosition
                                        };
        }
    }

    /// <summary>
    /// Starts the animation.
    /// </summary>
    public void StartAnimation()
    {
        // Relies on currentScore, currentLevel and newAnimatedStarsCount, so it should follow
        // SetLevelConfig with animation on.
        this.SetCurrentScore(this.currentScore, true);
        Debug.Log("Start animation");
        this.PrepareAnimation();

        this.StartStarsAnimation();
    }

    public void SetStars(int newStarCount, int maxStarCount)
    {
        // maxStarCount is only logged; only newStarCount affects the animation.
        Debug.Log("New stars: " + newStarCount + " - old = " + maxStarCount);
        this.newAnimatedStarsCount = newStarCount;
    }

    internal void StartStarsAnimation()
    {
        // With zero new stars nothing animates, and the passive sprites stay as they are.
        if (this.newAnimatedStarsCount > 0)
        {
            this.AnimateStar(1);
        }
    }

    private void AnimateStarOnPlace(int currentStar)
    {
        Debug.Log("Got star:" + currentStar);
        
        // safety first
        if (currentStar > 0)
        {
            // Stops when the star number is past the list, including a list still empty because
            // PrepareAnimation has not run.
            if (stars.Count <= currentStar)
            {
                Debug.Log("Not animating star:" + currentStar);
                return;
            }

            // The star switches to its full white active sprite, and then particles and a ghost
            // effect are spawned on it.
            UISprite star = stars[currentStar].GetComponent<UISprite>();
            this.SetStarActiveAfterAnimation(star, currentStar);

            // make light and say particles
            GuiSettings.SpawnStarParticles(star.gameObject);


            // animate
            UIUtils.AnimateGhost(star.gameObject, 2f, 0.5f);
        }
    }

    private void AnimateStar(int starNumb)
    {
        if (stars.Count <= starNumb)
        {
            Debug.Log("Not animating star:" + starNumb);
            return;
        }

        GameObject star = stars[starNumb];

        // Each star's completion callback activates it and then starts the next star, so stars
        // appear in sequence. With 2 new stars, star 1 finishes, then star 2, and then the chain
        // ends.
        UIUtils.AnimateGhostBack(star, SizeTween, PosTween, StarAnimTime, () =>
        {
            this.AnimateStarOnPlace(starNumb);

            if (starNumb < this.newAnimatedStarsCount)
            {
                this.AnimateStar(starNumb + 1);
            }
        });
    }
}
