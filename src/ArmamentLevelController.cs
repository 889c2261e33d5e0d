/*
 * Drives the armament reinforce tab. It builds a selectable list of the player's armaments from
 * ArmamentManager. For the selected one it shows the current level, the next-level bonuses, the
 * success rate, the discounted coin cost and the stone count, and it sends reinforce requests over
 * the socket. ActiveTab resets the stone toggle and redraws the panel; NextFrame builds the list
 * on its first call and only refreshes rows afterwards. currentItem_ is the shared selection that
 * every refresh and OnReinforce read; a server reply rewrites that item in place and redraws both
 * its row and the panel before an animation plays, and tab switching waits for that animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArmamentLevelController : TabItemController
{
    private const string GUI_PATH = "GUI/Armament/ArmamentLevelPanel";
    public Transform iconTrans;
    public Transform nameTrans;
    public Transform stepTrans;
    public Transform levelTrans;

    public Transform levelTipLabelTrans;  //最高强化等级文字
    public GameObject nextLevelInfoObj;
    public Transform nextLabelTrans;     //   下一级
    /// <summary>
    /// Two prebuilt rows, each with child objects named Label and Value; ShowBonusInfo fills at
    /// most MAX_ATTR_SIZE of them, so the array must hold at least that many.
    /// </summary>
    public GameObject[] bonusValues = new GameObject[2];
    public Transform reinforceMulLabelTrans;    //强化概率
    public Transform reinforceMulTrans;
    public GameObject addPercentObj;
    public Transform costCoinLabelTrans;      //强化所需金钱
    public Transform costCoinTrans;
    public GameObject knapsackObj;       //    强化石
    public Transform knapsackLabelTrans;
    public Transform knapsackIconTrans;
    public Transform knapsackNumTrans;
    public GameObject knapsackSelectObj;
    public Transform reinforceButtonTrans;
    public UIGrid uiGrid;
    public ArmamentAnim armamentAnim;
    public GameObject preArmamentItemObj;
    public WidgetsSequence sequence;
    public AudioClip levelUpEffect;
    public WidgetsSequence widgetsSequence;
    /// <summary>
    /// The selected list row; null until RefreshItems selects the first row, and while null the
    /// panel is blanked and OnReinforce returns at once.
    /// </summary>
    private ArmamentListItemController currentItem_;
    private const int MAX_ATTR_SIZE = 2;
    private const string NAME_FORMAT = "{0} ";
    private const string LABEL_FORMAT = "{0}: ";
    private const string ADD_VALUE_FORMAT = "+{0}";
    private const string PERCENT_FORMAT = "{0}%";
    private const string ADD_PERCENT_FORMAT = "[1C1610][-] + {0}% [1C1610][-]";
    private const string STONE_ITEM_FORMAT = "{0}/{1}";
    private const string COLOR_STONE_ITEM_FORMAT = "[FF0000]{0}[-]/{1}";
    /// <summary>
    /// Stones needed for one reinforce; a held count below this is drawn in red.
    /// </summary>
    private const int STONE_USE_COUNT = 1;
    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";
    /// <summary>
    /// Passive skill id whose amount RefreshKnapsack adds to the displayed success bonus.
    /// </summary>
    private const int PASSIVE_SKILL = 304;

    /// <summary>
    /// Filled once by RefreshItems; a non-empty list means later calls only refresh existing rows.
    /// </summary>
    protected List<ArmamentListItemController> items_ = new List<ArmamentListItemController>();
    /// <summary>
    /// Whether a stone is to be spent; flipped by OnSelectKnapsack, cleared on every ActiveTab, and
    /// decides whether the request carries the card field.
    /// </summary>
    private bool isUsingKnapsack;

    /// <summary>
    /// Loads the panel prefab from Resources, instantiates it and sets its fixed captions before
    /// handing back the component.
    /// </summary>
    public static ArmamentLevelController Create()
    {
        GameObject guiObj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        ArmamentLevelController controller = guiObj.GetComponent<ArmamentLevelController>();

        controller.Init();

        return controller;
    }

    /// <summary>
    /// Sets only the fixed localized captions; per-item text is written later by RefreshSelectItem.
    /// </summary>
    public void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_next_level"), nextLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("dialog_label_reinforce_mul")), reinforceMulLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_upgrade_cost")), costCoinLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_reinforce"), reinforceButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_level_max_level_notify"), levelTipLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_level_knapsack_notify"), knapsackLabelTrans);
    }

    /// <summary>
    /// The gameObject is enabled before base.ActiveTab runs; the stone toggle is then reset so each
    /// visit starts without a stone, and both the percent label and the panel are redrawn from
    /// current data.
    /// </summary>
    public override void ActiveTab()
    {
        NGUITools.SetActive(gameObject, true);
        base.ActiveTab();

        isUsingKnapsack = false;
        RefreshKnapsack();
        RefreshSelectItem();
    }

    /// <summary>
    /// While the guide is running the panel is pushed onto the navigator first; the list is then
    /// created on the first call or refreshed on later ones.
    /// </summary>
    public override void NextFrame()
    {
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(this.gameObject);
        }

        base.NextFrame();

        RefreshItems();

    }

    /// <summary>
    /// Hides the panel and stops any running reinforce animation.
    /// </summary>
    public override void InActiveTab()
    {
        base.InActiveTab();

        NGUITools.SetActive(gameObject, false);

        armamentAnim.StopAnim();
    }
    /// <summary>
    /// Switching away is allowed only once the armament animation reports it has finished.
    /// </summary>
    public override bool IsPermiteSwitch()
    {
        return armamentAnim.IsFinishAnim();
    }

    /// <summary>
    /// Checks run in order, and each failure shows a tip and returns: the item level must be below
    /// the player level, a next level config must exist, the discounted coin cost must be
    /// affordable, and with the toggle on a stone of the item's type must be held. A coin shortfall
    /// also opens the coin exchange panel. Only after all checks does the sound play and the
    /// request go out; the reply lands in OnRequestReinForceSuccess or OnRequestReinForceFail.
    /// </summary>
    public void OnReinforce()
    {
        Debug.Log("currentItem_------------------:" + currentItem_);
        if (currentItem_ == null)
        {
            return;
        }
        ArmamentItem item = currentItem_.GetItem();
        // For example an item at level 20 with a player at level 20 is refused.
        if (item.GetLevel() >= PlayerInfo.GetInstance().GetLevel())
        {
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("dialog_armament_level_cannt_over_player_notify"));
            return;
        }

        if (!HasNextLevel(item))
        {
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("dialog_armament_level_max_level_notify"));
            return;
        }

        // Uses the same session discount as the cost label in RefreshSelectItem, so the checked
        // amount matches the shown one.
        int curCoin = SessionManager.GetInstance().GetDiscountResult(SessionManager.DISCOUNT_ITEM.ARMAMENT,
            GetNextLevelConfig(item).GetCostCoin());
        if (!PlayerInfo.GetInstance().IsCoinEnough(curCoin))
        {
			MoneyToCoinController.Create();
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("basic_no_coin"));
            return;
        }
        KnapsackType type = ArmamentUtility.GetKnapsackTypeForLevel(currentItem_.GetItem());

        if (isUsingKnapsack &&
            !KnapsackManager.GetInstance().HasItem(type))
        {
            WeakTipController.Create(string.Format( LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), 
                KnapsackManager.GetInstance().GetItemName(type)));
            return;
        }
        AudioManager.GetInstance().PlaySound(levelUpEffect);
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_ARMAMENT_REINFORCE, OnRequestReinForceSuccess,
            OnRequestReinForceFail);
        if (isUsingKnapsack)
        {
            // The card field is added only when the stone toggle is on; the id field names the
            // armament being reinforced.
            command.AddField("card", 1);                     //强化石id
        }
        command.AddField("id", item.GetID());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// The reply's currency is applied, then the item object is re-initialized in place, so the
    /// list row that holds it sees the change. Assemble must follow Init so that configs for the
    /// new level key are attached before Refresh and RefreshSelectItem read them. The recipe task
    /// is updated with the new level.
    /// </summary>
    private void OnRequestReinForceSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        ArmamentItem item = currentItem_.GetItem();
        item.Init(jsonData);
        RecipeTaskManager.GetInstance().UpdateTask(RecipeTaskType.EquipStrongerLvMax, item.GetLevel());
        ArmamentManager.GetInstance().Assemble(item);
        currentItem_.Refresh();
        RefreshSelectItem();
        StartCoroutine(armamentAnim.PlayAnimation());
    }

    /// <summary>
    /// Currency in the reply is processed in every case. A reinforce-fail code plays the fail
    /// animation and shows the tip half a second later through DelayShowFail; any other code only
    /// redraws the panel.
    /// </summary>
    private void OnRequestReinForceFail(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        int code = NetUtility.GetStatusCode(jsonData);
        if (code == NetStatusCode.ARMAMENT_REINFORCE_FAIL)
        {
            StartCoroutine(armamentAnim.PlayFailAnimation());
            StartCoroutine(DelayShowFail());
        }
        else
        {
            RefreshSelectItem();
        }
    }
    System.Collections.IEnumerator DelayShowFail()
    {
        yield return new WaitForSeconds(0.5f);
		WeakTipManager.GetInstance().AddTipMessage(LanguageManager.GetInstance().GetText("dialog_armament_reinforce_fail_notify"));
    }

    /// <summary>
    /// Flips the stone toggle and redraws only the check mark and percent label; no other panel
    /// field depends on it.
    /// </summary>
    public void OnSelectKnapsack()
    {
        isUsingKnapsack = !isUsingKnapsack;
        RefreshKnapsack();
    }

    /// <summary>
    /// The displayed bonus is the passive skill amount, read only when IsLock(PASSIVE_SKILL)
    /// returns true, plus the global stone bonus when the toggle is on. For example, a skill amount
    /// of 5 and a stone bonus of 10 show 15, and with the toggle off the label shows 5.
    /// </summary>
    private void RefreshKnapsack()
    {

        SkillPassiveInfo skill = SkillPassiveManager.GetInstance().GetSkillPassivelable(PASSIVE_SKILL);

        int passSkill = 0;
        if (SkillPassiveManager.GetInstance().IsLock(PASSIVE_SKILL))
        {
            passSkill = skill.GetCurAddNum();
        }
        NGUITools.SetActive(knapsackSelectObj, isUsingKnapsack);
        int addPercent = passSkill;
        if (isUsingKnapsack)
        {
            addPercent = passSkill + GlobalConfigManager.ArmamentAddPercentReinforce;
        }
        NGUIUtility.SetLabelText(string.Format(ADD_PERCENT_FORMAT, addPercent), addPercentObj.transform);
    }

    /// <summary>
    /// On the first call it creates one row per armament under the grid, with SelectItem as the
    /// click callback and step detection off, repositions the grid and selects the first row; with
    /// no armaments nothing is selected. Later calls only refresh the rows already built.
    /// </summary>
    private void RefreshItems()
    {
        if (items_.Count == 0)
        {
            List<ArmamentItem> ArmamentItems = ArmamentManager.GetInstance().GetItems();
            foreach (ArmamentItem item in ArmamentItems)
            {
                ArmamentListItemController controller = ArmamentListItemController.Create(preArmamentItemObj,
                    item, SelectItem, uiGrid.gameObject, false);
                items_.Add(controller);
            }
            uiGrid.Reposition();

            //第一次加载列表需要刷新一次列表
            if (items_.Count != 0)
            {
                SelectItem(items_[0]);
            }
            return;
        }

        foreach (ArmamentListItemController item in items_)
        {
            item.Refresh();
        }
    }

    /// <summary>
    /// Clears the old row's highlight, stores and highlights the new row, then redraws the panel;
    /// passing null blanks it.
    /// </summary>
    private void SelectItem(ArmamentListItemController item)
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
        RefreshSelectItem();
    }

    /// <summary>
    /// With no selection every field is hidden or emptied. Otherwise the panel shows the icon, a
    /// quality-coloured name, a step badge only when the step is above 0, and the +level text. The
    /// next-level bonuses, rate and discounted cost appear only when a next level config exists;
    /// otherwise the max-level tip takes their place. The stone count reads held/needed, so 3 held
    /// shows 3/1 and 0 held shows 0/1 in red.
    /// </summary>
    private void RefreshSelectItem()
    {
        if (currentItem_ == null)
        {
            NGUITools.SetActive(iconTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, nameTrans);
            NGUITools.SetActive(stepTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, levelTrans);
            NGUITools.SetActive(nextLevelInfoObj, false);
            NGUITools.SetActive(levelTipLabelTrans.gameObject, false);
            NGUITools.SetActive(knapsackObj, false);
        }
        else
        {
            ArmamentItem item = currentItem_.GetItem();
            NGUITools.SetActive(iconTrans.gameObject, true);
            NGUIUtility.SetSprite(item.GetIcon(), iconTrans);
            NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, item.GetName()), nameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)item.GetQuality()), nameTrans);
            if (item.GetStep() > 0)
            {
                NGUIUtility.SetSprite(item.GetStep().ToString(), stepTrans, true);
                NGUITools.SetActive(stepTrans.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(stepTrans.gameObject, false);
            }

            NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, item.GetLevel()), levelTrans);

            if (HasNextLevel(item))
            {
                NGUITools.SetActive(nextLevelInfoObj, true);
                NGUITools.SetActive(levelTipLabelTrans.gameObject, false);

                ArmamentLevelConfig level = GetNextLevelConfig(item);
                ShowBonusInfo(level.GetBonus());
                NGUIUtility.SetLabelText(string.Format(PERCENT_FORMAT, level.GetUpgradeMul()), reinforceMulTrans);
                NGUIUtility.SetLabelText(SessionManager.GetInstance().GetDiscountResult(
                    SessionManager.DISCOUNT_ITEM.ARMAMENT,
                    level.GetCostCoin()).ToString(), costCoinTrans);
                sequence.Refresh();
            }
            else
            {
                NGUITools.SetActive(nextLevelInfoObj, false);
                NGUITools.SetActive(levelTipLabelTrans.gameObject, true);
            }

            NGUITools.SetActive(knapsackObj, true);
            NGUIUtility.SetSprite( KnapsackManager.GetInstance().GetIcon(ArmamentUtility.GetKnapsackTypeForLevel(item)), knapsackIconTrans);
            if (KnapsackManager.GetInstance().GetItemNum(ArmamentUtility.GetKnapsackTypeForLevel(item)) >= STONE_USE_COUNT)
            {
                NGUIUtility.SetLabelText(string.Format(STONE_ITEM_FORMAT,
                    KnapsackManager.GetInstance().GetItemNum(ArmamentUtility.GetKnapsackTypeForLevel(item)).ToString(),
                    STONE_USE_COUNT), knapsackNumTrans);
            }
            else
            {
                NGUIUtility.SetLabelText(string.Format(COLOR_STONE_ITEM_FORMAT,
                   KnapsackManager.GetInstance().GetItemNum(ArmamentUtility.GetKnapsackTypeForLevel(item)).ToString(),
                   STONE_USE_COUNT), knapsackNumTrans);
            }


            widgetsSequence.Refresh();
        }

    }


    /// <summary>
    /// Fills rows in list order and ignores bonuses past MAX_ATTR_SIZE. With exactly one bonus the
    /// second row is hidden, with two both are shown, and with none the rows keep their earlier
    /// state.
    /// </summary>
    private void ShowBonusInfo( List<BattlePropInfo> bonuses)
    {
        int i = 0;
        foreach (BattlePropInfo bonus in bonuses)
        {
            if (i >= MAX_ATTR_SIZE)
            {
                return;
            }
            ShowBonus(bonus, bonusValues[i]);
            ++i;
        }
        if (i == 1)
        {
            NGUITools.SetActive(bonusValues[i], false);
        }
    }

    /// <summary>
    /// Finds the Label and Value children by name, so the prefab rows must keep those names.
    /// </summary>
    private void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj)
    {
        Transform label = bonusValueObj.transform.FindChild(LABEL_NAME);
        Transform value = bonusValueObj.transform.FindChild(VALUE_NAME);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), label);
        NGUIUtility.SetLabelText(bonus.GetValue().ToString(), value);
        NGUITools.SetActive(bonusValueObj, true);
    }

    /// <summary>
    /// A next level exists when the manager finds a config under the item's next level key; this
    /// lookup decides both the max-level tip and the matching OnReinforce check.
    /// </summary>
    private bool HasNextLevel(ArmamentItem item)
    {
        return GetNextLevelConfig(item) != null;
    }

    private ArmamentLevelConfig GetNextLevelConfig(ArmamentItem item)
    {
        return ArmamentManager.GetInstance().GetNextLevelConfig(item);
    }

    /// <summary>
    /// Builds a tooltip for the stone icon from the helper's description. When the item is ratio
    /// valued the held count is formatted into it; for ActivityMoney the count is divided by ten
    /// with integer division, so 25 shows as 2. A current selection is required.
    /// </summary>
    public void ShowKnapsackObj()
    {
        KnapsackType type = ArmamentUtility.GetKnapsackTypeForLevel(currentItem_.GetItem());
        KnapsackItem itemData = KnapsackItem.Create(type, KnapsackManager.GetInstance().GetItemNum(type));
        KnapsackItemHelper helper = KnapsackItemHelper.Create(itemData);
        string command = helper.GetDesc();
        int fontSize = 14;

        if (itemData.IsRatioValue())
        {
            command = string.Format(command, itemData.GetNum());
        }

        if (itemData.GetItemType() == KnapsackType.ActivityMoney)
        {
            command = string.Format(command, itemData.GetNum() / 10); 
        }

        LightTipController.Create(command, fontSize, knapsackIconTrans.transform.position);
      
    }
}
