/*
 * Runs the inherit/disassembly tab. It lists ships with ids above 100 as tokens, picks an initial
 * ship, and shows its level stats and material count. An inherit request goes to the server only
 * after a level check, a confirmation dialog and a coin check. Selection and requests pass through
 * CheckTouchEnabled, which blocks input while isAnim_ or isRequest_ is set. On success the level
 * config drops to the first level of the ship's type and the ship info is depleted before the view
 * refreshes.
 */
using MiniJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class WarShipDisassemblyController : WarShipBasicTab {

    #region Const Defines

    private const string GUI_PATH = "GUI/WarShip/WarShipDisassemblyController";

    #endregion

    #region Members

    private WarShipInfo tempShipInfo_;
    public WarShipPropView propView;
	public UILabel disassemblyLabel;
	public UILabel disedLabel;
	public UILabel disMatCount;

    private bool isRequest_;
    /// <summary>
    /// Format for the material count label: a total of 12 becomes "x12".
    /// </summary>
    private string KNAPSACK_NUM_FORMAT =  "x{0}";

    #endregion

    #region Create
    
    public static WarShipDisassemblyController Create(GameObject parent)
    {
        // Loads the prefab from Resources and adds it under parent with NGUITools, then Init sets
        // its two static labels.
        GameObject template = Resources.Load(GUI_PATH) as GameObject;
		GameObject go = NGUITools.AddChild(parent, template);
        WarShipDisassemblyController controller = go.GetComponent<WarShipDisassemblyController>();
		controller.Init();
        return controller;
    }

    #endregion

    #region Data
    protected override IEnumerator PlayReplaceAction()
    {
        OnDisappearLastShip();

        // Waits one frame between rebuilding the ship and clearing tempShipInfo_. Unlike the base
        // version, this override does not check CheckTouchEnabled first.
        yield return 1;

        OnPageAnimFinish();
    }

	public void Init(){
		NGUIUtility.SafeSetLabelText(disassemblyLabel, LanguageManager.GetInstance().GetText(LanguageTitlesKey.ship_inherit_title.ToString()));
		NGUIUtility.SafeSetLabelText(disedLabel, LanguageManager.GetInstance().GetText("warship_disassembly_material"));

	}

    public override void Refresh()
    {
        // Clears the selection so that CreateWarShip picks the initial ship afresh.
        tempShipInfo_ = null;
        curShipInfo_ = null;
        curLevelConfig_ = null;

        gameObject.SetActive(true);
    }

    public override void CreateWarShip(UIGrid uiGrid, GameObject preWarShipItem)
    {
        base.CreateWarShip(uiGrid, preWarShipItem);

        // The base call purged the grid's children, so the old token list is dropped to match.
        items_.Clear();

        var shipList = WarShipManager.GetInstance().GetAllShipInfo();
        var warShipInfoList = new List<WarShipInfo>(shipList.Values);
        // After sorting with WarShipInfoComparer, the first bought ship in this order becomes the
        // default unless an equipped ship is found.
        warShipInfoList.Sort(new WarShipManager.WarShipInfoComparer());

        bool firstOwnShip = true;
        int i = 1;
        bool movef = false;
        foreach (var info in warShipInfoList)
        {
            // Ids of 100 or less get no token and do not advance the position counter i.
            if(info.GetId() <= 100)
                continue;
            
            bool equiped = WarShipManager.GetInstance().IsEquiped(info);
            bool bought = WarShipManager.GetInstance().IsBought(info.GetId());

            // set the ship with the highest level as the initial one
            if (firstOwnShip && bought)
            { 
                curShipInfo_ = info;
                curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(info);
                firstOwnShip = false;
            }

            // An equipped ship overrides the first-bought choice, and its 1-based position among
            // the listed ships is stored as the scroll target; if it is the sixth token listed,
            // SetMoveNum(6) is called.
            if(equiped)
            {
                curShipInfo_ = info;
                curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(info);
                WarShipManager.GetInstance().SetMoveNum(i);
                movef = true;
            }
            i++;
            
            var item = WarShipTokenItemController.Create(preWarShipItem, uiGrid.gameObject, OnSelectShip, info.GetId(), equiped, bought);
            items_.Add(item);
        }
        // With no equipped ship the scroll target falls back to position 1, which
        // MoveToCurrentReward in the tabs panel leaves unscrolled because it only moves from 5
        // upward.
        if(movef == false)
            {WarShipManager.GetInstance().SetMoveNum(1);}    

        // curShipInfo_ must be non-null here, which needs at least one bought or equipped ship
        // with an id above 100.
        SelectShip(curShipInfo_.GetId());

        uiGrid.Reposition();

        // The first display rebuilds the model directly, without the one-frame coroutine.
        RefreshShipWithWarShipInfo(curShipInfo_);
        RefreshRightBar(curLevelConfig_);
    }

    public override void OnSelectShip(int shipId)
    {
        // check swing state
        if(false == CheckTouchEnabled()) 
            {return;}

        // touch the same suit

        if(false == WarShipManager.GetInstance().IsBought(shipId)) 
            {return;}

        // Tapping the ship that is already selected does nothing.
        if(null != curShipInfo_ && curShipInfo_.GetId() == shipId) 
            {return;}

        SelectShip(shipId);

        curShipInfo_ = WarShipManager.GetInstance().GetShipInfoById(shipId);
        curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);

        // A selection change rebuilds through PlayReplaceAction, unlike the initial display.
        RefreshShipWithWarShipInfo(curShipInfo_, true);
        RefreshRightBar(curLevelConfig_);
    }

    public void RefreshRightBar(WarShipLevelConfig levelConfig)
    {
        propView.Refresh(levelConfig);
        
        // The used marker shows whether the selected level config's ship is equipped.
        NGUITools.SetActive(usedState, WarShipManager.GetInstance().IsEquiped(levelConfig.GetId()));

        NGUIUtility.SafeSetLabelText(disMatCount, string.Format(KNAPSACK_NUM_FORMAT, WarShipManager.GetInstance().GetKnaspackNumTotle(levelConfig)));
    }

    public void RefreshShipWithWarShipInfo(WarShipInfo warShipInfo, bool withAnim = false)
    {
        // OnDisappearLastShip builds from tempShipInfo_, so it is set here before either path
        // runs.
        tempShipInfo_ = warShipInfo.Copy();

        if(withAnim)
            {StartCoroutine(PlayReplaceAction());}
        else 
            {OnDisappearLastShip();}
    }

    public override void Clear()
    {
        items_.Clear();
    }

    protected override bool CheckTouchEnabled()
    {
        return false == isAnim_ && false == isRequest_;
    }

    protected override void OnDisappearLastShip()
    {
        int logoId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        if (curShip != null)
        {
            curShip.DestroyShip();
        }

        ShipBehaviour shipBehaviour = null;
            // The ship is built at the level stored on tempShipInfo_, which must be set;
            // RefreshShipWithWarShipInfo sets it before calling this.
            shipBehaviour = ShipFactory.GetInstance().BuildShip(tempShipInfo_, logoId, tempShipInfo_.GetLevel());
        
        curShip.SetShipBehaviour(shipBehaviour.gameObject);
    }

    protected override void OnPageAnimFinish()
    {
        // Clears both the animation flag and the temporary info, so OnDisappearLastShip needs a
        // new info before it runs again.
        isAnim_ = false;
        tempShipInfo_ = null;
    }

    public void DisassimbleDesc(GameObject go){

        if(!CheckTouchEnabled()){return;}
        // Shows the description of the BuildMater1 item in a light tip 14 wide, at the clicked
        // object's position.
        KnapsackItem item = KnapsackManager.GetInstance().Get(KnapsackType.BuildMater1);
        KnapsackItemHelper itemHelper = KnapsackItemHelper.Create(item);
        string itemDec = itemHelper.GetDesc();

        int lightWidth = 14;
        LightTipController.Create(itemDec, lightWidth, go.transform.position);

    }

    public void OnDisassembly()
    {
        if(!CheckTouchEnabled()){return;}

        // The level limit is checked before any dialog appears, so a ship below it gets only the
        // tip; the server can also answer with LowWarshipLevel.
        if(curLevelConfig_.GetLevel() < GlobalConfigManager.DisassembleWarShipLevelLimit)
        {
            
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_disassembly_ship_level_limit.ToString()), GlobalConfigManager.DisassembleWarShipLevelLimit));
            return;
        }
        string confirmTxt = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.inherit_cost.ToString()), curLevelConfig_.GetInHeritCoin());
        // Confirming calls InheritRequest, which checks coins before sending; no cancel callback
        // is passed.
        ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(InheritRequest, null, confirmTxt, true);
    
    }

    private void InheritRequest(GameObject go)
    {
        // Coins are compared with the config's inherit cost: 500 coins against a cost of 800 shows
        // the no-coin tip and sends nothing.
        if(PlayerInfo.GetInstance().GetCoin() < curLevelConfig_.GetInHeritCoin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        
        SureInheritRequest(this.gameObject);
        
    }

    private void SureInheritRequest(GameObject go)
    {
        // The request carries the user id and the selected config id; the two callbacks receive
        // the server's JSON reply.
        SocketNetCommand socketCommand = new SocketNetCommand(this, NetProtocol.ON_SHIP_INHERIT, new CSharpCallbackFun(InheritSuccess), new CSharpCallbackFun(InheritFail));
        socketCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        socketCommand.AddField("shipId", curLevelConfig_.GetId());
        SocketManager.GetInstance().Send(socketCommand);
    }

    private void InheritSuccess(JsonValue jsonData)
    {
        // Currency from the reply is applied first, and then the view resets to the first level
        // config of the ship's type.
        NetUtility.ProcessCurrency(jsonData, true);

        curLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(WarShipManager.GetInstance().GetTypeConfig(curLevelConfig_.GetId()));

        // curShipInfo_ is changed in place and then rebuilt with animation, so both the model and
        // the right bar show the reset ship.
        curShipInfo_.Deplete();

        RefreshShipWithWarShipInfo(curShipInfo_, true);
        RefreshRightBar(curLevelConfig_);

    }

    private void InheritFail(JsonValue jsonData)
    {
        // Only the five listed status codes show a tip; any other code is ignored.
        int statusCode = NetUtility.GetStatusCode(jsonData);

        if (statusCode == (int)GameErrorType.InHeritShipNotExists)
        {
            // 被传承船不存在
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_find_receive_ship.ToString()));
        }
        else if (statusCode == (int)GameErrorType.InHeritShipHasHighestLevel)
        {
            // 被传承的船已经是最高阶了
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_highest_level.ToString()));
        }
        else if (statusCode == (int)GameErrorType.NotEnoughExp)
        {
            // 经验值不足，不可传承
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.not_enough_exp.ToString()));
        }
		else if (statusCode == (int)GameErrorType.NotEnoughContribute)
		{
			// 贡献不够
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.not_enough_nobility.ToString()));
		}
		else if (statusCode == (int)GameErrorType.LowWarshipLevel)
		{
			// 船等级不够
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_disassembly_ship_level_limit.ToString()), GlobalConfigManager.DisassembleWarShipLevelLimit));
		}
        
    }


    #endregion
}
