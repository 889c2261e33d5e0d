/*
 * Drives the game's module lifecycle through static entry points that act only on manager
 * singletons, reached through GetInstance or Instance. PreLoad readies the config file manager.
 * The four Load stages call InitConfig, or Init, on groups of managers. LoginedLoad runs
 * post-login setup, and UnLoad clears player info and manager state. No state is held here;
 * everything shared lives in the managers, and nothing in this class calls the stages itself, so
 * the caller fixes their order.
 */
using UnityEngine;

public class GameModule{
	
	/// <summary>
	/// Runs ConfigFileManager.Init first, then calls GameManager.GetInstance only for its side
	/// effect; the returned instance is discarded, and GameManager.Init does not run until the end
	/// of LoadD.
	/// </summary>
	public  static void PreLoad()
	{
		BJDebug.Log("[GameModule] PreLoad");

		ConfigFileManager.GetInstance().Init();
		GameManager.GetInstance();
	}
	
	/// <summary>
	/// First config stage: GlobalConfigManager.Load runs before LanguageManager.InitConfig, and
	/// both run before the other managers of this stage.
	/// </summary>
	public static void LoadA()
	{
		BJDebug.Log("[GameModule] Load");
		GlobalConfigManager.Load();
		LanguageManager.GetInstance().InitConfig();
		CabinConfigManager.GetInstance().InitConfig();
		TranscriptManager.GetInstance().InitConfig();
		EliteStoryManager.GetInstance().InitConfig();
		PayActiviyManager.GetInstance().InitConfig();
		SocietySkillManager.GetInstance().InitConfig();
        DivineManager.GetInstance().InitConfig();
		MetallManager.GetInstance().InitConfig();
		RobManager.GetInstance().InitConfig();
	}
	/// <summary>
	/// Second config stage. WarShipManager is set up through Init rather than InitConfig, and
	/// MazeManager is reached through its Instance property instead of GetInstance.
	/// </summary>
	public static void LoadB()
	{
		PlayerManager.GetInstance().InitConfig();
		ArenaManager.GetInstance().InitConfig();
		RobManager.GetInstance().InitConfig();
		SailorManager.GetInstance().InitConfig();
		PetManager.GetInstance().InitConfig();
		SkillManager.GetInstance().InitConfig();
		SuitManager.GetInstance().InitConfig();
		TaskManager.GetInstance().InitConfig();
		AchieveManager.GetInstance().InitConfig();
        WarShipManager.GetInstance().Init();
        WidgetHelperManager.GetInstance().InitConfig();
		MazeManager.Instance.InitConfig();
		BudoManager.GetInstance ().InitConfig ();
		GVGManager.GetInstance().InitConfig();
        ArtifactManager.GetInstance().InitConfig();
        HalloweenManager.GetInstance().InitConfig();
    }
    public static void LoadC()
	{
		NavigatorManager.GetInstance().InitConfig();
        
        GuideManager.GetInstance().InitConfig();
		NobilityManager.GetInstance().InitConfig();
		SailorTokenManager.GetInstance().InitConfig();
		HelpManager.GetInstance().InitConfig();
		HintManager.GetInstance().InitConfig();
		IconManager.GetInstance().InitConfig();
		FriendManager.GetInstance().InitConfig();
		SlotManager.GetInstance().InitConfig();
	}

	/// <summary>
	/// Last config stage. GameManager.Init is its final call, so every manager listed in this stage
	/// is initialized before it.
	/// </summary>
	public static void LoadD()
	{
		KnapsackManager.GetInstance().InitConfig();
		GUIHelpManager.GetInstance().InitConfig();
		FishRankManager.GetInstance().InitConfig();
		ArmamentManager.GetInstance().InitConfig();
		CrystalManager.GetInstance().InitConfig();
		DailyTaskManager.GetInstance().InitConfig();
		MainTaskManager.GetInstance().InitConfig();
		SocietyManager.GetInstance().InitConfig();
		OccupyConfigManager.GetInstance().InitConfig();
		SkillPassiveManager.GetInstance().InitConfig();
		EndlessSeaManager.GetInstance().InitConfig();
		GameManager.GetInstance().Init();
	}

	
	/// <summary>
	/// Only logs; no manager is touched here before UnLoad.
	/// </summary>
	public static void PreUnLoad()
	{
		BJDebug.Log("[GameModule] PreUnLoad");
	}
	
	/// <summary>
	/// Resets PlayerInfo first, then clears each manager. The list reaches beyond the Load stages:
	/// ChatManager, SessionManager and RoleManager, for example, are cleared here but are not
	/// initialized by LoadA through LoadD.
	/// </summary>
	public static void UnLoad()
	{
		BJDebug.Log("[GameModule] UnLoad");
		PlayerInfo.Clear();

		CabinConfigManager.GetInstance().Clear();
		TranscriptManager.GetInstance().Clear();
		EliteStoryManager.GetInstance().Clear();
		PlayerManager.GetInstance().Clear();
		ArenaManager.GetInstance().Clear();
		RobManager.GetInstance().Clear();
		SailorManager.GetInstance().Clear();
		SkillManager.GetInstance().Clear();
		TaskManager.GetInstance().Clear();
		AchieveManager.GetInstance().Clear();
		SuitManager.GetInstance().Clear();
		// GameManager is cleared through a static Clear, not through its instance.
		GameManager.Clear();
		GuideManager.GetInstance().Clear();
		NavigatorManager.GetInstance().Clear();
		NobilityManager.GetInstance().Clear();
		SailorTokenManager.GetInstance().Clear();
		HelpManager.GetInstance().Clear();
		HintManager.GetInstance().Clear();
		IconManager.GetInstance().Clear();
		FriendManager.GetInstance().Clear();
		KnapsackManager.GetInstance().Clear();
		GUIHelpManager.GetInstance().Clear();
		FishRankManager.GetInstance().Clear();
		ArmamentManager.GetInstance().Clear();
		CrystalManager.GetInstance().Clear();
		DailyTaskManager.GetInstance().Clear();
		MainTaskManager.GetInstance().Clear();
		GalrotraLoginManager.GetInstance().Clear();
		SlotManager.GetInstance().Clear();
		ChatManager.GetInstance().Clear();
		SocietyManager.GetInstance().Clear();
		OccupyConfigManager.GetInstance().Clear();
        WarShipManager.GetInstance().Clear();
        WidgetHelperManager.GetInstance().Clear();
		MazeManager.Instance.Clear();
		BudoManager.GetInstance ().Clear ();
		GVGManager.GetInstance().Clear();
		DivineManager.GetInstance().Clear();
		RecipeTaskManager.GetInstance().Clear();
		ArtifactManager.GetInstance().Clear();
		CombinationShipManager.GetInstance().Clear();
		SkillPassiveManager.GetInstance().Clear();
		EndlessSeaManager.GetInstance().Clear();
		BarManager.GetInstance().Clear();
		FragmentManager.GetInstance().Clear();
		RoleManager.GetInstance().Clear();
		SessionManager.GetInstance().Clear();
        PetManager.GetInstance().Clear();
        HalloweenManager.GetInstance().Clear();
        RedTipManager.GetInstance().Clear();
    }

	/// <summary>
	/// Runs after login: five managers get LoginPostInit, then ArenaManager and RobManager have
	/// Load called.
	/// </summary>
	public static void LoginedLoad()
	{
		BJDebug.Log("[GameModule] LoginedLoad");
		GuideManager.GetInstance().LoginPostInit();
		RoleManager.GetInstance().LoginPostInit();
		FriendManager.GetInstance().LoginPostInit();
		OccupyConfigManager.GetInstance().LoginPostInit();
		SocietyManager.GetInstance().LoginPostInit();
		ArenaManager.GetInstance().Load();
		RobManager.GetInstance().Load();
    }
}
