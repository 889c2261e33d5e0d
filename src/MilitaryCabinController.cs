/*
 * Builds and fills the military cabin panel. Create instantiates the prefab, and Init picks
 * platform-specific entry objects before the base Init runs. After the base refresh, RefreshUI
 * shows up to two normal and two dream bonus rows, the rebuild button text and four crystal slots,
 * where slots beyond the unlocked count show a lock and their unlock level; it then decides the
 * red tip. A rebuild goes from the reset button through the build list and a confirm dialog to a
 * change-blueprint request, and a successful reply replaces this panel with one opened on the
 * rebuilt cabin.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class MilitaryCabinController : WorkCabinController
{
    private const string GUI_PATH = "GUI/Cabin/MilitaryCabinPanel"; 
	/// <summary>
	/// Sized by MAX_ATTR_SIZE (2); ShowBonusInfo and ShowDreamBonusInfo index these arrays by bonus
	/// position, so each kind has at most two rows.
	/// </summary>
	public GameObject[] bonusValues = new GameObject[MAX_ATTR_SIZE];
	public GameObject[] sailorBonusValues = new GameObject[MAX_ATTR_SIZE];
	public GameObject[] dreamBonusValues = new GameObject[MAX_ATTR_SIZE];
    public Transform resetBtnLabelTrans_;
    public Transform resetBtnTrans_;
    /// <summary>
    /// One object per crystal slot; ShowCrystalInfo always reads all four.
    /// </summary>
    public GameObject[] crystalObjs = new GameObject[4];

    private const int MAX_ATTR_SIZE = 2;
    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";
    private const string ICON_NAME = "IconSprite";
    private const string LOCK_NAME = "LockSprite";
    /// <summary>
    /// NGUI colour markup: the property name, then the added value inside the colour tag, which [-]
    /// closes.
    /// </summary>
    private const string CRYSTAL_ADD_FORMAT = "{0} [6DDD28]+{1}[-]";
    private const short CABIN_CHANGE_BLUE_PRINT = 21102;

    /// <summary>
    /// Keyed by slot number from 1; the lookups read keys 1 to 4 and throw KeyNotFoundException for
    /// a missing key, so empty slots must be present with null values.
    /// </summary>
    private Dictionary<int, CrystalItem> data_; //镶嵌的水晶
    /// <summary>
    /// Number of unlocked slots at the cabin level; 0 means none are unlocked.
    /// </summary>
    private int slotMaxNum_;    //最大水晶镶嵌槽数量

    public static MilitaryCabinController Create(CabinBehavior activeCabin)
    {
        // Loads the panel prefab from Resources, instantiates it and initialises its controller
        // with the selected cabin before returning it.
        GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        MilitaryCabinController controller = go.GetComponent<MilitaryCabinController>();
        controller.Init(activeCabin);
        return controller;
    }

    public override void Init(CabinBehavior activeCabin)
    {
        // On that platform the alternative entry and its label are shown instead of the default
        // entry; elsewhere the label is blanked. Both branches run before base.Init.
        if (GamePlatform.GetInstance().IsXinDongPlatform())
        {
            otherLabel.text = LanguageManager.GetInstance().GetText("military_other_gem_name");
            NGUITools.SetActive(enterObj_.gameObject, false);
            NGUITools.SetActive(otherEnterObj_.gameObject, true);
        }
        else
        {
            otherLabel.text = string.Empty;
            NGUITools.SetActive(enterObj_.gameObject, true);
            NGUITools.SetActive(otherEnterObj_.gameObject, false);
        }

        base.Init(activeCabin);
    }

    public void OnResetCabin() {
        // Opens the build list for the same cabin name id and level, paid with Money; the chosen
        // config comes back to OnRebuildCabin.
        CabinBuildListController.Create(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel(), KnapsackType.Money, OnRebuildCabin);
    }

    public void OnExtraInfo() {
        EndWithMask();
        CrystalTabController.Create(cabinInfo_);
    }

    protected override void RefreshCabinState() {
        base.RefreshCabinState();
        // The reset button is visible only while the cabin is working.
        if (cabinInfo_.IsWorking()) {
            resetBtnTrans_.gameObject.SetActive(true);
            HTUtility.EnableCollider(resetBtnTrans_);
        } else {
            resetBtnTrans_.gameObject.SetActive(false);
            HTUtility.EnableCollider(resetBtnTrans_);
        }
    }

    public void OnRebuildCabin(CabinValueConfig cabinValueConfig)
    {
        ConfirmDlg dialog = ConfirmDlg.CreateConfirm(
            (GameObject obj) => {
                    // Built only when the dialog is confirmed; the request names the cabin slot
                    // and the id of the chosen config.
                    SocketNetCommand command = new SocketNetCommand(
                    CABIN_CHANGE_BLUE_PRINT,
                    OnNetResponseRebuildCabin,
                    OnNetRebuildCabinFail);
                command.AddField("index", cabinInfo_.GetIndex());
                command.AddField("cabinNameId", cabinValueConfig.id_);

                // The card flag is sent only when this rebuild costs money and the player holds a
                // change card.
                if (cabinValueConfig.rebuildCostMoney_ > 0 && KnapsackManager.GetInstance().HasItem(KnapsackType.CabinChangeCard))
                {
                    command.AddField("card", 1);
                }

                SocketManager.GetInstance().Send(command);
            },
            null,
            LanguageManager.GetInstance().GetText("dialog_is_re_build"),
            true);
    }

    private void OnNetResponseRebuildCabin(JsonValue json)
    {
        // Refresh runs before RebuildCabin so the manager receives cabin info already updated from
        // the reply; GetCabin afterwards returns the behaviour the new panel is built on.
        NetUtility.ProcessCurrency(json, true);
        cabinInfo_.Refresh(json);
        CabinManager.GetInstance().RebuildCabin(cabinInfo_);
        CabinBehavior newCabin = CabinManager.GetInstance().GetCabin(cabinInfo_);
        WorkCabinController controller = CreateUI(newCabin);
        // The new panel skips its opening animation and this one skips its closing animation
        // before EndWithMask.
        controller.CloseOpenAnim();        
        CloseCloseAnim();
        EndWithMask();
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_rebuild_success_notify"));
    }

    private void OnNetRebuildCabinFail(JsonValue json)
    {
    }

	public void ShowBonusInfo(BattlePropInfo[] bonuses)
	{
		// index counts filled rows: with two or more bonuses both rows are filled and the loop
		// stops at the third; with exactly one, the second row pair is hidden; with none, both
		// rows keep their previous state.
		int index = 0;
		foreach (BattlePropInfo bonus in bonuses)
		{
			if (index >= MAX_ATTR_SIZE)
			{
				return;
			}

			// The same index pairs the base value row with its sailor added-value row.
			ShowBonus(bonus, bonusValues[index], sailorBonusValues[index]);

		    index++;
		}

		if (index == 1) 
		{
			NGUITools.SetActive(bonusValues[index], false);
            NGUITools.SetActive(sailorBonusValues[index], false);
		}
            
	}

    public void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj, GameObject bonusAddValueObj)
    {
        // Both rows label the property with LABEL_FORMAT; the first shows the base value and the
        // second shows the additional value through ADD_VALUE_FORMAT.
        Transform propTextTrans = bonusValueObj.transform.FindChild(LABEL_NAME);
        Transform propValueTrans = bonusValueObj.transform.FindChild(VALUE_NAME);
        Transform addPropTextTrans = bonusAddValueObj.transform.FindChild(LABEL_NAME);
        Transform addPropValueTrans = bonusAddValueObj.transform.FindChild(VALUE_NAME);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), propTextTrans);
        NGUIUtility.SetLabelText(bonus.GetValue().ToString(), propValueTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), addPropTextTrans);
        NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, bonus.GetAdditionalValue()), addPropValueTrans);
        NGUITools.SetActive(bonusValueObj, true);
        NGUITools.SetActive(bonusAddValueObj, true);
    }

	public void ShowDreamBonusInfo(BattlePropInfo[] bonuses)
	{
		// Same two-row cap and single-bonus hiding as ShowBonusInfo, applied to the dream row
		// array.
		int index = 0;
		foreach (BattlePropInfo bonus in bonuses)
		{
			if (index >= MAX_ATTR_SIZE)
			{
				return;
			}
			ShowDreamBonus(bonus, dreamBonusValues[index]);
			index++;
		}

		if (index == 1) 
		{
			NGUITools.SetActive(dreamBonusValues[index], false);
            NGUITools.SetActive(dreamBonusValues[index], false);
		}
		
	}

	public void ShowDreamBonus(BattlePropInfo bonus, GameObject bonusDreamValueObj)
    {
        Transform dreamPropTextTrans = bonusDreamValueObj.transform.FindChild(LABEL_NAME);
        Transform dreamPropValueTrans = bonusDreamValueObj.transform.FindChild(VALUE_NAME);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), dreamPropTextTrans);
		NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, bonus.GetAdditionalValue()), dreamPropValueTrans);
		NGUITools.SetActive(bonusDreamValueObj, true);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // Normal and dream props are both looked up for the cabin's current level.
        BattlePropInfo[] battleProps = CabinManager.GetInstance().GetNormalMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
		ShowBonusInfo(battleProps);
		BattlePropInfo[] dreamProps = CabinManager.GetInstance().GetDreamMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
		ShowDreamBonusInfo(dreamProps);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_cabin_rebuild"), resetBtnLabelTrans_);

        // data_ and slotMaxNum_ must be set before ShowCrystalInfo, which reads both and passes
        // them on through CrystalMosaic.
        data_ = cabinInfo_.GetCrystals();
        slotMaxNum_ = GlobalConfigManager.GetCrystalSlotUnlockNum(cabinInfo_.GetLevel());
        ShowCrystalInfo();

    }

    private void ShowCrystalInfo() {
        // Slot i shows data_[i + 1] and is locked when i + 1 exceeds slotMaxNum_; with 2 unlocked
        // slots, the third and fourth show a lock and the unlock levels at positions 2 and 3 of
        // CabinCrystalSlotUnlockLevels.
        for (int i = 0; i < 4; i++) {
            ShowCrystal(data_[i + 1],
                crystalObjs[i],
                (i+1 > slotMaxNum_),
                GlobalConfigManager.CabinCrystalSlotUnlockLevels[i]
                );

        }
        CrystalMosaic();
    }

    private void ShowCrystal(CrystalItem item, GameObject crystalObj, bool isLock, int level) {
        Transform addPropTextTrans = crystalObj.transform.FindChild(LABEL_NAME);
        Transform iconTrans = crystalObj.transform.FindChild(ICON_NAME);
        Transform lockTrans = crystalObj.transform.FindChild(LOCK_NAME);

        // A filled slot shows the property name, its value and the item icon; an empty slot clears
        // the text and hides the icon.
        if (item != null) {
            NGUIUtility.SetLabelText(
                string.Format(CRYSTAL_ADD_FORMAT, item.GetBattleProp().GetPropTypeText(), item.GetBattleProp().GetValue()), 
                addPropTextTrans);

            NGUIUtility.SetSprite(
                KnapsackItemHelper.Create(item.GetItem()).GetIcon(),
                iconTrans,
                true
                );

            NGUITools.SetActive(iconTrans.gameObject, true);
        } else {
            NGUIUtility.SetLabelText(string.Empty, addPropTextTrans);
            NGUITools.SetActive(iconTrans.gameObject, false);
        }

        NGUITools.SetActive(lockTrans.gameObject, isLock);
        // For a locked slot, the unlock-level message replaces any text set above.
        if (isLock) {
            NGUIUtility.SetLabelText(
                string.Format(LanguageManager.GetInstance().GetText("dialog_unlock_level_notify"), level),
                addPropTextTrans);
        }

    }

    private void CrystalMosaic() {
        // With no unlocked slot, the red tip is left unchanged.
        if (slotMaxNum_ == 0) { return; }

        // The tip is shown only when some unlocked slot is empty and HasExtraCrystal finds a
        // usable crystal.
        bool newState = true;
        if (IsFillCrystal()) {
            newState = false;
        } else {
            if (HasExtraCrystal()) {
                newState = true;
            } else {
                newState = false;
            }
        }
        DoShowRedTip(newState);
    }

    /// <summary>
    /// True when every unlocked slot holds a crystal.
    /// </summary>
    private bool IsFillCrystal() {
        for (int k = 0; k < slotMaxNum_; k++) {
            if (data_[k + 1] == null) {
                return false;
            }
        }
        return true;
    }

    private bool HasExtraCrystal() {
        bool hasEmpty = false;
        List<KnapsackType> crystalInBox = KnapsackManager.GetInstance().GetKnapTypesByGroup(KnapsackGroupType.Crystal);

        //遍历所有可能拿来镶嵌的水晶
        foreach (KnapsackType type in crystalInBox) {
            // Each owned crystal type is checked in turn; a type counts only if its item exists
            // and its count is above zero.
            CrystalItem item = CrystalManager.GetInstance().Get((int)type);
            if (item == null || item.GetNum() <= 0) {
                continue;
            }

            // For one crystal, an empty slot sets hasEmpty, and a slot holding the same item type
            // clears it and stops the scan, so the crystal qualifies only if no unlocked slot
            // holds its type and at least one slot is empty. Example: slot 1 holds A, slot 2 is
            // empty and the bag has A and B; A fails at slot 1, B passes at slot 2, and the result
            // is true.
            for (int i = 0; i < slotMaxNum_; i++) {
                if (data_[i + 1] == null) {
                    hasEmpty = true;
                } else {
                    if (data_[i + 1].GetItemType() == item.GetItemType()) {
                        hasEmpty = false;
                        break;
                    }
                }

            }

            // The first qualifying crystal ends the search; a crystal that fails leaves hasEmpty
            // false for the next one.
            if (hasEmpty) { break; }

        }

        return hasEmpty;
    }
}
