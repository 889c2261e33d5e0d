/*
 * Shows the VIP panel: the current level, progress toward the next level, and two paged lists of
 * per-level perks and daily gifts. Create runs Init for the header and progress bar. NextFrame
 * then clones one row per VIP level into each grid and scrolls to the player's level, and
 * NextSecFrame plays the anchor animation. The left and right buttons page the perk list by
 * turning the scroll offset into a page index. OnClose reads
 * UserInfoController.isFromUserPanelOpen to decide whether to reopen the profile panel.
 */
using UnityEngine;

public class VIPController : UIRootComponent {

    public Transform titleTrans;
    public UILabel curVIPLevelLb; // 当前VIP等级
    public Transform vipProgressLabelTrans; // 经验进度值
    public UISlider vipProgress; // 经验进度条
    public Transform chargeTrans; // 充值选项

    public UIGrid uiGrid;
    public UIGrid uiDayGiftGrid;
    public UIScrollView dragVipPanel;
    /// <summary>
    /// Width of one page item in scroll units; together with pageItemCounts it converts the scroll
    /// offset into a page index.
    /// </summary>
    public int pageItemWidths;
    public int pageItemCounts;
    public UIMoveToItemAction descMove;

    public GameObject vipListItem;
    public GameObject dayGiftItem;
    
    private static string GUI_PATH = "GUI/User/VIPPanel";
    private static int MAX_SLOT = 6;
    private static float TIME_MOVES = 0.1f;

    private int currentSloatIndex_;
    private int rewardVipLevel_;
    private bool isMoveOver = false;
	private Vector3 lastVipPanelPos;
	private Vector3 lastVipGiftPanelPos;

    public static VIPController Create () {
        GameObject obj = GameObject.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
        VIPController vipController = obj.GetComponent<VIPController> ();
        vipController.Init ();

        return vipController;
    }

	private void Init () {

        // title
        NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_vip_title"), titleTrans);

		curVIPLevelLb.text = "VIP." + PlayerInfo.GetInstance ().GetVipLevel ().ToString ();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_charge"), chargeTrans);
        // A non-positive end exp is treated as the top level, so the label shows "Max" instead of
        // a target.
        if (PlayerInfo.GetInstance().GetVipEndExp() <= 0) {
            NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetVipScore() + "/Max", vipProgressLabelTrans);
        } else {
            NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetVipScore() + "/" + PlayerInfo.GetInstance().GetVipEndExp(), vipProgressLabelTrans);
        }

        // Fraction of the way through the current level, e.g. start 100, end 300 and score 200
        // give 100/200 = 0.5. The 1.0f keeps the division in floating point; integer division
        // would truncate to 0 below the next level. At the top level the bar is set to 0.
        vipProgress.sliderValue = (PlayerInfo.GetInstance().GetVipEndExp() <= 0 ? 0 : 1.0f * (PlayerInfo.GetInstance().GetVipScore() - PlayerInfo.GetInstance().GetVipStartExp())
                                   / (PlayerInfo.GetInstance().GetVipEndExp() - PlayerInfo.GetInstance().GetVipStartExp()));

    }

    public override void NextFrame () {
        RefreshVIPDetailUI ();
        MoveToCurrentVIP ();
    }

    public override void NextSecFrame () {
        PlayAnchorAction ();
    }

    private void RefreshVIPDetailUI () {
        // The template is switched on while cloning so the clones start active, then switched off
        // so only the clones show. Each grid is repositioned after all of its rows exist. Levels
        // run from 1 to GetMaxVipLevel inclusive.
        vipListItem.active = true;
        for (int i = 1; i <= PlayerManager.GetInstance().GetMaxVipLevel(); i++) {
            VIPListItemController item = VIPListItemController.Create (i, PlayerManager.GetInstance ().GetVipItemConfigs (i), uiGrid.gameObject, vipListItem);
        }
        vipListItem.active = false;
        uiGrid.Reposition ();

        dayGiftItem.active = true;
		for (int i =1; i<=PlayerManager.GetInstance().GetMaxVipLevel(); i++) {
			VipGiftGridController item = VipGiftGridController.Create (i, PlayerManager.GetInstance ().GetVipDailyGifts (i), uiDayGiftGrid.gameObject,dayGiftItem);
		}
        dayGiftItem.active = false;
        uiDayGiftGrid.Reposition ();
    }

	private void MoveToCurrentVIP () {
        
        // VIP level n maps to page index n - 1, e.g. VIP 3 scrolls to index 2. Level 0 leaves the
        // list at its start.
        if (PlayerInfo.GetInstance ().GetVipLevel () > 0) {
            int positionX = pageItemWidths * (PlayerInfo.GetInstance ().GetVipLevel () - 1);
            descMove.MoveToIndex (PlayerInfo.GetInstance ().GetVipLevel () - 1);

        }
    }

    /// <summary>
    /// With more than two UIs open the panel closes with EndWithMask, otherwise with End. When it
    /// was opened from the profile panel, UserInfoController is recreated first. Only
    /// UserInfoController.OnClose clears the flag.
    /// </summary>
    public void OnClose (GameObject target) {
        if(!UserInfoController.isFromUserPanelOpen){
            if(UIManager.GetInstance().GetUICount() > 2){
                EndWithMask();
            }else{
                End();
            }
            return ;
        }
        if(UIManager.GetInstance().GetUICount() > 2){
            UserInfoController.Create();
            EndWithMask();
        }else{
            UserInfoController.Create();
            End ();
        }
    }

    public void OnCharge (GameObject target) {
        ShopController.Create ();
        EndWithMask();
        }

	public void OnLeft(){
		OnPanelMoveLeft(dragVipPanel);
	}

	public void OnRight(){
		OnPanelMoveRight(dragVipPanel);
	}


	/// <summary>
	/// Converts the current horizontal offset to the nearest page, e.g. width 200, count 1 and x
	/// -450 give 2.25, which rounds to 2, so the list moves to page 1. The result is clamped at 0.
	/// Nothing happens if the panel is null or its content needs no scrolling.
	/// </summary>
	private void OnPanelMoveLeft(UIScrollView panel)
	{
		if (panel == null)
		{
			return;
		}
		if (!panel.shouldMoveHorizontally && !panel.shouldMoveVertically)
		{
			return;
		}


		Vector3 lastPos = panel.Move;
		int page = Mathf.RoundToInt(Mathf.Abs(lastPos.x) / ((float)pageItemWidths * pageItemCounts));
		page -= 1;
		page = Mathf.Max(page, 0);
        descMove.MoveToIndex(page);
	}

	/// <summary>
	/// Uses the same rounding as OnPanelMoveLeft but moves one page forward, capped at
	/// GetMaxVipLevel() - 1, e.g. a maximum of 15 caps at index 14.
	/// </summary>
	private void OnPanelMoveRight(UIScrollView panel)
	{
		if (panel == null)
		{
			return;
		}
		if (!panel.shouldMoveHorizontally && !panel.shouldMoveVertically)
		{
			return;
		}

		Vector3 lastPos = panel.Move;
		int page = Mathf.RoundToInt(Mathf.Abs(lastPos.x) / ((float)pageItemWidths * pageItemCounts));
		page += 1;
		page = (int)Mathf.Min(page, PlayerManager.GetInstance().GetMaxVipLevel() - 1);

		descMove.MoveToIndex(page);
	}

}
