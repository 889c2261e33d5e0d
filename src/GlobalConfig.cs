/*
 * Central static store of game-wide constants and small helper methods. Most helpers join a
 * prefix, an id and a suffix into strings: localization keys that are later resolved with
 * LanguageManager.GetText, prefab and resource paths filled through string.Format, and log paths
 * for each user. Arithmetic helpers pack grid and hierarchy positions as a parent or row number
 * times 100 plus a child index, and turn times and levels into diamond or coin amounts.
 * Platform-dependent values branch on GamePlatform's current platform type. Galrotra and AllaZo
 * get their own values there, and other platforms share a fallback. The class keeps no instance
 * state.
 */
using UnityEngine;
using System;

public class GlobalConfig
{
	public static string fishDataRecheckValue_;
	/// <summary>
	/// Packs a cabin position as row times CABIN_COLUMN_COUNT (100) plus column, so row 2, column 5
	/// gives 205. A column of 100 or more spills into the next row's range.
	/// </summary>
	public static int GetCabinIndex(int row, int column)
	{
		return row * CABIN_COLUMN_COUNT + column;
	}

	// 新的航海室编号是从1开始的， 老代码是从0开始的， 保持兼容
	public static int GetNewCabinIndex(int row, int column)
	{
		 // The row is shifted by one before packing, so row 0, column 3 gives 103 rather than 3.
		 // GetCabinType undoes this shift.
		 return (row + 1) * CABIN_COLUMN_COUNT + column;
	}

	/// <summary>
	/// Recovers the row from an index built by GetNewCabinIndex: integer division by 100, then
	/// minus one. So 103 maps to enum value 0 and 205 to value 1, while indices below 100 give -1.
	/// </summary>
	public static CabinType GetCabinType(int cabinIndex)
	{
		// 第一个是保留位
		CabinType type= (CabinType)(cabinIndex / CABIN_COLUMN_COUNT - 1);
		return type;
	}

	/// <summary>
	/// GetSkillImageName and GetSkillCover both return the "skill_{n}" form, the same pattern as
	/// the SKILL_ICON and SKILL_COVER constants.
	/// </summary>
	public static string GetSkillImageName(int index)
	{
		return string.Format ("skill_{0}", index);
	}

	public static string GetSkillCover(int castTime)	
	{
		return string.Format ("skill_{0}", castTime);
	}

	public static string GetPhotoNameById(int id)
	{
		// Ids of zero or below fall back to 1, so -5 yields "player_icon_1".
		if(id <= 0)
		{
			id = 1;
		}

		return PLAYER_ICON_PREFIX + id;
	}
		
	public static string GetSailorIconNameById(int id)
	{
		// Ids up to PLAYER_ICON_MAX_INDEX (8) get 100 added, so 3 becomes "player_icon_103" while
		// 9 stays "player_icon_9".
		if(id <= PLAYER_ICON_MAX_INDEX)
		{
			id += 100;
		}

		return PLAYER_ICON_PREFIX + id;
	}

	// 加速类型所需要的钻石
	public static int GetSpeedupMoneyCost(float time)
	{
		// Divides the time by GlobalConfigManager.SecondsPerDiamond and rounds up, so any partial
		// unit costs a whole diamond. At 60 seconds per diamond, 61 seconds would cost 2.
		float number = time / GlobalConfigManager.SecondsPerDiamond;
		return Mathf.CeilToInt(number);
	}

	public static int GetRobSpeedupMoneyCost(float time)
	{
		// Uses the same rounding as GetSpeedupMoneyCost, but with the pillage rate from
		// GlobalConfigManager.
		float number = time / GlobalConfigManager.SecondsPerDiamondOfPillage;
		return Mathf.CeilToInt(number);
	}

	public static string GetStarGameObjectId(int id)
	{
		return "StarNode_" + id;
	}

	// 队伍升级钱
	public static int GetMilitaryStaffPrice(int level)
	{
		// Price curve: (level + 3.3) / 3.3, raised to the power 2.7, times 150, rounded up. For
		// level 1: 4.3 / 3.3 ≈ 1.303, to the 2.7 ≈ 2.043, times 150 ≈ 306.5, which rounds up to
		// 307.
		float priceNumber = Mathf.Pow((2.3f + (level + 1)) / 3.3f, 2.7f) * 150;
		int price = Mathf.CeilToInt(priceNumber);

		// Truncating division followed by multiplication floors the price to a multiple of ten, so
		// 307 becomes 300.
		price /= 10;
		price = price * 10;

		return price;
	}
		
	public static int CalCabinProp(int basicProp, float sailorProp)
	{
		// sailorProp acts as a bonus in thousandths on top of 1000: basicProp 200 with sailorProp
		// 150 gives 200 × 1150 / 1000 = 230. The final cast truncates toward zero, so 233.9 would
		// become 233.
		float number = sailorProp;
		number += 1000f;

		number = basicProp * number / 1000f;
		return (int)number;
	}

	// 抢夺的钱
	public static long CalRobCoin(long robCoin)
	{
		// Integer division by 10000 drops the remainder, so 25000 gives 2 and anything under 10000
		// gives 0.
		return robCoin / 10000;
	}

	public static int GetBattlePropsIndex(string name)
	{
		// Linear search using ordinal string equality. A name not in BattleProps, including null,
		// returns 0, the same index as the leading empty entry.
		for(int i = 0;i < BattleProps.Length;i ++)
		{
			if(BattleProps[i].Equals(name))
			{
				return i;
			}
		}

		return 0;
	}

	public static string GetBudoLogFileName(string logId)
	{
		// For log id "7" this yields "BudoLog/7.json"; the format matches BUDO_LOG_PATH.
		return string.Format("{0}.json",  GetBudoLogPath(logId));
	}

	public static string GetBudoLogPath(string logId)
	{
		return BUBO_LOG_PATH_PREFIX + logId;
	}

	public static string GetGVGLogFileName(string logId)
	{
		// Same shape with the GVG prefix, e.g. "GVGLog/7.json".
		return string.Format("{0}.json",  GetGVGLogPath(logId));
	}

	public static string GetGVGLogPath(string logId)
	{
		return GVG_LOG_PATH_PREFIX + logId;
	}

	public static string GetHashMsgPath (string userId)
	{
		// Joins the prefix and the user id with an underscore, e.g. "HashMsg_u1". GetMD5MsgPath,
		// GetMazeLogPath and GetMaterialLogPath follow the same pattern.
		return HASH_MSG_PATH_PREFIX + "_" + userId;
	}

	public static string GetMD5MsgPath (string userId)
	{
		return MD5_MSG_PATH_PREFIX + "_" + userId;
	}

	public static string GetFishLogPath(string userId, int sceneId)
	{
		// Adds the scene id as a third part, so user "u1" in scene 2 gives "FishMsg_u1_2", a
		// separate path for each scene of one user.
		return FISH_MSG_PATH_PREFIX + "_" + userId + "_" +sceneId;
	}

	public static string GetMazeLogPath(string userId)
	{
		return MAZE_MSG_PATH_PREFIX + "_" + userId;
	}

	/// <summary>
	/// These key builders follow the "user_attr_attack" form that GetPropName passes to
	/// LanguageManager.GetText: a category prefix, the id, then a suffix such as _name, _type or
	/// _desc.
	/// </summary>
	public static string GetCabinLocalId(string id)
	{
		return "cabin_" + id + "_name";
	}

	public static string GetCabinLocalOtherId(string id)
	{
		return "cabin_other_" + id + "_name";
	}

	public static string GetCabinLocalType(string id)
	{
		return "cabin_" + id + "_type";
	}

	public static string GetCabinLocalDesc(string id)
	{
		return "cabin_" + id + "_desc";
	}

	public static string GetSailorLocalVerb(string id)
	{
		return "sailor_" + id + "_verb";
	}

	public static string GetBasicLocal(string id)
	{
		return "basic_" + id;
	}

	public static string GetSailorLocalName(string id)
	{
		return "sailor_" + id + "_name";
	}

	public static string GetEquLocalType(string type)
	{
		return "equ_" + type + "_name";
	}

	public static string GetArenaInfoLocalId(string id)
	{
		return "arena_" + id + "_info";
	}

	public static string GetBattlePropLocalName(string id)
	{
		// For "attack" this gives "user_attr_attack", the same key that GetPropName and the props
		// table use.
		return "user_attr_" + id;
	}

	public static string GetBattlePropLocalShortName(string id)
	{
		return "user_attr_shortcut_" + id;
	}

	public static string GetDialogLocalName(string id)
	{
		return "dialog_" + id;
	}

	// 获得水手星级头像
	public static string GetSailorStarPrefab(int star)
	{
		// The star number fills the {0} slot, so 3 gives "GUI/Sailor/SailorStar3".
		return string.Format (SAILOR_STAR_PREFAB, star);
	}

	/// <summary>
	/// Returns the same prefab path as GetSailorStarPrefab for every star value.
	/// </summary>
	public static string GetRobStarPrefab(int star)
	{
		return string.Format (SAILOR_STAR_PREFAB, star);
	}

	// 获得水手星级头像在图鉴中
	public static string GetIllSailorStarPrefab (int star)
	{
		return string.Format (SAILOR_ILL_STAR_PREFAB, star);
	}

	// 获得水手星级头像
	public static string GetOverlapSailorStarPrefab (int star)
	{
		return string.Format (SAILOR_OVERLAP_STAR_PREFAB, star);
	}

	public static string GetSuitName(int id)
	{
		return "suit_" + id + "_name";
	}

	public static string GetSuitDesc(int id)
	{
		return "suit_" + id + "_desc";
	}

	public static string GetShipClothDesc(int id)
	{
		return "cloth_" + id + "_desc";
	}

	public static string GetSuitAddRateIntro(int id)
	{
		return "suit_" + id + "_rate";
	}

	public static string GetShipClothName(int id)
	{
		return "cloth_" + id + "_name";
	}

	public static string GetChapterName(int id)
	{
		return "chapter_" + id + "_name";
	}

	public static string GetStoryName(int id)
	{
		return "story_" + id + "_name";
	}

	public static string GetSceneName(int id)
	{
		return "fish_scene_" + id + "_name";
	}

	public static string GetSceneIntro(int id)
	{
		return "fish_scene_" + id + "_intro";
	}

	public static string GetSceneImage(int id)
	{
		// Unlike the neighbouring builders, this returns an image name with no suffix, e.g.
		// "scene_2".
		return "scene_" + id;
	}

	public static string GetEliteStoryName(int id)
	{
		return "elite_story_" + id + "_name";
	}

	public static string GetSignName(int id)
	{
		return "sign_" + id + "_name";
	}

	public static string GetStarName(int id)
	{
		return "star_" + id + "_name";
	}

	public static string GetItemIntro(int id)
	{
		return "fish_item_" + id + "_intro";
	}

	public static string GetCheckIntro()
	{
		return "fish_check_intro";
	}

	public static string GetOpenDayTxt(int sceneId)
	{
		string resultStr = string.Empty;
		// Only scenes 1 and 2 have an open-day text key; any other id returns an empty string.
		if(sceneId == 1)
		{
			resultStr = "dialog_fish_open_on_single";
		}
		else if(sceneId == 2)
		{
			resultStr = "dialog_fish_open_on_double";
		}
		return resultStr;
	}


	/// <summary>
	/// Counts the names declared in CabinType, so adding an enum member raises it.
	/// </summary>
	public static int CABIN_ROW_COUNT = System.Enum.GetNames(typeof(CabinType)).Length;
	public static string REFRESH_STORY_SWEEP_IMG_STATUE = "RefreshStorySweepImgStatue";
	public static int CABIN_BAR_TYPE = 100;
	public static int CABIN_ARMAMENT_TYPE = 202;
	public static int CABIN_SOCIETY_TYPE = 204;

	/// <summary>
	/// Story ids pack a chapter and a position as chapter × 100 + index. Story 305 is chapter 3,
	/// index 5, and its chapter id is 300.
	/// </summary>
	public static int CalChapterId(int storyId)
	{
		return CalChapter(storyId) * 100;
	}

	public static int CalStoryIndex(int storyId)
	{
		return storyId % 100;
	}


	public static int CalChapter(int storyId)
	{
		int chapterId = storyId / 100;
		return chapterId;
	}

	// starting 0
	public static int CalChapterIndex(int chapterId)
	{
		int index = chapterId / 100;
		return index - 1;
	}

	public static int CalStoryId(int chapterId, int storyIndex)
	{
		// Reverses the split above: chapter id 300 plus index 5 gives 305. An index of 100 or more
		// would land in the next chapter's range.
		return chapterId + storyIndex;
	}

	/// <summary>
	/// Signs and stars use the same hundred-based scheme as chapters and stories. Star 101
	/// (FIRST_STAR_ID) is sign 1, index 1, with sign id 100 and sign index 0.
	/// </summary>
	public static int CalSignId(int starId)
	{
		return CalSign(starId) * 100;
	}

	public static int CalStarIndex(int starId)
	{
		return starId % 100;
	}

	public static int CalSign(int starId)
	{
		int signId = starId /100;
		return signId;
	}

	public static int CalSignIndex(int signId)
	{
		int index = signId / 100;
		return index - 1;
	}


	public static int CalStarId(int signId, int starIndex)
	{
		return signId + starIndex;
	}

	public static string GetAstrologyName(int astrologyId)
	{
		return "astrology_" + astrologyId + "_name";
	}

	public static string GetStarDesc(int starId)
	{
		return "star_" + starId + "_desc";
	}

	public static string GetArtifactName(int id)
	{
		return "artifact_" + id + "_name";
	}

	public static string GetArtifactDesc(int id)
	{
		return "artifact_" + id + "_desc";
	}

	public static string GetMaterialLogPath(string userId)
	{
		return FISH_MATERIAL_MSG_PATH + "_" + userId;
	}

	public static string GetArtifactNobility(int nobility)
	{
		return "position_index_" + nobility;
	}

	public static string GetPropertyAddtion(int id)
	{
		// Adds one to the id before building the key, so GetPropertyAddtion(0) and
		// GetPetPropAdd(1) both give "ship_1_property_addtion".
		return "ship_" + (id + 1) + "_property_addtion";
	}

	public static string GetPassiveSkillTitleName(int id)
	{
		return "skill_" + id + "_name";
	}

	public const string ATTACK_NAME = "attack";
	public const string ARMOR_NAME = "armor";
	public const string MOTION_NAME = "motion";
	public const string HP_NAME = "hp";
	public const string CRIT_NAME = "crit";
	public const string TENACITY_NAME = "tenacity";
	public const string DODGE_NAME = "dodge";
	public const string HIT_NAME = "hit";

	public const string HPMAX_NAME = "hpMax";

	public const string SKILLS_NAME = "skills";
	public const string SKILL_LEVEL_NAME = "level";
	public const string SKILL_ID_NAME = "id";

	public const string SAILOR_NAME_SPLIT_KEY = "#";

	public static string GetPropName(string propStr)
	{
		string resultStr = string.Empty;
		// Only the eight stat constants above have text. Any other string, including HPMAX_NAME or
		// null, returns an empty string without calling LanguageManager.
		switch(propStr)
		{
		case ATTACK_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_attack");
			break;
		case ARMOR_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_armor");
			break;
		case MOTION_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_motion");
			break;
		case HP_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_hp");
			break;
		case CRIT_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_crit");
			break;
		case TENACITY_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_tenacity");
			break;
		case DODGE_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_dodge");
			break;
		case HIT_NAME: resultStr = LanguageManager.GetInstance().GetText("user_attr_hit");
			break;
		}

		return resultStr;
	}

	public static string GetFragmentName(int type, string data)
	{
		// The name and description keys share the "knapsack_item_{type}_{data}" stem; the
		// description adds "_desc".
		return "knapsack_item_" + type + "_" + data;
	}

	public static string GetFragmentDesc(int type, string data)
	{
		return "knapsack_item_" + type + "_" + data + "_desc";
	}

	public static string GetFragmentIcon(int type, string data)
	{
		// Joins type and data with no separator, so type 2 and "abc" give "2abc".
		return type + data;
	}

	/// <summary>
	/// Indexed by sailor star count from 0 to SAILOR_MAX_STAR_COUNT (5). Stars 0 and 1 map to skill
	/// level 1 and star 5 to level 5, and the six entries cover that range.
	/// </summary>
	public static int[] SAILOR_STAR_TO_SKILL_LEVEL = new int[]{ 1, 1, 2, 3, 4, 5};

	public static string GetCurrency()
	{
		string resultStr = string.Empty;
		// Every branch, including the default, returns the same US dollar prefix.
		switch(GamePlatform.GetInstance().GetPlatformType())
		{
		case PlatformType.Galrotra:
			resultStr = "US$";
			break;
		case PlatformType.SytaLia:
			resultStr = "US$";
			break;
		default:
			resultStr = "US$";
			break;
		}
		return resultStr;
	}

	public static string GetFBPageID()
	{
		// AllaZo has no page id and gets an empty string.
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return string.Empty;
		}
		return "YOUR_FB_PAGE_ID";
	}

	public static string GetFBFeedSailorUrl()
	{
		// Returns a format template, not a finished URL: callers fill {0}, and {1} where present,
		// with string.Format. Galrotra and AllaZo each use their own base from
		// GlobalConfigManager, and any other platform uses the r2 base.
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			return GlobalConfigManager.FbFeed_galrotra_url + "sailor/fx{0}.png";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return GlobalConfigManager.FbFeed_allazo_url + "sailor/fx{0}.png";
		}
		return GlobalConfigManager.FbFeed_r2_url + "sailor/fx{0}.png";
	}

	public static string GetFBFeedSailorUpUrl()
	{
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			// This template has two slots, {0} and {1}, and both must be supplied when formatting;
			// the ship template below has two as well.
			return GlobalConfigManager.FbFeed_galrotra_url + "sailor_up/fx{0}-{1}.png";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return GlobalConfigManager.FbFeed_allazo_url + "sailor_up/fx{0}-{1}.png";
		}
		return GlobalConfigManager.FbFeed_r2_url + "sailor_up/fx{0}-{1}.png";
	}
		
	public static string GetFBFeedShipUrl()
	{
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			return GlobalConfigManager.FbFeed_galrotra_url + "ship/share{0}_{1}.png";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return GlobalConfigManager.FbFeed_allazo_url + "ship/share{0}_{1}.png";
		}
		return GlobalConfigManager.FbFeed_r2_url + "ship/share{0}_{1}.png";
	}

	public static string GetFBFeedClothUrl()
	{
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			return GlobalConfigManager.FbFeed_galrotra_url + "ship/share{0}.png";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return GlobalConfigManager.FbFeed_allazo_url + "ship/share{0}.png";
		}
		return GlobalConfigManager.FbFeed_r2_url + "ship/share{0}.png";
	}

	public static string GetFBLinkUrl()
	{
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			return "https://fb.me/YOUR_FB_APP_LINK_ID";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			// AllaZo has no app link and gets an empty string.
			return string.Empty;
		}
		return "https://fb.me/YOUR_FB_APP_LINK_ID";
	}

	public static string GetPackageName()
	{
		// Galrotra and AllaZo get the same localized name, and every other platform gets the
		// English one.
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			return "海神之路2";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return "海神之路2";
		}
		return "Pirate Empire";
	}

	public static string GetPetName(int petId)
	{
		// Builds the "pet_{id}_name" key and resolves it right away, unlike the builders above
		// that return raw keys.
		return LanguageManager.GetInstance().GetText("pet_" + petId + "_name");
	}

	/// <summary>
	/// Same order as BattleProps, so an index from GetBattlePropsIndex selects the matching text
	/// key here. Slot 0 is empty.
	/// </summary>
	private static string[] props = new string[]
	{
		string.Empty,
		"user_attr_attack",
		"user_attr_armor",
		"user_attr_hp",
		"user_attr_motion",
		"user_attr_crit",
		"user_attr_tenacity",
		"user_attr_dodge",
		"user_attr_hit"
	};

	public static string GetPetPropByType(int type)
	{
		if (props.Length <= 0)
		{
			return string.Empty;
		}
		// type indexes props directly: 1 gives the attack text, 8 the hit text, and 0 looks up the
		// empty key. Values outside 0 to 8 throw IndexOutOfRangeException.
		return LanguageManager.GetInstance().GetText(props[type]);
	}

	public static string GetPetPropAdd(int type)
	{
		// Uses type unchanged, whereas GetPropertyAddtion adds one first.
		string id = "ship_" + type + "_property_addtion";
		return LanguageManager.GetInstance().GetText(id);
	}

	public static string GetFBFeedPetUrl()
	{
		if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.Galrotra)
		{
			return GlobalConfigManager.FbFeed_galrotra_url + "pet/fx{0}.png";
		}
		else if(GamePlatform.GetInstance().GetPlatformType() == PlatformType.AllaZo)
		{
			return GlobalConfigManager.FbFeed_allazo_url + "pet/fx{0}.png";
		}
		return GlobalConfigManager.FbFeed_r2_url + "pet/fx{0}.png";
	}

	public static string GetPetIllPrefab (int star)
	{
		// The star count fills the {0} slot, so 2 gives "GUI/Pet/Star/PetStar2"; the right and
		// left variants below work the same way.
		return string.Format (PET_ILL_STAR_PREFAB, star);
	}

	// 获得右侧星星头像
	public static string GetPetIllPrefabRightOrder(int star)
	{
		return string.Format (PET_ILL_STAR_RIGHT_ORDER_PREFAB, star);
	}

	// 获得左侧星星头像
	public static string GetPetIllPrefabLeftOrder(int star)
	{
		return string.Format (PET_ILL_STAR_LEFT_ORDER_PREFAB, star);
	}

	// 获得水手星星头像 图鉴界面添加中间层
	public static string GetSailorIllPrefabMidleOrder (int star)
	{
		return string.Format (SAILOR_STAR_MIDLE_ORDER, star);
	}

	public static string GetPetPhotoNameById(int id)
	{
		if(id <= 0)
		{
			// Ids of zero or below fall back to pet icon 311, giving "pet_icon_311".
			id = 311;
		}

		return PET_ICON_PREFIX + id;
	}

	public const bool isCrypt = false;
	public const float YIELD_DELAY = 0.1f;

	public const string SAILOR_ICON_ATLAS = "Atlas/SailorIconAtlas";
	public const string PLAYER_SAILOR_ICON_ATLAS = "Atlas/PlayerIconAtlas";
	public const string SAILOR_PREFAB_PATH = "Character/prefabs/";
	public const string SAILOR_PREFAB_PREFIX = "SailorPrefab";
	public const string SKILL_ICON = "skill_{0}";
	public const string SKILL_COVER = "skill_{0}";
	/// <summary>
	/// Prefab path templates whose {0} slot takes a star count through the star prefab helpers
	/// above.
	/// </summary>
	public const string SAILOR_STAR_PREFAB = "GUI/Sailor/SailorStar{0}";
	public const string SAILOR_ILL_STAR_PREFAB = "GUI/Sailor/Illustrated/SailorStar{0}";
	public const string SAILOR_OVERLAP_STAR_PREFAB = "GUI/Sailor/Illustrated/OverlapSailorStar{0}";
	public const string SAILOR_STAR_MIDLE_ORDER = "GUI/Transcript/SailorStar{0}";
	public const string PET_ILL_STAR_PREFAB = "GUI/Pet/Star/PetStar{0}";
	public const string PET_ILL_STAR_RIGHT_ORDER_PREFAB = "GUI/Pet/Star/PetStarRight{0}";
	public const string PET_ILL_STAR_LEFT_ORDER_PREFAB = "GUI/Pet/Star/PetStarLeft{0}";
	public const string PET_ICON_PREFIX = "pet_icon_";
	public const string FISH_MATERIAL_MSG_PATH = "FishMaterialMsg";
	public const string FISH_MSG_PATH_PREFIX = "FishMsg";
	public const string MAZE_MSG_PATH_PREFIX = "MazeMsg";
	/// <summary>
	/// The trailing slash places each log id under "BudoLog/", as GetBudoLogPath shows.
	/// </summary>
	public const string BUBO_LOG_PATH_PREFIX = "BudoLog/";
	public const string BUDO_LOG_PATH = "{0}.json";
	public const string GVG_LOG_PATH_PREFIX = "GVGLog/";
	public const string GVG_LOG_PATH = "{0}.json";
	public const string HASH_MSG_PATH_PREFIX = "HashMsg";
	public const string MD5_MSG_PATH_PREFIX = "Md5Msg";
	public const string TIME_FORMATE = "{0}: {1}";
	/// <summary>
	/// Zero-pads each of three integer parts to two digits, so 1, 5 and 9 format as "01:05:09".
	/// </summary>
	public const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";
	public const string TASK_ICON_PREFIX = "task_icon_";
	public const string PLAYER_ICON_PREFIX = "player_icon_";
	/// <summary>
	/// Upper bound that GetSailorIconNameById uses to decide which ids get the +100 offset.
	/// </summary>
	public const int PLAYER_ICON_MAX_INDEX = 8;
	public const int SAILOR_ICON_MAX_INDEX = 24;
	public const int DIALOG_NOTIFY_EXPEL_SAILOR_STAR = 4;
	public const int PRISON_FREE_ALL_SAILOR_STAR = 3;
	public const int SKILL_SLOT_UNLOCK_VIP_LEVEL = 3;
	public const string RUNTIME_ATLAS_PATH = "Atlas/RuntimeAtlas";
	public const string RUNTIME_ATLAS_SPRITE_NAME = "image";
	public const int TOP_UI_DEPTH = 1000;
	// 最多航海索引
	public const int CABIN_COLUMN_COUNT = 100;
	/// <summary>
	/// Equals GetNewCabinIndex(0, 0), the first index under the one-based row numbering.
	/// </summary>
	public const int CABIN_LIVING_INDEX = 100;

	public const int NULL_CABIN_NAME_ID = 0;
	public const int BAR_SAILOR_COUNT = 3;

	// 水手技能最大等级
	public const int SKILL_MAX_LEVEL = 10;

	// 水手技能数量
	public const int SKILL_SLOT_COUNT = 6;

	public static int DEFAULT_SUIT_ID = 1;

	// 开放导航界面的等级
	public static int DEFAULT_OPEN_NAV_LEVEL = 20;

	// 名字的最大长度
	public const int NAME_MAX_LENGTH = 12;

	// 激活码的最大长度
	public const int CDKEY_MAX_LENGTH = 25;

	// 玩家名字的最小长度
	public const int NAME_MIN_LENGTH = 2;

	public const float BATTLE_PROP_TIME_RATIO = 0.5f;

	public const int CABIN_CRYSTAL_MAX_COUNT = 4;
	public const float ALL_DREAM_WORK_ID = 99;

	public const float SPEED_UP_MIN_TIME = 5;

	public const int BUSINESS_UNIT = 600;

	public const int ARENA_COUNT = 20;
	public const int ARENA_TIME = 120;
	public const int UPGRADE_PER_LEVELS = 1;
	public const float COLLECT_SHOW_TIME = 600;
	public const float ATTACK_RANGE = 0.05f;
	public const int NULL_CABIN_ID = 0;
	public const int LIMIT_ROB_QUERYED_COUNT = 20;
	public const int LIMIT_ARENA_ENEMY_COUNT = 4;
	public const int LIMIT_ARENA_INFO_COUNT_PER_TIME = 20;
	public const string NPC_PREFIX = "npc";
	// 掠夺冷却时间
	public const int ROB_WAIT_TIME = 120;
	public const int LIMIT_REWARD_TIME = 3600;
	// 一次战斗最大回合次数
	public const int LIMIT_TURN_COUNT = 80;
	/// <summary>
	/// Matches the 1000 divisor written out in CalCabinProp.
	/// </summary>
	public const int PRECISION_FACTOR = 1000;
	public const int METALL_COMP_ITEM_ADD = 1;

	public const int SOCIETY_MAX_RANK = 1000;
	public const int SOCIETY_MAX_DEVOTE_RANK = 1000;

	/// <summary>
	/// Each value is its name's suffix times ten, e.g. VERSION_CODE_25 is 250.
	/// </summary>
	public static int VERSION_CODE_21 = 210;
	public static int VERSION_CODE_22 = 220;
	public static int VERSION_CODE_23 = 230;
	public static int VERSION_CODE_25 = 250;
	public static int VERSION_CODE_29 = 290;

	/// <summary>
	/// Positions in this array are what GetBattlePropsIndex returns; the private props table
	/// mirrors this order with text keys.
	/// </summary>
	public static string[] BattleProps =
	{
		string.Empty,
		ATTACK_NAME,
		ARMOR_NAME,
		HP_NAME,
		MOTION_NAME,
		CRIT_NAME,
		TENACITY_NAME,
		DODGE_NAME,
		HIT_NAME
	};

	/// <summary>
	/// Inline JSON for the default skill, wrapped in a "root" object that matches ROOT_KEY.
	/// </summary>
	public const string NORMAL_SKILL_DATA = "{\"root\" : {\"name\": \"normal\", \"type\": 0,\"isAttack\": 1,\"pro\": 0.7f,\"baseAttackRatio\": 1}}";

	/// <summary>
	/// The hundred-step spacing matches the / 100 and % 100 in the chapter and sign helpers.
	/// </summary>
	public const int CHAPTER_NEXT_INTERVAL = 100;
	public const int SIGN_NEXT_INTERVAL = 100;
	public const int START_OUT_INTERVAL = 1301;

	public const int SIGN_FIRST_INDEX = 0;

	public static int[] CABIN_PER_TYPE = new int[]{1,3,2};

	public const int CABIN_FINISH_FAIL_MORE_TIME = 2;

	// 最大星级
	public const int SAILOR_MAX_STAR_COUNT = 5;

	public const int LIMIT_ACCUM_TIME = 43200;
	// 标识玩家属性
	public const string ROOT_KEY = "root";

	// 水手携带技能最大个数
	public const int MAX_SKILLS_COUNT = 6;

	// 空的剧情id
	public const int NULL_STORY_ID = 0;
	// 空的星星id
	public const int NULL_STAR_ID = 0;
	// 第一个星星id
	public const int FIRST_STAR_ID = 101;

	// 存放参数缓存的目标
	public const string PARAM_OBJECT_NAME = "_ParamsObject";

	public const float BASE_CRIT_RATIO = 0.3f;

	public const float SEVERE_WOUND_RATE = 0.2f;
	// 普通攻击技能的id
	public const int NORMAL_SKILL_ID = 0;
	//一个航海室扩容的最大个数
	public const int EXPAND_COUNT = 1;

	public static string MD5_KEY = "YOUR_MD5_KEY";
	public static string FISH_KEY = "YOUR_FISH_KEY";
	public static string MAZE_KEY = "YOUR_MAZE_KEY";

	public const int NULL_STAR_NAME_ID = 0;

	public const string STAT_NOTI_EVENT = "stat_events";

	public const string GLOBAL_CONFIG_INIT_EVENT = "global_config_init_event";

	public const int STAT_LOGIN_STATE = 1;
	public const int STAT_START_GAME = 2;
	public const int STAT_BUILD_ROLE = 3;
	public const int STAT_GUILD = 4;

	public const int MAX_ELITE_MEMBER_COUNT = 3;
	public const string ENEMY_ID = "enemyId";

	// 做等级限制的界面id
	public const int SEND_PLAYER_A_SHIP_4_LEVEL = 4;
	public const int MIAN_GUIDE_6_LEVEL = 6;
	public const int ARENA_GUIDE_10_LEVEL = 10;

	public const int GET_1_REWARD_LEVEL = 1;
	public const int GET_2_REWARD_LEVEL = 2;

	// 限时打折
	public const string DISCOUNT_PROMOTION = "discount_promotion";
}
