/*
 * Shows a pay ranking list. Create loads the prefab, and Init sets the header texts, hides the
 * three podium entries and calls FetchRanks. FetchRanks puts the first three entries on the podium
 * and clones a row template into the grid for every later entry. An empty or null list shows the
 * no-data panel instead.
 */
using ProtoBuf;
using UnityEngine;
using System.Collections.Generic;

public class PayWorldRankController : UIComponent
{
	private static string PATH_GUI = "GUI/Shop/PayWorldRankPanel";
		
	public Transform titleTrans;

	public Transform rankTitle;

	public Transform nameTitle;

	public Transform levelTitle;

	public Transform moneyTitle;

	public Transform setverTitle;

	public Transform promptTrans;
	
	public UIGrid grid;
	
	public GameObject preRankListItem;

	/// <summary>
	/// Indexed 0 to 2 in Init, so it must hold at least three entries.
	/// </summary>
	public WorldRankItemController[] podiumRankListItems;

	public WidgetsSequence sequence;

	private List<RobWorldRankData> payRankInfo_ = new List<RobWorldRankData>();

	private RankType type_;
	
	public static PayWorldRankController Create(List<RobWorldRankData> payRankInfo, RankType type)
	{
		GameObject gameObject = (GameObject)Instantiate(Resources.Load(PATH_GUI));
		PayWorldRankController controller = gameObject.GetComponent<PayWorldRankController>();
        controller.Init(payRankInfo, type);
		
		return controller;
	}
	
	void Init(List<RobWorldRankData> payRankInfo, RankType type)
	{
		payRankInfo_ = payRankInfo;
		type_ = type;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pay_event_39_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rob_rank_text"), rankTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_player_name_title"), nameTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_level_title"), levelTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_charge"), moneyTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("world_rank_server_name"), setverTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pay_rank_refresh_time"), promptTrans);

        if (sequence != null)
        {
            sequence.Refresh();
        }

        for (int i = 0; i < 3; i++)
        {
            podiumRankListItems[i].gameObject.SetActive(false);
        }

		FetchRanks();
	}

	public void FetchRanks()
	{
		// A null or empty list shows the no-data panel and builds nothing. Otherwise that panel is
		// removed first.
		if (payRankInfo_ == null || payRankInfo_.Count == 0)
		{
			AddNoDataPanel();
			return;
		}
		RemoveNoDataPanel();

        // Only as many podium spots as there are entries are turned on. With 2 entries, spots 0
        // and 1 show and spot 2 stays hidden from Init.
        for (int i = 0; i < 3 && i < payRankInfo_.Count; i++)		
        {
            podiumRankListItems[i].gameObject.SetActive(true);
            RobWorldRankData data = payRankInfo_[i];
            podiumRankListItems[i].InitWorld(data, type_, i);
        }

        // The template is switched on only while it is cloned, then hidden again, so clones start
        // active while the template itself never shows. With 5 entries, the grid gets rows for
        // indexes 3 and 4.
        NGUITools.SetActive(preRankListItem.gameObject, true);
        for (int i = 3; i < payRankInfo_.Count; i++)
		{
			if(payRankInfo_.Count <= i)
				break;
            RobWorldRankData data = payRankInfo_[i];
            WorldRankItemController item = WorldRankItemController.Create(preRankListItem, data, grid.gameObject, type_, i);
        }
        NGUITools.SetActive(preRankListItem.gameObject, false);

        grid.Reposition();
	}

	public void OnClose()
	{
		End();
	}
}
