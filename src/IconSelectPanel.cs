/*
 * Builds a scrollable grid of player icons and lets the player pick, buy or inspect them.
 * IconSelectPanel.Create loads the panel prefab. Init sorts the icon configs, skips one icon
 * chosen by the player's sex and creates an IconSelectItemController per icon, laid out from three
 * sample objects. Each item shows its locked, priced, VIP-gated or selected state from PlayerInfo.
 * Selecting an owned icon sends ON_USE_ICON, and the reply updates PlayerInfo. The panel tracks
 * one selected item: an item's SetSelect(true) reports to SelectItem, which deselects the previous
 * one.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;
using System.Collections.Generic;
using System;

public class IconSelectItemController : MonoBehaviour
{
    public GameObject selectObj_;
    public GameObject lockObj_;
    public Transform iconTrans_;

    public GameObject requireCurrencyObj_;
    public Transform requireCurrencyIcon_;
    public UILabel requireCurrencyValue_;

    public GameObject vipRequireObj_;
    public UILabel vipLabel_;

    IconConfigHelper requireConfigHelper_ = new IconConfigHelper();
    RequireConfig iconConfig_;
    bool isSelect_;

    IconSelectPanel iconSelectPanel_;

    public GameObject preDetailPanel_;
    public GameObject preBuyPanel_;

    private const string ATLAS_NAME = "Atlas/PlayerIconAtlas";
    private const string ATLAS_GRAY_NAME = "Atlas/PlayerIconGrayAtlas";
    public static IconSelectItemController Create(GameObject preItem, RequireConfig iconConfig, IconSelectPanel iconSelectPanel)
    {
        // The copy is parented under the panel's dragPanel so it scrolls with it.
        GameObject d_item = (GameObject)GameObject.Instantiate(preItem);
        NGUIUtility.SetParent(d_item, iconSelectPanel.dragPanel.gameObject);
        d_item.transform.localPosition = NGUIUtility.GetRefineVec(d_item.transform.localPosition, Vector3Flag.z, -1);

        IconSelectItemController iconItmeController = d_item.GetComponent<IconSelectItemController>();
        iconItmeController.Init(iconConfig, iconSelectPanel);

        return iconItmeController;
    }

    public void Init(RequireConfig iconConfig, IconSelectPanel iconSelectPanel)
    {
        // The panel must be stored before RefreshItem, because RefreshItem may call
        // SetSelect(true), which calls back into iconSelectPanel_.
        iconConfig_ = iconConfig;
        iconSelectPanel_ = iconSelectPanel;
        RefreshItem();
    }

    public void RefreshItem()
    {
        // The VIP badge is hidden first and shown again below only when the icon's vipLevel_
        // exceeds the player's VIP level.
        vipRequireObj_.SetActive(false);
        SetSelect(PlayerInfo.GetInstance().GetIcon() == iconConfig_.id_);

        // An icon is locked only when its requirement is not met and the player does not already
        // own it; owned icons show in color even if the requirement fails.
        if (!requireConfigHelper_.IsPermitUse(iconConfig_) && !PlayerInfo.GetInstance().IsInIcons(iconConfig_.id_))
        {
            NGUIUtility.SetPlayerIconGray(iconTrans_, iconConfig_.id_, false);
            lockObj_.SetActive(true);

            if (requireConfigHelper_.IsPermitBuy(iconConfig_))
            {
                requireCurrencyObj_.SetActive(true);
                NGUIUtility.SetSprite(MoneyTypeHelper.GetCurrencyIconName(iconConfig_.moneyType_), requireCurrencyIcon_);
                requireCurrencyValue_.text = CurrencyUtility.CutDownNum(iconConfig_.moneyCount_);
            }
            else
            {
                requireCurrencyObj_.SetActive(false);
            }
        }
        else
        {
            NGUIUtility.SetPlayerIcon(iconTrans_, iconConfig_.id_, false);
            lockObj_.SetActive(false);
            requireCurrencyObj_.SetActive(false);
        }

        if (iconConfig_.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
        {
            vipRequireObj_.SetActive(true);
            vipLabel_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_icon_need_vip"), iconConfig_.vipLevel_.ToString());   
        }
    }

    public void SetSelect(bool isSelect)
    {
        isSelect_ = isSelect;
        if (isSelect_)
        {
            selectObj_.SetActive(true);
            // Reporting to the panel makes it deselect the previously selected item, so at most
            // one stays selected.
            iconSelectPanel_.SelectItem(this);
        }
        else
        {
            selectObj_.SetActive(false);
        }
    }

    public bool IsSelect()
    {
        return isSelect_;
    }

    public void OnSelectIcon()
    {
        // A locked icon that cannot be bought opens the detail panel, and a locked icon that can
        // be bought opens the buy panel. An owned or permitted icon that is not yet selected asks
        // the server to switch, and clicking the current icon does nothing.
        if (!requireConfigHelper_.IsPermitUse(iconConfig_) && !PlayerInfo.GetInstance().IsInIcons(iconConfig_.id_))
        {
            if (!requireConfigHelper_.IsPermitBuy(iconConfig_))
            {
                IconDetailPanel.Create(preDetailPanel_, iconConfig_, this);
            }
            else
            {
                IconBuyPanel.Create(preBuyPanel_, iconConfig_);
                
            }
        }
        else if (!isSelect_)
        {
            OnRequireSelect();
        }
    }

    public void OnRequireSelect()
    {   
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_USE_ICON, OnUseIcon);
        command.AddField("icon", iconConfig_.id_);
        SocketManager.GetInstance().Send(command);
    }

    public void OnUseIcon(MiniJson.JsonValue json)
    {
        // The reply's icon and icon list are written to PlayerInfo before selecting, so later
        // refreshes of other items see the new state.
        PlayerInfo.GetInstance().SetIcon(json.Get("icon").GetInt());
        PlayerInfo.GetInstance().SetIcons(json.Get("icons"));
        SetSelect(true);
    }
}

public class IconSelectPanel : UIRootComponent
{
    private const string GUI_PATH = "GUI/User/IconSelectPanel";

    private const float TIME_MOVE = 0.5f;
    private const int GIRL = 2;
    private const int BOY = 1;


    public UILabel closeLabel_;
    public UILabel titleLabel_;

    public GameObject preIconSelectItem;
    public GameObject sample1;
    public GameObject sample2;
    public GameObject sample3;

    protected IconSelectItemController selectItem_;

    protected List<IconSelectItemController> items_ = new List<IconSelectItemController>();
    
    private float columnDist_;
    private float rowDist_;


    public static IconSelectPanel Create()
    {
        GameObject d = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        IconSelectPanel s = d.GetComponent<IconSelectPanel>();
        s.Init();
        return s;
    }
    public void Init()
    {
        closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        titleLabel_.text = LanguageManager.GetInstance().GetText("dialog_icon_select_title");

        // Column and row spacing come from sample offsets: sample2 sits one column right of
        // sample1, and sample3 sits one row from it.
        columnDist_ = sample2.transform.localPosition.x - sample1.transform.localPosition.x;
        rowDist_ = sample3.transform.localPosition.y - sample1.transform.localPosition.y;

        IconConfig[] configs = IconManager.GetInstance().GetIconConfigArray();

        float start_x = 0;
        float start_y = 0;

        // Sorting uses IconConfig's own comparison, and the sorted order decides each icon's grid
        // position.
        Array.Sort<IconConfig>(configs);

        int removeId = GetRemoveIconId();

        int i = 0;
        foreach (IconConfig iconConfig in configs)
        {
            if (iconConfig.iconId_ == removeId)
            {
                continue;
            }
            IconSelectItemController iconSelectItem = IconSelectItemController.Create(preIconSelectItem, iconConfig, this);
            Transform iconSelectTrans = iconSelectItem.transform;

            iconSelectTrans.localScale = sample1.transform.localScale;

            Vector3 postion = iconSelectTrans.localPosition;
            postion.x = sample1.transform.localPosition.x + start_x;
            postion.y = sample1.transform.localPosition.y + start_y;
            iconSelectTrans.localPosition = postion;
            iconSelectTrans.gameObject.name = iconConfig.order_ + " " + iconConfig.id_;
            items_.Add(iconSelectItem);

            // Fills two rows column by column: item 0 at offset (0,0), item 1 at (0,rowDist_),
            // item 2 at (columnDist_,0), and so on.
            if (i % 2==0)
            {
                start_y = rowDist_;
            }
            else
            {
                start_y = 0;
                start_x += columnDist_;
            }
            i++;
        }
        // The samples serve only as layout references and are hidden once the grid is built.
        sample1.SetActive(false);
        sample2.SetActive(false);
        sample3.SetActive(false);
    }

    public override void NextFrame()
    {
        MoveToCurrent();
    }

    private void MoveToCurrent()
    {
        int id = PlayerInfo.GetInstance().GetIcon();
        // For icon ids above 8, tweens the drag panel's Move property to the negative x of the
        // selected item over TIME_MOVE. This needs selectItem_ to be set, which happens only if
        // some item matched the player's icon during Init.
        if (id > 8)
        {
            float x = -selectItem_.transform.localPosition.x;
            
            HOTween.To(dragPanel, TIME_MOVE, new TweenParms().
                Prop("Move", new Vector3(x, 0, 0))).
                Play();
        }
    }
    public void SelectItem(IconSelectItemController iconSelectItem)
    {
        // Selecting the already-selected item again does not deselect it.
        if (selectItem_ != null && iconSelectItem != selectItem_)
        {
            selectItem_.SetSelect(false);
        }
        selectItem_ = iconSelectItem;
    }

    public override void NextSecFrame()
    {
        DetectDragPanelMove();
    }

    public override void OnResume()
    {
        base.OnResume();
        // Refreshing every item on resume picks up ownership, VIP and current-icon changes from
        // PlayerInfo.
        foreach (IconSelectItemController item in items_)
        {
            item.RefreshItem();
        }
    }

    public void OnClose()
    {
        this.End();
    }

    public int GetRemoveIconId()
    {
        // A boy player skips icon 2 and a girl skips icon 1; any other sex value returns 0.
        if (PlayerInfo.GetInstance().GetSex() == BOY)
        {
            return 2;
        } 
        else if (PlayerInfo.GetInstance().GetSex() == GIRL)
        {
            return 1;
        }
        return 0;
    }
}
