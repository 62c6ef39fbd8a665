/*
 * Asks for confirmation before the player leaves or restarts a level. It shows the level's target
 * text, a race unit picture and, when the panel exists, the win conditions. When there is no
 * prefab, ShowPopup skips the question and ends the game at once. Both answers close the popup and
 * register a manual loss, and the loss callback then either quits or replays.
 */
using UnityEngine;

public class QuitMissionPopup : IngamePopup 
{
	public UILabel text;
	public UI2DSprite unitTexture;
    public WinConditionPanel winConditionPanel;
    public GameObject noWinConditionPanel;
    /// <summary>
    /// Set by SetLevelConfig, which ShowPopup calls before SetText, so the text and picture read
    /// the level just passed in.
    /// </summary>
    private LevelConfigAbstract currentLevel = null;
    
    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(QuitMissionPopup));
    }
    
    public static void ShowPopup(LevelConfigAbstract level)
    {
        if (PopupExists())
        {
            var popup = PrefabLibrary.GetPreloadedPopup(typeof (QuitMissionPopup)) as QuitMissionPopup;
            popup.SetLevelConfig(level);
            popup.SetText();
            popup.StartAnimation();
        } else {
            // In a game scene with live game logic, the quit first counts as a manual loss and
            // quits in that loss's callback; anywhere else it quits directly.
            if(The.scenesLogic.IsGameScene() && The.gameLogicAbstract != null)
            {
                The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.QuitGame);
            } else
            {
                The.scenesLogic.QuitGame();
            }
        }
    } 
    
    private void SetLevelConfig(LevelConfigAbstract level)
    {
        currentLevel = level;
        // The level goes to the win-condition panel only when WinConditionPanelExists accepts this
        // pair of panels.
        if (WinConditionPanel.WinConditionPanelExists(winConditionPanel, noWinConditionPanel))
            winConditionPanel.SetCurrentLevel(currentLevel);
    } 
    
    public void EndGame()
    {
        Close();
        // Close comes before Lose, and QuitGame is passed as the callback, so the quit happens
        // after the loss has been handled.
        The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.QuitGame);
    } 
    
    public void RestartGame()
    {
		Close ();
        The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.Replay);
    } 
    
    public void SetText()
    {
        if (text != null) text.text = currentLevel.GetShortTargetText();
		if(unitTexture != null && currentLevel != null)
        {
			// The unit picture is the monster that Races maps to the level's race.
			MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
            SetUnitTexture(unitTexture, unitMonsterKind);
		}
    } 
	
	public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        TweenPosition tp = unitTexture.GetComponent<TweenPosition>();
        if (tp != null)
        {
            // Resetting the factor to 0 before PlayForward makes the slide-in start over from the
            // beginning each time the popup is reused.
            tp.tweenFactor = 0;
            tp.PlayForward();
            tp.enabled = true;
        }
    }
}
