/*
 * Lists one VIP reward row for every level from 1 to the maximum. NextFrame builds the rows and
 * only then enables Update, which rebuilds every row when the player's VIP level rises above the
 * cached one. A drop in level triggers no rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPRewardController : UIRootComponent {

    public Transform titleTrans;
    public UIGrid uiGrid;
    public Transform closeTrans;

    private static string GUI_PATH = "GUI/User/VIPRewardPanel";

    private int vipLevel_;
    private VIPRewardListItemController currentItem_; // 当前选择的等级
    private List<VIPRewardListItemController> rewardItems_ = new List<VIPRewardListItemController>();
    private int lastVipLevel_ = -1;
    private bool isUpdate_ = false;

    public static VIPRewardController Create () {
        GameObject obj = GameObject.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
        VIPRewardController controller = obj.GetComponent<VIPRewardController> ();
        controller.Init ();

        return controller;
    }

    private void Init () {
        NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("basic_panel_vip_gift_title"), titleTrans);
        NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_close"), closeTrans);
    }

    public override void NextFrame () {
        base.NextFrame ();
        RefreshGrid ();
        lastVipLevel_ = PlayerInfo.GetInstance ().GetVipLevel();
        // Update does nothing until this is set, so no rebuild can run before the first grid
        // exists.
        isUpdate_ = true;
    }

    void Update () {
        if(isUpdate_ && lastVipLevel_ < PlayerInfo.GetInstance().GetVipLevel()){
            RefreshGrid();
            lastVipLevel_ = PlayerInfo.GetInstance().GetVipLevel();
        }
    }

    /// <summary>
    /// Old rows are ended and the list cleared first, so a rebuild does not duplicate rows.
    /// VIPRewardListItemController.End detaches each row, so the Reposition below skips rows still
    /// waiting to be destroyed.
    /// </summary>
    private void RefreshGrid () {
        foreach (VIPRewardListItemController controller in rewardItems_) {
            controller.End ();
        }
        rewardItems_.Clear ();
        int maxLevel = PlayerManager.GetInstance().GetMaxVipLevel ();
        for (int i = 1; i <= maxLevel; i++) {
            VIPRewardListItemController controller = VIPRewardListItemController.Create (i, uiGrid.gameObject);
            rewardItems_.Add (controller);
        }
        uiGrid.Reposition ();
    }

    public void OnClose () {
        End ();
    }
}
