/*
 * Drives the panel shown while visiting another player's ship. It caches the visited player's data
 * from FriendManager on Start. For taps on the coin, money, worker and shield indicators, it shows
 * a short localized tip at the tapped object's position.
 */
using UnityEngine;
using MiniJson;

public class FriendPeepUIPanelController : UIComponent {

  private static string LABEL_NAME = "Label";
  private static string ICON_NAME = "Icon";

  public void OnReturn() {
    FriendManager.GetInstance().OnReturnPlayMode();
  }

  private FriendPlayerInfo entity_;

  /// <summary>
  /// Awake is run here by hand before the panel settings. Input masking is turned off, the panel is
  /// registered as one that stays open, and sailor models are built only when the friend sub-scene
  /// is the ship deck.
  /// </summary>
  public override void Start () {
    Awake();
    SetIsMaskInput(false);
    UIManager.GetInstance().AddUnClosePanel(gameObject, true);
    entity_ = FriendManager.GetInstance().GetFriendPlayerInfo();
    if (HTSceneManager.GetInstance().GetFriendSubScene() == SubScene.ShipDeck) {
      SailorManager.GetInstance().CreateModel(entity_);
    }
  }

  public void OnCoinDetail(GameObject target) {
    string msg = string.Format(LanguageManager.GetInstance().GetText("light_tip_coin_detail"), entity_.GetCoinCapacity(), entity_.GetCoin());
    LightTipController.Create(JsonUtility.UnEscapeJavascriptString(msg), 20, target.transform.position);
  }
  
  public void OnMoneyDetail(GameObject target) {
    string msg = string.Format(LanguageManager.GetInstance().GetText("light_tip_money_detail"), entity_.GetMoney());
    LightTipController.Create(JsonUtility.UnEscapeJavascriptString(msg), 16, target.transform.position);
  }

  public void OnWorkerDetail(GameObject target) {
    LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_worker_detail"), entity_.GetBuilderNum(), entity_.GetBuildingCount()), 16, target.transform.position);
  }

  public void OnShieldDetail(GameObject target) {
    // Integer division rounds down, so 150 seconds left gives 2 minutes, and anything under 60
    // seconds gives 0, which shows the not-defended text.
    long restMinites = (entity_.GetShiledTime() - GameManager.GetInstance().GetCurrentTime()) / 60;
    if (restMinites > 0) {
      LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_defend_detail"), restMinites), 18, target.transform.position);
    }
    else {
      LightTipController.Create(LanguageManager.GetInstance().GetText("light_tip_not_defend_detail"), 18, target.transform.position);
    }
  }
}
