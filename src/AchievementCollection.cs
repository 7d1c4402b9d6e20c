/*
 * Builds a static table of achievement settings keyed by AchievementConfigId when the component
 * wakes, plus four ordered id lists that pick groups out of that table. It also answers whether an
 * entry's platform string allows claiming. Other code reads these static fields directly, so they
 * stay null until an AchievementCollection's Awake has run, and each Awake replaces the dictionary
 * and lists with fresh ones. CanClaimOnThisPlatform needs the dictionary to already hold the id it
 * is asked about.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementCollection: MonoBehaviour {
	
	/// <summary>
	/// Static, so every instance shares it and it is reachable without one. It is filled only in
	/// Awake, and Add on a repeated key throws ArgumentException, so each AchievementConfigId may
	/// be added once.
	/// </summary>
	public static Dictionary<AchievementConfigId, AchievementConfig> achievementConfigs;
	/// <summary>
	/// The lists hold ids only; the settings for each id are looked up in achievementConfigs.
	/// </summary>
	public static List<AchievementConfigId> syderexAchievements;
	public static List<AchievementConfigId> dayCompletedAchievements;
	public static List<AchievementConfigId> updateRewards;
	public static List<AchievementConfigId> googleAchievements;
	
	void Awake() {
		// A new dictionary is made before any Add, so a second Awake starts empty instead of
		// failing on keys that already exist.
		achievementConfigs = new Dictionary<AchievementConfigId, AchievementConfig>();
		
		// These first twelve rows share one reward type and a key string. They differ in the
		// fourth argument (25000, 5000, 10000, ...), the require key with its threshold, and the
		// platform string checked by CanClaimOnThisPlatform. Their STAGE thresholds run 9, 49, 99,
		// 149, 199.
		achievementConfigs.Add (AchievementConfigId.OpenForBusiness, new AchievementConfig(AchievementRewardType.SyderexReward, 5, "SYDEREX_SECRET_KEY_1", 25000, 0, 0, 0, AchievementRequireKey.STAGE, 9, "mobile", true));
		achievementConfigs.Add (AchievementConfigId.AndroidOwner, new AchievementConfig(AchievementRewardType.SyderexReward, 6, "SYDEREX_SECRET_KEY_2", 25000, 0, 0, 0, AchievementRequireKey.STAGE, 9, "android", true));
		achievementConfigs.Add (AchievementConfigId.IOSOwner, new AchievementConfig(AchievementRewardType.SyderexReward, 7, "SYDEREX_SECRET_KEY_3", 25000, 0, 0, 0, AchievementRequireKey.STAGE, 9, "iphoneplayer", true));
		achievementConfigs.Add (AchievementConfigId.SmallBusinessOwner, new AchievementConfig(AchievementRewardType.SyderexReward, 8, "SYDEREX_SECRET_KEY_4", 5000, 0, 0, 0, AchievementRequireKey.STAGE, 9, "windowsplayer", true));
		achievementConfigs.Add (AchievementConfigId.Entrepreneur, new AchievementConfig(AchievementRewardType.SyderexReward, 9, "SYDEREX_SECRET_KEY_5", 5000, 0, 0, 0, AchievementRequireKey.STAGE, 49, "mobile", true));
		achievementConfigs.Add (AchievementConfigId.MarketLeader, new AchievementConfig(AchievementRewardType.SyderexReward, 10, "SYDEREX_SECRET_KEY_6", 10000, 0, 0, 0, AchievementRequireKey.STAGE, 99, "mobile", true));
		achievementConfigs.Add (AchievementConfigId.BusinessTycoon, new AchievementConfig(AchievementRewardType.SyderexReward, 11, "SYDEREX_SECRET_KEY_7", 15000, 0, 0, 0, AchievementRequireKey.STAGE, 149, "mobile", true));
		achievementConfigs.Add (AchievementConfigId.KonbiniKing, new AchievementConfig(AchievementRewardType.SyderexReward, 12, "SYDEREX_SECRET_KEY_8", 20000, 0, 0, 0, AchievementRequireKey.STAGE, 199, "mobile", true));
		// Unlike its neighbours, this row uses the SIGNUP key with -1 as its threshold, puts its
		// amount (200) in the sixth argument, and is the only row in the table whose last flag is
		// false.
		achievementConfigs.Add (AchievementConfigId.SignUpForKonbini, new AchievementConfig(AchievementRewardType.SyderexReward, 13, "SYDEREX_SECRET_KEY_9", 0, 0, 200, 0, AchievementRequireKey.SIGNUP, -1, "all", false));
		achievementConfigs.Add (AchievementConfigId.Millionaire, new AchievementConfig(AchievementRewardType.SyderexReward, 17, "SYDEREX_SECRET_KEY_10", 10000, 0, 0, 0, AchievementRequireKey.ZENY, 1000000, "all", true));
		achievementConfigs.Add (AchievementConfigId.PeoplePerson, new AchievementConfig(AchievementRewardType.SyderexReward, 19, "SYDEREX_SECRET_KEY_11", 10000, 0, 0, 0, AchievementRequireKey.GACHA, 20, "all", true));
		achievementConfigs.Add (AchievementConfigId.HRDirector, new AchievementConfig(AchievementRewardType.SyderexReward, 21, "SYDEREX_SECRET_KEY_12", 50000, 0, 0, 0, AchievementRequireKey.GACHA, 50, "all", true));
		
		// These rows carry a null key string and -1 in the second argument. The amount sits in the
		// fifth argument for ZenyReward rows and in the sixth for DiamondReward rows, e.g. 1000
		// and 10000 for the first two days, then 50 diamonds.
		achievementConfigs.Add (AchievementConfigId.CompletedDay2, new AchievementConfig(AchievementRewardType.ZenyReward, -1, null, 0, 1000, 0, 0, AchievementRequireKey.STAGE, 1, "all", true));
		achievementConfigs.Add (AchievementConfigId.CompletedDay4, new AchievementConfig(AchievementRewardType.ZenyReward, -1, null, 0, 10000, 0, 0, AchievementRequireKey.STAGE, 3, "all", true));
		achievementConfigs.Add (AchievementConfigId.CompletedDay10, new AchievementConfig(AchievementRewardType.DiamondReward, -1, null, 0, 0, 50, 0, AchievementRequireKey.STAGE, 9, "all", true));
		
		// The update rows all use STAGE with threshold 0, the lowest STAGE threshold in this
		// table.
		achievementConfigs.Add (AchievementConfigId.Update219, new AchievementConfig(AchievementRewardType.ZenyReward, -1, null, 0, 1000, 0, 0, AchievementRequireKey.STAGE, 0, "all", true));
		achievementConfigs.Add (AchievementConfigId.Update249, new AchievementConfig(AchievementRewardType.DiamondReward, -1, null, 0, 0, 200, 0, AchievementRequireKey.STAGE, 0, "all", true));
		achievementConfigs.Add (AchievementConfigId.Update253, new AchievementConfig(AchievementRewardType.DiamondReward, -1, null, 0, 0, 50, 0, AchievementRequireKey.STAGE, 0, "all", true));
		
		// Google Play Achievements
		achievementConfigs.Add (AchievementConfigId.GoogleOpenForBusiness, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_1", 0, 0, 0, 0, AchievementRequireKey.SIGNUP, -1, "android", true));
		// Each stage threshold is one below the number in the id's name, e.g.
		// GoogleCompleteStage10 uses 9 and GoogleCompleteStage200 uses 199. All of these rows use
		// "android" as their platform string.
		achievementConfigs.Add (AchievementConfigId.GoogleCompleteStage10, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_2", 0, 0, 0, 0, AchievementRequireKey.STAGE, 9, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleCompleteStage20, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_3", 0, 0, 0, 0, AchievementRequireKey.STAGE, 19, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleCompleteStage50, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_4", 0, 0, 0, 0, AchievementRequireKey.STAGE, 49, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleCompleteStage100, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_5", 0, 0, 0, 0, AchievementRequireKey.STAGE, 99, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleCompleteStage200, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_6", 0, 0, 0, 0, AchievementRequireKey.STAGE, 199, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleSave1MillionCoins, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_7", 0, 0, 0, 0, AchievementRequireKey.ZENY, 1000000, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleUnlock20Staff, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_8", 0, 0, 0, 0, AchievementRequireKey.GACHA, 20, "android", true));
		achievementConfigs.Add (AchievementConfigId.GoogleUnlock50Staff, new AchievementConfig(AchievementRewardType.GoogleReward, -1, "GOOGLE_ACHIEVEMENT_ID_9", 0, 0, 0, 0, AchievementRequireKey.GACHA, 50, "android", true));

		// Holds the twelve rows added first, in the same order they were added.
		syderexAchievements = new List<AchievementConfigId>() {
			AchievementConfigId.OpenForBusiness,
			AchievementConfigId.AndroidOwner,
			AchievementConfigId.IOSOwner,
			AchievementConfigId.SmallBusinessOwner,
			AchievementConfigId.Entrepreneur,
			AchievementConfigId.MarketLeader,
			AchievementConfigId.BusinessTycoon,
			AchievementConfigId.KonbiniKing,
			AchievementConfigId.SignUpForKonbini,
			AchievementConfigId.Millionaire,
			AchievementConfigId.PeoplePerson,
			AchievementConfigId.HRDirector
		};
		
		// The lists are written out by hand rather than derived from reward type, so a new row
		// must also be added to a list to belong to that group.
		dayCompletedAchievements = new List<AchievementConfigId>() {
			AchievementConfigId.CompletedDay2,
			AchievementConfigId.CompletedDay4,
			AchievementConfigId.CompletedDay10
		};
		
		updateRewards = new List<AchievementConfigId>() {
			AchievementConfigId.Update219,
			AchievementConfigId.Update249
		};

		googleAchievements = new List<AchievementConfigId>() {
			AchievementConfigId.GoogleOpenForBusiness,
			AchievementConfigId.GoogleCompleteStage10,
			AchievementConfigId.GoogleCompleteStage20,
			AchievementConfigId.GoogleCompleteStage50,
			AchievementConfigId.GoogleCompleteStage100,
			AchievementConfigId.GoogleCompleteStage200,
			AchievementConfigId.GoogleSave1MillionCoins,
			AchievementConfigId.GoogleUnlock20Staff
		};
	}

	/// <summary>
	/// Looks the id up in each branch and compares its platform string with case-sensitive ordinal
	/// equality. "android", "mobile" and "all" give true and any other string gives false, so
	/// IOSOwner ("iphoneplayer") and SmallBusinessOwner ("windowsplayer") always give false. An id
	/// missing from the dictionary throws KeyNotFoundException, and a call before Awake fails on
	/// the null dictionary.
	/// </summary>
	public static bool CanClaimOnThisPlatform(AchievementConfigId achievementConfigId) {
		if(achievementConfigs[achievementConfigId].platform == "android") {
			return true;
		} else if(achievementConfigs[achievementConfigId].platform == "mobile"){
			return true;
		} else if(achievementConfigs[achievementConfigId].platform == "all"){
			return true;
		} else {
			return false;
		}
	}
}
