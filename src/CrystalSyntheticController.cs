/*
 * Runs the crystal merge tab. It lists the player's crystals, shows the selected crystal beside
 * the next one in its chain, checks the merge rules locally and sends a merge request to the
 * server. A selection travels from a list entry's callback into OnSelectItem, which refreshes the
 * detail side. On success the reply is applied, the views refresh, and a timed animation blocks
 * tab switching. On failure the views are redrawn from the current counts. RefreshItems first runs
 * from NextFrame; it builds the list once and afterwards only refreshes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

/**
 * 水晶合成的面板
 */
public class CrystalSyntheticController : TabItemController
{
    private const string GUI_PATH = "GUI/Crystal/CrystalSyntheticPanel";
    /// <summary>
    /// Renders a property as its type text followed by +value; for example, text T and value 50
    /// give "T +50".
    /// </summary>
    private const string PROP_FORMAT = "{0} +{1}";

    #region UI
    /// <summary>
    /// 水晶列表
    /// </summary>
    public UIGrid uiGrid;

    public Transform switchLabelTrans;

    public Transform destListLabelTrans;

    /// <summary>
    /// 前置文字描述
    /// </summary>
    public Transform tipConsumeCoinLabelTrans;

    /// <summary>
    /// 原水晶图标
    /// </summary>
    public Transform iconTrans;

    /// <summary>
    /// 原水晶名字
    /// </summary>
    public Transform nameTrans;

    /// <summary>
    /// 原水晶的数量
    /// </summary>
    public Transform numTrans;

    /// <summary>
    /// 原水晶的属性
    /// </summary>
    public Transform originCrystalTrans;

    /// <summary>
    /// 目标水晶的图标
    /// </summary>
    public Transform destIconTrans;

    /// <summary>
    /// 目标水晶名称
    /// </summary>
    public Transform destNameTrans;

    /// <summary>
    /// 目标水晶的数量
    /// </summary>
    public Transform destNumTrans;

    /// <summary>
    /// 目标水晶的属性
    /// </summary>
    public Transform destCrystalTrans;

    public UILabel leftTitleLabel;
    public UILabel rightTitleLabel;

    /// <summary>
    /// 合成动画
    /// </summary>
    public Animator syntheticAnim;

    public GameObject syntheticAnimObj;

    /// <summary>
    /// 背景
    /// </summary>
    public GameObject topBg;
    #endregion


    #region DATA
    /// <summary>
    /// The selected list entry, or null when nothing is chosen; RefreshUI blanks the detail side
    /// when it is null.
    /// </summary>
    private CrystalSyntheticListItemController currentItem_;

    private List<CrystalSyntheticListItemController> items_ = new List<CrystalSyntheticListItemController>();
    #endregion

    /// <summary>
    /// True while the merge animation plays; InActiveTab refuses to hide the tab during that time.
    /// </summary>
    private bool isAnim_;
    //---------------------------------------------------------------

    //工厂方法
    public static CrystalSyntheticController Create()
    {
        GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));

        CrystalSyntheticController cs = obj.GetComponent<CrystalSyntheticController>();
        cs.Init();
        return cs;
    }

    public void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_synthetic"), switchLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_current_crystal"), destListLabelTrans);

        leftTitleLabel.text = LanguageManager.GetInstance().GetText("dialog_title_label_current_spar");
        rightTitleLabel.text = LanguageManager.GetInstance().GetText("dialog_title_label_next_spar");
    }

    /// <summary>
    /// Fills the left side from the selected crystal and the right side from the config named by
    /// its next id. When no next config exists, the right side shows the max-level notice in its
    /// count label.
    /// </summary>
    private void RefreshUI()
    {
        if (currentItem_ == null)
        {
            NGUIUtility.SetLabelText(string.Empty, tipConsumeCoinLabelTrans);
            NGUITools.SetActive(iconTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, nameTrans);
            NGUIUtility.SetLabelText(string.Empty, numTrans);
            NGUIUtility.SetLabelText(string.Empty, originCrystalTrans);

            NGUITools.SetActive(destIconTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, destNameTrans);
            NGUIUtility.SetLabelText(string.Empty, destNumTrans);
            NGUIUtility.SetLabelText(string.Empty, destCrystalTrans);
        }
        else
        {
            CrystalItem item1 = currentItem_.GetItem();

            // The coin cost is looked up from the current crystal's level, and the crystal count
            // from a fixed global setting; both are format arguments of the notice text.
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_consume_notify"), 
                GlobalConfigManager.GetCrystalSyntheticCostCoin(item1.GetLevel()), GlobalConfigManager.CrystalSyntheticConsumeCrystal), tipConsumeCoinLabelTrans);

            NGUITools.SetActive(iconTrans.gameObject, true);
            KnapsackItemHelper item1Helper = KnapsackItemHelper.Create(item1.GetItem());
            NGUIUtility.SetSprite(item1Helper.GetIcon(), iconTrans, true);
            NGUIUtility.SetLabelText(item1Helper.GetName(), nameTrans);
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), item1.GetNum()), numTrans);
            NGUIUtility.SetLabelText(string.Format(PROP_FORMAT, item1.GetBattleProp().GetPropTypeText(), item1.GetBattleProp().GetValue()), originCrystalTrans);

            //判断是是否可以合成
            if (HasNextLevel(item1))
            {
                CrystalConfig nextConfig = GetNextConfig(item1);
                NGUITools.SetActive(destIconTrans.gameObject, true);
                // Target data is read from the knapsack by type, so the count shown is how many of
                // the next crystal the player holds.
                NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(nextConfig.GetKnapsackType()), destIconTrans, true);
                NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemName(nextConfig.GetKnapsackType()), destNameTrans);
                NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), 
                    KnapsackManager.GetInstance().GetItemNum(nextConfig.GetKnapsackType())), destNumTrans);
                NGUIUtility.SetLabelText(string.Format(PROP_FORMAT, nextConfig.GetBattleProp().GetPropTypeText(), nextConfig.GetBattleProp().GetValue()), destCrystalTrans);
            }
            else
            {
                NGUITools.SetActive(destIconTrans.gameObject, false);
                NGUIUtility.SetLabelText(string.Empty, destNameTrans);
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_max_limit_notify"), destNumTrans);
                NGUIUtility.SetLabelText(string.Empty, destCrystalTrans);
            }
        }
    }

    /// <summary>
    /// Unhighlights the old entry before highlighting the new one. Passing null clears the
    /// selection and empties the detail side.
    /// </summary>
    public void OnSelectItem(CrystalSyntheticListItemController item)
    {
        if (currentItem_ != null)
        {
            currentItem_.SetSelect(false);
        }
        currentItem_ = item;
        if (currentItem_ != null)
        {
            currentItem_.SetSelect(true);
        }

        RefreshUI();
    }

    /// <summary>
    /// Checks, in order, that a selection exists, that a next level exists, that there are enough
    /// crystals of this kind and that there is enough coin. The first check that fails shows a tip,
    /// and nothing is sent.
    /// </summary>
    public void OnSynthetic()
    {
        if (currentItem_ == null)
        {
            return;
        }

        CrystalItem item = currentItem_.GetItem();

        if (!HasNextLevel(item))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_max_limit_notify"));
            return;
        }

        // For example, if 3 crystals are required and 2 are held, the merge is refused.
        if (item.GetNum() < GlobalConfigManager.CrystalSyntheticConsumeCrystal)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), 
                KnapsackItemHelper.Create(item.GetItem()).GetName()));
            return;
        }

        if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.GetCrystalSyntheticCostCoin(item.GetLevel())))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }

        SocketNetCommand protocol = new SocketNetCommand(this, NetProtocol.ON_CABIN_SYNTHETIC_CRYSTAL,
            new SystemDelegate.NetDelegate(OnSyntheticSuccess), new SystemDelegate.NetDelegate(OnSyntheticFail));
        // Only the source crystal's id is sent; the server's reply decides the outcome.
        protocol.AddField("crystal", item.GetID());
        SocketManager.GetInstance().Send(protocol);
    }

    private void OnSyntheticSuccess(JsonValue jsonData)
    {
        // The reply is applied through NetUtility.ProcessCurrency before the refreshes read the
        // counts again.
        NetUtility.ProcessCurrency(jsonData, true);

        RefreshUI();

        RefreshItems();

        syntheticAnimObj.SetActive(true);
        // Tab switching stays blocked and isAnim_ stays set until FinishAnim runs 2.6 seconds
        // later.
        SetPermiteSwitch(false);
        isAnim_ = true;

        StartCoroutine(FinishAnim());
    }

    private void OnSyntheticFail(JsonValue jsonData)
    {
        // 如果水晶数量没了
        if (currentItem_.GetItem().GetNum() <= 0)
        {
            OnSelectItem(null);
        }
        else
        {
            RefreshUI();
        }
        RefreshItems();
    }

    public override void ActiveTab()
    {
        // Activation is refused while switching is blocked, for example during the merge
        // animation.
        if (!IsPermiteSwitch())
        {
            return;
        }

        NGUITools.SetActive(gameObject, true);

        base.ActiveTab();

        // Every activation starts with no selection.
        OnSelectItem(null);
    }

    public override void NextFrame()
    {
        base.NextFrame();

        RefreshItems();
    }

    public override void InActiveTab()
    {
        // Hiding is skipped while the animation runs, so the tab stays visible.
        if (isAnim_)
        {
            return;
        }

        base.InActiveTab();

        NGUITools.SetActive(gameObject, false);
    }

    private void RefreshItems()
    {
        // Entries are created only on the first call, from the knapsack's crystal group sorted by
        // KnapsackGroupComparer; later calls only refresh the existing entries.
        if (items_.Count == 0)
        {
            List<KnapsackItem> crystals = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
            crystals.Sort(new KnapsackGroupComparer());
            foreach (KnapsackItem item in crystals)
            {
                // Each entry wraps the result of CrystalManager.Get for its type, which attaches
                // the player's knapsack entry for that type.
                items_.Add(CrystalSyntheticListItemController.Create(CrystalManager.GetInstance().Get((int)item.GetItemType()), 
                    new CrystalSyntheticListItemController.CrystalSyntheticDelegate(OnSelectItem), uiGrid.gameObject));
            }
        }
        else
        {
            foreach (CrystalSyntheticListItemController c in items_)
            {
                c.Refresh();
            }
        }

        uiGrid.Reposition();

        bool hasCrystal = false;
        // The background is shown only when no entry holds at least one crystal.
        foreach (var item in items_)
        {
            if (item.GetItem().GetNum() > 0)
            {
                hasCrystal = true;
            }
        }

        if (hasCrystal)
        {
            NGUITools.SetActive(topBg.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(topBg.gameObject, true);
        }

    }

    public bool HasNextLevel(CrystalItem item)
    {
        return GetNextConfig(item) != null;
    }

    /// <summary>
    /// Looks up the config whose type equals this crystal's next id; null means the crystal is at
    /// the top of its chain.
    /// </summary>
    public CrystalConfig GetNextConfig(CrystalItem item)
    {
        //下一级ID
        return CrystalManager.GetInstance().GetConfig((KnapsackType)item.GetConfig().GetNextId());
    }

    private IEnumerator FinishAnim()
    {
        // Waits a fixed 2.6 seconds, then hides the animation and allows switching again.
        yield return new WaitForSeconds(2.6f);
        syntheticAnimObj.SetActive(false);
        SetPermiteSwitch(true);
        isAnim_ = false;
    }
}
