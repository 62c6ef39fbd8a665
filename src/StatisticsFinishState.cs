public enum StatisticsFinishState {
	PreLose,//Finish state is unknown, so final variants (win or lose) will be specified later.
	WinCampaign,
	WinSkirmish,
	LoseCampaign,
	WinOrLoseSkirmish,
}
