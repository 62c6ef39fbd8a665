/*
 * Drives one power-up button from the game's progress state. SetSpell is the central refresh: it
 * first settles the count label's visibility, then picks one of three cases, which are hidden when
 * the spell is not allowed in the level, shown but locked when it cannot be used now, or shown
 * with either the owned count or a rubies price. The per-level answer is worked out once and
 * cached in two private fields, so later refreshes reuse it. Awake forces both overlays off and
 * Start runs the first refresh. OnClick clears any pending cast, then casts at once or opens a
 * spell or purchase popup.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.Serialization;

public class BoosterButton : MonoBehaviour
{
    [Required] public UIButton button;

    public bool makePixelPerfect = true;
    public UISprite icon;
    public UISprite countPanel;
    public UILabel countLabel;
    public SpellKind spell;
    [Required] public GameObject activeState;
    [Required] public GameObject highlightedState;
    public Transform parentTransform;
    public bool showZeroText;

    /// <summary>
    /// These mirror the overlays' on/off state so SetActiveState and SetHighlightedState can skip
    /// unchanged requests.
    /// </summary>
    private bool isActive;
    private bool isHighlighted;
    /// <summary>
    /// Cache for IsSpellAvailableInLevel; the Set flag marks that the value has been computed and
    /// must not be recomputed.
    /// </summary>
    private bool isSpellAvailableInLevelLocal = true;
    private bool isSpellAvailableInLevelLocalSet;
    public ParticleSystem particles;

    public GameObject disabledIcon;

    public UIProgressBar progress;
    public UISprite progressSprite;
    public GameObject chargedObject;
    public UIWidget chargedObjectOnce;
    /// <summary>
    /// True after the charge animation has played for the current owned-count run; cleared when the
    /// count drops to zero, so the animation replays on the next zero-to-positive change.
    /// </summary>
    private bool isCharged;
    public bool instantCast;
    public PriceButton priceButton;

    private void Awake()
    {
        // Forced, because the flags already start false and an unforced call would see no change
        // and leave the overlays as they were in the scene.
        SetActiveState(false, true);
        SetHighlightedState(false, true);
    }

    private void Start()
    {
        SetSpell();
    }

    /// <summary>
    /// Returns 0 both when progress is missing and when the spell cannot be cast now. Callers
    /// therefore treat "cannot cast" like "none owned": OnClick opens the purchase popup and
    /// SetProgress does not force a full bar.
    /// </summary>
    private int GetSpellCount()
    {
        int result = 0;
        if (The.progress == null)
            return 0;
        if (!GlobalLogic.CanCastNow(spell))
            return result;

        if (The.progress != null)
            result = GlobalLogic.GetBoosterCount(spell);
        return result;
    }


    /// <summary>
    /// The parent container, when set, is what gets shown or hidden, so the whole wrapper
    /// disappears; otherwise the button's own object is used.
    /// </summary>
    internal GameObject ButtonContainer()
    {
        if (parentTransform != null)
        {
            return parentTransform.gameObject;
        }
        return gameObject;
    }

    internal void CheckComponents()
    {
        if (button == null)
        {
            button = gameObject.GetComponent<UIButton>();
        }

        if (parentTransform == null)
        {
            // An existing parent named BoosterParent is adopted and renamed to "{spell
            // number}Booster{spell name}Parent", and the button is reset to the parent's origin at
            // unit scale.
            if (transform.parent.name == "BoosterParent")
            {
                parentTransform = transform.parent;
                parentTransform.name = ((int) spell) + "Booster" + spell + "Parent";
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
            }
            else
            {
                Debug.LogWarning("No parent panel found - creating!");
                // This branch does not assign parentTransform, so ButtonContainer still returns
                // the button itself until a later call sets it.
                ButtonScaling.CreateParent(transform, "BoosterParent");
            }
        }
        else
        {
            parentTransform.name = ((int) spell) + "Booster" + spell + "Parent";
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        if (priceButton == null)
        {
            // Takes the first PriceButton found in hierarchy order, which can be one on this
            // object itself.
            PriceButton[] p = transform.GetComponentsInChildren<PriceButton>();
            if (p != null && p.Length > 0)
            {
                priceButton = p[0];
            }
        }


        if (activeState == null)
        {
            // FindChild only looks at direct children, so the overlay objects must sit one level
            // below the button.
            Transform anim = transform.FindChild("State6Anim");
            if (anim != null)
            {
                activeState = anim.gameObject;
            }
        }

        if (highlightedState == null)
        {
            Transform anim = transform.FindChild("Light7Anim");
            if (anim != null)
            {
                highlightedState = anim.gameObject;
            }
        }

        if (countLabel == null)
        {
            // The label is searched under the button first, then under the count panel.
            Transform t = transform.FindChild("Label");
            if (t == null && countPanel != null)
            {
                t = countPanel.transform.FindChild("Label");
            }
            if (t != null)
            {
                countLabel = t.GetComponent<UILabel>();
            }
        }

        // icon is required from here on; its sprite name is built as "Booster" plus the spell
        // name.
        transform.name = ((int) spell) + "Booster" + spell;
        icon.spriteName = "Booster" + spell;
        if (makePixelPerfect)
        {
            icon.MakePixelPerfect();
        }
    }

    internal void HideBoosterButton()
    {
        // A highlighted button is never hidden; the highlight must be cleared first, for example
        // by Disable, which forces it off.
        if (isHighlighted)
        {
            Debug.LogWarning("Trying to hide Highlighted button!. NOT hiding" + gameObject.name, gameObject);
            return;
        }
        NGUITools.SetActive(ButtonContainer(), false);
        // The panel re-lays out its buttons after every show or hide.
        BoosterPanel.Reposition();
    }

    internal void ShowBoosterButton()
    {
        NGUITools.SetActive(ButtonContainer(), true);
        BoosterPanel.Reposition();
    }

    internal void SetSpell()
    {
        // Runs first so the label's visibility is settled before the branches below write its
        // text.
        CheckIfBosterZero();

        // Cached after the first call, so a level-level "not allowed" keeps the button hidden on
        // every later refresh.
        if (!IsSpellAvailableInLevel(spell))
        {
            HideBoosterButton();
        }
        else if (!IsSpellAvailableNow(spell)) //pokud je zakázáno vždycky či na tento moment
        {
            ShowBoosterButton();
            if (countLabel != null)
            {
                countLabel.text = string.Empty;
            }
            if (countPanel != null)
            {
                countPanel.spriteName = "CountPanelClosed";
            }
            // Besides locking the button, Disable fades in the lock icon and force-clears the
            // highlight.
            Disable();
        }
        else
        {
            // While the booster tutorial is active, Enable is skipped below, so the button keeps
            // whatever enabled state the tutorial gave it.
            bool dontEnableSprite = GameLogic.IsBoosterTutorialActive();

            ShowBoosterButton();

            if (countPanel == null)
            {
                Debug.Log("no countPanel", this);
            }

            if (GetSpellCount() > 0)
            {
                if (priceButton != null)
                {
                    NGUITools.SetActive(priceButton.gameObject, false);
                }
                icon.spriteName = "Booster" + spell;
                if (countPanel != null)
                {
                    countPanel.spriteName = "CountPanelActive";
                }
                if (countLabel != null)
                {
                    countLabel.text = GetSpellCount().ToString("0");
                }

                // Tweens are started only in play mode, so refreshes outside play only set sprites
                // and text.
                if (Application.isPlaying)
                {
                    if (chargedObject != null)
                    {
                        NGUITools.SetActive(chargedObject, true);
                        // Example: the count goes from 0 to 1, so isCharged is false and the
                        // animation runs. A later refresh at 2 only keeps chargedObject active.
                        if (!isCharged)
                        {
                            //any kind of animation ;)
                            isCharged = true;
                            // Scales chargedObject from zero to full size over one second.
                            TweenScale ts = TweenScale.Begin(chargedObject, 1, Vector3.one);
                            ts.from = Vector3.zero;
                            if (chargedObjectOnce != null)
                            {
                                chargedObjectOnce.alpha = 0;
                                NGUITools.SetActive(chargedObjectOnce.gameObject, true);
                                float onceTime = 0.7f;
                                // Flash: fades in over 0.7 s, then the finish handler fades it out
                                // over 0.7 s after a 0.6 s delay, about 2 s in all. Clearing the
                                // handlers first keeps repeated flashes from piling up callbacks.
                                TweenAlpha ta = TweenAlpha.Begin(chargedObjectOnce.gameObject, onceTime, 1);
                                ta.from = 0;
                                ta.onFinished.Clear();
                                EventDelegate.Set(ta.onFinished,
                                    delegate
                                        {
                                            TweenAlpha b = TweenAlpha.Begin(chargedObjectOnce.gameObject, onceTime, 0);
                                            b.delay = 0.6f;
                                        });
                            }
                        }
                    }
                }
            }
            else
            {
                // With none owned, the price button shows the spell's rubies price from the ruby
                // setup.
                if (priceButton)
                    priceButton.SetPrice(The.rubySetup.GetBoosterPrice(spell), RewardType.RUBIES);

                // Uses the "Booster{spell}0" variant sprite when the icon's atlas has it, else the
                // normal one.
                if (SdUtils.SpriteExists(icon, "Booster" + spell + "0"))
                {
                    icon.spriteName = "Booster" + spell + "0";
                }
                else
                {
                    icon.spriteName = "Booster" + spell;
                }

                if (countPanel != null)
                {
                    countPanel.spriteName = "CountPanelPassive";
                }

                if (countLabel != null)
                {
                    if (showZeroText)
                    {
                        countLabel.text = "0";
                    }
                    else
                    {
                        countLabel.text = string.Empty;
                    }
                }
                // Reset so the charge animation plays again once the count becomes positive.
                isCharged = false;
                if (chargedObject != null)
                {
                    NGUITools.SetActive(chargedObject, false);
                }
            }
            if (!dontEnableSprite)
            {
                Enable();
            }
        }

        // Runs after sprite names change so the widgets take the new sprites' native sizes.
        if (makePixelPerfect)
        {
            icon.MakePixelPerfect();
            if (countPanel != null)
            {
                countPanel.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// NONE and missing progress both count as not usable now, which sends SetSpell to the locked
    /// branch.
    /// </summary>
    private bool IsSpellAvailableNow(SpellKind spellKind)
    {
        if (spellKind == SpellKind.NONE)
        {
            return false;
        }
        if (The.progress == null)
        {
            return false;
        }
        return GlobalLogic.IsSpellAvailable(spellKind);
    }

    private bool IsSpellAvailableInLevel(SpellKind spellKind)
    {
        if (isSpellAvailableInLevelLocalSet)
        {
            return isSpellAvailableInLevelLocal;
        }
        // The flag is set before any check, so even the false from missing progress is cached for
        // the object's lifetime.
        isSpellAvailableInLevelLocalSet = true;
        if (spellKind == SpellKind.NONE)
        {
            isSpellAvailableInLevelLocal = false;
            return isSpellAvailableInLevelLocal;
        }
        if (The.progress == null)
        {
            Debug.Log("Progress is null for booster check!");
            isSpellAvailableInLevelLocal = false;
            return isSpellAvailableInLevelLocal;
        }
        isSpellAvailableInLevelLocal = GlobalLogic.IsSpellAvailableInLevel(spellKind);
        return isSpellAvailableInLevelLocal;
    }

    protected virtual void OnClick()
    {
        // During a tutorial step, every button's highlight is cleared before acting.
        bool isTutorialStep = GameLogic.IsBoosterTutorialActive();

        if (isTutorialStep)
        {
            BoosterPanel.ClearHighlightForAllButtons();
        }

        AnimateButton();

        // Any pending cast of this spell is cleared before casting again or opening a popup, so a
        // second click does not stack casts.
        The.gameLogic.UnCastBooster(spell);
        if (GetSpellCount() > 0)
        {
            if (instantCast)
            {
                The.gameLogic.CastBooster(spell);
            }
            else
            {
                // Both the arrow and the close option are on only during a tutorial step.
                bool arrowExists = isTutorialStep;
                bool closeEnabled = isTutorialStep;

                SpellPopup.ShowPopup(spell: spell, parentPanel: null, showCachedSpell: false,
                    refreshCountValues: false, ignoreLockedStatus: true, addArrow: arrowExists,
                    closeEnabled: closeEnabled);
            }
        }
        else
        {
            bool addArrow = isTutorialStep;
            bool closeEnabled = isTutorialStep;
            // Unlike the spell popup, the purchase popup is opened with the locked status
            // respected.
            BuySpellPopup.ShowPopup(spell, spellAlreadyInPopup: true, addArrow: addArrow, closeEnabled: closeEnabled,
                ignoreLockedStatus: false);
        }
    }

    internal void Disable()
    {
        if (disabledIcon != null)
        {
            UIWidget w = disabledIcon.GetComponent<UIWidget>();
            if (w != null)
            {
                // The tween is created first, then start value and current alpha are forced to 0,
                // so the lock icon always fades in from invisible.
                TweenAlpha b = TweenAlpha.Begin(w.gameObject, 0.5f, 1);
                b.from = 0;
                w.alpha = 0;
            }
            NGUITools.SetActive(disabledIcon, true);
        }
        SetHighlightedState(false, true);
        UIUtils.SetEnabled(button, false);
    }

    internal void Enable()
    {
        if (disabledIcon != null)
        {
            NGUITools.SetActive(disabledIcon, false);
        }
        UIUtils.SetEnabled(button, true);
    }

    /// <summary>
    /// forced applies the value even when it matches the cached flag, which resyncs the flag with
    /// the overlay's real state.
    /// </summary>
    internal void SetActiveState(bool newIsActive, bool forced = false)
    {
        if (activeState != null)
        {
            if (isActive != newIsActive || forced)
            {
                isActive = newIsActive;
                NGUITools.SetActive(activeState.gameObject, isActive);
            }
        }
    }

    internal void SetHighlightedState(bool newIsHighlighted, bool forced = false)
    {
        if (highlightedState != null)
        {
            if (isHighlighted != newIsHighlighted || forced)
            {
                isHighlighted = newIsHighlighted;
                NGUITools.SetActive(highlightedState.gameObject, isHighlighted);
            }
        }
    }

    /// <summary>
    /// Hides the count label when the spell is not allowed or not usable. At zero owned, it stays
    /// visible only if showZeroText is set.
    /// </summary>
    public void CheckIfBosterZero()
    {
        if (countLabel == null)
        {
            return;
        }

        if (!IsSpellAvailableInLevel(spell))
        {
            countLabel.gameObject.SetActive(false);
        }
        else if (!IsSpellAvailableNow(spell))
        {
            countLabel.gameObject.SetActive(false);
        }
        else
        {
            if (GetSpellCount() == 0)
            {
                if (showZeroText)
                {
                    countLabel.gameObject.SetActive(true);
                }
                else
                {
                    countLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                countLabel.gameObject.SetActive(true);
            }
        }
    }

    public void SetTemplate(BoosterButton boosterButtonTemplate)
    {
        // Copies styles only from a different template. countPanel, countLabel, icon and both
        // overlays must be assigned on both buttons.
        if (boosterButtonTemplate != null && boosterButtonTemplate != this)
        {
            LabelFontStyle.CopyStyle(countPanel.gameObject, boosterButtonTemplate.countPanel.gameObject);
            LabelFontStyle.CopyStyle(countLabel.gameObject, boosterButtonTemplate.countLabel.gameObject);
            LabelFontStyle.CopyStyle(icon.gameObject, boosterButtonTemplate.icon.gameObject);
            LabelFontStyle.CopyStyle(activeState, boosterButtonTemplate.activeState);
            LabelFontStyle.CopyStyle(highlightedState, boosterButtonTemplate.highlightedState);
            showZeroText = boosterButtonTemplate.showZeroText;
            makePixelPerfect = boosterButtonTemplate.makePixelPerfect;
        }
    }

    public void ShootParticles()
    {
        if (particles == null)
        {
            return;
        }

        particles.Play();
    }

    /// <summary>
    /// Owning any of the spell forces a full bar. Rises tween over 0.4 s and falls snap instantly:
    /// at 0.3, a call with 0.8 animates up, while a call with 0.1 jumps straight down.
    /// </summary>
    internal void SetProgress(float f)
    {
        if (GetSpellCount() > 0)
        {
            f = 1f;
        }
        if (progress != null)
        {
            if (progress.value < f)
            {
                TweenSliderValue.Begin(progress.gameObject, 0.4f, f);
            }
            else
            {
                progress.value = f;
            }
        }
        if (progressSprite != null)
        {
            if (progressSprite.fillAmount < f)
            {
                TweenSliderValue.Begin(progressSprite.gameObject, 0.4f, f);
            }
            else
            {
                progressSprite.fillAmount = f;
            }
        }
    }

    internal void AnimateButton()
    {
        UIUtils.AnimateGhost(icon.gameObject);
    }
}
