/*
 * Runs a society logo shop panel: a scrolling list of badge logos split into two tabs, a detail
 * area with price, limit and remaining count, and one action button that either buys or applies
 * the selected logo. Awake wires the buttons, subscribes to the manager's buy and apply events
 * under this instance's id, then fills static labels and builds the list. InitLogo rebuilds the
 * list items and selects one, and OnLogoSelectedEventHandler fills the details and picks the
 * button's label and click handler. Buy and apply requests go to SocietyManager, and the buy event
 * handler then charges money locally and refreshes the selected logo's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class SocietyLogoPanelController : MonoBehaviour
{
    public UISprite normalSpBg;
    public UISprite spacielSpBg;

    public UILabel labPrice;
    public UILabel labLimit;
    public UILabel labLeft;
    public UILabel labDesc;
    public UILabel labBtnName;
    public UISprite labIcon;

    public UITexture texLogo;
    public GameObject btnApply;
    public GameObject btnClose;
    public GameObject btnNormal;
    public GameObject btnSpecial;
    public UISprite sprNormal;
    public UISprite sprSpecial;
	public GameObject logoPerab;

    public UILabel logoTitle;
    public UILabel logoNormalName;
    public UILabel logoSpecialName;
	public UITable container;
	public UIScrollView dragPanel;

    public UILabel tagLeft;
    public UILabel tagLimit;
    public UILabel tagPrice;
    public UILabel tagCustomLogoTitle;
    public UILabel tagUITilteLabel;

    public WidgetsSequence priceSequence;
    public WidgetsSequence limitSequence;
    public WidgetsSequence leftSequence;
    /// <summary>
    /// Added to the negated local x of the selected item to get the scroll target, used only when
    /// the selection sits past the sixth item.
    /// </summary>
    public int moveOffset = 300;
    /// <summary>
    /// Item currently highlighted; the buy handler and the buy event read its id, so they rely on
    /// InitLogo having selected something first.
    /// </summary>
    private SocietyLogoContent lastSelectedLogo;
    /// <summary>
    /// True shows configs whose count limit is anything but 1; false shows only configs whose count
    /// limit is exactly 1.
    /// </summary>
    private bool isNoramlIcon = true;
    /// <summary>
    /// Items created by the latest InitLogo pass, destroyed at the start of the next pass.
    /// </summary>
    private List<GameObject> scrollCache = new List<GameObject>();
    private static float TIME_MOVE = 0.5f;

    public static SocietyLogoPanelController Create()
    {
        // Instantiates the panel prefab from Resources and hands back the controller on its root
        // object.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Society/UISocietyLogoPanel"));
        SocietyLogoPanelController ctrl = obj.GetComponent<SocietyLogoPanelController>();

        return ctrl;
    }

    public void Awake()
    {
        // The apply button starts as a buy button; selection and the buy event later swap its
        // onClick between buying and applying.
        UIEventListener.Get(btnApply).onClick = OnBuyClickEventHandler;
        UIEventListener.Get(btnClose).onClick = OnCloseClickEventHandler;
        UIEventListener.Get(btnNormal).onClick = OnNormalEventHandler;
        UIEventListener.Get(btnSpecial).onClick = OnSpecialEventHandler;

        // Both listeners are keyed by the instance id string so OnDestroy removes only this
        // panel's subscriptions; this one runs after a purchase succeeds and refreshes the
        // still-selected logo.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_BUY_LOGO", ()=>{
            SocietyLogoConfig logoCfg = SocietyManager.GetInstance().GetLogoConfig(lastSelectedLogo.GetId());
            SocietyLogoInfo logoInfo = SocietyManager.GetInstance().GetSocietyLogoCache();
            SocietyLogoItemInfo logoItemInfo = logoInfo.GetLogoByID(lastSelectedLogo.GetId());
            SocietyLogoItemUserInfo logoUser = logoInfo.GetLogoUserByID(lastSelectedLogo.GetId());

            if(logoCfg != null)
            {
                MoneyTypeHelper.CutDown(logoCfg.GetMoneyType(),logoCfg.GetMoneyCount(),true);
            }

            if(logoCfg != null)
            {

                // Remaining count is limit minus bought, clamped at zero, e.g. limit 3 with 5
                // bought shows 0.
                int boughtCount = logoItemInfo == null ? 0 : logoItemInfo.GetBoughtCount();
                int left = logoCfg.GetCountLimit() - boughtCount;
                left = left > 0 ? left : 0;
                // A limit of 0 or -1 is shown as no limit, and free logos have no stock to count,
                // so the remaining row is hidden in those cases.
                if(logoCfg.GetCountLimit() == 0 || logoCfg.GetMoneyCount() == 0 || logoCfg.GetCountLimit() == -1)
                {
                    labLeft.gameObject.SetActive(false);
                    tagLeft.gameObject.SetActive(false);
                }
                else
                {
                    labLeft.gameObject.SetActive(true);
                    tagLeft.gameObject.SetActive(true);
                    labLeft.text = left.ToString();
                }
            }

            // Members whose duty is 2 are refused by the apply handler, so the button is hidden
            // for them instead of turning into apply.
            if(SocietyManager.GetInstance().GetMySocietyDuty() != 2)
            {
                labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_apply_tag");
                UIEventListener.Get(btnApply).onClick = OnApplyClickEventHandler;
            }
            else
            {
                btnApply.SetActive(false);
            }

            // && binds tighter than ||, so a free logo unlocks whether or not a purchase is
            // recorded.
            if(logoItemInfo != null && logoItemInfo.GetIsBought() == 1 || logoCfg.GetMoneyCount() == 0)
            {
                lastSelectedLogo.SetItemLock(false);
            }
            else
            {
                lastSelectedLogo.SetItemLock(true);
            }

            // Description priority matches the selection handler: a named buyer first, then on the
            // special tab the player and society holding the logo, otherwise blank.
            if(logoItemInfo != null && !string.IsNullOrEmpty(logoItemInfo.GetBuyer()))
            {
                string desc = string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip"),logoItemInfo.GetBuyer());
                labDesc.text = desc;

            }
            else if(!isNoramlIcon && logoUser != null && logoInfo.IsContainLogo(logoUser.GetLogoID()))
            {
                string desc = string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip_2"),logoUser.GetPlayer(),logoUser.GetSocietyName());
                labDesc.text = desc;
            }
            else
            {
                labDesc.text = string.Empty;
            }

            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_buy_success"));
        },GetInstanceID().ToString());

        SocietyManager.GetInstance().AddEventListener("SOCIETY_APPLY_LOGO",()=>
                                                      {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_apply_success"));
        },GetInstanceID().ToString());

        // Labels are reset before the list is built, because building the list selects an item
        // that overwrites these labels.
        InitUI();
        InitLogo();
    }

    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_BUY_LOGO",GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_APPLY_LOGO",GetInstanceID().ToString());
    }

    private void InitUI()
    {
        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_buy_tag");
        labPrice.text = string.Empty;
        labLimit.text = string.Empty;
        labLeft.text = string.Empty;
        labDesc.text = string.Empty;

        tagLeft.text = LanguageManager.GetInstance().GetText("society_logo_left_tag") + ":";
        tagLimit.text = LanguageManager.GetInstance().GetText("society_logo_limit_tag") + ":";
        tagPrice.text = LanguageManager.GetInstance().GetText("society_logo_price_tag") + ":";

        logoTitle.text = LanguageManager.GetInstance().GetText("society_logo_name_tag");
        tagCustomLogoTitle.text = LanguageManager.GetInstance().GetText("society_logo_define");
        tagUITilteLabel.text = LanguageManager.GetInstance().GetText("society_logo_society_tile");
        logoNormalName.text = LanguageManager.GetInstance().GetText("society_logo_normal_name");
        logoSpecialName.text = LanguageManager.GetInstance().GetText("society_logo_special_name");
    }

    /// <summary>
    /// Rebuilds the list for the active tab, selects the society's current logo or else the first
    /// shown one, and scrolls toward it.
    /// </summary>
    private void InitLogo()
    {
        SocietyLogoConfig[] logoCfgArry = SocietyManager.GetInstance().GetLogoConfigArray();
        SocietyLogoInfo logoInfo = SocietyManager.GetInstance().GetSocietyLogoCache();
        SocietyInfo societyInfo = SocietyManager.GetInstance().GetSocietyInfo();

        GameObject selctItem = null;
        SocietyLogoConfig selectLogo = null;
        SocietyLogoConfig defaultLogo = null;
        int index = 0;
        // Sorts a copy so the manager's array order is untouched; the order comes from the config
        // type's own comparison.
        List<SocietyLogoConfig> logoCfgList = new List<SocietyLogoConfig>(logoCfgArry);
        logoCfgList.Sort();
        // Old items are destroyed immediately rather than at end of frame, so the Reposition below
        // lays out an empty table.
        for(int j=0;j<scrollCache.Count;j++)
        {
            BJDebug.Log("xxxx");
            DestroyImmediate(scrollCache[j]);
        }
        scrollCache.Clear();
		container.Reposition ();
        // The template is active only while items are created from it and is hidden again
        // afterwards.
        NGUITools.SetActive(logoPerab.gameObject, true);
        for(int i=0;i<logoCfgList.Count;i++)
        {
            SocietyLogoConfig logoCfg = logoCfgList[i];
            // Tab filter, e.g. configs with limits 0, -1 and 5 go to the normal tab, while a limit
            // of 1 goes only to the special tab.
            if(isNoramlIcon)
            {
                if(logoCfg.GetCountLimit() == 1)
                    continue;
            }
            else
            {
                if(logoCfg.GetCountLimit() != 1)
                    continue;
            }

            // The first config that passes the filter is the fallback selection when the society's
            // logo is not in this tab.
            if(defaultLogo == null)
                defaultLogo = logoCfg;

            SocietyLogoContent logoContent = SocietyLogoContent.Create(logoPerab,container.gameObject,logoCfg.GetLogoId());

            scrollCache.Add(logoContent.gameObject);

            // The society's current logo is selected and its position in the list is kept for the
            // scroll decision below.
            if(societyInfo.GetSocietyLogoID() == logoCfg.GetLogoId())
            {
                OnLogoSelectedEventHandler(logoContent.gameObject);
                selctItem = logoContent.gameObject;
                selectLogo = logoCfg;
                index = scrollCache.Count-1;
            }

            SocietyLogoItemInfo logoItemInfo = logoInfo.GetLogoByID(logoCfg.GetLogoId());
            // Items stay locked unless bought or free.
            if(logoItemInfo != null && logoItemInfo.GetIsBought() == 1 || logoCfg.GetMoneyCount() == 0)
            {
                logoContent.SetItemLock(false);
            }
            else
            {
                logoContent.SetItemLock(true);
            }
            UIEventListener.Get(logoContent.gameObject).onClick = OnLogoSelectedEventHandler;

        }

        NGUITools.SetActive(logoPerab.gameObject, false);
		container.Reposition ();

        if(selctItem == null)
        {
            selctItem = scrollCache[0].gameObject;
            OnLogoSelectedEventHandler(selctItem);
            selectLogo = defaultLogo;
        }
        BJDebug.Log("index is "+index);
        // Only a selection beyond the sixth item scrolls, e.g. an item at local x 900 with
        // moveOffset 300 gives a target of -600; the fallback path keeps index 0 and scrolls to 0.
        if(index > 5)
        {
            float offset = -selctItem.transform.localPosition.x + moveOffset;
            StartCoroutine(MoveToCurrent((int)offset));
        }
        else
        {
            StartCoroutine(MoveToCurrent(0));
        }
    }

	/// <summary>
	/// Yields one frame before tweening so the table layout from Reposition is in place, then
	/// tweens dragPanel's Move property to the target x over TIME_MOVE.
	/// </summary>
	IEnumerator MoveToCurrent(int destPosX)
	{
        yield return 2;
		HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(destPosX, 0, 0))).Play();
	}

    private void OnApplyClickEventHandler(GameObject go)
    {
        // Repeats the duty check because the button handler can be reached without reselection.
        if(SocietyManager.GetInstance().GetMySocietyDuty() == 2)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_duty_is_not_enough"));
            return;
        }

        if(lastSelectedLogo != null)
        {
            SocietyManager.GetInstance().PullSocietyApplyLogo(lastSelectedLogo.GetId());
        }
    }

    private void OnBuyClickEventHandler(GameObject go)
    {
        SocietyLogoConfig logoCfg = SocietyManager.GetInstance().GetLogoConfig(lastSelectedLogo.GetId());
        SocietyLogoInfo logoInfo = SocietyManager.GetInstance().GetSocietyLogoCache();
        SocietyLogoItemInfo logoItemInfo = logoInfo.GetLogoByID(lastSelectedLogo.GetId());

        if(logoCfg == null)
        {
            return;
        }

        // Checks run in order: enough money, then not already bought; only then is the request
        // sent, and the local charge happens later in the buy event handler.
        if(!MoneyTypeHelper.CheckEnough(logoCfg.GetMoneyType(),logoCfg.GetMoneyCount()))
        {
            WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(logoCfg.GetMoneyType()));
            return;
        }

        if(logoItemInfo != null && logoItemInfo.GetIsBought() > 0)
        {
            BJDebug.Log("是否已经购买过"+LanguageManager.GetInstance().GetText("society_logo_has_buy"));
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_has_buy"));
            return;
        }

        if(lastSelectedLogo != null)
        {
            SocietyManager.GetInstance().PullSocietyBuyLogo(lastSelectedLogo.GetId());
        }
    }

    private void OnCloseClickEventHandler(GameObject go)
    {
        GetComponent<UIRootComponent>().EndWithMask();
    }

    /// <summary>
    /// Moves the highlight to the clicked item and fills the detail area and action button from its
    /// config and the cached purchase data.
    /// </summary>
    private void OnLogoSelectedEventHandler(GameObject go)
    {
        if(lastSelectedLogo)
        {
            lastSelectedLogo.SelectItem(false);
        }
        SocietyLogoContent logo = go.GetComponent<SocietyLogoContent>();
        logo.SelectItem(true);
        lastSelectedLogo = logo;
        SocietyLogoConfig logoCfg = SocietyManager.GetInstance().GetLogoConfig(logo.GetId());
        SocietyLogoInfo logoInfo = SocietyManager.GetInstance().GetSocietyLogoCache();
        SocietyLogoItemInfo logoItemInfo = logoInfo.GetLogoByID(logo.GetId());
        SocietyLogoItemUserInfo logoUser = logoInfo.GetLogoUserByID(logo.GetId());

        if(logoCfg != null)
        {
            int boughtCount = logoItemInfo == null ? 0 : logoItemInfo.GetBoughtCount();
            int left = logoCfg.GetCountLimit() - boughtCount;
            left = left > 0 ? left : 0;

            // The logo image is loaded from the texture path of the badge part whose id matches
            // the logo.
            SailPartType part = SailFactory.GetInstance().GetBadgePart(logo.GetId());
            texLogo.mainTexture = (Resources.Load(part.texturePath_) as Texture2D);
            string limitValue = logoCfg.GetCountLimit() == 0 || logoCfg.GetCountLimit() == -1? LanguageManager.GetInstance().GetText("society_logo_no_limit_tag") : logoCfg.GetCountLimit().ToString();
            // A price of 0 is displayed as the free text instead of a number.
            string moneyValue = logoCfg.GetMoneyCount() == 0 ? LanguageManager.GetInstance().GetText("society_logo_free_tag") : logoCfg.GetMoneyCount().ToString();

            if(logoItemInfo != null && !string.IsNullOrEmpty(logoItemInfo.GetBuyer()))
            {
                string desc = string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip"),logoItemInfo.GetBuyer());
                labDesc.text = desc;

            }
            else if(!isNoramlIcon && logoUser != null && logoInfo.IsContainLogo(logoUser.GetLogoID()))
            {
                string desc = string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip_2"),logoUser.GetPlayer(),logoUser.GetSocietyName());
                labDesc.text = desc;
            }
            else
            {
                labDesc.text = string.Empty;
            }
            labLimit.text = limitValue;
            labPrice.text = moneyValue;
            if(logoCfg.GetMoneyCount() != 0)
            {
                // A coin money type shows the coin sprite and any other type shows the diamond
                // sprite.
                labIcon.spriteName = logoCfg.GetMoneyType() == MoneyType.Coin ? "coin" : "diamond";
            }
            else
            {
                labIcon.spriteName = string.Empty;
            }
            priceSequence.Refresh();
            limitSequence.Refresh();
            leftSequence.Refresh();

            if(logoCfg.GetCountLimit() == 0 || logoCfg.GetMoneyCount() == 0 || logoCfg.GetCountLimit() == -1)
            {
                labLeft.gameObject.SetActive(false);
                tagLeft.gameObject.SetActive(false);
            }
            else
            {
                labLeft.gameObject.SetActive(true);
                tagLeft.gameObject.SetActive(true);
                labLeft.text = left.ToString();
            }


            // Button rules: for a priced logo, duty 2 gets buy or nothing once bought, and others
            // get buy until bought and apply after; for a free logo, duty 2 gets no button and
            // others get apply.
            if(logoCfg.GetMoneyCount() > 0)
            {
                btnApply.SetActive(true);
                if(SocietyManager.GetInstance().GetMySocietyDuty() == 2)
                {
                    if(logoItemInfo != null && logoItemInfo.GetIsBought() == 1)
                    {
                        btnApply.SetActive(false);
                    }
                    else
                    {
                        btnApply.SetActive(true);
                        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_buy_tag");
                        UIEventListener.Get(btnApply).onClick = OnBuyClickEventHandler;
                    }
                }
                else
                {
                    if(logoItemInfo != null && logoItemInfo.GetIsBought() == 1)
                    {
                        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_apply_tag");
                        UIEventListener.Get(btnApply).onClick = OnApplyClickEventHandler;
                    }
                    else
                    {
                        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_buy_tag");
                        UIEventListener.Get(btnApply).onClick = OnBuyClickEventHandler;
                    }
                }
            }
            else
            {
                if(SocietyManager.GetInstance().GetMySocietyDuty() != 2)
                {
                    btnApply.SetActive(true);
                    labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_apply_tag");
                    UIEventListener.Get(btnApply).onClick = OnApplyClickEventHandler;
                }
                else
                {
                    btnApply.SetActive(false);
                }

            }


        }
    }

    /// <summary>
    /// Ignores a click on the tab already shown; otherwise swaps tab sprites and backgrounds, then
    /// rebuilds the list, which redoes the selection and scroll.
    /// </summary>
    private void OnNormalEventHandler(GameObject go)
    {
        if(isNoramlIcon)
        {
            return;
        }
        BJDebug.Log("OnNormalEventHandler");
        sprNormal.spriteName = NGUIUtility.TAB_SELECT_NAME;
        sprSpecial.spriteName = NGUIUtility.TAB_NORMAL_NAME;
        isNoramlIcon = true;
        normalSpBg.gameObject.SetActive(true);
        spacielSpBg.gameObject.SetActive(false);
        InitLogo();
    }
    private void OnSpecialEventHandler(GameObject go)
    {
        if(!isNoramlIcon)
        {
            return;
        }
        BJDebug.Log("OnSpecialEventHandler");
        sprNormal.spriteName = NGUIUtility.TAB_NORMAL_NAME;
        sprSpecial.spriteName = NGUIUtility.TAB_SELECT_NAME;
        isNoramlIcon = false;
        normalSpBg.gameObject.SetActive(false);
        spacielSpBg.gameObject.SetActive(true);
        InitLogo();
    }
}
