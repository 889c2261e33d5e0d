/*
 * Lets the player trade tokens of one sailor, shown on the source side, for tokens of a different
 * sailor of the same star, chosen from a grid. Create loads the panel prefab, and Init fills the
 * fixed labels and draws the source side. When NextFrame runs, RefreshList fills the grid, and
 * each item's click comes back through OnSelectItem, which stores it as currentItem_ and redraws
 * the target side. OnSwitch checks the switch count, the selection, the token count and the coin
 * cost before it sends the request. SwitchSuccess updates the player's counters and starts the
 * animation, and WaitAnim keeps isSwitchAnim set until the animation ends so that further switch
 * taps are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SailorTokenSwitchController : UIRootComponent
{

    public Transform titleTrans;
    public UIGrid uiGrid;

    public Transform switchLabelTrans;
    public Transform destListLabelTrans;
    public Transform destTokenTrans;
    public Transform originTokenTrans;

    public UILabel tipConsumeDiamondHtml;
    public BJLabel tipConsumeCoinHtml;
    public float noDiamondLabelYPos = 9;
    public float hasDiamondLabelYPos = 12.5f;


    public Transform iconTrans;    
    public GameObject starPointObj;    
    public Transform nameTrans;
    public Transform numTrans;

    public Transform destIconTrans;
    public GameObject destStarPointObj;
    public Transform destNameTrans;
    public Transform destNumTrans;
    public GameObject destIconBgObj;

    public SailorTokenSwitchAnim tokenSwitchAnim;
    public Transform selectTipLabelTrans;

    /// <summary>
    /// Holds every grid item created by RefreshList, in the order the token list returned them.
    /// </summary>
    private List<SailorTokenSwitchListItemController> items_ = new List<SailorTokenSwitchListItemController>();

    /// <summary>
    /// The target token chosen in the grid. It stays null until the first click, and while it is
    /// null RefreshUI shows the select hint instead of a target.
    /// </summary>
    private SailorTokenSwitchListItemController currentItem_;

    /// <summary>
    /// Invoked by OnClose, when set, just before the panel closes.
    /// </summary>
    private SystemDelegate.VoidDelegate callback_;

    /// <summary>
    /// The source token whose count is spent. Its star also decides which tokens the grid lists and
    /// which coin table prices the switch.
    /// </summary>
    private SailorTokenInfo data_;

    /// <summary>
    /// Star prefab instances under starPointObj and destStarPointObj. They are kept so that
    /// RefreshUI can destroy the previous instance before it loads the next one.
    /// </summary>
    private GameObject starObject_;
    private GameObject destStarObject_;
    
    private const string GUI_PATH = "GUI/Sailor/SailorTokenSwitchPanel";    

    /*
     * 静态方法
     */
    public static SailorTokenSwitchController Create(SailorTokenInfo data, SystemDelegate.VoidDelegate callback)
    {
        // The prefab's root object must carry this component, since GetComponent on it supplies
        // the controller that Init then fills.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        SailorTokenSwitchController controller = obj.GetComponent<SailorTokenSwitchController>();
        controller.Init(data, callback);
        return controller;        
    }

    private void Init(SailorTokenInfo data, SystemDelegate.VoidDelegate callback)
    {
        this.data_ = data;
        this.callback_ = callback;
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_switch"), switchLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_dest_list_sailor_token"), destListLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_dest_sailor_token"), destTokenTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_origin_sailor_token"), originTokenTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_select_notify"), selectTipLabelTrans);

        // RefreshUI reads data_, so it must run after the assignments above.
        RefreshUI();
        ResetShineAnchor();
    }

    /// <summary>
    /// The grid is filled here, after Init, so Init only has to draw the source and target sides.
    /// </summary>
    public override void NextFrame()
    {
        RefreshList();
    }

    private void RefreshUI()
    {
        NGUIUtility.SetPlayerIcon(iconTrans, data_.GetIconId(), false);
        // The old star instance is detached first so that it leaves the hierarchy at once. Destroy
        // only removes the object at the end of the frame, so without this the old and new star
        // rows would share the parent for that frame.
        if(this.starObject_ != null)
        {
            this.starObject_.transform.parent = null;
            GameObject.Destroy(starObject_);
        }
        this.starObject_ = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(data_.GetStar())));
        NGUIUtility.SetParent(starObject_, starPointObj);
        NGUIUtility.SetLabelText(data_.GetName(), nameTrans);
        // sailorQualityColors is indexed directly by star, so every star value must be a valid
        // index into that array.
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[data_.GetStar()], nameTrans);
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), data_.GetNum()), numTrans);

        string tip;
        // With no switches left, the coin line is hidden and the other label shows only the
        // no-count notice.
        if(PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes() <= 0)
        {
            tipConsumeCoinHtml.gameObject.SetActive(false);
            tip = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_no_count_notify");
            tipConsumeDiamondHtml.text = tip;
            Vector3 pos = tipConsumeDiamondHtml.transform.localPosition;
            pos.y = noDiamondLabelYPos;
            tipConsumeDiamondHtml.transform.localPosition = pos;
        }
        else
        {
            tipConsumeCoinHtml.gameObject.SetActive(true);
            tip = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_consume_coin_notify");
            // The coin cost comes from a per-star table, looked up with the number of switches the
            // player has already made at that star; any star other than 2 or 3 uses the 1-star
            // table. The cost and then SailorTokenSwitchNeedCount are passed as the format
            // arguments. OnSwitch repeats the same choice, so both places must change together.
            if (data_.GetStar() == 3)
            {
                tip = string.Format(tip, GlobalConfigManager.GetSailorTokenSwitchArray3Star(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount3Star()),GlobalConfigManager.SailorTokenSwitchNeedCount);
            }
            else if (data_.GetStar() == 2)
            {
                tip = string.Format(tip, GlobalConfigManager.GetSailorTokenSwitchArray2Star(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount2Star()), GlobalConfigManager.SailorTokenSwitchNeedCount);
            }
            else
            {
                tip = string.Format(tip,GlobalConfigManager.GetSailorTokenSwitchArray1Star(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount1Star()),GlobalConfigManager.SailorTokenSwitchNeedCount);
            }
            tipConsumeCoinHtml.text = tip;
            // The tip variable is reused for the second label, which shows how many switches
            // remain.
            tip = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_count_notify");
            tip = string.Format(tip, PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes());
            tipConsumeDiamondHtml.text = tip;
            Vector3 pos = tipConsumeDiamondHtml.transform.localPosition;
            pos.y = noDiamondLabelYPos;
            tipConsumeDiamondHtml.transform.localPosition = pos;
        }       
        
        // With no selection, the select hint is shown and the target icon, background, star row,
        // name and count are cleared. Otherwise they show the selected token's icon, star,
        // coloured name and count.
        if(currentItem_ == null)
        {
            NGUITools.SetActive(selectTipLabelTrans.gameObject, true);
            NGUITools.SetActive(destIconTrans.gameObject, false);
            NGUITools.SetActive(destIconBgObj, false);
            if(this.destStarObject_ != null)
            {
                this.destStarObject_.transform.parent = null;
                GameObject.Destroy(destStarObject_);
            }            
            NGUIUtility.SetLabelText(string.Empty, destNameTrans);            
            NGUIUtility.SetLabelText(string.Empty, destNumTrans);            
        }
        else
        {
            NGUITools.SetActive(selectTipLabelTrans.gameObject, false);
            NGUITools.SetActive(destIconTrans.gameObject, true);
            NGUITools.SetActive(destIconBgObj, true);
            SailorTokenInfo info = currentItem_.GetData();
            NGUIUtility.SetPlayerIcon(destIconTrans, info.GetIconId(), false);
            if (this.destStarObject_ != null)
            {
                this.destStarObject_.transform.parent = null;
                GameObject.Destroy(destStarObject_);
            }
            this.destStarObject_ = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(info.GetStar())));
            NGUIUtility.SetParent(destStarObject_, destStarPointObj);
            NGUIUtility.SetLabelText(info.GetName(), destNameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[info.GetStar()], destNameTrans);
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), info.GetNum()), destNumTrans);
        }
    }

    /// <summary>
    /// Lists the other tokens that have the same star as data_. data_ is removed so the source
    /// cannot be picked as its own target. Each item gets OnSelectItem as its click callback and is
    /// parented under the grid, and then the scroll panel and the grid are reset so the items are
    /// laid out from the start.
    /// </summary>
    public void RefreshList()
    {        
        List<SailorTokenInfo> sailorTokenInfos = SailorTokenManager.GetInstance().GetTokensByStar(data_.GetStar());
        sailorTokenInfos.Remove(data_);
        foreach (SailorTokenInfo sailorToken in sailorTokenInfos)
        {
            items_.Add(SailorTokenSwitchListItemController.Create(sailorToken, OnSelectItem, uiGrid.gameObject));
        }
        dragPanel.ResetPosition();
        uiGrid.Reposition();
    }

    /// <summary>
    /// The checks run in a fixed order, and the first one that fails shows its tip and returns:
    /// animation still playing, no switches left, no target chosen, fewer source tokens than
    /// SailorTokenSwitchNeedCount, not enough coin, then no tokens at all. The request is sent only
    /// when all of them pass, with the source id as sId and the target id as tId. Nothing changes
    /// locally until the server answers in SwitchSuccess.
    /// </summary>
    public void OnSwitch()
    {
        if(this.isSwitchAnim)
        {
            return;
        }
        if(PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes() <= 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_no_count_tip"));
            return;            
        }
        if(currentItem_ == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_select_token_notify"));
            return;
        }
        if(data_.GetNum() < GlobalConfigManager.SailorTokenSwitchNeedCount)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("token_sailor_fragment_not_enough"));
            return;
        }
        // needCoin is chosen the same way as in RefreshUI, so the price shown in the tip is the
        // price checked here.
        int needCoin = 0;
        if (data_.GetStar() == 3)
        {
             needCoin = GlobalConfigManager.GetSailorTokenSwitchArray3Star(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount3Star());
        }
        else if (data_.GetStar() == 2)
        {
            needCoin = GlobalConfigManager.GetSailorTokenSwitchArray2Star(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount2Star());
        }
        else
        {
            needCoin = GlobalConfigManager.GetSailorTokenSwitchArray1Star(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount1Star());
        }
        if(!PlayerInfo.GetInstance().IsCoinEnough(needCoin))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        if(data_.GetNum() <= 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_no_enough_token_notify"));
            return;
        }
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SAILOR_TOKEN_SWITCH, SwitchSuccess);
        command.AddField("sId", data_.GetID());
        command.AddField("tId", currentItem_.GetData().GetID());
        SocketManager.GetInstance().Send(command);
    }    

    /// <summary>
    /// Runs when the server accepts the switch. The per-star counter is raised before the next
    /// RefreshUI, so the tip then prices the following switch. Currency from the response is
    /// applied, and the target item's label is redrawn. The remaining switch count is taken from
    /// the response's availableTimes field instead of being counted locally.
    /// </summary>
    private void SwitchSuccess(MiniJson.JsonValue jsonData)
    {
        if (PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes() <= 0)
        {
            PlayerInfo.GetInstance().IncSailorTokenSwitcCount();
        }

        if (data_.GetStar() == 3)
        {
            PlayerInfo.GetInstance().IncSailorTokenSwitchAllCount3Star();
        }
        else if (data_.GetStar() == 2)
        {
            PlayerInfo.GetInstance().IncSailorTokenSwitchAllCount2Star();
        }
        else
        {
            PlayerInfo.GetInstance().IncSailorTokenSwitchAllCount1Star();
        }
        NetUtility.ProcessCurrency(jsonData, true);
        this.currentItem_.Refresh();
        PlayerInfo.GetInstance().SetAvailableSwitchSailorTokenTimes(jsonData.Get("availableTimes").GetInt());
        // The source side is not redrawn here, because WaitAnim calls RefreshUI only after the
        // animation reports that it has finished.
        tokenSwitchAnim.DoAnim();
        StartCoroutine(WaitAnim());
    }

    /// <summary>
    /// Polls every 0.2 seconds instead of every frame, so the success tip and the redraw can appear
    /// up to 0.2 seconds after the animation ends. isSwitchAnim stays true for that whole time,
    /// which makes OnSwitch return at once.
    /// </summary>
    private IEnumerator WaitAnim()
    {
        this.isSwitchAnim = true;
        while(!tokenSwitchAnim.IsFinish())
        {
            yield return new WaitForSeconds(0.2f);
        }
        this.isSwitchAnim = false;
        WeakTipManager.GetInstance().AddTipMessage(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_success_notify"));
        RefreshUI();
    }    

    /// <summary>
    /// Set only by WaitAnim and read by OnSwitch.
    /// </summary>
    private bool isSwitchAnim; 

    /// <summary>
    /// The previous item's background is deselected before the new one is selected, so at most one
    /// item looks selected. Clicking the same item again just selects it again.
    /// </summary>
    public void OnSelectItem(SailorTokenSwitchListItemController item)
    {
        if(this.currentItem_ != null)
        {
            this.currentItem_.SetSelect(false);
        }
        currentItem_ = item;
        currentItem_.SetSelect(true);
        RefreshUI();
    }

    /// <summary>
    /// Closing is ignored while the switch animation is still playing. Otherwise the callback runs
    /// first, and then EndWithMask closes the panel.
    /// </summary>
    public void OnClose()
    {
        if(!tokenSwitchAnim.IsFinish())
        {
            return;
        }
        if (callback_ != null)
        {
            callback_();
        }
        EndWithMask();
    }
}
