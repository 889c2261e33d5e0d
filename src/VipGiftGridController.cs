/*
 * Builds a grid of reward cells either for one VIP level's gifts or for a first-pay day entry; it
 * clones a given prefab and fills it through one of two Init overloads. The level path sets a
 * title for the level, fetches that level's item configs and adds a reward cell to gridWithHtml
 * for each item that converts. The day path shows a numbered title and adds the reward's extra
 * items to gridNoHtml. Both paths switch on the preItem template only while cloning, so the copies
 * come out active and the template stays hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipGiftGridController : MonoBehaviour {
  private static string GUI_PATH = "GUI/Shop/VipGiftGrid";
  /// <summary>
  /// isFlash is passed to every reward cell this grid creates.
  /// </summary>
  public static VipGiftGridController Create(int vipLevel, GameObject parent, bool isFlash, GameObject preObj) {
    GameObject obj = Instantiate(preObj) as GameObject;
    NGUIUtility.SetParent(obj, parent);
    obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1); // force move it to top
    VipGiftGridController grid = obj.GetComponent<VipGiftGridController>();
    grid.Init(vipLevel, isFlash);
    return grid;
  }

  // This vip item belonged to FirstPayShopController
  public static VipGiftGridController Create(int index, VipConfig items,
      GameObject parent, GameObject preObj) {
    GameObject obj = Instantiate(preObj) as GameObject;
    NGUIUtility.SetParent(obj, parent);
    obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1); // force move it to top
    VipGiftGridController grid = obj.GetComponent<VipGiftGridController>();
    grid.Init(index, items);
    return grid;
  }

  // Component begin
  public UIGrid gridNoHtml;
  public UIGrid gridWithHtml;
  public GameObject preItem;
  // FirstPayGrid used
  public Transform titleTrans;
  // Vip gird used
  public BJLabel giftTitleTrans;
  // Component end
  private int vipLevel_ = 0;
  private bool isFlash_ = false;
  //vip grid used
  void Init(int level, bool isFlash) {
    vipLevel_ = level;
    isFlash_ = isFlash;
    RefreshUI();
  }

  // FirstPayShop vip grid used
  void Init(int index, VipConfig info) {
    NGUITools.SetActive(titleTrans.gameObject, true);
    NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_vip_day_gift"), index), titleTrans);
    // Without extra items only the title shows, and the grid is not repositioned.
    if (!info.GetRewardInfo().HasExtraItems()) {
      return;
    }
    List<KnapsackItem> items = info.GetRewardInfo().GetItems();
    NGUITools.SetActive(preItem.gameObject, true);
    foreach (KnapsackItem item in items) {
      StoryRewardController reward = StoryRewardController.CreateByPrefab(preItem, item, false);
      reward.GetComponent<UIDragScrollView>().enabled = false;
      NGUIUtility.SetParent(reward.gameObject, gridNoHtml.gameObject);
    }
    NGUITools.SetActive(preItem.gameObject, false);
    gridNoHtml.Reposition();

  }
  void RefreshUI() {
    SetVipGiftTitle(vipLevel_);
    // Levels above the configured maximum show only the title.
    if (vipLevel_ <= PlayerManager.GetInstance().GetMaxVipLevel()) {
      List<VipItemConfig> items = PlayerManager.GetInstance().GetVipItemConfigs(vipLevel_);
      if (items == null) {  // Vip 等级没有配置也有可能是跳跃等级，没有连续配置
        return;
      }
      preItem.active = true;
      foreach (VipItemConfig itemInfo in items) {
        KnapsackItem item = itemInfo.ToKnapsackItem();
        // Configs that convert to null are skipped.
        if (item != null) {
          StoryRewardController reward = StoryRewardController.CreateByPrefab(item, vipLevel_, isFlash_, preItem, true);
          reward.GetComponent<UIDragScrollView>().enabled = false;
          NGUIUtility.SetParent(reward.gameObject, gridWithHtml.gameObject);
        }
      }
      preItem.active = false;
      gridWithHtml.Reposition();
    }
  }

  private void SetVipGiftTitle(int vipLevel)
  {
      NGUITools.SetActive(giftTitleTrans.gameObject, true);
      // Level 0 shows the first-pay title; any other level shows the recharge needed from
      // GetNextVipNeed, together with the level, in a localized format.
      if (vipLevel == 0)
      {
          string text = LanguageManager.GetInstance().GetText("dialog_first_pay_name");
          giftTitleTrans.text = text;
      }
      else
      {
          int needRecharge = PlayerManager.GetInstance().GetNextVipNeed(vipLevel);
          string text = string.Format(LanguageManager.GetInstance().GetText("dialog_next_vip_need_recharge"), needRecharge, vipLevel);
          giftTitleTrans.text = text;
      }

     
  }
}
