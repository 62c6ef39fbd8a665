/*
 * Generates random sample data for game screens and supplies logging callbacks for login,
 * connection and payment events. The list methods take the keys of the random dictionaries, so
 * lists and dictionaries follow the same draw rules: repeated kinds and None are skipped. Gift
 * lookups build a fresh gift when no stored gift matches. The static serial counter is the only
 * state kept between calls. The connection and progress callbacks also push generated friends to
 * the payment service when fake friends are enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GuiTestUtils {

    /// <summary>
    /// Order follows the dictionary's keys, and the list holds no duplicates because dictionary
    /// keys are unique.
    /// </summary>
    public static List<MonsterKind> GetRandomMonsterList() {
        return new List<MonsterKind>(GetRandomMonsterDictionary().Keys);
    }

    public static List<SpellKind> GetRandomSpellList() {
        return new List<SpellKind>(GetRandomSpellDictionary().Keys);
    }

    public static SpellKind GetRandomSpellKind() {
        var spellKinds = new List<SpellKind> {SpellKind.AddTime, SpellKind.AddMoves};
        // The integer overload of Range excludes its upper bound, so with two entries the index is
        // 0 or 1.
        return spellKinds[UnityEngine.Random.Range(0, spellKinds.Count)];
    }

    public static Dictionary<MonsterKind, int> GetRandomMonsterDictionary() {
        var dictionary = new Dictionary<MonsterKind, int>();
        int monstersNumber = UnityEngine.Random.Range(0, 18);
        monstersNumber = 5;
        // Each pass draws one kind; a repeated kind or None adds nothing, so five passes yield at
        // most five entries.
        for (int i = 0; i < monstersNumber; i++) {
            MonsterKind monsterKind = Utils.GetRandomEnum<MonsterKind>();
            if (!dictionary.ContainsKey(monsterKind) && monsterKind != MonsterKind.None) {
                // Counts run from 1 to 49 because the upper bound 50 is exclusive.
                dictionary.Add(monsterKind, UnityEngine.Random.Range(1, 50));
            }
        }
        return dictionary;
    }

    public static Dictionary<SpellKind, int> GetRandomSpellDictionary() {
        var dictionary = new Dictionary<SpellKind, int>();
        // Between 0 and 17 draws, so the dictionary can come back empty.
        int spellsNumber = UnityEngine.Random.Range(0, 18);
        for (int i = 0; i < spellsNumber; i++) {
            SpellKind spellKind = Utils.GetRandomEnum<SpellKind>();
            if (!dictionary.ContainsKey(spellKind) && spellKind != SpellKind.None) {
                dictionary.Add(spellKind, UnityEngine.Random.Range(1, 50));
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Shared across all callers for the lifetime of the app domain; it starts at 0.
    /// </summary>
    private static int testArtifactSerialGenerator;

    public static int GenerateTestArtifactSerial() {
        // Pre-increment means the first call returns 1, the second 2.
        return ++testArtifactSerialGenerator;
    }

    public static BonusResponse GetRandomBonus(BonusType bonusType) {

        BonusResponse bonusResponse = new BonusResponse {
            completed = true,
            amount = UnityEngine.Random.Range(0, 10000),
            rewardType = Utils.GetRandomEnum<RewardType>(),
            name = "HydraulicServoAmplifier",
            bonusType = bonusType,
            day = UnityEngine.Random.Range(0, 7)
        };

        return bonusResponse;
    }

    public static Dictionary<string, int> GetRandomCampaigns() {
        var campaignsData = new Dictionary<string, int>();
        foreach (Campaign t in Enum.GetValues(typeof(Campaign))) {
            // Each campaign name maps to a value from 0 to 2; the keys are enum names, so they are
            // unique.
            campaignsData.Add((t).ToString(), UnityEngine.Random.Range(0,3));
        }
        return campaignsData;
    }

    public static string GenerateRandomFullName() {
        return FriendsTest.GenerateRandomName() + " " + FriendsTest.GenerateRandomLastName();
    }

    public static LevelConfigAbstract GetDevLevel() {
        return new LevelConfigTest {
            Campaign = Utils.GetRandomEnum<Campaign>(),
            Index = 12,
            WinCondition = Utils.GetRandomEnum<WinCondition>(),
            TimeLimit = 42,
            MoveLimit = 51
        };
    }

    public static GameLogicTest GenerateRandomGameLogic() {
        var tempGo = new GameObject();
        // Deactivating the object before AddComponent keeps Unity from running the component's
        // Awake and OnEnable until it is activated.
        tempGo.SetActive(false);
        GameLogicTest tempGameLogic = tempGo.AddComponent<GameLogicTest>();
        tempGameLogic.score = UnityEngine.Random.Range(0, 1000000);
        return tempGameLogic;
    }

    private static GiftResponse RandomGiftResponse(GiftType giftType, string id) {
        return new GiftResponse {
            id = id,
            sender = "sender",
            data = "data",
            type = giftType,
            uid = "uid" + UnityEngine.Random.Range(0, 7)
        };
    }

    /// <summary>
    /// Picks uniformly among the stored gifts of the requested type; a null or non-matching list
    /// yields a new gift with id "id".
    /// </summary>
    public static GiftResponse GetRandomGiftResponse(List<GiftResponse> gifts, GiftType giftType) {
        var result = new List<GiftResponse>();
        if (gifts != null) {
            foreach (GiftResponse response in gifts) {
                if (response.type == giftType) {
                    result.Add(response);
                }
            }
        }

        if (result.Count == 0) {
            return RandomGiftResponse(giftType, "id");
        }

        return result[UnityEngine.Random.Range(0, result.Count)];
    }
    
    public static List<GiftResponse> GetRandomGifts() {
        var result = new List<GiftResponse>();
        int i = 0;
        foreach (GiftType giftType in Enum.GetValues(typeof(GiftType))) {
            for (int n = 0; n < UnityEngine.Random.Range(1, 4); n++, i++) {
                result.Add(RandomGiftResponse(giftType, "id " + i));
            }
        }
        return result;
    }

    public static void OnLoginFailed(string s) {
        Debug.Log("OnLoginFailed:" + s);
    }

    public static void OnLoadFromBackup() {
        Debug.Log("OnLoadFromBackup");
    }

    public static void OnFriendsReceived() {
        Debug.Log("OnFriendsReceived");
    }

    public static void OnPaymentSystemInit() {
        Debug.Log("OnPaymentSystemInit");
    }

    public static void SyncAllLoginButtons() {
        Debug.Log("SyncAllLoginButtons");
    }

    public static void ShowGiftsAndBonusesPopup() {
        Debug.Log("ShowGiftsAndBonusesPopup");
    }

    public static void OnConnectionFailed(string errorMessage) {
        Debug.Log("OnConnectionFailed:" + errorMessage);
        // Only with fake friends enabled does a failed connection still feed a generated friend
        // list to the payment service.
        if (The.setup.fakeFriends) {
            The.paymentService.SyncFriends(FriendsTest.GetSyncFriendsString());
        }
    }

    public static void OnProgressReady() {
        Debug.Log("OnProgressReady");
        // Same fake-friend sync as on connection failure, run once progress is ready.
        if (The.setup.fakeFriends) {
            The.paymentService.SyncFriends(FriendsTest.GetSyncFriendsString());
        }
    }

    public static BonusResponse GetRandomDailyBonus() {
        var chainedBonus = The.bonusSetup.GetBonus(BonusKind.ChainedBonus) as ChainedBonus;
        // Picks a day index from 0 to rewards.Count - 1, so every reward in the chain can be
        // chosen.
        int day = UnityEngine.Random.Range(0, chainedBonus.rewards.Count);
        BonusResponse result = BonusResponse.GetAsBonusResponse(chainedBonus, day);
        Debug.Log("Day:" + day);
        return result;
    }

    public static OfferData GetRandomSpecialOffer() {
        var result = new OfferData {
            originProductId = PurchaseKind.purchase_1500_rubies_playstore,
            targetProductId = PurchaseKind.purchase_1500_rubies_playstore,
            rewards = new List<Reward> {new Reward(RewardType.RUBIES,5),new Reward(RewardType.LIFE,3)},
            chance = 78
        };

        return result;
    }

    public static Func<float> GetRandomSpecialOfferDuration() {
        int currentTime = Utils.GetUnixTime();
        int activeTill = currentTime + 320;
        // The lambda captures activeTill, so each call recomputes the remaining seconds. It
        // returns 320 at creation and 220 a hundred seconds later, then goes negative once the
        // time has passed.
        Func<float> durationExpression = () => {
            return (float)(activeTill - Utils.GetUnixTime());
        };
        return durationExpression;
    }

}
