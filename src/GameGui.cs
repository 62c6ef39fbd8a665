/*
 * Drives the in-game HUD: it shows the panel for the level's win condition and the panel for its
 * move or time limit, keeps them refreshed, and shows the combo counter. The single live instance
 * is published in a static field from Awake and cleared in OnDestroy. SetWinCondition must run
 * before Sync is useful, because Sync refreshes whichever panel matches the stored condition. Sync
 * also picks one of three tiers of combo labels by combo size, and schedules HideCombos or
 * FadeCombos by method name through Invoke. DisableGameUI and EnableGameUI work as a pair around a
 * shared list of buttons they switched off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameGui : MonoBehaviour {
/// <summary>
/// Static access point to the live HUD; it stays null before Awake and after OnDestroy, so callers
/// outside must check it.
/// </summary>
internal static GameGui instance;
[SerializeField] public Transform topPanel;
[SerializeField] public TargetItem targetItemPrefab;
[SerializeField] public UILabel currentLevelIndex;
/// <summary>
/// Set only by SetWinCondition; Sync switches on it to decide which goal panel to refresh.
/// </summary>
WinCondition winCondition;
/// <summary>
/// When true, Sync fades the combo labels through their Animators before hiding them; when false
/// they are hidden at once.
/// </summary>
[SerializeField] public bool useCombosAnimations = false;
[Header("Временно")]
[SerializeField] public GameObject CombosPanel;
/// <summary>
/// Three tiers of combo labels: the first is used for combos 2 to 9, Mid for 10 to 19 and High for
/// 20 and up. Each tier's first element stands for the whole tier in visibility and text checks.
/// </summary>
[SerializeField] public List<UILabel> Combos;
[SerializeField] public List<UILabel> CombosMid;
[SerializeField] public List<UILabel> CombosHigh;
/// <summary>
/// When false, the combo text gets an NGUI subscript "X" prefix before the number.
/// </summary>
[SerializeField] public bool useCombosLabel = true;
[SerializeField] public ScorePanel MyScorePanel;
[SerializeField] public GameObject TaskCompleteEffect;
[SerializeField] public GameObject KillerHelper;
[SerializeField] public ScoresPanel scoresPanel;
[SerializeField] public DestroyTargetItemsPanel destroyTargetItemsPanel;
[SerializeField] public DestroyAllJellyPanel destroyAllJellyPanel;
[SerializeField] public DestroyAllChocolatePanel destroyAllChocolatePanel;
[SerializeField] public DestroyAllMovingJellyPanel destroyAllMovingJellyPanel;
[SerializeField] public DestroyAllCakeCandyPanel destroyAllCakeCandyPanel;
[SerializeField] public CollectTargetItemsPanel collectTargetItemsPanel;
[SerializeField] public ShowTargetItemsPanel showTargetItemsPanel;
[SerializeField] public DestroyAllCremePanel destroyAllCremePanel;
[SerializeField] public DestroyAllChangelingPanel destroyAllChangelingPanel;
[SerializeField] public GameObject nolimitPanel;
[SerializeField] public TimePanel timePanel;
[SerializeField] public MovesPanel movesPanel;
[SerializeField] public TimeMovesPanel timeMovesPanel;
[SerializeField][Required] public BoosterPanel boosterPanel;
/// <summary>
/// Buttons that DisableGameUI switched off, kept so EnableGameUI re-enables exactly those and no
/// others.
/// </summary>
List<UIButton> disabled = new List<UIButton>();

void OnDestroy() {
    instance = null;
}

void Awake() {
    instance = this;
}

void Start()
{
   if (KillerHelper != null)
   {
       NGUITools.SetActive(KillerHelper, false);
   }
    if (currentLevelIndex != null)
    {
        // Shows the level's total index as plain text.
        currentLevelIndex.text = The.level.IndexTotal.ToString();
    }
	    if (boosterPanel)
	    {
	        boosterPanel.PrepareButtonsAndSync();
	    }
}

/// <summary>
/// Shakes the combo labels every physics step by a random offset that grows with the combo:
/// ComboCount 5 gives an offset of 0.5, so x and y are each picked in [-0.5, 0.5]; from 20 upward
/// the offset is capped at 2.
/// </summary>
void FixedUpdate() {
if (Combos != null && CombosPanel)
{
        var offset = Mathf.Min(2f, The.gameLogic.ComboCount * 0.1f);
        var pos = new Vector2(-offset + UnityEngine.Random.value * offset * 2f, -offset + UnityEngine.Random.value * offset * 2f);
        foreach (var label in Combos)
	    {
	        // The z of the first base label is kept, so only x and y jitter.
	        label.transform.localPosition = new Vector3(pos.x, pos.y, Combos[0].transform.localPosition.z); //положение всегда относительно общего числа
        }
        foreach (var label in CombosMid)
	    {
	        // Mid and high labels copy the first base label's jittered position, so whichever tier
	        // is visible shakes the same way.
	        label.transform.localPosition = Combos[0].transform.localPosition;
	    }
        foreach (var label in CombosHigh)
	    {
	        label.transform.localPosition = Combos[0].transform.localPosition;
	    }
}
}

/// <summary>
/// Kills the candy in up to count random cells; the integer Random.Range excludes its upper bound,
/// so indices stay on the board, and the same cell can be picked more than once.
/// </summary>
static void MassKill(int count)
{
    for (int i = 0; i < count; i++)
        {
            var cell = The.gameLogic.GetCell(UnityEngine.Random.Range(0, The.level.numberOfColumns), UnityEngine.Random.Range(0, The.level.numberOfRows));
            if (cell != null)
            {
                if (cell.candy != null)
                {
                    cell.candy.Kill();
                }
            }
        }
}

public void SetWinCondition(WinCondition newWinCondition)
{
    winCondition = newWinCondition;
        // Every goal panel is hidden first so that the previous condition's panel is not left on
        // screen; the switch below then shows at most one.
        NGUITools.SetActive(scoresPanel.gameObject, false);
        NGUITools.SetActive(destroyTargetItemsPanel.gameObject, false);
        NGUITools.SetActive(destroyAllJellyPanel.gameObject, false);
        NGUITools.SetActive(destroyAllChocolatePanel.gameObject, false);
        NGUITools.SetActive(destroyAllMovingJellyPanel.gameObject, false);
        NGUITools.SetActive(destroyAllCakeCandyPanel.gameObject, false);
        NGUITools.SetActive(collectTargetItemsPanel.gameObject, false);
        NGUITools.SetActive(showTargetItemsPanel.gameObject, false);
        NGUITools.SetActive(destroyAllCremePanel.gameObject, false);
        NGUITools.SetActive(destroyAllChangelingPanel.gameObject, false);
        switch (winCondition)
        {
        case WinCondition.DestroyAllCreme:
            NGUITools.SetActive(destroyAllCremePanel.gameObject, true);
            break;
        case WinCondition.DestroyAllChangeling:
				NGUITools.SetActive(destroyAllChangelingPanel.gameObject, true);
            break;
        case WinCondition.None:
            // None shows no goal panel and only logs an error.
            Debug.LogError("No winCondition!");
            break;
        case WinCondition.Scores:
            NGUITools.SetActive(scoresPanel.gameObject, true);
            break;
        case WinCondition.DestroyTargetItems:
            NGUITools.SetActive(destroyTargetItemsPanel.gameObject, true);
            break;
        case WinCondition.DestroyAllJelly:
            NGUITools.SetActive(destroyAllJellyPanel.gameObject, true);
            break;
        case WinCondition.DestroyAllChocolate:
            NGUITools.SetActive(destroyAllChocolatePanel.gameObject, true);
            break;
        case WinCondition.DestroyAllMovingJelly:
            NGUITools.SetActive(destroyAllMovingJellyPanel.gameObject, true);
            break;
        case WinCondition.DestroyAllCakeCandy:
            NGUITools.SetActive(destroyAllCakeCandyPanel.gameObject, true);
            break;
        case WinCondition.CollectTargetItems:
            NGUITools.SetActive(collectTargetItemsPanel.gameObject, true);
            break;
        case WinCondition.ShowTargetItems:
            NGUITools.SetActive(showTargetItemsPanel.gameObject, true);
            break;
        }
        // Limit panels are reset the same way: the combined panel when both limits apply,
        // otherwise the moves or the time panel, otherwise the optional no-limit panel.
        NGUITools.SetActive(timeMovesPanel.gameObject, false);
        NGUITools.SetActive(movesPanel.gameObject, false);
        NGUITools.SetActive(timePanel.gameObject, false);
        if (nolimitPanel != null)
        {
            NGUITools.SetActive(nolimitPanel, false);
        }
        if (The.level.IsMoveLimit && The.level.IsTimeLimit)
        {
            NGUITools.SetActive(timeMovesPanel.gameObject, true);
        }
        else if (The.level.IsMoveLimit)
        {
            NGUITools.SetActive(movesPanel.gameObject, true);
        }
        else if (The.level.IsTimeLimit)
        {
            NGUITools.SetActive(timePanel.gameObject, true);
        }
        else 
        {
            if (nolimitPanel != null)
            {
                NGUITools.SetActive(nolimitPanel, true);
            }
            Debug.LogWarning("No limits!");
        }
        // Fills the panel that was just shown with the current level data.
        Sync();
}

public void Sync()
{
    var currentLevel = The.level;
    switch (winCondition)
    {
    case WinCondition.None:
        break;
    case WinCondition.DestroyAllCreme:
        destroyAllCremePanel.SetLevel(currentLevel);
		destroyAllCremePanel.SetTargetItemPrefab(targetItemPrefab);
		destroyAllCremePanel.Sync();
    break;
    case WinCondition.DestroyAllChangeling:
			destroyAllChangelingPanel.SetLevel(currentLevel);
			destroyAllChangelingPanel.SetTargetItemPrefab(targetItemPrefab);
			destroyAllChangelingPanel.Sync();
        break;
    case WinCondition.Scores:
        scoresPanel.SetLevel(currentLevel);
        scoresPanel.SetTargetItemPrefab(targetItemPrefab);
        scoresPanel.Sync();
        break;
    case WinCondition.DestroyTargetItems:
        destroyTargetItemsPanel.SetLevel(currentLevel);
        destroyTargetItemsPanel.SetTargetItemPrefab(targetItemPrefab);
        // The target-item panels are refreshed through SyncPanel, the other goal panels through
        // Sync.
        destroyTargetItemsPanel.SyncPanel();
        break;
    case WinCondition.DestroyAllJelly:
        destroyAllJellyPanel.SetLevel(currentLevel);
        destroyAllJellyPanel.SetTargetItemPrefab(targetItemPrefab);
        destroyAllJellyPanel.Sync();
        break;
    case WinCondition.DestroyAllChocolate:
        destroyAllChocolatePanel.SetLevel(currentLevel);
        destroyAllChocolatePanel.SetTargetItemPrefab(targetItemPrefab);
        destroyAllChocolatePanel.Sync();
        break;
    case WinCondition.DestroyAllMovingJelly:
        destroyAllMovingJellyPanel.SetLevel(currentLevel);
        destroyAllMovingJellyPanel.SetTargetItemPrefab(targetItemPrefab);
        destroyAllMovingJellyPanel.Sync();
        break;
    case WinCondition.DestroyAllCakeCandy:
        destroyAllCakeCandyPanel.SetLevel(currentLevel);
        destroyAllCakeCandyPanel.SetTargetItemPrefab(targetItemPrefab);
        destroyAllCakeCandyPanel.Sync();
        break;
    case WinCondition.CollectTargetItems:
        collectTargetItemsPanel.SetLevel(currentLevel);
        collectTargetItemsPanel.SetTargetItemPrefab(targetItemPrefab);
        collectTargetItemsPanel.SyncPanel();
        break;
    case WinCondition.ShowTargetItems:
        showTargetItemsPanel.SetLevel(currentLevel);
        showTargetItemsPanel.SetTargetItemPrefab(targetItemPrefab);
        showTargetItemsPanel.SyncPanel();
        break;
    }
        // Uses the same limit checks as SetWinCondition, so only the panel shown there is
        // refreshed; a level with no limits has nothing to refresh here.
        if (The.level.IsMoveLimit && The.level.IsTimeLimit)
        {
            timeMovesPanel.Sync();
        }
        else if (The.level.IsMoveLimit)
        {
            movesPanel.Sync();
        }
        else if (The.level.IsTimeLimit)
        {
            timePanel.Sync();
        }
        MyScorePanel.Sync();
        //combo
	    if (Combos != null)
	    {
            var comboText = "";
            // Tier bounds: for example, combo 15 is not below 10, but is below 20, so it goes to
            // the Mid labels.
            const int midRange = 10;
            const int highRange = 20;
            int combo = The.gameLogic.ComboCount;
            if (!useCombosLabel)
            {
                comboText = "[sub]X[/sub]" + combo;
            }
            else
            {
                comboText = "" + combo;
            }
	        // A combo of 0 or 1 counts as no combo and goes to the hide branch.
	        if (combo > 1 && CombosPanel != null)
	        {
	            // Cancels a HideCombos call scheduled by an earlier drop, so a new combo is not
	            // hidden a moment after it appears.
	            CancelInvoke("HideCombos");
                if (combo < midRange)
	            {
	                // Tier visibility is only switched when the tier is first entered, and the
	                // other two tiers are turned off at that point.
	                if (!Combos[0].gameObject.activeSelf)
	                {
                        Combos.ForEach((x) => NGUITools.SetActive(x.gameObject, true));
	                    CombosMid.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
	                    CombosHigh.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
	                }
	                // The ghost animation plays only when the number changes, so repeated Syncs at
	                // the same combo do not retrigger it.
	                if (Combos[0].text != comboText)
	                {
	                    Combos.ForEach((x) => UIUtils.AnimateGhost(x.gameObject, 2f));
	                }
	                Combos.ForEach((x) => x.text = comboText);
	            }
	            else if ((combo >= midRange) && (combo < highRange))
	            {
	                if (CombosMid != null)
	                {
	                    if (!CombosMid[0].gameObject.activeSelf)
	                    {
	                        Combos.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
	                        CombosMid.ForEach((x) => NGUITools.SetActive(x.gameObject, true));
	                        CombosHigh.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
	                    }
	                    if (CombosMid[0].text != comboText)
	                    {
	                        CombosMid.ForEach((x) => UIUtils.AnimateGhost(x.gameObject, 2f));
	                    }
	                    CombosMid.ForEach((x) => x.text = comboText);
	                }
	            }
	            else if ((combo >= highRange) && (CombosHigh != null))
	            {
	                if (!CombosHigh[0].gameObject.activeSelf)
	                {
	                    Combos.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
	                    CombosMid.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
	                    CombosHigh.ForEach((x) => NGUITools.SetActive(x.gameObject, true));
	                }
	                if (CombosHigh[0].text != comboText)
	                {
	                    CombosHigh.ForEach((x) => UIUtils.AnimateGhost(x.gameObject, 2f));
	                }
	                CombosHigh.ForEach((x) => x.text = comboText);
	            }
	        }
	        else
	        {
	            if (useCombosAnimations)
	            {
	                // If any tier is visible, it is faded out first; otherwise the hide still runs
	                // shortly after, through Invoke.
	                if (Combos[0].gameObject.activeSelf || CombosMid[0].gameObject.activeSelf || CombosHigh[0].gameObject.activeSelf )
	                {
	                    FadeCombos();
	                }
	                else
	                {
	                    Invoke("HideCombos", 0.1f);
	                }
	            }
	            else
	            {
	                HideCombos();
	            }
	        }
	    }
}

/// <summary>
/// Sets the "hide" bool on every label's Animator, then hides the labels after 0.4 s. Each label
/// needs an Animator component for this to work.
/// </summary>
void FadeCombos() {
    Combos.ForEach((x) => x.gameObject.GetComponent<Animator>().SetBool("hide", true));
    CombosMid.ForEach((x) => x.gameObject.GetComponent<Animator>().SetBool("hide", true));
    CombosHigh.ForEach((x) => x.gameObject.GetComponent<Animator>().SetBool("hide", true));
    Invoke("HideCombos", 0.4f);
}

/// <summary>
/// Called by name through Invoke and CancelInvoke, so renaming it breaks those calls without a
/// compile error.
/// </summary>
void HideCombos() {
    Combos.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
    CombosMid.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
    CombosHigh.ForEach((x) => NGUITools.SetActive(x.gameObject, false));
}

public void ShowObjectives() {
    MissionPopup.ShowPopup(The.level, null);
}

public void OnLoginFailed(string message)
{
}

public void OnConnectionFailed(string errorMessage)
{
}

public void OnAuthorizationSuccessSaveReady()
{
}

public void OnRubiesChanged()
{
}

public void OnLoadFromBackup()
{
}

public void OnFriendsReceived()
{
}

public void OnPaymentSystemInit()
{
}

public static void Unpause() {
}

public static void Pause() {
}

/// <summary>
/// Only buttons that are enabled at this moment are recorded. A second call before EnableGameUI
/// finds none enabled and records nothing more.
/// </summary>
public void DisableGameUI() {
    foreach (var button in topPanel.GetComponentsInChildren<UIButton>()) {
        if (button.isEnabled) {
            UIUtils.SetEnabled(button, false);
            disabled.Add(button);
        }
    }
}

public void EnableGameUI() {
    foreach (var button in disabled) {
        UIUtils.SetEnabled(button, true);
    }
    // Emptied so that a later Disable/Enable pair starts from a fresh list.
    disabled.Clear();
}
}
