/*
 * Pairs a score threshold with an action to run.
 */
using System;

public class ScoreAction
{
	public int NeededScores;
	public Action action;
}
