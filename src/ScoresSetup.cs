/*
 * Global score values for each kind of board event, kept as static fields that can be changed at
 * runtime, plus a shared list of score-triggered actions.
 */
using System.Collections.Generic;

public static class ScoresSetup
{
	public static int normalCandyKill = 20;
	public static int bonusCandyKill = 100;
	public static int fantikCandyKill = 200;
	public static int bombStateDefused = 300;
	public static int cakeCandyHurt = 100;
	public static int cakeCandyKill = 1000;
	public static int chocolateKill = 50;
	public static int cremeStateKill = 50;
	public static int harvestCandyCollect = 1000;
	public static int jellyKill = 100;

	public static List<ScoreAction> ScoreActions = new List<ScoreAction>();
}
