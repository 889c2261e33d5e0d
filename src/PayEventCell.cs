/*
 * Holds one pay activity entry built from server JSON. Load reads the id, localized name,
 * deadlines and claim rule, and the paid value: one number, or a comma list of single payments for
 * SinglePay. It then turns each target into a PayEvent and calls ProcessEvents, which marks every
 * target as None, Finish or End from that value and from eventIdList_, the record of claimed
 * entries. Update sets the phase (Process, Finish, End) and the time left from the game clock. The
 * display and jump helpers read the PayActivityUI controller that Load fetches, so Load must run
 * before them. LoadURL is a separate path that fills only the type, the deadlines and the
 * localized title, description and URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class PayEventCell : IComparable {
  /// <summary>
  /// Starts empty so GetName can fall back to the language table when no localized name matched.
  /// </summary>
  private string name_ = string.Empty;
  /// <summary>
  /// id_ and payAcitivityId_ are both filled from "eventId" in Load.
  /// </summary>
  private int id_;
  /// <summary>
  /// While the game time is before this value, Update reports the Process phase.
  /// </summary>
  private long endEventTime_;
  private PayReceiveType receiveType_;
  /// <summary>
  /// Between endEventTime_ and this value, Update reports the Finish phase. From this value on it
  /// reports End.
  /// </summary>
  private long endTime_;
  private PayEventType type_;
  /// <summary>
  /// Running total for Common and Specify activities. It stays 0 when "value" is missing or not a
  /// number.
  /// </summary>
  private int value_;
  /// <summary>
  /// Claimed entries, appended by GetEventReward. For SinglePay it holds pay amounts, otherwise
  /// PayEvent ids. Load does not clear it.
  /// </summary>
  private List<int> eventIdList_ = new List<int>();
  /// <summary>
  /// The individual payment amounts of a SinglePay activity, parsed from the "value" list.
  /// </summary>
  private List<int> valueList_ = new List<int>();
  private List<PayEvent> data_ = new List<PayEvent>();
  private int payCount_;
  private long timeLeft_ = 1000;
  /// <summary>
  /// Mirrors whether state_ is Process. It is set only by Update.
  /// </summary>
  private bool isStateProcess = false;
  private PayAcitivityState state_;
  private int payAcitivityId_;
  private List<RobWorldRankData> rankInfos_ = new List<RobWorldRankData>();

  public string testString;
  public const string UI_METALL_PATH = "GUI/Metallurgy/MetalluryTabPanel";

  public static string UI_PET_PATH = "Pet/Prefabs/UIPetPanel";
  public static string UI_BUDO_PATH = "Budo/BudoTabPanel";
  public static string UI_MAZE_PATH = "Maze/Prefabs/UIMazePanel";

  private PayActivityUI uiCtrler;
  /// <summary>
  /// Set to Rank only inside Load. Otherwise it keeps the enum's default value.
  /// </summary>
  private PayRankState payRankState_;



  //url
  private string eventTitle_;
  private string eventDesc_;
  private string eventUrl_;
  private int eventType_;


  public PayEventCell() {
  }

  /// <summary>
  /// Order matters here. type_ comes from the UI controller looked up by event id, not from the
  /// JSON "type" field, which goes to eventType_. type_ must be known before "value" can be parsed.
  /// </summary>
  public void Load(JsonValue jsonData) {
    BJDebug.Log("PayEventCell---" + JsonUtility.ToStringForJS(jsonData));

    id_ = jsonData.Get("eventId").GetInt();

    eventType_ = jsonData.Get("type").GetInt();

    // "zh" is split into simplified or traditional by the platform check. Any language not listed
    // uses the "r2_en" entry.
    if (LanguageManager.GetInstance().GetLanguage() == "zh") {
      if (GamePlatform.GetInstance().IsSimpleChinese()) {
        name_ = GetLangName("zh", jsonData.Get("eventName"));
      }
      else {
        name_ = GetLangName("tw", jsonData.Get("eventName"));
      }
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "es") {
      name_ = GetLangName("es", jsonData.Get("eventName"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "pt") {
      name_ = GetLangName("pt", jsonData.Get("eventName"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "fr") {
      name_ = GetLangName("fr", jsonData.Get("eventName"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "de") {
      name_ = GetLangName("de", jsonData.Get("eventName"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "ru") {
      name_ = GetLangName("ru", jsonData.Get("eventName"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "tr") {
      name_ = GetLangName("tr", jsonData.Get("eventName"));
    }
    else {
      name_ = GetLangName("r2_en", jsonData.Get("eventName"));
    }

    // Same source as id_. This value keys the UI controller lookup, the rank check and every text
    // key built later.
    payAcitivityId_ = jsonData.Get("eventId").GetInt();
    endEventTime_ = jsonData.Get("endEventTime").GetLong();
    receiveType_ = (PayReceiveType)jsonData.Get("receiveType").GetInt();
    endTime_ = jsonData.Get("endTime").GetLong();
    value_ = 0;
    // Cleared first so reloading the same cell does not mix in payments from an earlier payload.
    valueList_.Clear();
    // Fetched once here and kept. Every later display and jump helper dereferences uiCtrler.
    uiCtrler = PayActiviyManager.GetInstance().GetPayActivityUI(payAcitivityId_);
    type_ = (PayEventType)uiCtrler.GetActivityType();
    BJDebug.Log("PayEventCell type" + type_);
    // SinglePay reads "value" as a list of separate payments into valueList_. Every other type
    // reads it as one integer total.
    if (type_ == PayEventType.SinglePay) {
      GlobalConfigManager.GetListValues(jsonData, valueList_, "value", null);
    }
    else {
      // A missing or non-numeric value is swallowed and value_ stays 0. Both the Common and
      // Specify passes require value_ > 0, so no target can reach Finish in that case.
      try {
        value_ = int.Parse(jsonData.Get("value").GetString());
      }

      catch (Exception) {
      }
    }

    JsonValue jdTargets = jsonData.Get("targets");

    // Targets are rebuilt from scratch. Each PayEvent gets this cell as its owner and a 1-based
    // index (i + 1).
    data_.Clear();
    if (!jdTargets.IsNull()) {
      for (int i = 0; i < jdTargets.GetLength(); i++) {
        PayEvent data = new PayEvent();
        data.Init(this, jdTargets.Get(i), i + 1);
        data_.Add(data);
      }
    }

    // Only for this activity id is the cell put into rank state and the "rankInfo" rows read.
    if (payAcitivityId_ == 39) {
      payRankState_ = PayRankState.Rank;
      SetRankInfo(jsonData.Get("rankInfo"));
    }

    //处理是否可领取等
    ProcessEvents();
  }

  /// <summary>
  /// Both deadlines are read from "endTime", so they are equal. Update then goes straight from
  /// Process to End, with no Finish phase.
  /// </summary>
  public void LoadURL(JsonValue jsonData) {
    eventType_ = jsonData.Get("type").GetInt();
    endEventTime_ = jsonData.Get("endTime").GetLong();
    endTime_ = jsonData.Get("endTime").GetLong();

    // Uses the same language selection as Load, applied to each of the three localized fields.
    if (LanguageManager.GetInstance().GetLanguage() == "zh") {
      if (GamePlatform.GetInstance().IsSimpleChinese()) {
        eventTitle_ = GetLangName("zh", jsonData.Get("eventTitle"));
        eventDesc_ = GetLangName("zh", jsonData.Get("eventDesc"));
        eventUrl_ = GetLangName("zh", jsonData.Get("eventUrl"));
      }
      else {
        eventTitle_ = GetLangName("tw", jsonData.Get("eventTitle"));
        eventDesc_ = GetLangName("tw", jsonData.Get("eventDesc"));
        eventUrl_ = GetLangName("tw", jsonData.Get("eventUrl"));
      }
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "es") {
      eventTitle_ = GetLangName("es", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("es", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("es", jsonData.Get("eventUrl"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "pt") {
      eventTitle_ = GetLangName("pt", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("pt", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("pt", jsonData.Get("eventUrl"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "fr") {
      eventTitle_ = GetLangName("fr", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("fr", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("fr", jsonData.Get("eventUrl"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "de") {
      eventTitle_ = GetLangName("de", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("de", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("de", jsonData.Get("eventUrl"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "ru") {
      eventTitle_ = GetLangName("ru", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("ru", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("ru", jsonData.Get("eventUrl"));
    }
    else if (LanguageManager.GetInstance().GetLanguage() == "tr") {
      eventTitle_ = GetLangName("tr", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("tr", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("tr", jsonData.Get("eventUrl"));
    }
    else {
      eventTitle_ = GetLangName("r2_en", jsonData.Get("eventTitle"));
      eventDesc_ = GetLangName("r2_en", jsonData.Get("eventDesc"));
      eventUrl_ = GetLangName("r2_en", jsonData.Get("eventUrl"));
    }
  }

  /// <summary>
  /// Replaces the list with one RobWorldRankData per array element, in JSON order.
  /// </summary>
  private void SetRankInfo(JsonValue json) {
    rankInfos_.Clear();
    for (int i = 0; i < json.GetLength(); ++i) {
      RobWorldRankData rankData = new RobWorldRankData();
      rankData.Init(json.Get(i));
      rankInfos_.Add(rankData);
    }
  }

  /// <summary>
  /// Returns the field itself. Callers see the list that SetRankInfo rebuilds in place.
  /// </summary>
  public List<RobWorldRankData> GetRankInfo() {
    return rankInfos_;
  }

  /// <summary>
  /// Scans an array of {lang, value} objects and returns the first match. Returns an empty string
  /// when no entry has that lang.
  /// </summary>
  private string GetLangName(string lang, JsonValue jsonData) {
    for (int i = 0; i < jsonData.GetLength(); ++i) {
      if (jsonData.Get(i).Get("lang").GetString() == lang) {
        return jsonData.Get(i).Get("value").GetString();
      }
    }

    return string.Empty;
  }

  /// <summary>
  /// Example: with endEventTime_ 150 and endTime_ 300, time 100 gives Process with 50 left, time
  /// 200 gives Finish with 100 left, and time 300 or later gives End with 0 left.
  /// </summary>
  public void Update() {
    long currentTime = GameManager.GetInstance().GetCurrentTime();

    if (GetEndEventTime() > currentTime) {
      timeLeft_ = GetEndEventTime() - currentTime;
      // The branch already guarantees a positive difference, so this clamp only keeps the value
      // from going below zero.
      timeLeft_ = (long)Mathf.Max(0.0f, timeLeft_);
      state_ = PayAcitivityState.Process;
      isStateProcess = true;
    }
    else if (GetEndTime() > currentTime) {
      timeLeft_ = GetEndTime() - currentTime;
      timeLeft_ = (long)Mathf.Max(0.0f, timeLeft_);
      state_ = PayAcitivityState.Finish;
      isStateProcess = false;
    }
    else {
      state_ = PayAcitivityState.End;
      timeLeft_ = 0;
      isStateProcess = false;
    }
  }

  /// <summary>
  /// Any type other than these three leaves the target states unchanged.
  /// </summary>
  public void ProcessEvents() {
    if (type_ == PayEventType.SinglePay) {
      ProcessSinglePayEvents();
    }
    else if (type_ == PayEventType.Common) {
      ProcessCommonEvents();
    }
    else if (type_ == PayEventType.Specify) {
      ProcessSpecifyEvents();
    }
  }

  /// <summary>
  /// 单笔充值处理
  /// </summary>
  private void ProcessSinglePayEvents() {
    //统计领取次数
    Dictionary<int, int> payCount = new Dictionary<int, int>();
    // Counts how often each amount was paid. Example: valueList_ [30, 30, 100] gives {30: 2, 100:
    // 1} and payCount_ 3.
    payCount_ = 0;
    foreach (int payV in valueList_) {
      payCount_ += 1;
      if (payCount.ContainsKey(payV)) {
        payCount[payV] = payCount[payV] + 1;
      }
      else {
        payCount[payV] = 1;
      }
    }

    //根据领取次数，排除已领取条件
    foreach (int eventId in eventIdList_) {
      // Each claimed amount is consumed once from the counts, and every target that accepts it
      // gets one more rewarded count. Example: eventIdList_ [30] turns {30: 2, 100: 1} into {30:
      // 1, 100: 1}.
      if (payCount.ContainsKey(eventId)) {
        foreach (PayEvent ev in data_) {
          if (ev.JudgeState(eventId)) {
            ev.SetRewardedCount(ev.GetRewardedCount() + 1);
          }
        }

        // A claim recorded more often than it was paid drives the count to zero or below. The
        // state loop ignores such counts.
        payCount[eventId] = payCount[eventId] - 1;
      }
    }

    //设置状态领取信息
    foreach (PayEvent ev in data_) {
      // Reset first, then a target becomes Finish if any amount with unclaimed payments left
      // passes its JudgeState. Its target value becomes that amount, and the last match in
      // dictionary enumeration order wins.
      ev.SetState(PayEventState.None);
      foreach (KeyValuePair<int, int> kv in payCount) {
        if (ev.JudgeState(kv.Key) && kv.Value > 0) {
          ev.SetState(PayEventState.Finish);
          ev.SetTargetValue(kv.Key);
        }
      }
    }
  }

  private void ProcessCommonEvents() {
    foreach (PayEvent ev in data_) {
      ev.SetState(PayEventState.None);
      // Non-range targets finish when the running total reaches a positive target. Example: value_
      // 500 against target 300 is Finish, against 600 stays None, and a target of 0 never
      // finishes.
      if (!ev.IsRange() && value_ >= ev.GetTargetValue() && ev.GetTargetValue() > 0 && value_ > 0) {
        ev.SetState(PayEventState.Finish);
      }

      // Runs after the Finish check, so a claimed id always ends as End, whatever the total.
      if (eventIdList_.Contains(ev.GetID())) {
        ev.SetState(PayEventState.End);
      }
    }
  }

  private void ProcessSpecifyEvents() {
    foreach (PayEvent ev in data_) {
      ev.SetState(PayEventState.None);
      // Only range targets are considered. The matching total is stored as the target value, so a
      // claim can refer to it.
      if (ev.IsRange() && ev.JudgeState(value_) && value_ > 0) {
        ev.SetState(PayEventState.Finish);
        ev.SetTargetValue(value_);
      }

      if (eventIdList_.Contains(ev.GetID())) {
        // As in the Common pass, a claimed id overrides Finish.
        ev.SetState(PayEventState.End);
      }
    }
  }

  /// <summary>
  /// An Always receive type shows the button in any phase. A Finish receive type shows it only in
  /// the Finish phase, which depends on Update having run.
  /// </summary>
  public bool IsCanShowBtnReward() {
    if (GetState() == PayAcitivityState.Finish) {
      if (GetReceiveType() == PayReceiveType.Finish) {
        return true;
      }
    }

    if (GetReceiveType() == PayReceiveType.Always) {
      return true;
    }

    return false;
  }

  public bool IsTopDiamonShow() {
    // An empty name or "0" from the controller means no top currency icon.
    if (uiCtrler.GetTopCurrencyName() == string.Empty || uiCtrler.GetTopCurrencyName() == "0") {
      return false;
    }

    return true;
  }

  public bool IsDiamondShow() {
    if (uiCtrler.GetCurrencyName() == string.Empty || uiCtrler.GetCurrencyName() == "0") {
      return false;
    }

    return true;
  }

  public void SetTopDiamondSpriteName(UISprite spt) {
    // Hides the sprite when the controller has no top currency. It is also hidden when GetValueTop
    // is 0, although the name is still assigned below.
    if (uiCtrler.GetTopCurrencyName() == string.Empty || uiCtrler.GetTopCurrencyName() == "0") {
      spt.gameObject.SetActive(false);
      return;
    }

    if (GetValueTop() == 0) {
      spt.gameObject.SetActive(false);
    }

    spt.spriteName = uiCtrler.GetTopCurrencyName();
  }

  public void SetDiamondSpriteName(UISprite spt) {
    // Same rule as IsDiamondShow: an empty name or "0" hides the sprite and leaves its name alone.
    if (uiCtrler.GetCurrencyName() == string.Empty || uiCtrler.GetCurrencyName() == "0") {
      spt.gameObject.SetActive(false);
      return;
    }

    spt.spriteName = uiCtrler.GetCurrencyName();
  }

  public bool ShowBtnPayOrJump() {
    // A jump button type of 1 selects the pay button. Any other value selects the jump button.
    return uiCtrler.GetJumpBtnType() == 1 ? true : false;
  }

  public bool IsShowTopButton() {
    return true;
  }

  /// <summary>
  /// IsShowTopButton returns true, so exactly one of the jump and pay buttons is shown.
  /// </summary>
  public bool IsShowBtnJump() {
    if (IsShowTopButton() == false) {
      return false;
    }

    if (!ShowBtnPayOrJump()) {
      return true;
    }

    return false;
  }

  public bool IsShowBtnPay() {
    if (IsShowTopButton() == false) {
      return false;
    }

    if (ShowBtnPayOrJump()) {
      return true;
    }

    return false;
  }

  /// <summary>
  /// True only when Load set rank state for this activity.
  /// </summary>
  public bool IsShowBtnRank() {
    if (payRankState_ == PayRankState.Rank) {
      return true;
    }

    return false;
  }

  //跳转
  public string GetBtnJumpText(int id) {
    // The label comes from the language table, keyed by the given id.
    return LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_jumpbtn_{0}", id));
  }

  public void SetJumpButtonSprite(UISprite uiSprite) {
  }

  /// <summary>
  /// Opens the page chosen by the controller. Each gated page checks the player level, or another
  /// requirement, first. On failure it shows a short tip, hides the mask layer and returns without
  /// opening anything.
  /// </summary>
  public void JumpButton() {
    UIRootComponent uiComp = null;
    int cabinId = 0;
    CabinNamesConfig cabinNamesConfig = null;
    switch (uiCtrler.GetPage()) {
      case PayAcitivityUIJumpKey.PAGE_SHOP:
        uiComp = ShopController.Create();
        break;
      case PayAcitivityUIJumpKey.PAGE_ARENA:
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfArena) {
          WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_arena_no_enough_level"),
                                                 GlobalConfigManager.BaseLevelOfArena));
          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = ArenaController.Create();
        break;
      case PayAcitivityUIJumpKey.PAGE_ROB:
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfPillage) {
          WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_rob_no_enough_level"),
                                                 GlobalConfigManager.BaseLevelOfPillage));
          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = RobTabController.Create();
        break;
      case PayAcitivityUIJumpKey.PAGE_SLOT:
        // Cabin-gated pages read their required level from the cabin config of the named cabin id.
        cabinId = CabinFactory.GetInstance().GetCabinId("Casino");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);
        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = SlotController.Create();
        break;
      case PayAcitivityUIJumpKey.PAGE_STORE:
        cabinId = CabinFactory.GetInstance().GetCabinId("Cheese");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);
        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = UITabsComponent.Create("GUI/Store/StoreTabPanel");
        break;
      case PayAcitivityUIJumpKey.PAGE_BAR:
        uiComp = UITabsComponent.Create("GUI/Sailor/BarTabPanel");
        break;
      case PayAcitivityUIJumpKey.PAGE_SAILOR_LIST:
        // The four sailor pages open the same tab controller and differ only in the tab they
        // select.
        SailorTabController listCtrl = SailorTabController.Create();
        listCtrl.OnSailorTab();
        uiComp = listCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_SAILOR_LVUP:
        SailorTabController upCtrl = SailorTabController.Create();
        upCtrl.OnUpgradeTab();
        uiComp = upCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_SAILOR_TRAIN:
        SailorTabController trainCtrl = SailorTabController.Create();
        trainCtrl.OnTrainTab();
        uiComp = trainCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_SAILOR_IDEAL:
        SailorTabController workCtrl = SailorTabController.Create();
        workCtrl.OnWorkTab();
        uiComp = workCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_EQUIP_STRONGER:
        cabinId = CabinFactory.GetInstance().GetCabinId("Smithy");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        ArmamentTabController strongCtrl = ArmamentTabController.Create();
        strongCtrl.OnStronger();
        uiComp = strongCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_EQUIP_UPGRADE:
        cabinId = CabinFactory.GetInstance().GetCabinId("Smithy");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        ArmamentTabController upgradeCtrl = ArmamentTabController.Create();
        upgradeCtrl.OnUpgrade();
        uiComp = upgradeCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_SPAR_COMP:
        CrystalTabController crystalCtrl = CrystalTabController.Create(null);
        crystalCtrl.OnSparComp();
        uiComp = crystalCtrl;
        break;
      case PayAcitivityUIJumpKey.PAGE_SOCIETY_MY:
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfEnterSociety) {
          WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_society_no_enough_level"),
                                                 GlobalConfigManager.BaseLevelOfEnterSociety));
          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = SocietyController.Create().GetComponent<UIRootComponent>();
        break;
      case PayAcitivityUIJumpKey.PAGE_DIAMOND_TOCOIN:
        uiComp = MoneyToCoinController.Create();
        break;
      // Nothing is opened. uiComp stays null, so the return hook after the switch is skipped.
      case PayAcitivityUIJumpKey.NONE:
        UIManager.GetInstance().HideMaskLayer();
        break;
      case PayAcitivityUIJumpKey.PAGE_DOCK:
        cabinId = CabinFactory.GetInstance().GetCabinId("Convoy");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        // The dock page additionally needs at least one warship.
        if (WarShipManager.GetInstance().GetWarShipInfo().Count == 0) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = WarShipTabsController.Create(2);
        break;
      case PayAcitivityUIJumpKey.PAGE_PET:
        cabinId = CabinFactory.GetInstance().GetCabinId("Pet");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        KnapsackItem petEggItem = KnapsackManager.GetInstance().Get(KnapsackType.PetEgg);
        KnapsackItem advancedPetEggItem = KnapsackManager.GetInstance().Get(KnapsackType.AdvancedPetEgg);

        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(UI_PET_PATH));
        uiComp = go.GetComponent<UIRootComponent>();
        break;
      case PayAcitivityUIJumpKey.PAGE_MAZE:
        cabinId = CabinFactory.GetInstance().GetCabinId("Maze");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        // The maze additionally needs at least one sailor on the current ship.
        if (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText(
            LanguageMazeKey.maze_empty_sailor.ToString()));
          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        GameObject mazeGo = (GameObject)GameObject.Instantiate(Resources.Load(UI_MAZE_PATH));
        uiComp = mazeGo.GetComponent<UIRootComponent>();

        break;
      case PayAcitivityUIJumpKey.PAGE_BUDO:
        cabinId = CabinFactory.GetInstance().GetCabinId("Budo");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        GameObject budoGo = (GameObject)GameObject.Instantiate(Resources.Load(UI_BUDO_PATH));
        uiComp = budoGo.GetComponent<UIRootComponent>();
        break;


      case PayAcitivityUIJumpKey.PAGE_ARTIFACT:

        cabinId = CabinFactory.GetInstance().GetCabinId("Artifact");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        // Artifact, Divine and Endless Sea controllers are created without setting uiComp, so
        // these pages get no return hook.
        ArtifactController.Create();
        break;



      case PayAcitivityUIJumpKey.PAGE_DIVINE:

        cabinId = CabinFactory.GetInstance().GetCabinId("Divine");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        DivineController.Create();
        break;

      case PayAcitivityUIJumpKey.PAGE_ENDLESS:

        cabinId = CabinFactory.GetInstance().GetCabinId("EndlessSea");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        EndlessSeaController.Create();
        break;

      case PayAcitivityUIJumpKey.PAGE_METALLURGY:
        cabinId = CabinFactory.GetInstance().GetCabinId("Metall");
        cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);

        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_) {
          WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));

          UIManager.GetInstance().HideMaskLayer();
          return;
        }

        uiComp = UITabsComponent.Create(UI_METALL_PATH);
        break;
    }

    // Every opened page except the shop has its open and close animations turned off. When it is
    // destroyed, the activity panel is recreated, so closing the page returns the player to the
    // activities. The listener is tagged "payEventCell".
    if (uiCtrler.GetPage() != PayAcitivityUIJumpKey.PAGE_SHOP && uiComp) {
      uiComp.CloseOpenAnim();

      uiComp.CloseCloseAnim();
      float preDragFy = PayActiviyManager.GetInstance().GetPanelDragFy();
      uiComp.AddEventListener("DestroyImpl", (go) => {
        UITabsComponent.Create("GUI/WonderfulActivityPanel");
      }, "payEventCell");
    }
  }

  //领取奖励
  public void GetEventReward(PayEvent payEvent) {
    // For SinglePay the paid amount is recorded, matching the payCount keys in
    // ProcessSinglePayEvents. Other types record the PayEvent id. Target states change only when
    // ProcessEvents runs again.
    if (type_ == PayEventType.SinglePay) {
      eventIdList_.Add(payEvent.GetTargetValue());
      return;
    }

    eventIdList_.Add(payEvent.GetID());
  }

  public int GetPayActivityId() {
    return payAcitivityId_;
  }

  /// <summary>
  /// The total number of payments counted by the last SinglePay pass.
  /// </summary>
  public int GetSinglePayCount() {
    return payCount_;
  }

  public PayAcitivityState GetState() {
    return state_;
  }

  public long GetTimeLeft() {
    return timeLeft_;
  }

  public bool GetIsStateProcess() {
    return isStateProcess;
  }

  public PayReceiveType GetReceiveType() {
    return receiveType_;
  }

  public long GetEndTime() {
    return endTime_;
  }

  public int GetId() {
    return id_;
  }

  public string GetName() {
    // Without a localized name, the title comes from a language key built from the activity id.
    if (name_ == string.Empty) {
      return LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_{0}_title", GetPayActivityId()));
    }

    return name_;
  }

  public string GetStrTotal() {
    // The format text is looked up per activity id. SinglePay fills it with the payment count, and
    // every other type with value_.
    string strFormat = LanguageManager.GetInstance().GetText(
      string.Format("dialog_pay_event_total_{0}_notify", GetPayActivityId()));
    string text = string.Empty;
    if (GetEventType() == PayEventType.Common) {
      text = string.Format(strFormat, GetValue());
    }
    else if (GetEventType() == PayEventType.SinglePay) {
      text = string.Format(strFormat, GetSinglePayCount().ToString());
    }
    else {
      text = string.Format(strFormat, GetValue().ToString());
    }

    return text;
  }

  /// <summary>
  /// The number shown at the top: the payment count for SinglePay, otherwise the running total.
  /// </summary>
  public int GetValueTop() {
    int value = 0;
    if (GetEventType() == PayEventType.Common) {
      value = GetValue();
    }
    else if (GetEventType() == PayEventType.SinglePay) {
      value = GetSinglePayCount();
    }
    else {
      value = GetValue();
    }

    return value;
  }

  public string GetValueStr() {
    int value = GetValueTop();
    // Zero or negative values show a fixed "zero" text instead of the formatted number.
    if (value <= 0) {
      return LanguageManager.GetInstance().GetText("dialog_pay_event_rank_zero");
    }

    return string.Format(
      LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_total_{0}_num", GetPayActivityId())), value);
  }

  public string GetStrDesc() {
    // The description text is unescaped after lookup, so JavaScript escapes stored in the language
    // table render as real characters.
    string strDes =
      JsonUtility.UnEscapeJavascriptString(
        LanguageManager.GetInstance().GetText(
          string.Format("dialog_pay_event_desc_{0}_notify", GetPayActivityId())));
    return strDes;
  }

  public long GetEndEventTime() {
    return endEventTime_;
  }

  public PayEventType GetEventType() {
    return type_;
  }

  public int GetEventTypeValue() {
    return (int)type_;
  }

  public List<PayEvent> GetData() {
    return data_;
  }

  public int GetValue() {
    return value_;
  }

  private void parseList(string arrayStr, List<int> arrayList) {
  }

  private void GetListValues(JsonValue configJson, List<int> valueList, string key,
      int[] defaultArray) {
    // Splits the key's string on commas into integers. A missing key yields the default array, or
    // an empty list when that is null. A non-numeric item makes int.Parse throw, leaving only the
    // entries added before it.
    valueList.Clear();
    if (!configJson.Get(key).IsNull()) {
      string[] strArray = configJson.Get(key).GetString().Split(',');
      for (int i = 0; i < strArray.Length; ++i) {
        valueList.Add(int.Parse(strArray[i]));
      }
    }
    else {
      if (defaultArray != null) {
        valueList.AddRange(defaultArray);
      }
    }
  }

  // 获得此次充值的类型的接收次数
  public int GetHadSendNum(int low, int up) {
    // An upper bound of 0 counts exact matches of low. Otherwise it counts the inclusive range.
    // Example: with [30, 30, 100], (30, 0) gives 2 and (50, 200) gives 1.
    int count = 0;
    if (up == 0) {
      foreach (int value in valueList_) {
        if (value == low) {
          count += 1;
        }
      }
    }
    else {
      foreach (int value in valueList_) {
        if (value >= low && value <= up) {
          count += 1;
        }
      }
    }

    return count;
  }

  public int GetType() {
    // Returns the JSON "type" field, which is separate from type_ taken from the UI controller.
    return eventType_;
  }

  public string GetEventTitle() {
    return eventTitle_;
  }

  public string GetEventDesc() {
    return eventDesc_;
  }

  public string GetEventURL() {
    return eventUrl_;
  }

  //用于排序
  public int CompareTo(object other) {
    // Non-cell objects compare as equal.
    if (!(other is PayEventCell)) {
      return 0;
    }

    PayEventCell e = (PayEventCell)other;
    // Cells still running sort before cells in the Finish phase. Within each group the earlier
    // deadline comes first. Ended cells compare equal to everything. Example: at time 100, a cell
    // ending at 150 sorts before one ending at 200.
    long currentTime = GameManager.GetInstance().GetCurrentTime();
    if (GetEndEventTime() - currentTime > 0) {
      if (e.GetEndEventTime() - currentTime > 0) {
        if (GetEndEventTime() > e.GetEndEventTime()) {
          return 1;
        }
        else if (GetEndEventTime() < e.GetEndEventTime()) {
          return -1;
        }
        else {
          return 0;
        }
      }
      else if (e.GetEndTime() - currentTime > 0) {
        return -1;
      }
      else {
        return 0;
      }
    }
    else if (GetEndTime() - currentTime > 0) {
      if (e.GetEndEventTime() - currentTime > 0) {
        return 1;
      }
      else if (e.GetEndTime() - currentTime > 0) {
        if (GetEndTime() > e.GetEndTime()) {
          return 1;
        }
        else if (GetEndTime() < e.GetEndTime()) {
          return -1;
        }
        else {
          return 0;
        }
      }
      else {
        return 0;
      }
    }

    return 0;
  }
}
