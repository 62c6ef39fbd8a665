/*
 * Builds a GameStat for a video ad reward, stores the place and reward type as their enum names,
 * and hands the stat to the inherited Report.
 */
namespace Assets.Scripts.Logic
{
	public class VideoAdRewardStat : GameStat
	{
		public string place;
		public string rewardType;
		public int amount;
		public string item;

		public static void Report(VideoAdsPlace place, RewardType rewardType, int amount, string item)
		{
			Report(new VideoAdRewardStat { place = place.ToString(), rewardType = rewardType.ToString(), amount = amount, item = item });
		}
	}
}
