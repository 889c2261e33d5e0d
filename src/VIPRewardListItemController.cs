/*
 * One row of the VIP reward panel for a single VIP level. Init sets the labels, then Refresh picks
 * the button state from the player's VIP level and claimed rewards, and RefreshUI fills up to six
 * reward slots from the level's item configs. OnReward either sends the player to the shop, warns
 * about coin capacity or sends the claim request. The success handler shows tips for the granted
 * items and requests a login sync, whose reply reloads basic data and runs Refresh again.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPRewardListItemController : MonoBehaviour {

    public UILabel levelLabel;
    public UILabel titleLabel;
    public GameObject buttonObj;
    public GameObject buttonOffObj;
    public UILabel buttonLabel;
    public GameObject[] slotObjs = new GameObject[MAX_SLOT];

    private static string GUI_PATH = "GUI/User/VIPRewardListItem";

    private static int MAX_SLOT = 6;
    /// <summary>
    /// Next free slot in slotObjs; AddRewardSlot advances it.
    /// </summary>
    private int currentSloatIndex_;
    private int rewardVipLevel_;
    private List<StoryRewardController> rewardItems_ = new List<StoryRewardController> ();
    public static VIPRewardListItemController Create (int vipLevel, GameObject parent) {
        GameObject obj = GameObject.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
        NGUIUtility.SetParent (obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
        VIPRewardListItemController controller = obj.GetComponent<VIPRewardListItemController> ();
        controller.Init (vipLevel);
        return controller;
    }

    private void Init (int vipLevel) {
        rewardVipLevel_ = vipLevel;
        levelLabel.text = rewardVipLevel_.ToString ();
        titleLabel.text = string.Format (LanguageManager.GetInstance ().GetText ("dialog_vip_gift_content_title"), rewardVipLevel_);
        Refresh ();
        RefreshUI ();
    }

    private void Refresh () {
        // There are three states. If the level is reached and claimed, the disabled button shows
        // with the claimed text at 0.8 alpha. If it is reached but unclaimed, the disabled button
        // is hidden and the claim text shows. If it is not reached, the pay text shows and the
        // button leads to the shop.
        if (rewardVipLevel_ <= PlayerInfo.GetInstance ().GetVipLevel ()) {
            if (PlayerInfo.GetInstance ().ContainsVipReward (rewardVipLevel_)) {
                NGUITools.SetActive (buttonObj, false);
                NGUITools.SetActive (buttonOffObj, true);
                buttonLabel.text = LanguageManager.GetInstance ().GetText ("dialog_label_got_reward");
                buttonLabel.alpha = 0.8f;
            } else {
                NGUITools.SetActive (buttonOffObj, false);
                buttonLabel.text = LanguageManager.GetInstance ().GetText ("dialog_button_get_reward");
            }
        } else {
            NGUITools.SetActive (buttonObj, true);
            NGUITools.SetActive (buttonOffObj, false);
            buttonLabel.text = LanguageManager.GetInstance ().GetText ("dialog_vip_button_pay_title");
        }
    }

    private void RefreshUI () {
        // Levels outside 1..max are skipped. A null config list shows only the disabled button.
        if (rewardVipLevel_ <= 0 || rewardVipLevel_ > PlayerManager.GetInstance().GetMaxVipLevel()) {
            return;
        }
        List<VipItemConfig> itemConfigs = PlayerManager.GetInstance ().GetVipItemConfigs (rewardVipLevel_);
        if (itemConfigs == null) {
            NGUITools.SetActive (buttonObj, false);
            NGUITools.SetActive (buttonOffObj, true);
        } else {
            foreach (VipItemConfig itemConfig in itemConfigs) {
                KnapsackItem item = itemConfig.ToKnapsackItem ();
                if (item != null) {
                    AddRewardSlot (item);
                }
            }
        }
    }

    /// <summary>
    /// Items beyond MAX_SLOT are dropped, e.g. with six slots a seventh item is not shown.
    /// </summary>
    private void AddRewardSlot (KnapsackItem k) {
        if (currentSloatIndex_ >= MAX_SLOT) {
            return;
        }
        StoryRewardController eqController = StoryRewardController.Create (k);
        NGUIUtility.SetParent (eqController.gameObject, slotObjs[currentSloatIndex_]);
        currentSloatIndex_ += 1;
    }

    public void OnReward () {
        // A level the player has not reached opens the shop with its open and close animations
        // turned off.
        if (rewardVipLevel_ <= 0) {
            return ;
        }
        if (rewardVipLevel_ > PlayerInfo.GetInstance ().GetVipLevel ()) {
            UIRootComponent open = null;

            open = ShopController.Create ();
            

            open.CloseCloseAnim();
            open.CloseOpenAnim ();
            return;
        }

        List<VipItemConfig> itemConfigs = PlayerManager.GetInstance().GetVipItemConfigs(rewardVipLevel_);
        // Coin rewards are checked first. If coins are already full, a tip is shown and the claim
        // stops. If a coin reward would fill them, a confirmation dialog opens with RequestReward
        // as its confirm callback. The request is sent directly only when no coin item stops the
        // flow.
        foreach (VipItemConfig itemConfig in itemConfigs){
            if (itemConfig.IsRewardCoin()) {
                if(PlayerInfo.GetInstance().IsCoinFull()){
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                    return ;
                }else{
                    if(itemConfig.ToKnapsackItem().GetItemType() == KnapsackType.Coin
                       && PlayerInfo.GetInstance().IsCoinWillFull(itemConfig.GetNum())){
                        //弹框提问
                        UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(RequestReward),null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
                        return ;
                    }
                }
            }
        }
        // RequestReward ignores its argument; gameObject is passed only to fit the GoDelegate
        // signature.
        RequestReward(gameObject);
        
    }

    /// <summary>
    /// Detaching comes before Destroy because Unity destroys objects at the end of the frame;
    /// otherwise a Reposition of the parent grid in the same frame would still lay out this row.
    /// </summary>
    public void End () {
        transform.parent = null;
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Sends the level as "vipLevel"; OnGetRewardSuccess runs when the reply arrives.
    /// </summary>
    private void RequestReward(GameObject go){
        SocketNetCommand newCommand = new SocketNetCommand (this, NetProtocol.ON_GET_VIP_REWARD, OnGetRewardSuccess);
        newCommand.AddField ("vipLevel", rewardVipLevel_);
        SocketManager.GetInstance().Send(newCommand);
    }

    /// <summary>
    /// Only configs that are not display entries produce tips; display entries are just logged. The
    /// follow-up ON_LOGIN request reloads the player's basic data so that Refresh can show the
    /// claimed state.
    /// </summary>
    private void OnGetRewardSuccess (MiniJson.JsonValue jsonData) {
        if (rewardVipLevel_ > 0) {
            List<VipItemConfig> itemConfigs = PlayerManager.GetInstance().GetVipItemConfigs(rewardVipLevel_);
            foreach (VipItemConfig itemConfig in itemConfigs) {
                if (itemConfig.IsDisplay()) {
                    BJDebug.Log("IsDisplay:" + itemConfig.IsDisplay());
                } else {
                    KnapsackItem item = itemConfig.ToKnapsackItem();
                    if (item != null) {
                        AddTipMessage(item);
                    }
                }
            }
        }
        SocketNetCommand newCommand = new SocketNetCommand(this, NetProtocol.ON_LOGIN, OnSyncBasicData);
        SocketManager.GetInstance().Send(newCommand);
    }
    private void OnSyncBasicData (MiniJson.JsonValue json) {
        SignInInitManager.GetInstance().LoadBasicData(json);
        Refresh();
    }

    /// <summary>
    /// Coins show an amount tip. The two exp book types and sailor tokens show item tips. Any other
    /// type shows nothing.
    /// </summary>
    private void AddTipMessage (KnapsackItem item) {
        switch (item.GetItemType()) {
            case KnapsackType.Coin: // 游戏币
                WeakTipManager.GetInstance().AddCoin(item.GetNum());
                break;
            case KnapsackType.ExpBook1:
                WeakTipManager.GetInstance().AddKnapsackItem(item);
                break;
            case KnapsackType.ExpBook3:
                WeakTipManager.GetInstance().AddKnapsackItem(item);
                break;
            case KnapsackType.SailorToken: //海军令
                WeakTipManager.GetInstance().AddKnapsackItem(item);
                break;
        }
    }
}
