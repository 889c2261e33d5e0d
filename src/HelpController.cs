/*
 * Builds the help panel: two grids of help topics taken from the first two entries of
 * HelpManager's data, and a table of daily-activity rows that show how many uses are left out of a
 * maximum. Create loads the panel prefab, and Awake runs Init, which fills the labels, grids and
 * rows in one pass and then lays out the table. Tapping a topic calls OnSelect through the
 * delegate each topic item holds, and that opens a detail panel for the topic. AddNumHelpItem
 * colours each row's counter and hands it to HelpTipItemController, which keeps the row's type for
 * its jump action.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class HelpController : MonoBehaviour {

	public Color greenColor;
	public Color redColor;
	public UITable uiTable;
	public UIGrid uiFAQGrid;
	public UIGrid uiGuideGrid;
	public Transform faqLabelTrans;
	public Transform guideLabelTrans;
	public GameObject preHelpTipItem;
	public GameObject preHelpItem;
	const string GUI_PATH = "GUI/Help/HelpPanel";
	/// <summary>
	/// Counter markup: {0} is the current value, {1} the maximum and {2} the colour code, and [-]
	/// ends the colour; values 0 and 5 with colour code c give [c]0/5[-].
	/// </summary>
	const string LABEL_FORMAT = "[{2}]{0}/{1}[-]";
	
	/// <summary>
	/// Init runs from Awake during Instantiate, once.
	/// </summary>
	public static HelpController Create() {
		GameObject panel = (GameObject)Instantiate (Resources.Load (GUI_PATH));
		return panel.GetComponent<HelpController>();
	}
	
	void Awake() {
		Init ();
	}
	
	
	public void Init() {
		
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_label_help_faq"), faqLabelTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_label_help_guide"), guideLabelTrans);
		
		// Index 0 feeds the FAQ grid and index 1 the guide grid, so HelpManager must already hold
		// at least two top entries or the indexing throws.
		List<HelpTipTopInfo> tipList = HelpManager.GetInstance().GetData();
		AddHelpItem(tipList[0], uiFAQGrid);
		AddHelpItem(tipList[1], uiGuideGrid);

		// buy Physical power
		AddNumHelpItem (HelpSkipType.BuyPP, LanguageManager.GetInstance().GetText("dialog_assistant_item_1"), PlayerInfo.GetInstance().GetBuyPpTimes(), PlayerInfo.GetInstance().GetBuyPpTotalTimes());
		
		// Arena
		if (PlayerInfo.GetInstance ().GetLevel () >= GlobalConfigManager.BaseLevelOfArena) {
			AddNumHelpItem (HelpSkipType.DailyArena, LanguageManager.GetInstance().GetText("dialog_assistant_item_arena"), ArenaManager.GetInstance().GetBattleTimes(), GlobalConfigManager.MaxPillageTimesOfArena);
		}
		
		// Fish cabin
		int CabinId = CabinFactory.GetInstance().GetCabinId("Fish");
		CabinNamesConfig cnConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(CabinId);
		// Cabin-based rows compare the player's level with level_ from that cabin's name config;
		// with a level of 10 and a level_ of 12 the row is left out rather than shown at zero.
		if (PlayerInfo.GetInstance().GetLevel() >= cnConfig.level_) {
			AddNumHelpItem(HelpSkipType.DailyFish, LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_fish"), PlayerInfo.GetInstance().GetAvailableFishTimes(), PlayerInfo.GetInstance().GetMaxFishTimes());
		}
		
		// Rob
		if (PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.BaseLevelOfPillage) {
			AddNumHelpItem(HelpSkipType.Rob, LanguageManager.GetInstance().GetText("dialog_assistant_item_9"), PlayerInfo.GetInstance().GetRobAvailableCount(), GlobalConfigManager.MaxTimesOfPillage);
		}
		
		// Treasure
		if (PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.BaseLevelOfTreasure) {
			AddNumHelpItem(HelpSkipType.DailyTreasure, LanguageManager.GetInstance().GetText("dialog_assistant_item_treasure"), TranscriptManager.GetInstance().GetAvailableTreasureCount(), TranscriptManager.GetInstance().GetTreasureCount());
		}
		
		// Switch Sailor
		AddNumHelpItem(HelpSkipType.DailySailorToken, LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_switch_sailor_token"), PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes(), PlayerInfo.GetInstance().GetMaxSwitchSailorTokenTimes());
		
		// Endless Sea
		int casinoId = CabinFactory.GetInstance().GetCabinId("Casino");
		CabinNamesConfig casinoConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(casinoId);
		if (PlayerInfo.GetInstance().GetLevel() >= casinoConfig.level_) {
			AddNumHelpItem(HelpSkipType.EndlessSea, LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_free_endless_sea"), PlayerInfo.GetInstance().GetSeaResetTime(), PlayerInfo.GetInstance().GetTotalSeaResetTimes());
		}
	
		// Maze
		int mazeId = CabinFactory.GetInstance().GetCabinId("Maze");
		CabinNamesConfig mazeConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(mazeId);
		if (PlayerInfo.GetInstance().GetLevel() >= mazeConfig.level_) {
			AddNumHelpItem(HelpSkipType.Maze, LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_free_maze"), PlayerInfo.GetInstance().GetFreeMazeTimes(), GlobalConfigManager.FreeSlotCount);
		}

		// Casino
		int casinoId2 = CabinFactory.GetInstance().GetCabinId("Casino");
		CabinNamesConfig casinoConfig2 = CabinConfigManager.GetInstance().GetCabinNamesConfig(casinoId2);
		if (PlayerInfo.GetInstance().GetLevel() >= casinoConfig2.level_) {
			AddNumHelpItem(HelpSkipType.DailyCasino, LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_free_slot"), PlayerInfo.GetInstance().GetFreeSlotTimes(), GlobalConfigManager.FreeSlotCount);
		}
		
		// Runs once after all optional rows are added, so the layout reflects which rows were
		// skipped.
		uiTable.Reposition();
	}
	
	/// <summary>
	/// Colours the counter red when currentVal is zero or negative and green otherwise, so 0 of 3
	/// shows red and 1 of 3 shows green; maxVal is only printed, never compared.
	/// </summary>
	void AddNumHelpItem(HelpSkipType type, string content, int currentVal, int maxVal) {
		string val;
		if(currentVal <= 0) {
			val = string.Format(LABEL_FORMAT, currentVal, maxVal, NGUITools.EncodeColor(redColor));
		} else {
			val = string.Format(LABEL_FORMAT, currentVal, maxVal, NGUITools.EncodeColor(greenColor));
		}
		
		AddHelpTipItem(type, content, val);
	}
	
	/// <summary>
	/// Each call creates a new detail panel, so repeated taps create repeated panels.
	/// </summary>
	public void OnSelect(HelpItemController item) {
		HelpInfoController.Create(item.GetData());
	}
	
	/// <summary>
	/// Creates one topic item per HelpTipInfo under the top entry, cloned from preHelpItem and
	/// parented to grid, then repositions that grid once; an empty content list leaves the grid
	/// empty.
	/// </summary>
	void AddHelpItem(HelpTipTopInfo data, UIGrid grid) {
		List<HelpTipInfo> list = data.GetContent ();
		foreach (HelpTipInfo item in list) {
			HelpItemController.Create (item, new HelpItemController.HelpItemDelegate(OnSelect), grid.gameObject, preHelpItem);
		}
		grid.Reposition();
	}

	void AddHelpTipItem(HelpSkipType type, string content, string val) {
		HelpTipItemController item = HelpTipItemController.Create (type, content, val, uiTable.gameObject, preHelpTipItem);
	}
}
