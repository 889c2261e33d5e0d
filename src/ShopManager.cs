/*
 * Singleton for the whole process that holds the shop's goods list, month-card state and bought
 * goods ids. SetGoods stores the raw goods JSON and the controller to refresh, then sends a socket
 * request. The reply handler works out the month-card status and remaining days, stores the bought
 * ids, rebuilds the goods list from the stored JSON and asks the controller to redraw. Remaining
 * days must be computed before the goods are built, because month-card goods copy the value when
 * they are created. IsCanBuyMonthCard and HadBuy read this state for the item controllers.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class ShopManager {
  public static ShopManager GetInstance() {
    if (instance_ == null) {
      instance_ = new ShopManager();
    }
    return instance_;
  }

  private static ShopManager instance_;

  public void SetGoods(JsonValue jsonData, ShopController shop) {
    jsonData_ = jsonData;
    shop_ = shop;
    // A null goods payload returns before the request is sent, so data_ keeps its previous
    // contents and no refresh happens.
    if (jsonData_.IsNull()) {
      return;
    }
    SocketNetCommand cmd = new SocketNetCommand((short)21802, RequestMonthCardSuccess);
    cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
    SocketManager.GetInstance().Send(cmd);

  }

  private void RequestMonthCardSuccess(JsonValue jsonMonthCardData) {
    if (jsonMonthCardData.Get("monthGift").IsNull()) {
      SetIsMonthCardStatue(false);
    } else {
      SetIsMonthCardStatue(true);
      long curCurrentTime = GameManager.GetInstance().GetCurrentTime();
      System.DateTime curDateTime = System.DateTime.MinValue;
      // Both timestamps are seconds from the Unix epoch moved into the same local zone, so that
      // offset cancels out in the difference.
      System.DateTime curStartTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
      curDateTime = curStartTime.AddSeconds(curCurrentTime);
      long endTime = (long)jsonMonthCardData.Get("monthGift").Get("end").GetFloat();
      System.DateTime endDateTime = System.DateTime.MinValue;
      System.DateTime endStartTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
      endDateTime = endStartTime.AddSeconds(endTime);
      System.TimeSpan ts = endDateTime.Subtract(curDateTime);
      // ts.Days drops the fractional part, so 2.5 days left gives 2; one day is added while
      // today's gift is unclaimed (todayFinish 0), giving 3.
      if (jsonMonthCardData.Get("monthGift").Get("todayFinish").GetInt() == 0) {
        remainDay_ = ts.Days + 1;
      } else {
        remainDay_ = ts.Days;
      }
    }
    // Bought ids are replaced only when the reply lists some; an empty list keeps the previous
    // ids.
    if (jsonMonthCardData.Get("boughtGoodIds").GetLength() > 0) {
      List<int> bought = new List<int>();
      JsonUtility.CopyJsonToIntList(jsonMonthCardData.Get("boughtGoodIds"), bought);
      SetBoughtGoodIds(bought);
    }
    // The list is rebuilt on every reply, so repeated replies don't duplicate goods.
    data_.Clear();
    for (int i = 0; i < jsonData_.GetLength(); i++) {
      GoodsInfo goods = new GoodsInfo();
             
      // Month-card goods get the remaining days before Init; when no card is active this is
      // whatever remainDay_ last held.
      if (jsonData_.Get(i).Get("type").GetInt() == (int)ShopGoodsType.MonthCard)
      {
        goods.SetRemainDay(remainDay_);
      }

      goods.Init(jsonData_.Get(i));
      data_.Add(goods);
    }
    if(shop_ != null)
      shop_.RefreshUI();
  }

  public List<GoodsInfo> GetGoods() { return data_; }
	
  public void SetIsMonthCardStatue(bool statue) {
    isMonthCardStatue_ = statue;
  }

  public bool GetIsMonthCardStatue() { return isMonthCardStatue_; }

  private int GetRemainDay() { return remainDay_; }

  public bool IsCanBuyMonthCard() {
    bool flag = false;
    // Buying is allowed when no card is active, or when fewer days remain than the configured
    // threshold, e.g. threshold 3 with 2 days left.
    if (!GetIsMonthCardStatue() || GetRemainDay() < GlobalConfigManager.MonthCanBuyLessDay) {
      flag = true;
    }
    return flag;
  }

  private void SetBoughtGoodIds(List<int> bought) { boughtGoodIds_ = bought; }

  public List<int> GetBoughtGoodIds() { return boughtGoodIds_; }

  /// <summary>
  /// Returns true only when the id is in the bought list and also matches a Discount item in data_
  /// other than its last entry; bought ids of other types give false.
  /// </summary>
  public bool HadBuy(int id) {
    bool flag = false;
    if (boughtGoodIds_.Count > 0) {
      for (int i = 0; i < boughtGoodIds_.Count; i++) {
        if (id == boughtGoodIds_[i]) {
          for (int j = 0; j < data_.Count - 1; j++) { // lasting item is custom item
            if (data_[j].GetID() == id && data_[j].GetType() == (int)ShopGoodsType.Discount) {
              return true;
            }
          }
        }
      }
    }
    return flag;
  }

  private JsonValue jsonData_;
  private List<GoodsInfo> data_ = new List<GoodsInfo>();
  private bool isMonthCardStatue_ = false;
  private int remainDay_ = 0;
  private ShopController shop_ = null;
  private List<int> boughtGoodIds_ = new List<int>();
}
