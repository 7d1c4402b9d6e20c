/*
 * Keeps each account's game progress in ObscuredPrefs, with static getter and setter pairs for
 * every field. Each pref is stored under localSaveId followed by a fixed key name, so several
 * accounts can share one device. Lists and maps are stored as JSON text that SimpleJSON builds and
 * parses; numbers, flags and volumes use the typed int, bool, float and string calls.
 * ConvertDataToJson collects a slot's prefs into one JSON object with plain key names, and
 * LoadDataFromJson merges such an object back into a slot. MoveSaveData copies values saved under
 * bare key names into a slot and then deletes the bare ones. Within this class, only MoveSaveData
 * and LoadDataFromJson call ObscuredPrefs.Save; the single-field setters write without saving.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

/// <summary>
/// Every member is static, so callers use SaveManager.Method(localSaveId, ...) directly. No
/// instance of the component is needed, and no MonoBehaviour callback appears in the code.
/// </summary>
public class SaveManager : MonoBehaviour
{
	/// <summary>
	/// Each constant is a key name that is appended to localSaveId to form the stored pref name.
	/// For example, id "a1" with KEY_PLAYER_ZENY reads and writes "a1PlayerZeny". The same strings
	/// are the field names in the exported JSON. Changing a value therefore leaves prefs already
	/// stored under the old name unread, and stops matching JSON copies that use the old field
	/// name. This key, the Calbevia, Google-login and move flags, the ranking keys, the last-shown
	/// times and the video gacha date are not read by ConvertDataToJson, LoadDataFromJson or
	/// MoveSaveData.
	/// </summary>
	public static string KEY_SERVER_SAVE_ID = "ServerSaveId";
	public static string KEY_HAS_ASKED_TO_SEE_CALBEVIA_REWARD = "HasAskedToSeeCalbeviaReward";
	public static string KEY_HAS_LOGIN_TO_GOOGLE = "HasLoginToGoogle";
	/// <summary>
	/// KEY_HAS_DATA_TO_SAVE and KEY_SYDEREX_ACCESS_TOKEN are carried by MoveSaveData, but they
	/// are not part of the JSON export or import.
	/// </summary>
	public static string KEY_HAS_DATA_TO_SAVE = "HasDataToSave";
	public static string KEY_HAS_MOVE_SAVE_DATA = "HasMoveSaveData";
	public static string KEY_SYDEREX_ACCESS_TOKEN = "SyderexAccessToken";
	/// <summary>
	/// The seven ranking keys below are reached only through their own getters and setters in this
	/// class. They stay on the device for the slot that wrote them.
	/// </summary>
	public static string KEY_HAS_UNSAVED_RANKING_SCORE = "HasUnsavedRankingScore";
	public static string KEY_RANKING_SCORE = "RankingScore";
	public static string KEY_RANKING_DATAS = "RankingDatas";
	public static string KEY_RANKING_TIME_LEFT = "RankingTimeLeft";
	public static string KEY_RANKING_RECEIVED_TIME = "RankingReceivedTime";
	public static string KEY_RANKING_PORTAL_ID = "RankingPortalId";
	public static string KEY_RANKING_REWARD_DATA = "RankingRewardData";
	public static string KEY_UNLOCKED = "Unlocked";
	public static string KEY_PLAYER_GENDER = "PlayerGender";
	public static string KEY_TUTORIAL_STAGE = "TutorialStage";
	/// <summary>
	/// KEY_TRAVEL_TO_LEVEL is moved by MoveSaveData but is not written by ConvertDataToJson or read
	/// by LoadDataFromJson.
	/// </summary>
	public static string KEY_TRAVEL_TO_LEVEL = "TravelToLevel";
	/// <summary>
	/// Keys for list-like data (day scores, powerups, tile levels, friends, outfits, gachas,
	/// rewards, requests, road blocks, achievements, redeems, played levels) hold JSON array text
	/// rather than typed values.
	/// </summary>
	public static string KEY_DAY_SCORES = "DayScores";
	public static string KEY_PLAYER_ZENY = "PlayerZeny";
	public static string KEY_IS_ASK_RATING = "IsAskRating";
	public static string KEY_SHOW_REWARD_MSG_FOR_RATING = "showRewardMsgForRating";
	public static string KEY_HAS_MADE_PURCHASE = "HasMadePurchase";
	public static string KEY_HAS_OPEN_DIAMOND_MENU = "HasOpenDiamondMenu";
	public static string KEY_HAS_OPEN_RANKING_MENU = "HasOpenRankingMenu";
	public static string KEY_HAS_SHOWN_REMOVE_ADS_MENU = "HasShownRemoveAdsMenu";
	public static string KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS = "HasConvertPurchasedToRemoveAds";
	public static string KEY_HAS_REMOVED_ADS = "HasRemovedAds";
	public static string KEY_PLAYER_DIAMOND = "PlayerDiamond";
	public static string KEY_PLAYER_ENERGY = "PlayerEnergy";
	public static string KEY_PLAYER_ENERGY_CAPACITY = "PlayerEnergyCapacity";
	public static string KEY_PLAYER_POWERUPS = "PlayerPowerups";
	public static string KEY_PLAYER_REGEN_STARTED_TIMESTAMP = "PlayerRegenStartedTimestamp";
	public static string KEY_PLAYER_LAST_SAVE_TIMESTAMP = "LastSaveTimestamp";
	public static string KEY_PLAYER_LOCALE = "PlayerLocale";
	public static string KEY_SOUND_VOLUME = "SoundVolume";
	public static string KEY_MUSIC_VOLUME = "MusicVolume";
	public static string KEY_ENABLE_NOTIFICATIONS = "EnableNotifications";
	public static string KEY_PLAYER_TILE_LEVELS = "PlayerTileLevels";
	public static string KEY_PLAYER_INVITED_FRIENDS = "PlayerInvitedFriends";
	public static string KEY_PLAYER_OUTFITS = "PlayerOutfits";
	public static string KEY_PLAYER_GACHAS = "PlayerGachas";
	public static string KEY_PLAYER_THREE_STAR_REWARDS = "PlayerThreeStarRewards";
	public static string KEY_PLAYER_ENERGY_REQUESTS = "PlayerEnergyRequests";
	public static string KEY_PLAYER_ROAD_BLOCK_DATAS = "PlayerRoadBlockDatas";
	public static string KEY_PLAYER_ACHIEVEMENTS = "PlayerAchievements";
	public static string KEY_SHOWN_SYDEREX_ACHIEVEMENTS = "ShownSyderexAchievements";
	public static string KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT = "ShownNewStage";
	public static string KEY_PLAYED_LEVELS = "PlayedLevels";
	public static string KEY_VIDEO_FOR_ENERGY_TIMESTAMP = "VideoForEnergyTimestamp";
	public static string KEY_VIDEO_FOR_ENERGY_COUNT = "VideoForEnergyCount";
	/// <summary>
	/// Each seasonal event has four keys: a last-shown time, a has-shown flag, an item count and a
	/// JSON list of redeemed ids. The count, flag and redeems are exported; the last-shown time is
	/// not.
	/// </summary>
	public static string KEY_LAST_SHOWN_PUMPKIN_TIME = "LastShownPumpkinTime";
	public static string KEY_HAS_SHOWN_PUMPKIN_2016 = "HasShownPumpkin2016";
	public static string KEY_PUMPKIN_2016_COUNT = "Pumpkin2016";
	public static string KEY_PUMPKIN_2016_REDEEMS = "Pumpkin2016Redeems";
	public static string KEY_LAST_SHOWN_CANDY_CANE_TIME = "LastShownCandyCaneTime";
	public static string KEY_HAS_SHOWN_CANDY_CANE_2016 = "HasShownCandyCane2016";
	public static string KEY_CANDY_CANE_2016_COUNT = "CandyCane2016";
	public static string KEY_CANDY_CANE_2016_REDEEMS = "CandyCane2016Redeems";
	public static string KEY_LAST_SHOWN_EASTER_TIME = "LastShownEasterTime";
	public static string KEY_HAS_SHOWN_EASTER_2017 = "HasShownEaster2017";
	public static string KEY_EASTER_EGG_2017_COUNT = "EasterEgg2017";
	public static string KEY_EASTER_2017_REDEEMS = "Easter2017Redeems";
	/// <summary>
	/// The stored value is a DateTime written as text by SetFirstLoginVideoGachaDate. The key
	/// string differs from the constant's name, and only the string matters for storage.
	/// </summary>
	public static string KEY_FIRST_LOGIN_VIDEO_GACHA_DATE = "VideoGacha";

	/// <summary>
	/// Returns the slot's data as compact JSON text with plain field names. A pref that was never
	/// written is left out rather than given a default, so an empty slot yields an object with no
	/// fields. Scalars keep their type through AsInt, AsBool or AsFloat. LoadDataFromJson reads the
	/// same field names back after the caller parses the text.
	/// </summary>
	public static string ConvertDataToJson(string localSaveId)
	{
		// Fields are added only inside the HasKey checks. The exported field set therefore mirrors
		// exactly which prefs exist for this slot, and a reader cannot tell a default from a
		// stored value.
		JSONClass result = new JSONClass();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_UNLOCKED)){
			// Example: with localSaveId "a1" and a pref "a1Unlocked" = 12, the result gets
			// "Unlocked": 12.
			result[KEY_UNLOCKED].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_UNLOCKED);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_GENDER)){
			result[KEY_PLAYER_GENDER].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_GENDER);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_TUTORIAL_STAGE)){
			result[KEY_TUTORIAL_STAGE].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_TUTORIAL_STAGE);
		}
		// List-like fields are stored as JSON text. Parsing the text here nests a real array in
		// the export instead of a quoted string, so stored text [{"level_id":1,"score":300}]
		// appears as an array under "DayScores".
		if(ObscuredPrefs.HasKey(localSaveId + KEY_DAY_SCORES)){
			string dayScoresString = ObscuredPrefs.GetString(localSaveId + KEY_DAY_SCORES);
			// AsArray is taken on the parsed text. The stored value must therefore be array text,
			// as the Set...() methods for these fields write it.
			result[KEY_DAY_SCORES] = JSON.Parse(dayScoresString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ZENY)){
			result[KEY_PLAYER_ZENY].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_ZENY);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_IS_ASK_RATING)){
			result[KEY_IS_ASK_RATING].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_IS_ASK_RATING);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_SHOW_REWARD_MSG_FOR_RATING)){
			result[KEY_SHOW_REWARD_MSG_FOR_RATING].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_SHOW_REWARD_MSG_FOR_RATING);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_MADE_PURCHASE)){
			// Flags go through AsBool, so the export holds true or false, matching the
			// SetBool/GetBool pair used for them everywhere else in this class.
			result[KEY_HAS_MADE_PURCHASE].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_MADE_PURCHASE);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_REMOVE_ADS_MENU)){
			result[KEY_HAS_SHOWN_REMOVE_ADS_MENU].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_REMOVE_ADS_MENU);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_PUMPKIN_2016)){
			result[KEY_HAS_SHOWN_PUMPKIN_2016].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_PUMPKIN_2016);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_CANDY_CANE_2016)){
			result[KEY_HAS_SHOWN_CANDY_CANE_2016].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_CANDY_CANE_2016);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_EASTER_2017)){
			result[KEY_HAS_SHOWN_EASTER_2017].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_EASTER_2017);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS)){
			result[KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_REMOVED_ADS)){
			result[KEY_HAS_REMOVED_ADS].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_REMOVED_ADS);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU)){
			result[KEY_HAS_OPEN_DIAMOND_MENU].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_HAS_OPEN_RANKING_MENU)){
			result[KEY_HAS_OPEN_RANKING_MENU].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_HAS_OPEN_RANKING_MENU);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_DIAMOND)){
			result[KEY_PLAYER_DIAMOND].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_DIAMOND);
		}
		// Energy is exported as stored. On import, LoadDataFromJson keeps the lower of this value
		// and the local one, so an exported amount never raises local energy.
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ENERGY)){
			result[KEY_PLAYER_ENERGY].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_ENERGY);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ENERGY_CAPACITY)){
			result[KEY_PLAYER_ENERGY_CAPACITY].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_ENERGY_CAPACITY);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_VIDEO_FOR_ENERGY_TIMESTAMP)){
			result[KEY_VIDEO_FOR_ENERGY_TIMESTAMP].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_TIMESTAMP);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_VIDEO_FOR_ENERGY_COUNT)){
			result[KEY_VIDEO_FOR_ENERGY_COUNT].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_COUNT);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PUMPKIN_2016_COUNT)){
			result[KEY_PUMPKIN_2016_COUNT].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PUMPKIN_2016_COUNT);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_CANDY_CANE_2016_COUNT)){
			result[KEY_CANDY_CANE_2016_COUNT].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_CANDY_CANE_2016_COUNT);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_EASTER_EGG_2017_COUNT)){
			result[KEY_EASTER_EGG_2017_COUNT].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_EASTER_EGG_2017_COUNT);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_POWERUPS)){
			string powerupsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_POWERUPS);
			result[KEY_PLAYER_POWERUPS] = JSON.Parse(powerupsString).AsArray;
		}
		// The regeneration and last-save timestamps are kept as ints here and in their getters and
		// setters, so they round-trip through JSON unchanged.
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_REGEN_STARTED_TIMESTAMP)){
			result[KEY_PLAYER_REGEN_STARTED_TIMESTAMP].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_REGEN_STARTED_TIMESTAMP);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP)){
			result[KEY_PLAYER_LAST_SAVE_TIMESTAMP].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_LOCALE)){
			// The locale is exported as the integer value of LocaleConfigId, which is how
			// SetPlayerLocale stores it.
			result[KEY_PLAYER_LOCALE].AsInt = ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_LOCALE);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_SOUND_VOLUME)){
			// Volumes are the only float fields. AsFloat writes them as JSON numbers, and
			// LoadDataFromJson restores them with SetFloat.
			result[KEY_SOUND_VOLUME].AsFloat = ObscuredPrefs.GetFloat(localSaveId + KEY_SOUND_VOLUME);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_MUSIC_VOLUME)){
			result[KEY_MUSIC_VOLUME].AsFloat = ObscuredPrefs.GetFloat(localSaveId + KEY_MUSIC_VOLUME);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_ENABLE_NOTIFICATIONS)){
			result[KEY_ENABLE_NOTIFICATIONS].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_ENABLE_NOTIFICATIONS);
		}
		// Tile levels are exported as stored. The five default tiles that GetPlayerTileLevels
		// fills in appear here only if they were saved.
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_TILE_LEVELS)){
			string tileLevelsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_TILE_LEVELS);
			result[KEY_PLAYER_TILE_LEVELS] = JSON.Parse(tileLevelsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_INVITED_FRIENDS)){
			string invitedFriendsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_INVITED_FRIENDS);
			result[KEY_PLAYER_INVITED_FRIENDS] = JSON.Parse(invitedFriendsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_OUTFITS)){
			string playerOutfitsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_OUTFITS);
			result[KEY_PLAYER_OUTFITS] = JSON.Parse(playerOutfitsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_GACHAS)){
			string gachaString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_GACHAS);
			result[KEY_PLAYER_GACHAS] = JSON.Parse(gachaString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS)){
			string playerThreeStarRewardsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS);
			result[KEY_PLAYER_THREE_STAR_REWARDS] = JSON.Parse(playerThreeStarRewardsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ENERGY_REQUESTS)){
			string energyRequestString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_ENERGY_REQUESTS);
			result[KEY_PLAYER_ENERGY_REQUESTS] = JSON.Parse(energyRequestString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS)){
			string roadBlockDatasString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS);
			result[KEY_PLAYER_ROAD_BLOCK_DATAS] = JSON.Parse(roadBlockDatasString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ACHIEVEMENTS)){
			string playerAchievementsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_ACHIEVEMENTS);
			result[KEY_PLAYER_ACHIEVEMENTS] = JSON.Parse(playerAchievementsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PUMPKIN_2016_REDEEMS)){
			string pumpkin2016RedeemsString = ObscuredPrefs.GetString(localSaveId + KEY_PUMPKIN_2016_REDEEMS);
			result[KEY_PUMPKIN_2016_REDEEMS] = JSON.Parse(pumpkin2016RedeemsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_CANDY_CANE_2016_REDEEMS)){
			string candyCane2016RedeemsString = ObscuredPrefs.GetString(localSaveId + KEY_CANDY_CANE_2016_REDEEMS);
			result[KEY_CANDY_CANE_2016_REDEEMS] = JSON.Parse(candyCane2016RedeemsString).AsArray;
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_EASTER_2017_REDEEMS)){
			string easter2017RedeemsString = ObscuredPrefs.GetString(localSaveId + KEY_EASTER_2017_REDEEMS);
			result[KEY_EASTER_2017_REDEEMS] = JSON.Parse(easter2017RedeemsString).AsArray;
		}
		// This array holds achievement_id and shown pairs, in the same shape
		// SetShownSyderexAchievements writes it.
		if(ObscuredPrefs.HasKey(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS)){
			string shownSyderexAchievementsString = ObscuredPrefs.GetString(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS);
			result[KEY_SHOWN_SYDEREX_ACHIEVEMENTS] = JSON.Parse(shownSyderexAchievementsString).AsArray;
		}
		// Unlike its neighbours, this field is a flag stored with SetBool, so it is exported as a
		// bool rather than parsed as an array.
		if(ObscuredPrefs.HasKey(localSaveId + KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT)){
			result[KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT].AsBool = ObscuredPrefs.GetBool(localSaveId + KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT);
		}
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYED_LEVELS)){
			string playedLevelsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYED_LEVELS);
			result[KEY_PLAYED_LEVELS] = JSON.Parse(playedLevelsString).AsArray;
		}
		// The compact text returned here is the input format that LoadDataFromJson handles once
		// the caller has parsed it into a JSONNode.
		return result.ToString();
	}

	/// <summary>
	/// Moves a save kept under bare key names into the slot named by localSaveId. Each field found
	/// under its bare name is copied to localSaveId + name with the same typed call, and then the
	/// bare key is deleted whether it existed or not. A copied value overwrites whatever the slot
	/// already held for that field. A second call finds no bare keys, so it copies nothing; its
	/// deletes are repeated and Save is still called.
	/// </summary>
	public static void MoveSaveData(string localSaveId){
		// The copy must come before the delete: the other way round, the value would be gone
		// before it could be read. The delete sits outside the if, so it runs for absent keys too.
		if(ObscuredPrefs.HasKey(KEY_HAS_DATA_TO_SAVE)){
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_DATA_TO_SAVE, ObscuredPrefs.GetBool(KEY_HAS_DATA_TO_SAVE));
		}
		ObscuredPrefs.DeleteKey(KEY_HAS_DATA_TO_SAVE);

		// The access token moves with the progress data. Afterwards
		// GetSyderexAccessToken(localSaveId) finds it, and the bare key no longer exists.
		if(ObscuredPrefs.HasKey(KEY_SYDEREX_ACCESS_TOKEN)){
			ObscuredPrefs.SetString(localSaveId + KEY_SYDEREX_ACCESS_TOKEN, ObscuredPrefs.GetString(KEY_SYDEREX_ACCESS_TOKEN));
		}
		ObscuredPrefs.DeleteKey(KEY_SYDEREX_ACCESS_TOKEN);

		// Each field is read and written with the same typed pair (Int, Bool, Float, String) it
		// was saved with, so the value and its type carry over unchanged.
		if(ObscuredPrefs.HasKey(KEY_UNLOCKED)){
			ObscuredPrefs.SetInt(localSaveId + KEY_UNLOCKED, ObscuredPrefs.GetInt(KEY_UNLOCKED));
		}
		ObscuredPrefs.DeleteKey(KEY_UNLOCKED);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_GENDER)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_GENDER, ObscuredPrefs.GetInt(KEY_PLAYER_GENDER));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_GENDER);

		if(ObscuredPrefs.HasKey(KEY_TUTORIAL_STAGE)){
			ObscuredPrefs.SetInt(localSaveId + KEY_TUTORIAL_STAGE, ObscuredPrefs.GetInt(KEY_TUTORIAL_STAGE));
		}
		ObscuredPrefs.DeleteKey(KEY_TUTORIAL_STAGE);

		if(ObscuredPrefs.HasKey(KEY_TRAVEL_TO_LEVEL)){
			ObscuredPrefs.SetInt(localSaveId + KEY_TRAVEL_TO_LEVEL, ObscuredPrefs.GetInt(KEY_TRAVEL_TO_LEVEL));
		}
		ObscuredPrefs.DeleteKey(KEY_TRAVEL_TO_LEVEL);
		
		// String-typed fields such as DayScores are moved as raw JSON text without parsing, so
		// their format is untouched.
		if(ObscuredPrefs.HasKey(KEY_DAY_SCORES)){
			ObscuredPrefs.SetString(localSaveId + KEY_DAY_SCORES, ObscuredPrefs.GetString(KEY_DAY_SCORES));
		}
		ObscuredPrefs.DeleteKey(KEY_DAY_SCORES);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_ZENY)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ZENY, ObscuredPrefs.GetInt(KEY_PLAYER_ZENY));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ZENY);

		if(ObscuredPrefs.HasKey(KEY_IS_ASK_RATING)){
			ObscuredPrefs.SetInt(localSaveId + KEY_IS_ASK_RATING, ObscuredPrefs.GetInt(KEY_IS_ASK_RATING));
		}
		ObscuredPrefs.DeleteKey(KEY_IS_ASK_RATING);

		if(ObscuredPrefs.HasKey(KEY_HAS_MADE_PURCHASE)){
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_MADE_PURCHASE, ObscuredPrefs.GetBool(KEY_HAS_MADE_PURCHASE));
		}
		ObscuredPrefs.DeleteKey(KEY_HAS_MADE_PURCHASE);

		if(ObscuredPrefs.HasKey(KEY_HAS_OPEN_DIAMOND_MENU)){
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU, ObscuredPrefs.GetBool(KEY_HAS_OPEN_DIAMOND_MENU));
		}
		ObscuredPrefs.DeleteKey(KEY_HAS_OPEN_DIAMOND_MENU);

		if(ObscuredPrefs.HasKey(KEY_HAS_OPEN_RANKING_MENU)){
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_OPEN_RANKING_MENU, ObscuredPrefs.GetBool(KEY_HAS_OPEN_RANKING_MENU));
		}
		ObscuredPrefs.DeleteKey(KEY_HAS_OPEN_RANKING_MENU);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_DIAMOND)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_DIAMOND, ObscuredPrefs.GetInt(KEY_PLAYER_DIAMOND));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_DIAMOND);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_ENERGY)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ENERGY, ObscuredPrefs.GetInt(KEY_PLAYER_ENERGY));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ENERGY);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_ENERGY_CAPACITY)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ENERGY_CAPACITY, ObscuredPrefs.GetInt(KEY_PLAYER_ENERGY_CAPACITY));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ENERGY_CAPACITY);

		// Powerups and the other list fields that follow are copied as opaque strings, in the same
		// way as DayScores.
		if(ObscuredPrefs.HasKey(KEY_PLAYER_POWERUPS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_POWERUPS, ObscuredPrefs.GetString(KEY_PLAYER_POWERUPS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_POWERUPS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_REGEN_STARTED_TIMESTAMP)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_REGEN_STARTED_TIMESTAMP, ObscuredPrefs.GetInt(KEY_PLAYER_REGEN_STARTED_TIMESTAMP));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_REGEN_STARTED_TIMESTAMP);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_LAST_SAVE_TIMESTAMP)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP, ObscuredPrefs.GetInt(KEY_PLAYER_LAST_SAVE_TIMESTAMP));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_LAST_SAVE_TIMESTAMP);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_LOCALE)){
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_LOCALE, ObscuredPrefs.GetInt(KEY_PLAYER_LOCALE));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_LOCALE);

		// Volumes use GetFloat and SetFloat so the stored float is not converted through another
		// type.
		if(ObscuredPrefs.HasKey(KEY_SOUND_VOLUME)){
			ObscuredPrefs.SetFloat(localSaveId + KEY_SOUND_VOLUME, ObscuredPrefs.GetFloat(KEY_SOUND_VOLUME));
		}
		ObscuredPrefs.DeleteKey(KEY_SOUND_VOLUME);

		if(ObscuredPrefs.HasKey(KEY_MUSIC_VOLUME)){
			ObscuredPrefs.SetFloat(localSaveId + KEY_MUSIC_VOLUME, ObscuredPrefs.GetFloat(KEY_MUSIC_VOLUME));
		}
		ObscuredPrefs.DeleteKey(KEY_MUSIC_VOLUME);

		if(ObscuredPrefs.HasKey(KEY_ENABLE_NOTIFICATIONS)){
			ObscuredPrefs.SetBool(localSaveId + KEY_ENABLE_NOTIFICATIONS, ObscuredPrefs.GetBool(KEY_ENABLE_NOTIFICATIONS));
		}
		ObscuredPrefs.DeleteKey(KEY_ENABLE_NOTIFICATIONS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_TILE_LEVELS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_TILE_LEVELS, ObscuredPrefs.GetString(KEY_PLAYER_TILE_LEVELS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_TILE_LEVELS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_INVITED_FRIENDS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_INVITED_FRIENDS, ObscuredPrefs.GetString(KEY_PLAYER_INVITED_FRIENDS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_INVITED_FRIENDS);

		// Outfits are moved here with the other list fields.
		if(ObscuredPrefs.HasKey(KEY_PLAYER_OUTFITS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_OUTFITS, ObscuredPrefs.GetString(KEY_PLAYER_OUTFITS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_OUTFITS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_GACHAS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_GACHAS, ObscuredPrefs.GetString(KEY_PLAYER_GACHAS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_GACHAS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_THREE_STAR_REWARDS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS, ObscuredPrefs.GetString(KEY_PLAYER_THREE_STAR_REWARDS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_THREE_STAR_REWARDS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_ENERGY_REQUESTS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ENERGY_REQUESTS, ObscuredPrefs.GetString(KEY_PLAYER_ENERGY_REQUESTS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ENERGY_REQUESTS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_ROAD_BLOCK_DATAS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS, ObscuredPrefs.GetString(KEY_PLAYER_ROAD_BLOCK_DATAS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ROAD_BLOCK_DATAS);

		if(ObscuredPrefs.HasKey(KEY_PLAYER_ACHIEVEMENTS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ACHIEVEMENTS, ObscuredPrefs.GetString(KEY_PLAYER_ACHIEVEMENTS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ACHIEVEMENTS);
		ObscuredPrefs.DeleteKey(KEY_PLAYER_ACHIEVEMENTS);

		// The flags for achievements shown and levels played are the last fields moved before the
		// single Save.
		if(ObscuredPrefs.HasKey(KEY_SHOWN_SYDEREX_ACHIEVEMENTS)){
			ObscuredPrefs.SetString(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS, ObscuredPrefs.GetString(KEY_SHOWN_SYDEREX_ACHIEVEMENTS));
		}
		ObscuredPrefs.DeleteKey(KEY_SHOWN_SYDEREX_ACHIEVEMENTS);

		if(ObscuredPrefs.HasKey(KEY_PLAYED_LEVELS)){
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYED_LEVELS, ObscuredPrefs.GetString(KEY_PLAYED_LEVELS));
		}
		ObscuredPrefs.DeleteKey(KEY_PLAYED_LEVELS);

		// One Save at the end writes all copies and deletions together, after every field has been
		// handled.
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Writes a JSON object, as produced by ConvertDataToJson and parsed by the caller, into the
	/// slot for localSaveId. Only fields present in data are written; every other pref in the slot
	/// keeps its value, so the import merges rather than replaces. Energy is the one field combined
	/// with the local value instead of overwritten. Save runs once, after all fields.
	/// </summary>
	public static void LoadDataFromJson(string localSaveId, JSONNode data)
	{
		// A field absent from data reads back from the SimpleJSON indexer as a node that compares
		// equal to null. That is how each test skips absent fields and leaves the local value in
		// place.
		if (data[KEY_UNLOCKED] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_UNLOCKED, data[KEY_UNLOCKED].AsInt);
		}
		if (data[KEY_PLAYER_GENDER] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_GENDER, data[KEY_PLAYER_GENDER].AsInt);
		}
		if (data[KEY_TUTORIAL_STAGE] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_TUTORIAL_STAGE, data[KEY_TUTORIAL_STAGE].AsInt);
		}
		if (data[KEY_DAY_SCORES] != null)
		{
			// Array fields are stored back as the node's JSON text, the same form the Set...()
			// methods write, so the matching Get...() methods can parse them. Example: a DayScores
			// array [{"level_id":2,"score":150}] is stored as that text under localSaveId +
			// "DayScores".
			ObscuredPrefs.SetString(localSaveId + KEY_DAY_SCORES, data[KEY_DAY_SCORES].ToString());
		}
		if (data[KEY_PLAYER_ZENY] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ZENY, data[KEY_PLAYER_ZENY].AsInt);
		}
		if (data[KEY_IS_ASK_RATING] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_IS_ASK_RATING, data[KEY_IS_ASK_RATING].AsInt);
		}
		if (data[KEY_SHOW_REWARD_MSG_FOR_RATING] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_SHOW_REWARD_MSG_FOR_RATING, data[KEY_SHOW_REWARD_MSG_FOR_RATING].AsInt);
		}
		if (data[KEY_HAS_MADE_PURCHASE] != null)
		{
			// Flags are read with AsBool and stored with SetBool, matching how ConvertDataToJson
			// exported them.
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_MADE_PURCHASE, data[KEY_HAS_MADE_PURCHASE].AsBool);
		}
		if (data[KEY_HAS_SHOWN_REMOVE_ADS_MENU] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_REMOVE_ADS_MENU, data[KEY_HAS_SHOWN_REMOVE_ADS_MENU].AsBool);
		}
		if (data[KEY_HAS_SHOWN_PUMPKIN_2016] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_PUMPKIN_2016, data[KEY_HAS_SHOWN_PUMPKIN_2016].AsBool);
		}
		if (data[KEY_HAS_SHOWN_CANDY_CANE_2016] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_CANDY_CANE_2016, data[KEY_HAS_SHOWN_CANDY_CANE_2016].AsBool);
		}
		if (data[KEY_HAS_SHOWN_EASTER_2017] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_EASTER_2017, data[KEY_HAS_SHOWN_EASTER_2017].AsBool);
		}
		if (data[KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS, data[KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS].AsBool);
		}
		if (data[KEY_HAS_REMOVED_ADS] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_REMOVED_ADS, data[KEY_HAS_REMOVED_ADS].AsBool);
		}
		if (data[KEY_HAS_OPEN_DIAMOND_MENU] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU, data[KEY_HAS_OPEN_DIAMOND_MENU].AsBool);
		}
		if (data[KEY_HAS_OPEN_RANKING_MENU] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_HAS_OPEN_RANKING_MENU, data[KEY_HAS_OPEN_RANKING_MENU].AsBool);
		}
		if (data[KEY_PLAYER_DIAMOND] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_DIAMOND, data[KEY_PLAYER_DIAMOND].AsInt);
		}
		if (data[KEY_VIDEO_FOR_ENERGY_TIMESTAMP] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_TIMESTAMP, data[KEY_VIDEO_FOR_ENERGY_TIMESTAMP].AsInt);
		}
		if (data[KEY_VIDEO_FOR_ENERGY_COUNT] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_COUNT, data[KEY_VIDEO_FOR_ENERGY_COUNT].AsInt);
		}
		if (data[KEY_PUMPKIN_2016_COUNT] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PUMPKIN_2016_COUNT, data[KEY_PUMPKIN_2016_COUNT].AsInt);
		}
		if (data[KEY_CANDY_CANE_2016_COUNT] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_CANDY_CANE_2016_COUNT, data[KEY_CANDY_CANE_2016_COUNT].AsInt);
		}
		if (data[KEY_EASTER_EGG_2017_COUNT] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_EASTER_EGG_2017_COUNT, data[KEY_EASTER_EGG_2017_COUNT].AsInt);
		}
		// Energy keeps the smaller of the incoming and local amounts. For example, incoming 3 with
		// local 5 stores 3, and incoming 8 with local 5 stores 5.
		if (data[KEY_PLAYER_ENERGY] != null)
		{
			int cloudAmount = data[KEY_PLAYER_ENERGY].AsInt;
			// The local amount is read through GetPlayerEnergy, so a slot that never stored
			// energy counts as that getter's fallback of 5.
			int currentStoredAmount = GetPlayerEnergy(localSaveId);
			int amountToSave = Mathf.Min(cloudAmount, currentStoredAmount);
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ENERGY, amountToSave);
		}
		if (data[KEY_PLAYER_ENERGY_CAPACITY] != null)
		{
			// Capacity is overwritten directly, with no comparison to the local value.
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ENERGY_CAPACITY, data[KEY_PLAYER_ENERGY_CAPACITY].AsInt);
		}
		if (data[KEY_PLAYER_POWERUPS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_POWERUPS, data[KEY_PLAYER_POWERUPS].ToString());
		}
		if (data[KEY_PLAYER_REGEN_STARTED_TIMESTAMP] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_REGEN_STARTED_TIMESTAMP, data[KEY_PLAYER_REGEN_STARTED_TIMESTAMP].AsInt);
		}
		if (data[KEY_PLAYER_LAST_SAVE_TIMESTAMP] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP, data[KEY_PLAYER_LAST_SAVE_TIMESTAMP].AsInt);
		}
		if (data[KEY_PLAYER_LOCALE] != null)
		{
			ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_LOCALE, data[KEY_PLAYER_LOCALE].AsInt);
		}
		if (data[KEY_SOUND_VOLUME] != null)
		{
			ObscuredPrefs.SetFloat(localSaveId + KEY_SOUND_VOLUME, data[KEY_SOUND_VOLUME].AsFloat);
		}
		if (data[KEY_MUSIC_VOLUME] != null)
		{
			ObscuredPrefs.SetFloat(localSaveId + KEY_MUSIC_VOLUME, data[KEY_MUSIC_VOLUME].AsFloat);
		}
		if (data[KEY_ENABLE_NOTIFICATIONS] != null)
		{
			ObscuredPrefs.SetBool(localSaveId + KEY_ENABLE_NOTIFICATIONS, data[KEY_ENABLE_NOTIFICATIONS].AsBool);
		}
		if (data[KEY_PLAYER_TILE_LEVELS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_TILE_LEVELS, data[KEY_PLAYER_TILE_LEVELS].ToString());
		}
		if (data[KEY_PLAYER_INVITED_FRIENDS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_INVITED_FRIENDS, data[KEY_PLAYER_INVITED_FRIENDS].ToString());
		}
		if (data[KEY_PLAYER_OUTFITS] != null)
		{
			// Outfits are imported as JSON text in the same way as the other list fields.
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_OUTFITS, data[KEY_PLAYER_OUTFITS].ToString());
		}
		if (data[KEY_PLAYER_GACHAS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_GACHAS, data[KEY_PLAYER_GACHAS].ToString());
		}
		if (data[KEY_PLAYER_THREE_STAR_REWARDS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS, data[KEY_PLAYER_THREE_STAR_REWARDS].ToString());
		}
		if (data[KEY_PLAYER_ENERGY_REQUESTS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ENERGY_REQUESTS, data[KEY_PLAYER_ENERGY_REQUESTS].ToString());
		}
		if (data[KEY_PLAYER_ROAD_BLOCK_DATAS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS, data[KEY_PLAYER_ROAD_BLOCK_DATAS].ToString());
		}
		if (data[KEY_PLAYER_ACHIEVEMENTS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ACHIEVEMENTS, data[KEY_PLAYER_ACHIEVEMENTS].ToString());
		}
		if (data[KEY_PUMPKIN_2016_REDEEMS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PUMPKIN_2016_REDEEMS, data[KEY_PUMPKIN_2016_REDEEMS].ToString());
		}
		if (data[KEY_CANDY_CANE_2016_REDEEMS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_CANDY_CANE_2016_REDEEMS, data[KEY_CANDY_CANE_2016_REDEEMS].ToString());
		}
		if (data[KEY_EASTER_2017_REDEEMS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_EASTER_2017_REDEEMS, data[KEY_EASTER_2017_REDEEMS].ToString());
		}
		if (data[KEY_SHOWN_SYDEREX_ACHIEVEMENTS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS, data[KEY_SHOWN_SYDEREX_ACHIEVEMENTS].ToString());
		}
		if (data[KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT] != null)
		{
			// This flag field sits among the array fields but is written with SetBool.
			ObscuredPrefs.SetBool(localSaveId + KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT, data[KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT].AsBool);
		}
		if (data[KEY_PLAYED_LEVELS] != null)
		{
			ObscuredPrefs.SetString(localSaveId + KEY_PLAYED_LEVELS, data[KEY_PLAYED_LEVELS].ToString());
		}

		// The flush happens once, after every field has been written.
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Flag getters like this one return false when the key has never been written, so an unset
	/// flag reads the same as a stored false. The paired setter writes without calling Save.
	/// </summary>
	public static bool GetHasAskedToSeeCalbeviaReward(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_ASKED_TO_SEE_CALBEVIA_REWARD))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_ASKED_TO_SEE_CALBEVIA_REWARD);
	}

	public static void SetHasAskedToSeeCalbeviaReward(string localSaveId, bool hasAskedToSeeCalbeviaReward)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_ASKED_TO_SEE_CALBEVIA_REWARD, hasAskedToSeeCalbeviaReward);
	}

	/// <summary>
	/// The has-shown flags for the three seasonal events share this pattern, each with its own key.
	/// Each flag defaults to false until its setter runs.
	/// </summary>
	public static bool GetHasShownPumpkin2016(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_PUMPKIN_2016))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_PUMPKIN_2016);
	}

	public static void SetHasShownPumpkin2016(string localSaveId, bool hasShownPumpkin2016)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_PUMPKIN_2016, hasShownPumpkin2016);
	}

	public static bool GetHasShownCandyCane2016(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_CANDY_CANE_2016))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_CANDY_CANE_2016);
	}

	public static void SetHasShownCandyCane2016(string localSaveId, bool hasShownCandyCane2016)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_CANDY_CANE_2016, hasShownCandyCane2016);
	}

	public static bool GetHasShownEaster2017(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_EASTER_2017))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_EASTER_2017);
	}

	public static void SetHasShownEaster2017(string localSaveId, bool hasShownEaster2017)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_EASTER_2017, hasShownEaster2017);
	}

	public static bool GetHasLoginToGoogle(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_LOGIN_TO_GOOGLE))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_LOGIN_TO_GOOGLE);
	}

	public static void SetHasLoginToGoogle(string localSaveId, bool hasLoginToGoogle)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_LOGIN_TO_GOOGLE, hasLoginToGoogle);
	}

	/// <summary>
	/// This flag is carried into the slot by MoveSaveData. It is not part of the JSON export or
	/// import.
	/// </summary>
	public static bool GetHasDataToSave(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_DATA_TO_SAVE))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_DATA_TO_SAVE);
	}
	
	public static void SetHasDataToSave(string localSaveId, bool hasDataToSave)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_DATA_TO_SAVE, hasDataToSave);
	}

	/// <summary>
	/// Like every key here, this flag is stored per slot, so each localSaveId has its own value.
	/// </summary>
	public static bool GetHasMoveSaveData(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_MOVE_SAVE_DATA))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_MOVE_SAVE_DATA);
	}
	
	public static void SetHasMoveSaveData(string localSaveId, bool hasMoveSaveData)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_MOVE_SAVE_DATA, hasMoveSaveData);
	}

	/// <summary>
	/// Returns null, not an empty string, when no token has been stored, so callers can tell "never
	/// set" apart from a stored value.
	/// </summary>
	public static string GetSyderexAccessToken(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_SYDEREX_ACCESS_TOKEN))
		{
			return null;
		}
		return ObscuredPrefs.GetString(localSaveId + KEY_SYDEREX_ACCESS_TOKEN);
	}

	public static void SetSyderexAccessToken(string localSaveId, string syderexAccessToken)
	{
		ObscuredPrefs.SetString(localSaveId + KEY_SYDEREX_ACCESS_TOKEN, syderexAccessToken);
	}

	/// <summary>
	/// Defaults to false, so a slot with no record reports no pending ranking score.
	/// </summary>
	public static bool GetHasUnsavedRankingScore(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_UNSAVED_RANKING_SCORE))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_UNSAVED_RANKING_SCORE);
	}
	
	public static void SetHasUnsavedRankingScore(string localSaveId, bool hasUnsavedRankingScore)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_UNSAVED_RANKING_SCORE, hasUnsavedRankingScore);
	}

	public static bool GetShownNewStageAnnouncement(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT);
	}

	public static void SetShownNewStageAnnouncement(string localSaveId, bool shownNewStageAnnouncement)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_SHOWN_NEW_STAGE_ANNOUNCEMENT, shownNewStageAnnouncement);
	}

	/// <summary>
	/// Returns 0 when no ranking score has been stored.
	/// </summary>
	public static int GetRankingScore(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_RANKING_SCORE))
		{
			return 0;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_RANKING_SCORE);
	}

	public static void SetRankingScore(string localSaveId, int rankingScore)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_RANKING_SCORE, rankingScore);
	}

	/// <summary>
	/// Rebuilds the ranking map from a stored array, keyed by each entry's id as read back. Unlike
	/// most collection getters in this class, it returns null rather than an empty dictionary when
	/// nothing has been stored, so callers must check for null. If two stored entries share an id,
	/// Dictionary.Add throws.
	/// </summary>
	public static Dictionary<string, RankingData> GetRankingDatas(string localSaveId)
	{
		Dictionary<string, RankingData> result = null;
		if(ObscuredPrefs.HasKey(localSaveId + KEY_RANKING_DATAS)){
			result = new Dictionary<string, RankingData>();
			JSONArray rankingDatasArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_RANKING_DATAS)).AsArray;
			for (int i = 0; i < rankingDatasArray.Count; i++)
			{
				JSONNode iterator = rankingDatasArray[i];
				// fbid and score are passed to the constructor for every entry. name and url are
				// optional and are set only when the stored object has them.
				RankingData rankingData = new RankingData(iterator["fbid"], iterator["score"].AsInt);
				if(iterator["name"] != null){
					rankingData.name = iterator["name"];
				}
				if(iterator["url"] != null){
					rankingData.pictureURL = iterator["url"];
				}
				result.Add(rankingData.id, rankingData);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes one object per entry with the fields fbid and score, plus name and url when they are
	/// not null. This mirrors what GetRankingDatas reads. The dictionary key itself is not written;
	/// the id comes from the value.
	/// </summary>
	public static void SetRankingDatas(string localSaveId, Dictionary<string, RankingData> rankingDatas)
	{
		JSONArray rankingDatasArray = new JSONArray();
		foreach(KeyValuePair<string, RankingData> entry in rankingDatas){
			JSONClass rankingData = new JSONClass();
			rankingData["fbid"] = entry.Value.id;
			rankingData["score"].AsInt = entry.Value.score;
			if(entry.Value.name != null){
				rankingData["name"] = entry.Value.name;
			}
			if(entry.Value.pictureURL != null){
				rankingData["url"] = entry.Value.pictureURL;
			}
			rankingDatasArray.Add(rankingData);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_RANKING_DATAS, rankingDatasArray.ToString());
	}

	/// <summary>
	/// Returns -1 when no time has been stored, which callers can tell apart from any real stored
	/// value of 0 or more.
	/// </summary>
	public static int GetRankingTimeLeft(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_RANKING_TIME_LEFT))
		{
			return -1;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_RANKING_TIME_LEFT);
	}
	
	public static void SetRankingTimeLeft(string localSaveId, int rankingTimeLeft)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_RANKING_TIME_LEFT, rankingTimeLeft);
	}

	/// <summary>
	/// As with the other last-shown getters, -1 means no time has been recorded for this slot.
	/// </summary>
	public static int GetLastShownPumpkinTime(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_LAST_SHOWN_PUMPKIN_TIME))
		{
			return -1;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_LAST_SHOWN_PUMPKIN_TIME);
	}
	
	public static void SetLastShownPumpkinTime(string localSaveId, int lastShownPumpkinTIme)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_LAST_SHOWN_PUMPKIN_TIME, lastShownPumpkinTIme);
	}

	public static int GetLastShownCandyCaneTime(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_LAST_SHOWN_CANDY_CANE_TIME))
		{
			return -1;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_LAST_SHOWN_CANDY_CANE_TIME);
	}
	
	public static void SetLastShownCandyCaneTime(string localSaveId, int lastShownCandyCaneTIme)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_LAST_SHOWN_CANDY_CANE_TIME, lastShownCandyCaneTIme);
	}

	public static int GetLastShownEasterTime(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_LAST_SHOWN_EASTER_TIME))
		{
			return -1;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_LAST_SHOWN_EASTER_TIME);
	}
	
	public static void SetLastShownEasterTime(string localSaveId, int lastShownEasterTIme)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_LAST_SHOWN_EASTER_TIME, lastShownEasterTIme);
	}

	/// <summary>
	/// Returns -1 when no ranking received time has been stored.
	/// </summary>
	public static int GetRankingReceivedTime(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_RANKING_RECEIVED_TIME))
		{
			return -1;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_RANKING_RECEIVED_TIME);
	}
	
	public static void SetRankingReceivedTime(string localSaveId, int rankingReceivedTime)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_RANKING_RECEIVED_TIME, rankingReceivedTime);
	}

	/// <summary>
	/// When no portal id has been stored, returns the fixed string "201" without writing it. That
	/// default applies until SetRankingPortalId stores a value.
	/// </summary>
	public static string GetRankingPortalId(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_RANKING_PORTAL_ID))
		{
			return GameState.TEMP_RANKING_PORTAL_ID;
		}
		return ObscuredPrefs.GetString(localSaveId + KEY_RANKING_PORTAL_ID);
	}

	public static void SetRankingPortalId(string localSaveId, string rankingPortalId)
	{
		ObscuredPrefs.SetString(localSaveId + KEY_RANKING_PORTAL_ID, rankingPortalId);
	}

	/// <summary>
	/// Like GetRankingDatas, returns null when nothing has been stored; otherwise returns a list in
	/// stored order. Each element supplies "type" and "amt" to the constructor.
	/// </summary>
	public static List<RankingRewardData> GetRankingRewardDatas(string localSaveId)
	{
		List<RankingRewardData> result = null;
		if(ObscuredPrefs.HasKey(localSaveId + KEY_RANKING_REWARD_DATA)){
			result = new List<RankingRewardData>();
			JSONArray rankingRewardDatasArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_RANKING_REWARD_DATA)).AsArray;
			for (int i = 0; i < rankingRewardDatasArray.Count; i++)
			{
				JSONNode iterator = rankingRewardDatasArray[i];
				result.Add(new RankingRewardData(iterator["type"], iterator["amt"].AsInt));
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes the list in order as objects with "type" and "amt", the shape GetRankingRewardDatas
	/// reads. An empty list stores an empty array, so a later read returns an empty list rather
	/// than null.
	/// </summary>
	public static void SetRankingRewardDatas(string localSaveId, List<RankingRewardData> rankingRewardDatas)
	{
		JSONArray jsonArray = new JSONArray();
		for (int i = 0; i < rankingRewardDatas.Count; i++)
		{
			JSONClass result = new JSONClass();
			result["type"] = rankingRewardDatas[i].type;
			result["amt"].AsInt = rankingRewardDatas[i].amount;
			jsonArray.Add(result);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_RANKING_REWARD_DATA, jsonArray.ToString());
	}
	
	/// <summary>
	/// Returns 0 when nothing has been stored. SetUnlockedDay writes the same key that this getter
	/// reads.
	/// </summary>
	public static int GetPlayerUnlockedDay(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_UNLOCKED))
		{
			return 0;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_UNLOCKED);
	}
	
	public static void SetUnlockedDay(string localSaveId, int unlockedLevel)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_UNLOCKED, unlockedLevel);
	}
	
	/// <summary>
	/// Returns -1 when no gender has been stored, separating "not chosen" from any stored value.
	/// </summary>
	public static int GetPlayerGender(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_GENDER))
		{
			return GameState.NO_GENDER;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_GENDER);
	}
	
	public static void SetPlayerGender(string localSaveId, int playerGender)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_GENDER, playerGender);
	}
	
	/// <summary>
	/// Returns 0 when nothing has been stored, so a fresh slot reads as tutorial stage 0.
	/// </summary>
	public static int GetTutorialStage(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_TUTORIAL_STAGE))
		{
			return 0;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_TUTORIAL_STAGE);
	}
	
	public static void SetTutorialStage(string localSaveId, int tutorialStage)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_TUTORIAL_STAGE, tutorialStage);
	}

	/// <summary>
	/// Returns 0 when nothing has been stored. This value is carried by MoveSaveData only, not by
	/// the JSON export or import.
	/// </summary>
	public static int GetPlayerTravelToLevel(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_TRAVEL_TO_LEVEL))
		{
			return 0;
		}
		return ObscuredPrefs.GetInt(localSaveId + KEY_TRAVEL_TO_LEVEL);
	}
	
	public static void SetTravelToLevel(string localSaveId, int travelToLevel)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_TRAVEL_TO_LEVEL, travelToLevel);
	}
	
	/// <summary>
	/// Parses stored objects of the form {"level_id":L,"score":S} into a map from L to S. Returns
	/// an empty dictionary when nothing has been stored. For example, [{"level_id":3,"score":1200}]
	/// yields {3: 1200}. A repeated level_id in the stored text makes Dictionary.Add throw.
	/// </summary>
	public static Dictionary<int, int> GetDayScores(string localSaveId)
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_DAY_SCORES)){
			JSONArray dayScoresArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_DAY_SCORES)).AsArray;
			for (int i = 0; i < dayScoresArray.Count; i++)
			{
				JSONNode iterator = dayScoresArray[i];
				result.Add(iterator["level_id"].AsInt, iterator["score"].AsInt);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes one object per dictionary entry. Dictionary keys are unique, so text written here
	/// reads back through GetDayScores without repeated ids.
	/// </summary>
	public static void SetDayScores(string localSaveId, Dictionary<int, int> dayScores)
	{
		JSONArray dayScoresArray = new JSONArray();
		foreach(KeyValuePair<int, int> entry in dayScores){
			JSONClass dayScore = new JSONClass();
			dayScore["level_id"].AsInt = entry.Key;
			dayScore["score"].AsInt = entry.Value;
			dayScoresArray.Add(dayScore);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_DAY_SCORES, dayScoresArray.ToString());
	}
	
	/// <summary>
	/// Returns 0 when nothing has been stored, like the diamond and seasonal counters below.
	/// </summary>
	public static int GetPlayerZeny(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ZENY))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_ZENY);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetZeny(string localSaveId, int zeny)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ZENY, zeny);
	}

	/// <summary>
	/// Returns -1 when nothing has been stored, so "unset" can be told apart from a stored 0.
	/// </summary>
	public static int GetIsAskRating(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_IS_ASK_RATING))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_IS_ASK_RATING);
		}
		else
		{
			return -1;
		}
	}
	
	public static void SetIsAskRating(string localSaveId, int isAskRating)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_IS_ASK_RATING, isAskRating);
	}

	/// <summary>
	/// Returns 0 when nothing has been stored. The value is an int rather than a bool, and any int
	/// the caller stores is kept.
	/// </summary>
	public static int GetShowRewardMsgForRating(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_SHOW_REWARD_MSG_FOR_RATING))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_SHOW_REWARD_MSG_FOR_RATING);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetShowRewardMsgForRating(string localSaveId, int showRewardMsgForRating)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_SHOW_REWARD_MSG_FOR_RATING, showRewardMsgForRating);
	}
	
	public static bool GetHasMadePurchase(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_MADE_PURCHASE))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_MADE_PURCHASE);
	}
	
	public static void SetHasMadePurchase(string localSaveId, bool hasMadePurchase)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_MADE_PURCHASE, hasMadePurchase);
	}

	public static bool GetHasShownRemoveAdsMenu(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_SHOWN_REMOVE_ADS_MENU))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_SHOWN_REMOVE_ADS_MENU);
	}

	public static void SetHasShownRemoveAdsMenu(string localSaveId, bool hasShownRemoveAdsMenu)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_SHOWN_REMOVE_ADS_MENU, hasShownRemoveAdsMenu);
	}

	/// <summary>
	/// Flag getters in this group all return false for a slot that has never written the key.
	/// </summary>
	public static bool GetHasConvertPurchasedToRemoveAds(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS);
	}
	
	public static void SetHasConvertPurchasedToRemoveAds(string localSaveId, bool hasConvertPurchasedToRemoveAds)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_CONVERT_PURCHASED_TO_REMOVE_ADS, hasConvertPurchasedToRemoveAds);
	}

	public static bool GetHasRemovedAds(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_REMOVED_ADS))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_REMOVED_ADS);
	}
	
	public static void SetHasRemovedAds(string localSaveId, bool hasRemovedAds)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_REMOVED_ADS, hasRemovedAds);
	}

	public static bool GetHasOpenDiamondMenu(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU);
	}
	
	public static void SetHasOpenDiamondMenu(string localSaveId, bool hasOpenDiamondMenu)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_OPEN_DIAMOND_MENU, hasOpenDiamondMenu);
	}
	
	public static bool GetHasOpenRankingMenu(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_HAS_OPEN_RANKING_MENU))
		{
			return false;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_HAS_OPEN_RANKING_MENU);
	}
	
	public static void SetHasOpenRankingMenu(string localSaveId, bool hasOpenRankingMenu)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_HAS_OPEN_RANKING_MENU, hasOpenRankingMenu);
	}
	
	/// <summary>
	/// Returns 0 when no diamond count has been stored.
	/// </summary>
	public static int GetPlayerDiamond(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_DIAMOND))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_DIAMOND);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetDiamond(string localSaveId, int diamond)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_DIAMOND, diamond);
	}
	
	/// <summary>
	/// Returns 0 when nothing has been stored. The value is an int, like the other timestamps in
	/// this class.
	/// </summary>
	public static int GetVideoForEnergyTimestamp(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_VIDEO_FOR_ENERGY_TIMESTAMP))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_TIMESTAMP);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetVideoForEnergyTimestamp(string localSaveId, int videoForEnergyTimestamp)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_TIMESTAMP, videoForEnergyTimestamp);
	}
	
	/// <summary>
	/// Each seasonal item counter returns 0 until its setter has stored a value.
	/// </summary>
	public static int GetPumpkin2016Count(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PUMPKIN_2016_COUNT))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_PUMPKIN_2016_COUNT);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetPumpkin2016Count(string localSaveId, int pumpkin2016Count)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PUMPKIN_2016_COUNT, pumpkin2016Count);
	}
	
	public static int GetCandyCane2016Count(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_CANDY_CANE_2016_COUNT))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_CANDY_CANE_2016_COUNT);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetCandyCane2016Count(string localSaveId, int candyCane2016Count)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_CANDY_CANE_2016_COUNT, candyCane2016Count);
	}
	
	public static int GetEasterEgg2017Count(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_EASTER_EGG_2017_COUNT))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_EASTER_EGG_2017_COUNT);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetEasterEgg2017Count(string localSaveId, int easterEgg2017Count)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_EASTER_EGG_2017_COUNT, easterEgg2017Count);
	}
	
	/// <summary>
	/// Returns 0 when nothing has been stored, in the same way as the video timestamp.
	/// </summary>
	public static int GetVideoForEnergyCount(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_VIDEO_FOR_ENERGY_COUNT))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_COUNT);
		}
		else
		{
			return 0;
		}
	}
	
	public static void SetVideoForEnergyCount(string localSaveId, int videoForEnergyCount)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_VIDEO_FOR_ENERGY_COUNT, videoForEnergyCount);
	}
	
	/// <summary>
	/// Missing energy reads as 5, and missing capacity also reads as 5, so a fresh slot reports
	/// energy 5 of 5. LoadDataFromJson uses this fallback too when it takes the lower of the two
	/// amounts.
	/// </summary>
	public static int GetPlayerEnergy(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ENERGY))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_ENERGY);
		}
		else
		{
			return 5;
		}
	}
	
	public static void SetPlayerEnergy(string localSaveId, int energy)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ENERGY, energy);
	}
	
	public static int GetPlayerEnergyCapacity(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ENERGY_CAPACITY))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_ENERGY_CAPACITY);
		}
		else
		{
			return GameState.DEFAULT_ENERGY_CAPACITY;
		}
	}
	
	public static void SetPlayerEnergyCapacity(string localSaveId, int energyCapacity)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_ENERGY_CAPACITY, energyCapacity);
	}
	
	/// <summary>
	/// Parses stored objects of the form {"powerup_id":P,"count":C} into a map, casting P to
	/// PowerupConfigId with no check that it is a defined enum value. A repeated powerup_id makes
	/// Dictionary.Add throw. Returns an empty dictionary when nothing has been stored.
	/// </summary>
	public static Dictionary<PowerupConfigId, int> GetPlayerPowerups(string localSaveId)
	{
		Dictionary<PowerupConfigId, int> result = new Dictionary<PowerupConfigId, int>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_POWERUPS)){
			string powerupsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_POWERUPS);
			JSONArray powerupsArray = JSON.Parse(powerupsString).AsArray;
			for (int i = 0; i < powerupsArray.Count; i++)
			{
				JSONNode iterator = powerupsArray[i];
				result.Add((PowerupConfigId)iterator["powerup_id"].AsInt, iterator["count"].AsInt);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Stores each powerup as its enum's integer value with its count. These are the numbers
	/// GetPlayerPowerups casts back.
	/// </summary>
	public static void SetPlayerPowerups(string localSaveId, Dictionary<PowerupConfigId, int> playerPowerups)
	{
		JSONArray powerupsArray = new JSONArray();
		foreach(KeyValuePair<PowerupConfigId, int> entry in playerPowerups){
			JSONClass powerup = new JSONClass();
			powerup["powerup_id"].AsInt = (int)entry.Key;
			powerup["count"].AsInt = entry.Value;
			powerupsArray.Add(powerup);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_POWERUPS, powerupsArray.ToString());
	}
	
	/// <summary>
	/// Unlike the other getters, this one reads without a HasKey check, so a missing key yields the
	/// library's default rather than a value chosen here.
	/// </summary>
	public static int GetPlayerRegenStartedTimestamp(string localSaveId)
	{
		return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_REGEN_STARTED_TIMESTAMP);
	}
	
	public static void SetPlayerRegenStartedTimestamp(string localSaveId, int playerRegenStartedTimestamp)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_REGEN_STARTED_TIMESTAMP, playerRegenStartedTimestamp);
	}

	/// <summary>
	/// Returns -1 when no save time has been recorded, so a first run can be told apart from a
	/// stored timestamp.
	/// </summary>
	public static int GetPlayerLastSaveTimestamp(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP))
		{
			return ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP);
		}
		else
		{
			return -1;
		}
	}
	
	public static void SetPlayerLastSaveTimestamp(string localSaveId, int playerLastSaveTimestamp)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_LAST_SAVE_TIMESTAMP, playerLastSaveTimestamp);
	}

	/// <summary>
	/// A stored locale wins. Otherwise the locale is derived from Application.systemLanguage and
	/// returned without being stored, so the detection runs again on each call until
	/// SetPlayerLocale writes a value.
	/// </summary>
	public static LocaleConfigId GetPlayerLocale(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_LOCALE))
		{
			return (LocaleConfigId)ObscuredPrefs.GetInt(localSaveId + KEY_PLAYER_LOCALE);
		}
		else
		{
			LocaleConfigId result = LocaleConfigId.English;
			switch(Application.systemLanguage){
			case SystemLanguage.ChineseSimplified:
				result = LocaleConfigId.ChineseSimplified;
				break;
			case SystemLanguage.ChineseTraditional:
				result = LocaleConfigId.ChineseTraditional;
				break;
			case SystemLanguage.Japanese:
				result = LocaleConfigId.Japanese;
				break;
			case SystemLanguage.Indonesian:
				result = LocaleConfigId.Indonesian;
				break;
			// The generic Chinese system language maps to ChineseTraditional, the same result as
			// SystemLanguage.ChineseTraditional.
			case SystemLanguage.Chinese:
				result = LocaleConfigId.ChineseTraditional;
				break;
			case SystemLanguage.Spanish:
				result = LocaleConfigId.Spanish;
				break;
			case SystemLanguage.English:
				result = LocaleConfigId.English;
				break;
			// Any language without its own case falls back to English. It also sets
			// GameState.Instance.askForLanguage to true, a side effect that repeats on every call
			// while no locale is stored.
			default:
				GameState.Instance.askForLanguage = true;
				result = LocaleConfigId.English;
				break;
			}
			return result;
		}
	}
	
	public static void SetPlayerLocale(string localSaveId, LocaleConfigId localeConfigId)
	{
		ObscuredPrefs.SetInt(localSaveId + KEY_PLAYER_LOCALE, (int)localeConfigId);
	}
	
	/// <summary>
	/// Both volumes default to 0.7 when nothing has been stored. The setters accept any float
	/// without clamping.
	/// </summary>
	public static float GetSoundVolume(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_SOUND_VOLUME))
		{
			return ObscuredPrefs.GetFloat(localSaveId + KEY_SOUND_VOLUME);
		}
		else
		{
			return 0.7f;
		}
	}
	
	public static void SetSoundVolume(string localSaveId, float soundVolume)
	{
		ObscuredPrefs.SetFloat(localSaveId + KEY_SOUND_VOLUME, soundVolume);
	}
	
	public static float GetMusicVolume(string localSaveId)
	{
		if (ObscuredPrefs.HasKey(localSaveId + KEY_MUSIC_VOLUME))
		{
			return ObscuredPrefs.GetFloat(localSaveId + KEY_MUSIC_VOLUME);
		}
		else
		{
			return 0.7f;
		}
	}
	
	public static void SetMusicVolume(string localSaveId, float musicVolume)
	{
		ObscuredPrefs.SetFloat(localSaveId + KEY_MUSIC_VOLUME, musicVolume);
	}

	/// <summary>
	/// Unlike the other flags, notifications default to true when the key is absent, so they are on
	/// until the player turns them off.
	/// </summary>
	public static bool GetEnableNotifications(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_ENABLE_NOTIFICATIONS))
		{
			return true;
		}
		return ObscuredPrefs.GetBool(localSaveId + KEY_ENABLE_NOTIFICATIONS);
	}
	
	public static void SetEnableNotifications(string localSaveId, bool enableNotifications)
	{
		ObscuredPrefs.SetBool(localSaveId + KEY_ENABLE_NOTIFICATIONS, enableNotifications);
	}
	
	/// <summary>
	/// Parses stored objects of the form {"tile_id":T,"level":L} into a map, then makes sure the
	/// five base tiles are present. A repeated tile_id in the stored text makes Dictionary.Add
	/// throw.
	/// </summary>
	public static Dictionary<TileConfigId, int> GetPlayerTileLevels(string localSaveId)
	{
		Dictionary<TileConfigId, int> result = new Dictionary<TileConfigId, int>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_TILE_LEVELS)){
			string tileLevelsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_TILE_LEVELS);
			JSONArray tileLevelsArray = JSON.Parse(tileLevelsString).AsArray;
			for (int i = 0; i < tileLevelsArray.Count; i++)
			{
				JSONNode iterator = tileLevelsArray[i];
				result.Add((TileConfigId)iterator["tile_id"].AsInt, iterator["level"].AsInt);
			}
		}

		// Any of Coffee, Onigiri, CupRamen, Juice and Sandwich that is not stored is added at
		// level 1, while a stored level, even 0, is kept. For example, a stored Juice at level 3
		// returns Juice 3 and the other four at 1. These additions are not written back unless the
		// caller passes the map to SetPlayerTileLevels.
		if(!result.ContainsKey(TileConfigId.Coffee)){
			result.Add(TileConfigId.Coffee, 1);
		}
		if(!result.ContainsKey(TileConfigId.Onigiri)){
			result.Add(TileConfigId.Onigiri, 1);
		}
		if(!result.ContainsKey(TileConfigId.CupRamen)){
			result.Add(TileConfigId.CupRamen, 1);
		}
		if(!result.ContainsKey(TileConfigId.Juice)){
			result.Add(TileConfigId.Juice, 1);
		}
		if(!result.ContainsKey(TileConfigId.Sandwich)){
			result.Add(TileConfigId.Sandwich, 1);
		}

		return result;
	}
	
	/// <summary>
	/// Stores each tile as its enum's integer value with its level. This is the shape
	/// GetPlayerTileLevels reads.
	/// </summary>
	public static void SetPlayerTileLevels(string localSaveId, Dictionary<TileConfigId, int> playerTileLevels)
	{
		JSONArray tileLevels = new JSONArray();
		foreach(KeyValuePair<TileConfigId, int> entry in playerTileLevels){
			JSONClass tileLevel = new JSONClass();
			tileLevel["tile_id"].AsInt = (int)entry.Key;
			tileLevel["level"].AsInt = entry.Value;
			tileLevels.Add(tileLevel);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_TILE_LEVELS, tileLevels.ToString());
	}
	
	/// <summary>
	/// Reads an array of plain JSON strings and maps each one to true. A repeated string makes
	/// Dictionary.Add throw.
	/// </summary>
	public static Dictionary<string, bool> GetInvitedFriends(string localSaveId)
	{
		Dictionary<string, bool> result = new Dictionary<string, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_INVITED_FRIENDS)){
			string invitedFriendsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_INVITED_FRIENDS);
			JSONArray invitedFriendsArray = JSON.Parse(invitedFriendsString).AsArray;
			foreach(JSONNode iterator in invitedFriendsArray){
				// The cast uses SimpleJSON's conversion from a node to its string value.
				result.Add((string)iterator, true);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Only the keys are stored, as an array of JSON strings; the bool values are not written.
	/// After a reload, every key therefore maps to true.
	/// </summary>
	public static void SetInvitedFriends(string localSaveId, Dictionary<string, bool> invitedFriends)
	{
		JSONArray jsonArray = new JSONArray();
		foreach(KeyValuePair<string, bool> entry in invitedFriends){
			// Assigning a string to the node uses SimpleJSON's implicit conversion, which produces
			// a string node. That node is what the array receives.
			JSONNode result = new JSONNode();
			result = entry.Key;
			jsonArray.Add(result);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_INVITED_FRIENDS, jsonArray.ToString());
	}
	
	/// <summary>
	/// Parses stored objects of the form {"outfit_id":O,"status":S} into a map keyed by
	/// OutfitConfigId. The status is kept as an int without interpretation.
	/// </summary>
	public static Dictionary<OutfitConfigId, int> GetPlayerOutfits(string localSaveId)
	{
		Dictionary<OutfitConfigId, int> result = new Dictionary<OutfitConfigId, int>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_OUTFITS)){
			string playerOutfitsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_OUTFITS);
			JSONArray playerOutfitsArray = JSON.Parse(playerOutfitsString).AsArray;
			for (int i = 0; i < playerOutfitsArray.Count; i++)
			{
				JSONNode iterator = playerOutfitsArray[i];
				result.Add((OutfitConfigId)iterator["outfit_id"].AsInt, iterator["status"].AsInt);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes each outfit's integer id with its status, in the shape GetPlayerOutfits reads.
	/// </summary>
	public static void SetPlayerOutfits(string localSaveId, Dictionary<OutfitConfigId, int> playerOutfits)
	{
		JSONArray playerOutfitsArray = new JSONArray();
		foreach(KeyValuePair<OutfitConfigId, int> entry in playerOutfits){
			JSONClass playerOutfit = new JSONClass();
			playerOutfit["outfit_id"].AsInt = (int)entry.Key;
			playerOutfit["status"].AsInt = entry.Value;
			playerOutfitsArray.Add(playerOutfit);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_OUTFITS, playerOutfitsArray.ToString());
	}
	
	/// <summary>
	/// Parses stored objects of the form {"gacha_id":G,"count":C,"status":S} and builds a
	/// PlayerGacha from count and status for each id. A repeated gacha_id makes Dictionary.Add
	/// throw.
	/// </summary>
	public static Dictionary<GachaConfigId, PlayerGacha> GetPlayerGachas(string localSaveId)
	{
		Dictionary<GachaConfigId, PlayerGacha> result = new Dictionary<GachaConfigId, PlayerGacha>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_GACHAS)){
			string gachaString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_GACHAS);
			JSONArray gachaArray = JSON.Parse(gachaString).AsArray;
			for (int i = 0; i < gachaArray.Count; i++)
			{
				JSONNode iterator = gachaArray[i];
				result.Add((GachaConfigId)iterator["gacha_id"].AsInt, new PlayerGacha(iterator["count"].AsInt, iterator["status"].AsInt));
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes count and status from each PlayerGacha next to the gacha's integer id. These are the
	/// three fields GetPlayerGachas reads.
	/// </summary>
	public static void SetPlayerGachas(string localSaveId, Dictionary<GachaConfigId, PlayerGacha> playerGachas)
	{
		JSONArray playerGachasArray = new JSONArray();
		foreach(KeyValuePair<GachaConfigId, PlayerGacha> entry in playerGachas){
			JSONClass playerGacha = new JSONClass();
			playerGacha["gacha_id"].AsInt = (int)entry.Key;
			playerGacha["count"].AsInt = entry.Value.count;
			playerGacha["status"].AsInt = entry.Value.status;
			playerGachasArray.Add(playerGacha);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_GACHAS, playerGachasArray.ToString());
	}
	
	/// <summary>
	/// The stored array holds level numbers written as strings. AsInt turns each one back into an
	/// int, so "7" becomes 7. Every entry maps to true, and a repeated number makes Dictionary.Add
	/// throw.
	/// </summary>
	public static Dictionary<int, bool> GetPlayerThreeStarRewards(string localSaveId)
	{
		Dictionary<int, bool> result = new Dictionary<int, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS)){
			string playerThreeStarRewardsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS);
			JSONArray playerThreeStarRewardsArray = JSON.Parse(playerThreeStarRewardsString).AsArray;
			for (int i = 0; i < playerThreeStarRewardsArray.Count; i++)
			{
				JSONNode iterator = playerThreeStarRewardsArray[i];
				result.Add(iterator.AsInt, true);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Only the keys are written, each as a string: {7: true} is stored as ["7"]. The bool values
	/// are not kept.
	/// </summary>
	public static void SetPlayerThreeStarRewards(string localSaveId, Dictionary<int, bool> playerThreeStarRewards)
	{
		JSONArray playerThreeStarRewardsArray = new JSONArray();
		foreach(KeyValuePair<int, bool> entry in playerThreeStarRewards){
			JSONNode result = new JSONNode();
			result = entry.Key.ToString();
			playerThreeStarRewardsArray.Add(result);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_THREE_STAR_REWARDS, playerThreeStarRewardsArray.ToString());
	}
	
	/// <summary>
	/// Parses stored objects of the form {"friend_id":F,"req_avail_time":T} into a map from friend
	/// id to an int time.
	/// </summary>
	public static Dictionary<string, int> GetPlayerEnergyRequests(string localSaveId)
	{
		Dictionary<string, int> result = new Dictionary<string, int>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ENERGY_REQUESTS)){
			string playerEnergyRequestsString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_ENERGY_REQUESTS);
			JSONArray playerEnergyRequestsArray = JSON.Parse(playerEnergyRequestsString).AsArray;
			for (int i = 0; i < playerEnergyRequestsArray.Count; i++)
			{
				JSONNode iterator = playerEnergyRequestsArray[i];
				result.Add(iterator["friend_id"], iterator["req_avail_time"].AsInt);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes one object per friend with the friend's id and an int time, the pair
	/// GetPlayerEnergyRequests reads.
	/// </summary>
	public static void SetPlayerEnergyRequests(string localSaveId, Dictionary<string, int> energyRequests)
	{
		JSONArray playerEnergyRequestsArray = new JSONArray();
		foreach(KeyValuePair<string, int> entry in energyRequests){
			JSONClass playerEnergyRequest = new JSONClass();
			playerEnergyRequest["friend_id"] = entry.Key;
			playerEnergyRequest["req_avail_time"].AsInt = entry.Value;
			playerEnergyRequestsArray.Add(playerEnergyRequest);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ENERGY_REQUESTS, playerEnergyRequestsArray.ToString());
	}
	
	/// <summary>
	/// Parses stored objects of the form {"id":N,"friend_ids":[...]} into a map from each id to its
	/// list of friend id strings. The list keeps the stored order.
	/// </summary>
	public static Dictionary<int, List<string>> GetRoadBlockDatas(string localSaveId)
	{
		Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS)){
			string roadBlockDatasString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS);
			JSONArray roadBlockDatasArray = JSON.Parse(roadBlockDatasString).AsArray;
			for (int i = 0; i < roadBlockDatasArray.Count; i++)
			{
				JSONNode iterator = roadBlockDatasArray[i];
				int id = iterator["id"].AsInt;
				List<string> friendIds = new List<string>();
				JSONArray friendIdsArray = iterator["friend_ids"].AsArray;
				for (int j = 0; j < friendIdsArray.Count; j++)
				{
					JSONNode friendIdsIterator = friendIdsArray[j];
					// Each array element is converted to its string value when added to the list.
					friendIds.Add(friendIdsIterator);
				}
				result.Add(id, friendIds);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes each entry's id and adds its friend ids one by one to a "friend_ids" array.
	/// SimpleJSON creates that array on the first Add.
	/// </summary>
	public static void SetRoadBlockDatas(string localSaveId, Dictionary<int, List<string>> roadBlockDatas)
	{
		JSONArray roadBlockDatasArray = new JSONArray();
		foreach(KeyValuePair<int, List<string>> entry in roadBlockDatas){
			JSONClass roadBlockData = new JSONClass();
			roadBlockData["id"].AsInt = entry.Key;
			for (int i = 0; i < entry.Value.Count; i++)
			{
				string friendId = entry.Value[i];
				roadBlockData["friend_ids"].Add(friendId);
			}
			roadBlockDatasArray.Add(roadBlockData);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ROAD_BLOCK_DATAS, roadBlockDatasArray.ToString());
	}
	
	/// <summary>
	/// Parses stored objects of the form {"achievement_id":A,"collected":B}. Ids that are not
	/// defined in AchievementConfigId are skipped. A repeated defined id makes Dictionary.Add
	/// throw.
	/// </summary>
	public static Dictionary<AchievementConfigId, bool> GetAchievements(string localSaveId)
	{
		Dictionary<AchievementConfigId, bool> result = new Dictionary<AchievementConfigId, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYER_ACHIEVEMENTS)){
			JSONArray achievementsArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_PLAYER_ACHIEVEMENTS)).AsArray;
			for (int i = 0; i < achievementsArray.Count; i++)
			{
				JSONNode iterator = achievementsArray[i];
				AchievementConfigId achievementId = (AchievementConfigId)iterator["achievement_id"].AsInt;
				// The check runs on the cast value, because casting any int to an enum succeeds.
				// An id no longer in the enum is dropped from the result, and if the caller saves
				// that result with SetAchievements, the id is no longer stored.
				if (!Enum.IsDefined(typeof(AchievementConfigId), achievementId))
				{
					continue;
				}
				result.Add((AchievementConfigId)iterator["achievement_id"].AsInt, iterator["collected"].AsBool);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Writes every entry with its integer id and collected flag. Values are stored as given, with
	/// no enum check on write.
	/// </summary>
	public static void SetAchievements(string localSaveId, Dictionary<AchievementConfigId, bool> achievements)
	{
		JSONArray achievementsArray = new JSONArray();
		foreach(KeyValuePair<AchievementConfigId, bool> entry in achievements){
			JSONClass achievement = new JSONClass();
			achievement["achievement_id"].AsInt = (int)entry.Key;
			achievement["collected"].AsBool = entry.Value;
			achievementsArray.Add(achievement);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYER_ACHIEVEMENTS, achievementsArray.ToString());
	}
	
	/// <summary>
	/// The stored array holds objects of the form {"p_id":N}. Each N maps to true, so the map works
	/// as a set of redeemed ids. A repeated N makes Dictionary.Add throw.
	/// </summary>
	public static Dictionary<int, bool> GetPumpkin2016Redeems(string localSaveId)
	{
		Dictionary<int, bool> result = new Dictionary<int, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PUMPKIN_2016_REDEEMS)){
			JSONArray redeemsArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_PUMPKIN_2016_REDEEMS)).AsArray;
			for (int i = 0; i < redeemsArray.Count; i++)
			{
				JSONNode iterator = redeemsArray[i];
				result.Add(iterator["p_id"].AsInt, true);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Only the keys are written, as p_id fields; the bool values are not stored. The candy-cane
	/// and Easter redeem pairs below work the same way, each under its own key.
	/// </summary>
	public static void SetPumpkin2016Redeems(string localSaveId, Dictionary<int, bool> pumpkin2016Redeems)
	{
		JSONArray redeemsArray = new JSONArray();
		foreach(KeyValuePair<int, bool> entry in pumpkin2016Redeems){
			JSONClass redeem = new JSONClass();
			redeem["p_id"].AsInt = entry.Key;
			redeemsArray.Add(redeem);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PUMPKIN_2016_REDEEMS, redeemsArray.ToString());
	}
	
	public static Dictionary<int, bool> GetCandyCane2016Redeems(string localSaveId)
	{
		Dictionary<int, bool> result = new Dictionary<int, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_CANDY_CANE_2016_REDEEMS)){
			JSONArray redeemsArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_CANDY_CANE_2016_REDEEMS)).AsArray;
			for (int i = 0; i < redeemsArray.Count; i++)
			{
				JSONNode iterator = redeemsArray[i];
				result.Add(iterator["p_id"].AsInt, true);
			}
		}
		return result;
	}
	
	public static void SetCandyCane2016Redeems(string localSaveId, Dictionary<int, bool> candyCane2016Redeems)
	{
		JSONArray redeemsArray = new JSONArray();
		foreach(KeyValuePair<int, bool> entry in candyCane2016Redeems){
			JSONClass redeem = new JSONClass();
			redeem["p_id"].AsInt = entry.Key;
			redeemsArray.Add(redeem);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_CANDY_CANE_2016_REDEEMS, redeemsArray.ToString());
	}
	
	public static Dictionary<int, bool> GetEaster2017Redeems(string localSaveId)
	{
		Dictionary<int, bool> result = new Dictionary<int, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_EASTER_2017_REDEEMS)){
			JSONArray redeemsArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_EASTER_2017_REDEEMS)).AsArray;
			for (int i = 0; i < redeemsArray.Count; i++)
			{
				JSONNode iterator = redeemsArray[i];
				result.Add(iterator["p_id"].AsInt, true);
			}
		}
		return result;
	}
	
	public static void SetEaster2017Redeems(string localSaveId, Dictionary<int, bool> easter2017Redeems)
	{
		JSONArray redeemsArray = new JSONArray();
		foreach(KeyValuePair<int, bool> entry in easter2017Redeems){
			JSONClass redeem = new JSONClass();
			redeem["p_id"].AsInt = entry.Key;
			redeemsArray.Add(redeem);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_EASTER_2017_REDEEMS, redeemsArray.ToString());
	}
	
	/// <summary>
	/// Parses stored achievement_id and shown pairs. Unlike GetAchievements, ids are cast to
	/// AchievementConfigId with no check that they are defined.
	/// </summary>
	public static Dictionary<AchievementConfigId, bool> GetShownSyderexAchievements(string localSaveId)
	{
		Dictionary<AchievementConfigId, bool> result = new Dictionary<AchievementConfigId, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS)){
			JSONArray achievementsArray = JSON.Parse(ObscuredPrefs.GetString(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS)).AsArray;
			for (int i = 0; i < achievementsArray.Count; i++)
			{
				JSONNode iterator = achievementsArray[i];
				result.Add((AchievementConfigId)iterator["achievement_id"].AsInt, iterator["shown"].AsBool);
			}
		}
		return result;
	}
	
	public static void SetShownSyderexAchievements(string localSaveId, Dictionary<AchievementConfigId, bool> achievements)
	{
		JSONArray achievementsArray = new JSONArray();
		foreach(KeyValuePair<AchievementConfigId, bool> entry in achievements){
			JSONClass achievement = new JSONClass();
			achievement["achievement_id"].AsInt = (int)entry.Key;
			achievement["shown"].AsBool = entry.Value;
			achievementsArray.Add(achievement);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_SHOWN_SYDEREX_ACHIEVEMENTS, achievementsArray.ToString());
	}

	/// <summary>
	/// The stored array holds level numbers written as strings, read back with AsInt. The
	/// ContainsKey check lets a repeated number pass once instead of throwing, unlike
	/// GetPlayerThreeStarRewards.
	/// </summary>
	public static Dictionary<int, bool> GetPlayedLevels(string localSaveId)
	{
		Dictionary<int, bool> result = new Dictionary<int, bool>();
		if(ObscuredPrefs.HasKey(localSaveId + KEY_PLAYED_LEVELS)){
			string levelString = ObscuredPrefs.GetString(localSaveId + KEY_PLAYED_LEVELS);
			JSONArray levelArray = JSON.Parse(levelString).AsArray;
			for (int i = 0; i < levelArray.Count; i++)
			{
				JSONNode iterator = levelArray[i];
				int levelId = iterator.AsInt;
				if (!result.ContainsKey(levelId))
				{
					result.Add(levelId, true);
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Only the keys are written, each as a string: {4: true, 9: true} is stored as ["4","9"].
	/// </summary>
	public static void SetPlayedLevels(string localSaveId, Dictionary<int, bool> playedLevels)
	{
		JSONArray playedLevelsArray = new JSONArray();
		foreach(KeyValuePair<int, bool> entry in playedLevels){
			JSONNode result = new JSONNode();
			result = entry.Key.ToString();
			playedLevelsArray.Add(result);
		}
		ObscuredPrefs.SetString(localSaveId + KEY_PLAYED_LEVELS, playedLevelsArray.ToString());
	}
	
	/// <summary>
	/// Returns the stored date when the key exists and its text parses with DateTime.TryParse.
	/// Otherwise it returns the earliest DateTime value with Utc kind. The empty if branch is
	/// deliberate: a successful parse has already filled date through out.
	/// </summary>
	public static DateTime GetFirstLoginVideoGachaDate(string localSaveId)
	{
		DateTime date;
		if (ObscuredPrefs.HasKey(localSaveId + KEY_FIRST_LOGIN_VIDEO_GACHA_DATE) && DateTime.TryParse(ObscuredPrefs.GetString(localSaveId + KEY_FIRST_LOGIN_VIDEO_GACHA_DATE), out date))
		{
		}else{
			// A missing key and text that fails to parse both lead here, so callers see the same
			// value in either case.
			date = new DateTime(1,1,1,0,0,0,DateTimeKind.Utc);
		}
		return date;
	}
	
	/// <summary>
	/// The date is stored with DateTime.ToString() in the current culture, and the getter parses it
	/// with the current culture too. The DateTimeKind is not part of the text, so it is not kept
	/// through a save and reload.
	/// </summary>
	public static void SetFirstLoginVideoGachaDate(string localSaveId, DateTime dateTime)
	{
		ObscuredPrefs.SetString(localSaveId + KEY_FIRST_LOGIN_VIDEO_GACHA_DATE, dateTime.ToString());
	}

	/// <summary>
	/// Returns the slot's server save id, creating it on first use. GameUtil.GenerateRandomString
	/// is called with 40 and the result is stored, so later calls return the same string. The write
	/// here is not followed by a Save call.
	/// </summary>
	public static string GetServerSaveId(string localSaveId)
	{
		if (!ObscuredPrefs.HasKey(localSaveId + KEY_SERVER_SAVE_ID))
		{
			string serverSaveId = GameUtil.GenerateRandomString(40);
			ObscuredPrefs.SetString(localSaveId + KEY_SERVER_SAVE_ID, serverSaveId);
			return serverSaveId;
		}
		return ObscuredPrefs.GetString(localSaveId + KEY_SERVER_SAVE_ID);
	}
}
