/*
 * Runs the sail logo tab of the ship screen. When the tab raises NextFrame, it loads the
 * selectable ships and the chosen one. It then builds a logo cell for the default and for each
 * configured logo with a matching sail part, shows the ship model, and marks the logo and colour
 * in use. Picking a logo or colour only updates the preview model. OnUse sends the pair to the
 * server, and OnUseSuccess stores it on the ship and moves the in-use mark. Switching ships plays
 * a replace animation, and isAnim_ blocks tab switching and closing until it ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using MiniJson;

[RequireComponent(typeof(TabItemController))]
public class WarshipLogoPanel : MonoBehaviour 
{
    /// <summary>
    /// Holds the grid cells, default cell first. RefreshLogos destroys and rebuilds them.
    /// </summary>
    private List<WarshipLogoContent> logoList_ = new List<WarshipLogoContent>();
    public UIScrollView dragPanel;
    public UIGrid container;
    public SailPaletteController palette;
    public float disToRotAngle;

    public int finalDepth = -473;
    public float moveTime = 0.5f;

    public LanguageWarshipTextPair equipBtnLabel_;

    public GameObject equipBtnObj;

    public GameObject preLogoItem;

    public GameObject preDetailPanel;

    public GameObject preBuyPanel;

    public GameObject preColorUseFlag;

    public LanguageWarshipTextPair nameTxt;

    public GameObject selectedObj;

    private UIShipArea shipArea_;
    private ShipTabsPanel shipTabsPanel_;

    

    private TabItemController root_;

    /// <summary>
    /// selectLogoContent_ is the cell being previewed and useLogoContent_ is the cell the ship
    /// uses. They can differ after a selection until OnUse succeeds.
    /// </summary>
    private WarshipLogoContent selectLogoContent_;

    private WarshipLogoContent useLogoContent_;

    private WarShipInfo curShipInfo_;

    private GameObject selectColorFlag_;
    private int logoColor_;

    private Vector3 lastDragPanelPos_;

    private List<WarShipInfo> candidates_;

    /// <summary>
    /// True from a ship change until OnPageAnimFinish. PreSwitchTab and OnClose read it to refuse
    /// tab switching and closing.
    /// </summary>
    private bool isAnim_ = false;

    private ShipBehaviour shipBeh_;


    /// <summary>
    /// logoId_ and logoColor_ hold the previewed pair, and these are the values OnUse sends.
    /// </summary>
    private int logoId_;

    void Awake()
    {
        // Tab listeners are keyed by this instance's id. The global refresh listener is removed
        // again in OnDestroy.
        root_ = gameObject.GetComponent<TabItemController>();
        equipBtnLabel_.Refresh();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("InActiveTab", InActive, GetInstanceID().ToString());
        root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
        root_.SetCloseFun(OnClose);
        nameTxt.SetNull();
        EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);
    }

    private void InActive(GameObject go)
    {
        if (shipArea_ != null)
        {
            shipArea_.DestroyShips();
        }
        
    }

    private void PreSwitchTab(GameObject go)
    {
        if (isAnim_)
        {
            root_.SetPermiteSwitch(false);
        }
        else
        {
            root_.SetPermiteSwitch(true);
            
        }
    }

    private bool OnClose()
    {
        if (isAnim_)
        {
            return false;
        }
        return true;
    }

    private void OnNext(GameObject go)
    {
        WarShipInfo shipInfo = GetNextShipInfo(curShipInfo_);
        BJDebug.Log("call onNext " + shipInfo.GetId());
        OnChangeShip(shipInfo);
        // isAnim_ is set after OnChangeShip has already started the replace animation.
        isAnim_ = true;
    }

    private void OnPre(GameObject go)
    {
        
        WarShipInfo shipInfo = GetPreShipInfo(curShipInfo_);
        BJDebug.Log("call OnPre " + shipInfo.GetId());
        OnChangeShip(shipInfo);
        isAnim_ = true;
    }

    private void OnChangeShip(WarShipInfo newShipInfo)
    {
        
        curShipInfo_ = newShipInfo;
        SetName(curShipInfo_);
        selectedObj.active = (WarShipManager.GetInstance().IsEquiped(curShipInfo_));
        logoId_ = (curShipInfo_.GetLogoId());
        logoColor_ = curShipInfo_.GetLogoColor();

        // Moves both the select and use marks to the cell whose id matches the new ship's logo. If
        // no cell matches, the marks stay where they were.
        foreach (WarshipLogoContent item in logoList_)
        {
            if (item.GetId() == logoId_)
            {
                selectLogoContent_.SelectItem(false);
                useLogoContent_.UseItem(false);
                selectLogoContent_ = item;
                useLogoContent_ =  selectLogoContent_;
                selectLogoContent_.UseItem(true);
            }
        }

        
        

        InitColor();
        
        // OnDisappearLastShip swaps in the new ship partway through the animation.
        // OnPageAnimFinish clears isAnim_ and updates the page dots.
        shipArea_.PlayReplaceAction(OnDisappearLastShip, OnPageAnimFinish);

        StartCoroutine(MoveToCurrent(true));
        
    }

    private void InitColor()
    {
        // Any previous marker is destroyed before a new one is built under the palette entry for
        // logoColor_, so only one colour shows as chosen.
        IdContainer colorContainer = palette.GetColorContainer(logoColor_);
        if (selectColorFlag_)
        {
            GameObject.Destroy(selectColorFlag_);
        }
        selectColorFlag_ = HTUtility.BuildPrefab(preColorUseFlag, colorContainer.transform);
    }

    private void OnDisappearLastShip()
    {
        
        // The new model is built at zero scale and put in place of the destroyed centre ship.
        shipBeh_ = ShipFactory.GetInstance().BuildShip(curShipInfo_, (int)SailColorType.None, 0, 0);
        shipArea_.GetCenterShip().DestroyShip();
        shipArea_.SetCenterShip(shipBeh_.gameObject);
        shipBeh_.transform.localScale = new Vector3(0, 0, 0);
    }

    private void OnPageAnimFinish()
    {
        isAnim_ = false;
        int index = candidates_.IndexOf(curShipInfo_);
        shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);
    }

    private void NextFrame(GameObject go)
    {
        // The ShipTabsPanel and its ship area are fetched from the tab root. curShipInfo_ is read
        // before RefreshLogos, which compares config ids against its logo id.
        shipTabsPanel_ = (ShipTabsPanel)(root_.GetComponent());
        shipArea_ = shipTabsPanel_.shipArea;
        shipArea_.gameObject.SetActive(true);
        shipArea_.InitForShow();
        //创建展示对象

        candidates_ = WarShipManager.GetInstance().GetAvailShipInfo();
        curShipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
        RefreshLogos();
        shipBeh_ = ShipFactory.GetInstance().BuildShip(curShipInfo_, (int)SailColorType.None, 0, 0);
        shipArea_.gameObject.SetActive(true);
        shipArea_.SetCenterShip(shipBeh_.gameObject);
        SetName(curShipInfo_);
        selectedObj.active = (WarShipManager.GetInstance().IsEquiped(curShipInfo_));

        logoId_ = curShipInfo_.GetLogoId();
        logoColor_ = curShipInfo_.GetLogoColor();

        InitColor();

        UIEventListener.Get(equipBtnObj).onClick = OnUse;

        

        // The page dots show the ship's position in candidates_, for example index 2 of 5.
        int index = candidates_.IndexOf(curShipInfo_);
        shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);

    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
    }

    private void RefreshData()
    {
        // candidates_ stays null until NextFrame has run, so refresh events before then are
        // ignored.
        if (candidates_ == null)
        {
            return;
        }

        candidates_ = WarShipManager.GetInstance().GetAvailShipInfo();
        foreach (WarShipInfo item in candidates_)
        {
            // Rebinds curShipInfo_ to the fresh object with the same hash id, so later logo and
            // colour changes act on current data. If no object matches, the old one is kept.
            if (item.GetHashId() == curShipInfo_.GetHashId())
            {
                curShipInfo_ = item;
                break;
            }
        }
    }

    private void OnUse(GameObject useObj)
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_USE_SUIT_SAIL, new CSharpCallbackFun(OnUseSuccess));
        cmd.AddField("sailLogo", logoId_);
        cmd.AddField("color", logoColor_);
        cmd.AddField("suitId", curShipInfo_.GetId());
        SocketManager.GetInstance().Send(cmd);
    }

    private void OnUseSuccess(JsonValue json)
    {
        curShipInfo_.UseLogo(logoId_, logoColor_);
        useLogoContent_.UseItem(false);
        useLogoContent_ = selectLogoContent_;
        useLogoContent_.UseItem(true);

        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_suit_confirm_use"));
    }

    private void RefreshLogos()
    {
        selectLogoContent_ = null;
        foreach (WarshipLogoContent item in logoList_)
        {
            // DestroyImmediate removes the old cells at once, so container.Reposition below lays
            // out only the new ones. Destroy would wait until the end of the frame.
            DestroyImmediate(item.gameObject);
        }
        logoList_.Clear();

        SailPartType[] logoTypes = SailFactory.GetInstance().GetLogoParts();
        Dictionary<int, SailPartType> typeMap = new Dictionary<int, SailPartType>();
        foreach (SailPartType type in logoTypes)
        {
            // Maps part id to part. A repeated id keeps the last part.
            typeMap[type.id_] = type;
        }

        



        WarshipLogoContent defaultItem =  WarshipLogoContent.CreateDefault(preLogoItem, container.gameObject);
        logoList_.Add(defaultItem);

        UIEventListener.Get(defaultItem.gameObject).onClick = SelectLogoContent;

        RequireConfig[] configs = SuitManager.GetInstance().GetSailLogoConfigArray();
        // Sorting uses RequireConfig's own comparison, which sets the order of the cells after the
        // default.
        Array.Sort(configs);
        foreach (RequireConfig config in configs)
        {
            // A config with no sail part of the same id gets no cell.
            if (!(typeMap.ContainsKey(config.id_)))
            {
                continue;
            }
            SailPartType logo = typeMap[config.id_];
            WarshipLogoContent content = WarshipLogoContent.Create(preLogoItem, container.gameObject, logo, config);
            logoList_.Add(content);
            UIEventListener.Get(content.gameObject).onClick = SelectLogoContent;
            if (config.id_ == curShipInfo_.GetLogoId())
            {
                selectLogoContent_ = content;
                useLogoContent_ = content;
                useLogoContent_.UseItem(true);
            }
        }
        container.Reposition();

        // If the ship's logo id matched no config, the default cell is selected and marked in use.
        if (selectLogoContent_ == null)
        {
            selectLogoContent_ = defaultItem;
            useLogoContent_ =  defaultItem;
            useLogoContent_.UseItem(true);
        }


        InitColor();
        StartCoroutine(MoveToCurrent(false));
    }

    private void SelectLogoContent(GameObject go)
    {

        // A locked logo opens the detail panel when it cannot be bought. If it can be bought, the
        // buy panel opens with the cell's SuccessBuy as the purchase callback. Either way the
        // selection does not change.
        WarshipLogoContent item = go.GetComponent<WarshipLogoContent>();

        if (!item.IsPermitUse())
        {
            if (!item.IsPermitBuy())
            {
                SailLogoDetailController.Create(preDetailPanel, item.GetLogoConfig(), item.GetLogoPartType());
            }
            else
            {
				SailLogoItemBuyPanel.Create(preBuyPanel, item.GetLogoConfig(), item.GetLogoPartType(), new CSharpCallbackFun(item.SuccessBuy));
            }

            return;
        }
        else
        {
            selectLogoContent_.SelectItem(false);
            selectLogoContent_ = item;
            selectLogoContent_.SelectItem(true);
            // The default cell has no config, so it maps to logo id 0.
            if (selectLogoContent_.GetLogoConfig() != null)
            {
                logoId_ = selectLogoContent_.GetLogoConfig().id_;
            }
            else
            {
                logoId_ = 0;
            }

            ShipFactory.GetInstance().UpdateShipLook(shipBeh_, curShipInfo_, logoId_, logoColor_, (int)SailColorType.None, 0);
        }
    }

    private IEnumerator MoveToCurrent(bool isBack)
    {
        // Waits a frame first so the grid layout is in place before the used cell's position is
        // read.
        yield return 2;
        if (isBack || (logoId_> 5) )
        {
            // Tweens the scroll view's Move so the used cell's x lands at the panel origin, so a
            // cell at x 600 moves the panel to -600. This runs on every ship change, but on a logo
            // refresh only when logoId_ exceeds 5.
            float destPosX = -useLogoContent_.transform.localPosition.x;
            HOTween.To(dragPanel, moveTime, new TweenParms().Prop("Move", new Vector3(destPosX, 0, 0))).Play();
        }
    }

    private void OnSelectColor(GameObject colorBtnObject)
    {
        IdContainer container = colorBtnObject.GetComponent<IdContainer>();

        // Picking the colour already chosen does nothing.
        if (logoColor_ == container.id)
        {
            return;
        }

        logoColor_ = container.id;

        Destroy(selectColorFlag_);
        
        selectColorFlag_ = HTUtility.BuildPrefab(preColorUseFlag, container.transform);
        ShipFactory.GetInstance().UpdateShipLook(shipBeh_, curShipInfo_, logoId_, logoColor_, (int)SailColorType.None, 0);
    }


    private WarShipInfo GetNextShipInfo(WarShipInfo warshipInfo)
    {
        int curIndex = candidates_.IndexOf(warshipInfo);
        // Wraps forward: with 5 candidates, index 4 goes to 0.
        curIndex = (curIndex + 1) % candidates_.Count;
        WarShipInfo next = candidates_[curIndex];
        return next;
    }

    private WarShipInfo GetPreShipInfo(WarShipInfo warshipInfo)
    {
        int curIndex = candidates_.IndexOf(warshipInfo);
        curIndex--;
        // Wraps backward: index 0 becomes -1 and then Count-1, so with 5 candidates it goes to 4.
        if (curIndex < 0)
        {
            curIndex = candidates_.Count + curIndex;
            BJDebug.Log("cur index is " + curIndex);
        }
      
        WarShipInfo pre = candidates_[curIndex];
        return pre;

    }

    private void SetName(WarShipInfo warshipInfo)
    {
        // Ids under 100 show only the suit name. Other ids show the name together with the ship
        // level.
        if (warshipInfo.GetId() < 100)
        {
            nameTxt.Replace(LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId())));
        }
        else
        {
            nameTxt.Refresh(LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId())), warshipInfo.GetLevel().ToString());
        }
    }
}
