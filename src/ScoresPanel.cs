using UnityEngine;

/// <summary>
/// Score goal panel: its virtual item is the level's target score, and its labels show
/// current/target with a progress value.
/// </summary>
public class ScoresPanel : TargetItem {
    [SerializeField] public UILabel score;
    [SerializeField] public UISlider progress;

    int GetTargetScore()
    {
        return currentLevel.TargetScore;
    }

    int GetCurrentScore()
    { 
		// Outside a running game it returns 0 and logs.
		var hasGameLogic = GameLogicAbstract.GameInProgress();
		if (!hasGameLogic)
		{
			Debug.Log("no The.gameLogic found for score item or Game in progress = false");
			return 0;
		}
		return (int)The.gameLogic.score;
    }

    public override void SetNewCount()
    {
        newCount = GetCurrentScore();
        // The virtual item's count holds the target, while newCount takes the live score.
        GetVirtualItemCount().Count = GetTargetScore();
    }

    public override ItemCount GetVirtualItemCount()
    {
        if (virtualItemCount == null)
        {
            // Created on first request with the Score kind, and the sprite is set once at that
            // time.
            virtualItemCount = new ItemCount
                                   {
									ItemKind = ItemKind.Score, 
								     Count = 0, 
								   };
			SetSprite("Score");
        }
        return virtualItemCount;
    }

	public override void SyncLabels() 
    {
		var targetScores = GetTargetScore();
		if (progress != null)
		{
			// For example, score 1500 against target 3000 gives 0.5.
			progress.value = GetCurrentScore()/(float)targetScores;
		}
		if (score != null)
		{
			// The format ends with the target, e.g. "{0}/3000".
			ScorePanel.SetScore(score, GetCurrentScore(), "{0}/"+targetScores);
			if (currentCount < targetScores)
			{
			    score.color = colorZero;
			}
			else
			{
			    score.color = colorMany;
			}
		}
		if (count != null)
		{
			ScorePanel.SetScore(count, GetCurrentScore(), "{0}/" + targetScores);
			if (currentCount < targetScores)
			{
			    count.color = colorZero;
			}
			else
			{
			    count.color = colorMany;
			}
		}
	}
}
