/*
 * Reads a video ad event from JSON. The fields SpecialEvent shares come through Read, and the ad
 * type, place, reward amount and reward type come from fixed keys.
 */
using System;
using Boomlagoon.JSON;

public class VideoAdEvent : SpecialEvent
{
	public AdType adType;
	public string place;
	public int rewardAmount;
	public RewardType rewardType;

	public static new VideoAdEvent DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		VideoAdEvent result = Read(new VideoAdEvent(), source);
		// Enum.Parse throws on a name that is not an AdType member, so the whole event then fails
		// to load.
		result.adType = (AdType)Enum.Parse(typeof(AdType), source.GetString("adType"));
		result.place = source.GetString("place");
		result.rewardAmount = (int)source.GetLong("rewardAmount");
		result.rewardType = (RewardType)Enum.Parse(typeof(RewardType), source.GetString("rewardType"));
		return result;
	}
}
