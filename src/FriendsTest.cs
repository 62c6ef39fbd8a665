/*
 * Builds a fake friend list as a JSON array string for offline testing. GetSyncFriendsString
 * creates ten SyncFriend records with uids test1 to test10 and a random first and last name each.
 * Integration.FakeFriends parses the string back into FriendInfo objects.
 */
using Boomlagoon.JSON;
using UnityEngine;

public static class FriendsTest
{
	private static readonly string[] names = { "Anna", "Boris", "Clara", "David", "Eva", "Felix", "Greta", "Hugo", "Ida", "Jonas" };
	private static readonly string[] lastNames = { "Berg", "Frost", "Hill", "Lind", "Moss", "Stone", "Wood", "Young" };

	public static string GenerateRandomName()
	{
		// Random.Range with int bounds excludes the upper bound, so every index from 0 to Length -
		// 1 can be picked.
		return names[Random.Range(0, names.Length)];
	}

	public static string GenerateRandomLastName()
	{
		return lastNames[Random.Range(0, lastNames.Length)];
	}

	public static string GetSyncFriendsString()
	{
		JSONArray friends = new JSONArray();
		for (int i = 1; i <= 10; i++)
			friends.Add(new SyncFriend("test" + i, GenerateRandomName(), string.Empty, GenerateRandomLastName(), null).SerializeJson());
		return friends.ToString();
	}
}
