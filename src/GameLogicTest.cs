using System;

// A GameLogic with no board, for GUI tests that only need scores.
public class GameLogicTest : GameLogicAbstract
{
	public override void Lose(LostCondition lostCondition, Action afterLoseAction = null)
	{
	}

	public override bool CanPopupsPauseGame()
	{
		return false;
	}
}
