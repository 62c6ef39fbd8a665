/*
 * Drives one level marker on a campaign map. At runtime, SetLevelIndex looks the level up and asks
 * ProgressLogic for its unlock, completion and current state. From that it picks the icon, the
 * star sprite, the dot colours and whether the colliders take clicks. In the editor outside play
 * mode, the same method instead lays out the trail from the previous button: it adds or destroys
 * dot children to fit the distance, spaces them evenly, and stretches and rotates a "Line" child.
 * Mouse handlers scale the icon on hover and act on click, and all of them do nothing while a
 * popup is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelButtonNewUnity : LevelButtonNew
{

    public SpriteRenderer icon;

    public TextLabel levelLabel;

    public SpriteRenderer starsDone;

    public Transform dots;

    /// <summary>
    /// Hover target for the icon; OriginalScale is the scale OnMouseExit tweens back to.
    /// </summary>
    Vector3 ScaleTo = new Vector3(1.2f, 1.2f, 1.2f);

    Vector3 OriginalScale = Vector3.one;

    /// <summary>
    /// Grows the icon over 0.2 s, unless a popup is open, so the map under a popup does not react
    /// to the pointer.
    /// </summary>
    void OnMouseEnter()
    {
        if (IngamePopup.PopupsShown())
        {
            return;
        }

        TweenScale.Begin(icon.gameObject, 0.2f, ScaleTo);
    }

    void OnMouseExit()
    {
        if (IngamePopup.PopupsShown())
        {
            return;
        }
        TweenScale.Begin(icon.gameObject, 0.3f, OriginalScale);
    }

    /// <summary>
    /// A 2D map handles the click through its own OnMouseDown, while a 3D map opens the difficulty
    /// selector for currentLevel. ResetLevelIndex runs afterwards for every mapVolume value,
    /// including ones the switch does not list.
    /// </summary>
    void OnMouseDown()
    {
        if (IngamePopup.PopupsShown())
        {
            return;
        }

        CampaignMapUnity campaignMapUnity = CampaignMapUnity.GetInstance();

        switch (campaignMapUnity.mapVolume)
        {
            case MapVolume._2D:
                campaignMapUnity.OnMouseDown();
                break;
            case MapVolume._3D:
                GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(currentLevel), false);
                break;
        }

        ResetLevelIndex();

    }

    /// <summary>
    /// Inspector-assigned sprites; the Required text names the asset expected in each slot.
    /// </summary>
    [Required("Should be: level-map-done")]
    public Sprite LevelMapDone;

    [Required("Should be: level-map-locked")]
    public Sprite LevelMapLocked;

    [Required("Should be: level-map-current")]
    public Sprite LevelMapCurrent;

    [Required("Should be: level-map-requirements-locked")]
    public Sprite LevelMapRequirementsLocked;

    [Required("Should be: level-map-requirements-locked")]
    public Sprite LevelMapRequirementsLockedMet;

    [Required("Should be: level-map-requirements-current")]
    public Sprite LevelMapRequirementsCurrentLocked;

    [Required("Should be: level-map-requirements-current")]
    public Sprite LevelMapRequirementsCurrentMet;

    /// <summary>
    /// SetSprite shows this sprite for LevelSprite.LevelMapRequirementsCurrentUnlocked.
    /// </summary>
    [Required("Should be: level-map-requirements-current")]
    public Sprite LevelMapRequirementsMetUnlocked;

    [Required("Should be: level-map-requirements-done")]
    public Sprite LevelMapRequirementsDone;


    /// <summary>
    /// Dot sprites for the trail: red for current, locked or missing levels and blue for completed
    /// or unlocked ones. RedMapDot is also the icon for LevelSprite.Hidden.
    /// </summary>
    [Required("Should be: red-map-dot")]
    public Sprite RedMapDot;

    [Required("Should be: blue-map-dot")]
    public Sprite BlueMapDot;

    /// <summary>
    /// SetStarsActiveMap picks one of StarMap0 to StarMap3 by how many score thresholds the level
    /// has reached.
    /// </summary>
    [Required("Should be: star-map-0")]
    public Sprite StarMap0;

    [Required("Should be: star-map-1")]
    public Sprite StarMap1;

    [Required("Should be: star-map-2")]
    public Sprite StarMap2;

    [Required("Should be: star-map-3")]
    public Sprite StarMap3;


    /// <summary>
    /// Optional object that SetSprite switches on for the done sprites; nothing in this class
    /// switches it off.
    /// </summary>
    public GameObject activateOnCompleted;

    /// <summary>
    /// These helpers only flip the active flag of the star and label objects. Later calls in
    /// SetLevelIndex override earlier ones, so the last call in each branch decides what shows.
    /// </summary>
    void DisableStars()
    {
        NGUITools.SetActiveSelf(starsDone.gameObject, false);
    }

    void EnableStars()
    {
        NGUITools.SetActiveSelf(starsDone.gameObject, true);
    }

    void DisableLabel()
    {
        NGUITools.SetActiveSelf(levelLabel.gameObject, false);
    }

    void EnableLabel()
    {
        NGUITools.SetActiveSelf(levelLabel.gameObject, true);
    }

    /// <summary>
    /// Runs in two modes. Built or playing, it shows the level's progress state. In the editor
    /// without play mode, it lays out dots and line and gives every main level the done look, so
    /// the whole map can be arranged.
    /// </summary>
    internal override void SetLevelIndex(int index)
    {
			if (!Application.isEditor || Application.isPlaying)
			{
            // Both textures are hidden first so that only the state chosen below turns one back
            // on. Hiding textureOnCompleted also makes the map recompute its collider and size.
            if (textureOnActive != null)
            {
                NGUITools.SetActiveSelf(textureOnActive, false);
            }
            if (textureOnCompleted != null)
            {
                NGUITools.SetActiveSelf(textureOnCompleted, false);
                CampaignMapUnity.GetInstance().SetCollider();
                CampaignMapUnity.GetInstance().Resize();
            }

            levelIndex = index;

            // The lookup can return null; the null case is handled below with a locked look and an
            // error log.
            currentLevel = The.campaigns.GetLevelByIndex(campaign, levelIndex, true);

            if (currentLevel != null)
            {
                levelLabel.SetText(currentLevel.IndexTotal);
			}

            // Sets the star sprite before the visibility calls below, so a later EnableStars shows
            // the right one; a null level gets StarMap0.
            SetStarsActiveMap();

                EnableLabel();

            // Only main level buttons (subLevelIndex 0) show progress. Sub-level buttons get the
            // Hidden look (red dot icon) with no stars, no label and no clicks.
            if (subLevelIndex == 0)
            {

                if (currentLevel == null)
                {
                    Debug.LogError("Disable missing level!");
                    // DisableButton runs last in this branch and sets every dot's alpha to 0.3, so
                    // the 0.5 alpha set in the loop below does not remain.
                    SetSprite(LevelSprite.LevelMapLocked);
                    DisableStars();
                    DisableLabel();
                    if (dots != null)
                    {
                        SpriteRenderer[] spriteRendereres = dots.GetComponentsInChildren<SpriteRenderer>();
                        foreach (SpriteRenderer spriteRenderer in spriteRendereres)
                        {
                            spriteRenderer.sprite = GetRedMapDot();
                            spriteRenderer.color = new Color(1, 1, 1, 0.5f);
                        }
                    }
                    DisableButton();
                }
                else
                {
                    // The icon sprite comes from SetSpriteFromState. The current, completed and
                    // unlocked checks below separately decide stars, label, dot colour and
                    // clickability.
                    UnlockState unlockState = ProgressLogic.GetLevelUnlockState(currentLevel);
                    bool completed = ProgressLogic.IsLevelCompleted(currentLevel);
                    bool current = ProgressLogic.IsLevelCurrent(currentLevel);
                    bool isLevelWithRequirements = ProgressLogic.IsLevelWithRequirements(currentLevel);
                    SetSpriteFromState(unlockState, completed, current, isLevelWithRequirements, currentLevel);

                    // Current level: label but no stars, a pulsing icon, red dots and a clickable
                    // button.
                    if (current)
                    {
                        DisableStars();
                        EnableLabel();
                        EnableOnActiveTexture();

                        StartScaleAnimation();


                        SetRedMapDots();
                        EnableButton();
                    }
                    else
                    {
                        // Not current but completed or unlocked: completed texture, stars, label,
                        // blue dots and clicks.
                        if (completed || ProgressLogic.IsLevelUnlocked(currentLevel))
                        {
                            EnableOnCompletedTexture();

                            EnableStars();
                            EnableLabel();
                            SetBlueMapDots();
                            EnableButton();

                        }
                        else
                        {
                            // Locked: no stars or label and red dots, which DisableButton then
                            // leaves at alpha 0.3 with clicks off.
                            DisableStars();
                            DisableLabel();
                            SetRedMapDotsWithAlpha();
                            DisableButton();
                        }
                    }
                }
            }
            else
            {
                SetSprite(LevelSprite.Hidden);
                DisableStars();
                DisableLabel();
                DisableButton();
            }
        }
        else
        {
            // Editor branch. Here !Application.isPlaying is true, because the outer test fails
            // only in the editor outside play mode.
            levelLabel.SetText(CampaignLevelIndex.GetLevelNumber(campaign, index, !Application.isPlaying));
            // Both flags are fixed to true, so each layout pass runs whenever the map instance and
            // its prefab exist.
            bool canDot = true;
            bool canLines = true;
            if (canDot && CampaignMapUnity.GetInstance() != null && CampaignMapUnity.GetInstance().dotPrefab != null)
            {
                // Renames every child except "Line" to Dot-1, Dot-2 and so on in child order, and
                // collects them, so the list holds only dots.
                int i = 0;
                var dotsTransformList = new List<Transform>();
                foreach (Transform dot in dots)
                {
                    if (dot.name == "Line")
                    {
                        continue;
                    }
                    i++;
                    dot.name = "Dot-" + i;
                    dotsTransformList.Add(dot);
                }

                // The trail runs from the previous button to this one. Without a previous button
                // the dots stay where they are.
                LevelButtonNew prevLevelButton = GetPrevLevelButtonIndex();

                if (prevLevelButton != null)
                {
                    Vector3 prevPos = prevLevelButton.transform.position;
                    Vector3 thisPos = transform.position;
                    float distance = Vector3.Distance(prevPos, thisPos);

                    if (canLines)
                    {
                        float dotDisc = 0.5f;

                        // Dot count is ceil(distance / 0.5) - 2, clamped to 2..20. For example,
                        // distance 3.2 gives ceil(6.4) = 7, minus 2 = 5 dots; distance 1 gives 0,
                        // raised to 2; distance 12 gives 22, cut to 20.
                        int newDotCount = Math.Min(20, Math.Max(2, (int)Math.Ceiling(distance / dotDisc) - 2));

                        // add missing dots
                        while (dotsTransformList.Count < newDotCount)
                        {
                            // New dots are children of dots, instantiated from the map's
                            // dotPrefab.
                            GameObject dot = NGUITools.AddChild(dots.gameObject, CampaignMapUnity.GetInstance().dotPrefab);
                            // if unity edge prefab then always be active
                            NGUITools.SetActiveSelf(dot, true);
                            dotsTransformList.Add(dot.transform);

                        }
                        //remove too many dots
                        while (dotsTransformList.Count > newDotCount)
                        {
                            // Surplus dots are taken from the end of the list, the highest
                            // numbers. DestroyImmediate is used because Unity's Destroy is not
                            // allowed in edit mode.
                            Transform dot = dotsTransformList[dotsTransformList.Count - 1];
                            dotsTransformList.Remove(dot);
                            NGUITools.DestroyImmediate(dot.gameObject);
                        }
                    }

                    int actDotCount = dotsTransformList.Count;

                    for (i = 0; i < actDotCount; i++)
                    {
                        // (i+1)/(n+1) places the dots evenly and strictly between the two buttons;
                        // with 3 dots they sit at 0.25, 0.5 and 0.75 of the way from the previous
                        // button.
                        float scale = (float)(i + 1) / (actDotCount + 1);

                        Vector3 dotGlobalPosition = Vector3.Lerp(prevPos, thisPos, scale);

                        dotsTransformList[i].position = dotGlobalPosition;
                    }
                }
                else
                {
                    if ((int)campaign > 1)
                    {
                        if (levelIndex > 1)
                        {
                            // Logged only when both the campaign number and the level index are
                            // above 1.
                            Debug.Log("Not found prev for adding dots:" + campaign + " " + levelIndex + " " + subLevelIndex);
                        }
                    }
                }
            }

            if (canLines && CampaignMapUnity.GetInstance() != null && CampaignMapUnity.GetInstance().linePrefab != null)
            {
                LevelButtonNew prevLevelButton = GetPrevLevelButtonIndex();

                if (prevLevelButton != null)
                {
                    Vector3 prevPos = prevLevelButton.transform.position;
                    Vector3 thisPos = transform.position;
                    float distance = Vector3.Distance(prevPos, thisPos);


                    // FindChild searches only the direct children of dots, so the line is reused
                    // across calls as long as it stays named "Line".
                    Transform lineTransform = dots.FindChild("Line");
                    if (lineTransform == null)
                    {
                        lineTransform = NGUITools.AddChild(dots.gameObject, CampaignMapUnity.GetInstance().linePrefab).transform;
                        lineTransform.name = "Line";
                    }
                    // Always active
                    NGUITools.SetActiveSelf(lineTransform.gameObject, true);

                    // Asin of the vertical offset over the distance gives an angle between -90 and
                    // 90 degrees. The x comparison then picks the side. For example, with prev
                    // (0,0) and this (1,1), the sine is 0.707 and the angle 45; x grows, so 45 -
                    // 180 = -135. With this at (-1,1), the angle becomes -45.
                    float linesin = (thisPos.y - prevPos.y) / distance;
                    float lineangle = Mathf.Asin(linesin) * Mathf.Rad2Deg;

                    if (thisPos.x < prevPos.x)
                    {
                        lineangle = -lineangle;
                    }
                    else
                    {
                        lineangle = lineangle - 180;
                    }

                    // The line's x scale is the distance divided by the sprite's bounds height;
                    // for example, distance 4 with height 0.5 gives scale 8.
                    float lineSpriteWidth = lineTransform.GetComponent<SpriteRenderer>().sprite.bounds.size.y;

                    Debug.Log("prevPos" + prevPos + "spriteSize" + lineSpriteWidth + " : thisPos" + thisPos + " : dist " + distance + " : sinus " + linesin + " : angle " + lineangle);
                    lineTransform.localScale = new Vector3(distance / lineSpriteWidth, 1, 1);
                    lineTransform.localRotation = Quaternion.Euler(0, 0, lineangle);
                }
                else
                {
                    if ((int)campaign > 1)
                    {
                        if (levelIndex > 1)
                        {
                            Debug.Log("Not found prev for adding lines:" + campaign + " " + levelIndex + " " + subLevelIndex);
                        }
                    }
                }
            }

            // Main levels get the done look in the editor. SetStarsActiveMap reads currentLevel,
            // which this branch never assigns, so the stars show whatever currentLevel already
            // holds, or StarMap0 for null.
            if (subLevelIndex == 0)
            {
                SetSprite(LevelSprite.LevelMapDone);
                EnableLabel();
                EnableStars();
                SetStarsActiveMap();
                EnableButton();
            }
            else
            {
                SetSprite(LevelSprite.Hidden);
                DisableStars();
                DisableLabel();
                DisableButton();
            }


            if (subLevelIndex > 0)
            {
                // Names encode campaign, level and sub-level; campaign 2, level 5, sub-level 1
                // gives "LevelButton2-5_1".
                transform.name = "LevelButton" + (int)campaign + "-" + levelIndex + "_" + subLevelIndex;
            }
            else
            {
                transform.name = "LevelButton" + (int)campaign + "-" + levelIndex;
            }
        }
    }

    /// <summary>
    /// Same red half-transparent look as the missing-level case; DisableButton, called right after,
    /// sets the final alpha.
    /// </summary>
    private void SetRedMapDotsWithAlpha()
    {
        if (dots != null)
        {
            SpriteRenderer[] spriteRendereres = dots.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in spriteRendereres)
            {
                spriteRenderer.sprite = GetRedMapDot();
                spriteRenderer.color = new Color(1, 1, 1, 0.5f);
            }
        }
    }

    /// <summary>
    /// Shows the completed texture and, as at the start of SetLevelIndex, makes the map refresh its
    /// collider and size.
    /// </summary>
    private void EnableOnCompletedTexture()
    {
        if (textureOnCompleted != null)
        {
            NGUITools.SetActiveSelf(textureOnCompleted, true);
            CampaignMapUnity.GetInstance().SetCollider();
            CampaignMapUnity.GetInstance().Resize();
        }
    }

    private void EnableOnActiveTexture()
    {
        if (textureOnActive != null)
        {
            NGUITools.SetActiveSelf(textureOnActive, true);
        }
    }

    /// <summary>
    /// Pulses the icon back and forth toward 1.1 over one second with ease-out, until another scale
    /// tween replaces it.
    /// </summary>
    private void StartScaleAnimation()
    {
        TweenScale tween = TweenScale.Begin(icon.gameObject, 1f, new Vector2(1.1f, 1.1f));
        tween.style = UITweener.Style.PingPong;
        tween.method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// SetRedMapDots and SetBlueMapDots swap only the sprite; dot colour comes from EnableButton or
    /// DisableButton.
    /// </summary>
    private void SetRedMapDots()
    {
        if (dots != null)
        {
            SpriteRenderer[] spriteRendereres = dots.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in spriteRendereres)
            {
                spriteRenderer.sprite = GetRedMapDot();
            }
        }
    }

    private void SetBlueMapDots()
    {
        if (dots != null)
        {
            SpriteRenderer[] spriteRendereres = dots.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in spriteRendereres)
            {
                spriteRenderer.sprite = GetBlueMapDot();
            }
        }
    }

    /// <summary>
    /// Maps unlock state to an icon, with one table for levels with requirements and one for plain
    /// levels. They differ for Unlocked (RequirementsDone/CurrentUnlocked against Done/Current),
    /// for RequirementsNotMet (only requirement levels check whether the level is current) and for
    /// Locked. An UnlockState value not listed sets no sprite, so the previous icon stays.
    /// </summary>
    private void SetSpriteFromState(UnlockState levelUnlockState, bool isLevelCompleted,
                                    bool isLevelCurrent, bool isLevelWithRequirements,
                                    LevelConfigAbstract level)
    {
        CampaignLevelIndex prevLevelIndex = CampaignLevelIndex.GetPrevLevelConfig(level);
        // A missing previous level counts as not completed, so RequirementsMet then shows
        // LevelMapRequirementsLockedMet.
        bool isPrevLevelCompleted = prevLevelIndex != null && ProgressLogic.IsLevelCompleted(prevLevelIndex);

        if (isLevelWithRequirements)
        {


            switch (levelUnlockState)
            {
                case UnlockState.Unlocked:
                    {
                        if (isLevelCompleted)
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsDone);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsCurrentUnlocked);
                        }
                    }
                    break;
                case UnlockState.RequirementsMetUnlocked:
                    {
                        if (isLevelCompleted)
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsDone);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsCurrentUnlocked);
                        }
                    }
                    break;
                case UnlockState.RequirementsNotMet:
                    {
                        if (isLevelCurrent)
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsCurrentLocked);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsLocked);
                        }
                    }
                    break;
                case UnlockState.RequirementsMet:
                    {
                        if (isPrevLevelCompleted)
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsCurrentMet);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsLockedMet);
                        }
                    }
                    break;
                case UnlockState.Locked:
                    {
                        SetSprite(LevelSprite.LevelMapRequirementsLocked);
                        break;
                    }
            }
        }
        else
        {
            switch (levelUnlockState)
            {
                case UnlockState.Unlocked:
                    {
                        if (isLevelCompleted)
                        {
                            SetSprite(LevelSprite.LevelMapDone);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapCurrent);
                        }
                    }
                    break;
                case UnlockState.RequirementsMetUnlocked:
                    {
                        if (isLevelCompleted)
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsDone);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsCurrentUnlocked);
                        }
                    }
                    break;
                case UnlockState.RequirementsNotMet:
                    {
                        SetSprite(LevelSprite.LevelMapRequirementsCurrentLocked);
                    }
                    break;
                case UnlockState.RequirementsMet:
                    {
                        if (isPrevLevelCompleted)
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsCurrentMet);
                        }
                        else
                        {
                            SetSprite(LevelSprite.LevelMapRequirementsLockedMet);
                        }
                    }
                    break;
                case UnlockState.Locked:
                    {
                        SetSprite(LevelSprite.LevelMapLocked);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Counts stars by comparing the saved score with GetNeededScoreFor(1), (2) and (3) in turn.
    /// </summary>
    public void SetStarsActiveMap()
    {
        Sprite starMap0 = GetStarMap0();
        Sprite starMap1 = GetStarMap1();
        Sprite starMap2 = GetStarMap2();
        Sprite starMap3 = GetStarMap3();

        if (currentLevel != null)
        {
            int scores = ProgressLogic.GetLevelScores(currentLevel.Campaign, currentLevel.Index);
            // A completed level whose score is above 2 but below the first threshold is raised to
            // that threshold, so it shows at least one star. For example, with threshold 100, a
            // completed score of 50 becomes 100 and shows StarMap1 if the second threshold is
            // higher. Scores 0 to 2 are never raised.
            if (scores > 2 && scores < currentLevel.GetNeededScoreFor(1) && The.progress != null)
            {
                if (ProgressLogic.IsLevelCompleted(currentLevel))
                {
                    scores = currentLevel.GetNeededScoreFor(1);
                }
            }
            if (scores >= currentLevel.GetNeededScoreFor(1))
            {
                if (scores >= currentLevel.GetNeededScoreFor(2))
                {
                    if (scores >= currentLevel.GetNeededScoreFor(3))
                    {
                        starsDone.sprite = starMap3;
                    }
                    else
                    {
                        starsDone.sprite = starMap2;
                    }
                }
                else
                {
                    starsDone.sprite = starMap1;
                }
            }
            else
            {
                starsDone.sprite = starMap0;
            }
        }
        else
        {
            starsDone.sprite = starMap0;
        }
    }

    /// <summary>
    /// Makes dots active and fully opaque, enables the icon renderer, and turns on whichever 3D or
    /// 2D collider is present.
    /// </summary>
    void EnableButton()
    {
        if (dots != null)
        {
            NGUITools.SetActiveSelf(dots.gameObject, true);
            foreach (SpriteRenderer spriteRenderer in dots.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.color = new Color(1, 1, 1, 1);
            }
        }


        UIUtils.SetEnabled(transform, true);
        this.icon.enabled = true;
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = true;
        }
        Collider2D collider2D = transform.GetComponent<Collider2D>();
        if (collider2D != null)
        {
            collider2D.enabled = true;
        }
    }

    /// <summary>
    /// Keeps the dots active but at alpha 0.3, hides the label and stars, and turns off both
    /// collider kinds so clicks no longer reach OnMouseDown.
    /// </summary>
    void DisableButton()
    {
        DisableLabel();
        if (dots != null)
        {
            NGUITools.SetActiveSelf(dots.gameObject, true);
            foreach (SpriteRenderer spriteRenderer in dots.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.color = new Color(1, 1, 1, .3f);
            }
        }
        DisableStars();
        UIUtils.SetEnabled(transform, true);
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
        Collider2D collider2D = transform.GetComponent<Collider2D>();
        if (collider2D != null)
        {
            collider2D.enabled = false;
        }
    }

    /// <summary>
    /// The single place that sets the icon, which it always activates. currentGameObject shows for
    /// the Current and RequirementsCurrent sprites and hides for the done, locked and hidden ones.
    /// Only the two done sprites also activate activateOnCompleted. A value not listed changes
    /// nothing.
    /// </summary>
    void SetSprite(LevelSprite levelSprite)
    {
        switch (levelSprite)
        {
            case LevelSprite.LevelMapDone:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapDone();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, false);
                }
                if (activateOnCompleted)
                {
                    activateOnCompleted.SetActive(true);
                }
                break;
            case LevelSprite.LevelMapRequirementsDone:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapRequirementsDone();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, false);
                }
                if (activateOnCompleted)
                {
                    activateOnCompleted.SetActive(true);
                }
                break;
            case LevelSprite.LevelMapCurrent:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapCurrent();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, true);
                }
                break;
            case LevelSprite.LevelMapRequirementsCurrentMet:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapRequirementsCurrentMet();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, true);
                }
                break;
            case LevelSprite.LevelMapRequirementsCurrentUnlocked:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapRequirementsMetUnlocked();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, true);
                }
                break;
            case LevelSprite.LevelMapRequirementsCurrentLocked:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapRequirementsCurrentLocked();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, true);
                }
                break;
            case LevelSprite.LevelMapLocked:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapLocked();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, false);
                }
                break;
            case LevelSprite.LevelMapRequirementsLocked:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapRequirementsLocked();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, false);
                }
                break;
            case LevelSprite.LevelMapRequirementsLockedMet:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetLevelMapRequirementsLockedMet();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, false);
                }
                break;
            case LevelSprite.Hidden:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                icon.sprite = GetRedMapDot();
                if (currentGameObject != null)
                {
                    NGUITools.SetActiveSelf(currentGameObject.gameObject, false);
                }
                break;
        }
    }

    /// <summary>
    /// These getters return the inspector fields unchanged.
    /// </summary>
    private Sprite GetLevelMapDone()
    {
        return LevelMapDone;
    }

    private Sprite GetStarMap3()
    {
        return StarMap3;
    }

    private Sprite GetStarMap2()
    {
        return StarMap2;
    }

    private Sprite GetStarMap1()
    {
        return StarMap1;
    }

    private Sprite GetStarMap0()
    {
        return StarMap0;
    }


    private Sprite GetBlueMapDot()
    {
        return BlueMapDot;
    }

    private Sprite GetLevelMapRequirementsLockedMet()
    {
        return LevelMapRequirementsLockedMet;
    }

    private Sprite GetLevelMapRequirementsLocked()
    {
        return LevelMapRequirementsLocked;
    }

    private Sprite GetLevelMapRequirementsCurrentMet()
    {
        return LevelMapRequirementsCurrentMet;
    }

    private Sprite GetLevelMapRequirementsMetUnlocked()
    {
        return LevelMapRequirementsMetUnlocked;
    }

    private Sprite GetLevelMapRequirementsDone()
    {
        return LevelMapRequirementsDone;
    }

    private Sprite GetLevelMapRequirementsCurrentLocked()
    {
        return LevelMapRequirementsCurrentLocked;
    }

    private Sprite GetLevelMapCurrent()
    {
        return LevelMapCurrent;
    }

    private Sprite GetLevelMapLocked()
    {
        return LevelMapLocked;
    }

    private Sprite GetRedMapDot()
    {
        return RedMapDot;
    }
}
