/*
 * Drives the detail panel of a business, big-business or military cabin. Init takes the CabinInfo
 * from the selected behaviour, wires the sailor item's callbacks, fills the localized labels, and
 * calls RefreshCabinState. That method switches between the building controls and the idle
 * controls, and then redraws through RefreshUI. Each frame Update polls the cabin while
 * isBuilding_ is set and switches back to the idle controls once IsWorking reports true. Page
 * turning opens a panel for the neighbouring cabin, wrapping round within the same cabin type, and
 * ends this one. Start and OnDestroy register and unregister the panel with RedTipManager for the
 * bar, armament and society cabins.
 */
using UnityEngine;

public class WorkCabinController : CabinController {

    /// <summary>
    /// Appends a colon to a label, for example "Coin" becomes "Coin: ".
    /// </summary>
    protected static string LABEL_FORMAT = "{0}: ";
    protected static string TITLE_NAME_FORMAT = "{0} LV{1}";
    protected static string ADD_VALUE_FORMAT = "+{0}";
    protected static string REQUIREMENT_FORMAT = "{0}{1}, {2}{3}";
    /// <summary>
    /// Starts with a comma so that the time follows the coin cost, for example ", 5" plus the
    /// minutes text.
    /// </summary>
    protected static string TIME_FORMAT = ", {0}{1}";

    public Transform titleTrans;
    public Transform closeButtonTrans;
    public Transform sailorPoint_;
    public Transform cabinLabelTrans;
    public Transform sailorLabelTrans;
    public Transform dreamLabelTrans;
    public GameObject trainAddObj;
    public UILabel trainAddLabel;
    public UILabel trainPropLab1;
    public UILabel trainPropValue1;
    public UILabel trainPropLab2;
    public UILabel trainPropValue2;

    public GameObject nextLeveltInfoObj;
    public GameObject upgradeRequirementValua;
    public Transform upgradeRequirementLabelTrans;
    public UILabel upgradeRequirementCoinNum;
    public Transform upgradeRequirementCoinIcon;
    public UILabel upgradeRequirementTimeNum;
    public WidgetsSequence upgradeRequirementSequence;

    public Transform totalLabelTrans;
    public UILabel totalCoinNum;
    public WidgetsSequence totalSequence;

    public UILabel infoTitleLabel_;
    public Transform buildindTrans_;

    public CabinSailorItemController sailorItem_;
    public UILabel skillLab1;
    public UILabel skillLab2;

    public GameObject RedTipObj;
    public GameObject OtherRedTipObj;
    public GameObject enterObj_;
    public GameObject otherEnterObj_;
    public UILabel otherLabel;

    /// <summary>
    /// Set for the length of a page turn so that a second OnPrePage or OnNextPage call made during
    /// it returns at once.
    /// </summary>
    protected bool lockTurnPage_;
    /// <summary>
    /// cabinInfo_ is set first because RefreshCabinState and RefreshUI read it. The skill labels
    /// may be left unassigned; null ones are skipped.
    /// </summary>
    public virtual void Init(CabinBehavior activeCabin) {
        cabinInfo_ = activeCabin.GetInformationSource();

        sailorItem_.SetCallback(HireSailor);
        sailorItem_.SetRefreshCallback(RefreshUI);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_cabin_upgrade"), upgradeBtnLabelTrans_);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_cabin_attr"), cabinLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_cabin_sailor_ability_addition"), sailorLabelTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_dream_add_prop"), dreamLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("cabin_is_building"), buildindTrans_);
        trainAddLabel.text = LanguageManager.GetInstance().GetText("sailor_train_add_prop");
        if (skillLab1 != null) {
            skillLab1.text = LanguageManager.GetInstance().GetText("dialog_label_skill");
        }
        if (skillLab2 != null) {
            skillLab2.text = LanguageManager.GetInstance().GetText("dialog_label_skill");
        }

        RefreshCabinState();
        PlayAnchorAction();
    }

    /// <summary>
    /// Reads cabinInfo_, so Init must have run before Unity calls Start. Only the bar, armament and
    /// society cabin indices register the panel and reset their red tips.
    /// </summary>
    public override void Start() {
        base.Start();
        if (cabinInfo_.GetIndex() == GlobalConfig.CABIN_BAR_TYPE) {
            RedTipManager.GetInstance().SetCabinPanelObj(gameObject, GlobalConfig.CABIN_BAR_TYPE);
            RedTipManager.GetInstance().ResetBarTabRed();
        }

        if (cabinInfo_.GetIndex() == GlobalConfig.CABIN_ARMAMENT_TYPE) {
            RedTipManager.GetInstance().SetCabinPanelObj(gameObject, GlobalConfig.CABIN_ARMAMENT_TYPE);
            RedTipManager.GetInstance().ResetArmamentRed();
        }

        if (cabinInfo_.GetIndex() == GlobalConfig.CABIN_SOCIETY_TYPE) {
            RedTipManager.GetInstance().SetCabinPanelObj(gameObject, GlobalConfig.CABIN_SOCIETY_TYPE);
            RedTipManager.GetInstance().ResetSocietyRed();
        }
    }

    /// <summary>
    /// The level check comes before the response lock, so the limit toast still shows while a
    /// request is pending. A cabin cannot be upgraded once its level equals or exceeds the player's
    /// level.
    /// </summary>
    public void OnUpgrade() {
        if (cabinInfo_.GetLevel() >= PlayerInfo.GetInstance().GetLevel() / 1) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_upgrade_level_limit"));
            return;
        }
        if (isResponseLock_) {
            return;
        }
        this.Upgrade();
    }

    /// <summary>
    /// With zero sailors on the ship only a toast is shown. Otherwise hiring goes ahead unless a
    /// response is pending.
    /// </summary>
    public void HireSailor(CabinSailorItemController item) {
        // no sailor, toast
        if (PlayerInfo.GetInstance().GetCurShip().GetSailorCount() == 0) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_no_sailor_hire"));
        } else {
            if (isResponseLock_) {
                return;
            }
            OnHireSailor();
        }
    }

    /// <summary>
    /// The hire dialog opens only when no sailor is assigned to the cabin. It is pushed onto the
    /// navigator only while the guide is running.
    /// </summary>
    public void OnHireSailor() {
        if (cabinInfo_.GetSailors().Length <= 0) {
            var obj = EmploySailorController.Create(cabinInfo_, RefreshUI).gameObject;
            if (GuideManager.GetInstance().IsWorking()) {
                NavigatorManager.GetInstance().PushUI(obj);
            }
        }
    }

    /// <summary>
    /// When the cabin is at or above the max level, the next-level block is hidden and the method
    /// returns before any cost is read. Otherwise the cost and time shown come from the config for
    /// level + 1.
    /// </summary>
    public virtual void RefreshUI() {
        var cabinName = cabinInfo_.GetNameText();
        NGUIUtility.SetLabelText(cabinName, titleTrans);
        var infoFormat = "{0} {1}";
        infoTitleLabel_.text = string.Format(infoFormat, LanguageManager.GetInstance().GetText("cabin_info_title_level"), cabinInfo_.GetLevel());

        ShowSailorInfo();

        if (totalLabelTrans != null) {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cabin_total_coin_name"), totalLabelTrans);
            totalCoinNum.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoinCapacity()).ToString();
        }

        if (cabinInfo_.GetLevel() >= PlayerManager.GetInstance().GetMaxLevel() / 1) {
            NGUITools.SetActive(nextLeveltInfoObj, false);

            return;
        }

        NGUITools.SetActive(nextLeveltInfoObj, true);

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("cabin_upgrade_requirement")), upgradeRequirementLabelTrans);

        var config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel() + 1);
        // The minutes format is used when min is positive; otherwise the raw buildTime_ value is
        // shown with the seconds text.
        var min = config.buildTime_ / 60;
        if (min > 0) {
            upgradeRequirementCoinNum.text = config.costCoin_.ToString();
            NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin), upgradeRequirementCoinIcon);
            upgradeRequirementTimeNum.text = string.Format(TIME_FORMAT, min, LanguageManager.GetInstance().GetText("dialog_time_min"));
            
            upgradeRequirementSequence.Refresh();

        } else {
            upgradeRequirementCoinNum.text = config.costCoin_.ToString();
            NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin), upgradeRequirementCoinIcon);
            upgradeRequirementTimeNum.text = string.Format(TIME_FORMAT, config.buildTime_, LanguageManager.GetInstance().GetText("dialog_time_sec"));
            upgradeRequirementSequence.Refresh();
            
        }
    }

    /// <summary>
    /// While building, IsWorking is polled every frame. When it turns true, RefreshCabinState
    /// clears isBuilding_ and restores the upgrade UI; until then the timer advances and the
    /// requirement widgets stay hidden.
    /// </summary>
    public virtual void Update() {
        if (isBuilding_) {
            if (cabinInfo_.IsWorking()) {
                RefreshCabinState();
            } else {
                UpdateTime();
                buildindTrans_.gameObject.SetActive(true);
                upgradeRequirementValua.SetActive(false);
                upgradeRequirementLabelTrans.gameObject.SetActive(false);
            }
        } else {
            buildindTrans_.gameObject.SetActive(false);
            upgradeRequirementValua.SetActive(true);
            upgradeRequirementLabelTrans.gameObject.SetActive(true);
        }
    }

    public override void OnResume() {
        base.OnResume();
    }

    /// <summary>
    /// Only the first assigned sailor is shown.
    /// </summary>
    public void ShowSailorInfo() {
        if (cabinInfo_.GetSailors().Length <= 0) {
            sailorItem_.SetNoData();
            trainAddObj.SetActive(false);
        } else {
            var sailorId = cabinInfo_.GetSailors()[0];
            var sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
            sailorItem_.SetSailor(sailor);
            sailorItem_.SetHasData();
            trainAddObj.SetActive(true);

            var sailorConfig = SailorTokenManager.GetInstance().GetSailorByID(sailor.GetID());

            trainPropLab1.text = string.Format(LABEL_FORMAT, GlobalConfig.GetPropName(sailorConfig.GetMilitaryName1()));
            trainPropLab2.text = string.Format(LABEL_FORMAT, GlobalConfig.GetPropName(sailorConfig.GetMilitaryName2()));

            var trainInfo = SailorManager.GetInstance().GetSailorTrainInfo(sailor.GetID(), sailor.GetStar());
            // Each stat is its base value plus its per-train extra times the train count: base 10,
            // extra 2 and 3 trainings give 16, shown as "+16".
            var propValue1 = trainInfo.GetMilitaryValue1() + trainInfo.GetMilitaryExtra1() * sailor.GetTrainCount();
            var propValue2 = trainInfo.GetMilitaryValue2() + trainInfo.GetMilitaryExtra2() * sailor.GetTrainCount();

            trainPropValue1.text = string.Format(ADD_VALUE_FORMAT, propValue1);
            trainPropValue2.text = string.Format(ADD_VALUE_FORMAT, propValue2);
        }
    }

    /// <summary>
    /// IsWorking false means the building controls: speed-up and timer shown, upgrade hidden, and
    /// isBuilding_ set so that Update keeps polling.
    /// </summary>
    protected override void RefreshCabinState() {
        if (cabinInfo_.IsWorking() == false) {
            upgradeBtnTrans_.gameObject.SetActive(false);
            onceFinishBtnTrans_.gameObject.SetActive(false);
            timeObj_.SetActive(true);
            speedUpBtnTrans_.gameObject.SetActive(true);
            HTUtility.EnableCollider(speedUpBtnTrans_);
            isBuilding_ = true;
        } else {
            upgradeBtnTrans_.gameObject.SetActive(true);
            onceFinishBtnTrans_.gameObject.SetActive(true);
            speedUpBtnTrans_.gameObject.SetActive(false);
            timeObj_.SetActive(false);
            HTUtility.EnableCollider(upgradeBtnTrans_);
            isBuilding_ = false;
        }

        RefreshUI();
    }

    public void OnClose(GameObject target) {
        End();
    }

    /// <summary>
    /// Falls back to the last cabin of the same type when there is no previous one. The new panel
    /// is created before this one is ended, and nothing happens when no cabin is found at all.
    /// </summary>
    public override void OnPrePage() {
        if (lockTurnPage_) {
            return;
        }
        lockTurnPage_ = true;
        
        var cabin = CabinManager.GetInstance().GetPrevCabin(cabinInfo_);
        if (cabin == null) {
            cabin = CabinManager.GetInstance().GetLastCabinByType(cabinInfo_.GetCabinType());
        }
        if (cabin != null) {
            
            CreateUI(cabin);
            CloseCloseAnim();
            End();
        }
        lockTurnPage_ = false;
    }

    /// <summary>
    /// Mirrors OnPrePage, wrapping round to the first cabin of the same type.
    /// </summary>
    public override void OnNextPage() {
        if (lockTurnPage_) {
            return;
        }
        lockTurnPage_ = true;

        var cabin = CabinManager.GetInstance().GetNextCabin(cabinInfo_);
        if (cabin == null) {
            cabin = CabinManager.GetInstance().GetFirstCabinByType(cabinInfo_.GetCabinType());
        }
        if (cabin != null) {
            CreateUI(cabin);
            CloseCloseAnim();
            End();
        }
        lockTurnPage_ = false;
    }

    /// <summary>
    /// Picks the panel class by cabin type; any other type returns null without opening a panel.
    /// </summary>
    protected WorkCabinController CreateUI(CabinBehavior cabin) {
        WorkCabinController controller = null;
        if (cabin.GetInformationSource().GetCabinType() == CabinType.bigBusiness) {
            controller = BigBusinessCabinController.Create(cabin);
            controller.CloseOpenAnim();
        } else if (cabin.GetInformationSource().GetCabinType() == CabinType.business) {
            controller = BusinessCabinController.Create(cabin);
            controller.CloseOpenAnim();
        } else if (cabin.GetInformationSource().GetCabinType() == CabinType.military) {
            controller = MilitaryCabinController.Create(cabin);
            controller.CloseOpenAnim();
        }

        return controller;
    }

    public void DoShowRedTip(bool newState) {
        NGUITools.SetActive(RedTipObj.gameObject, newState);
        NGUITools.SetActive(OtherRedTipObj.gameObject, newState);
    }

    /// <summary>
    /// Clears the registration whenever any panel object is registered, not only this one.
    /// </summary>
    private void OnDestroy() {

        if (RedTipManager.GetInstance().GetCabinPanelObj() != null) {
            RedTipManager.GetInstance().SetCabinPanelObj(null, -1);
        }
    }
}
