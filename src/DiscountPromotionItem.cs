/*
 * Shows one promotion page: its prices, the purchasable good and up to three reward slots. Create
 * instantiates the prefab, and Init stores the promotion and the buy callback before drawing, so
 * the data is in place first. Type 0 shows in-game currency prices. Other types show store prices,
 * preferring localized strings from the session and falling back to the currency code with the
 * stored price. OnBuy only forwards to the callback, which decides what is bought.
 */
using UnityEngine;

public class DiscountPromotionItem : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Promotion/DiscountPromotionItem";
	private const string CURRENCY_FORMATE = "{0} {1}";
	private const string SELECT_POINT = "dis_ps";
	private const string NORMAL_POINT = "dis_p";
	/// <summary>
	/// Number of reward slots in the prefab; with fewer rewards than this, the item background is
	/// hidden.
	/// </summary>
	private const int MAXITEM = 3;
	public GameObject[] slotObjs = new GameObject[MAXITEM];//slot number
	public Transform costTrans;
	public Transform costBtnTrans;
	public Transform goodSpr;	public Transform goodLabel;	public    GameObject diamondObj;	public    GameObject        goodObj;	public    GameObject        itemBg;	
	/// <summary>
	/// Next free reward slot, advanced by AddItem.
	/// </summary>
	private int index = 0;
	private PromotionInfo promotion_;
	private SystemDelegate.VoidDelegate callback_;
	

	
    //factory function	
	public static DiscountPromotionItem Create(PromotionInfo promotion, SystemDelegate.VoidDelegate callback)
	{
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(GUI_PATH)));
		DiscountPromotionItem result = newObj.GetComponent<DiscountPromotionItem>();
		result.Init(promotion, callback);		return result;
	}
	
	private void Init(PromotionInfo promotion, SystemDelegate.VoidDelegate callback)
	{
		callback_ = callback;
		promotion_ = promotion;
		RefresshUI();

	}
	private void RefresshUI()
	{
		if (promotion_.GetPromotionType() == 0) {
			diamondObj.SetActive(true);
			goodObj.SetActive(false);
			NGUIUtility.SetLabelText(promotion_.GetCostMoney().ToString(),costTrans);
			NGUIUtility.SetLabelText(promotion_.GetPromotionMoney().ToString(), costBtnTrans);		
		}else{
			diamondObj.SetActive(false);
			goodObj.SetActive(true);
			BJDebug.LogCG("RefresshUI----originalLocalizedPrice " +  promotion_.GetOriginalPrice());
			// The localized price is looked up by the cost price string; an empty result falls
			// back to the original price set from the goods reply.
			string originalLocalizedPrice = SessionManager.GetInstance ().GetLocalizedPrice (promotion_.GetCostPrice ());
			if (! string.IsNullOrEmpty (originalLocalizedPrice)) {
				NGUIUtility.SetLabelText (originalLocalizedPrice, costTrans);
			} else {
				NGUIUtility.SetLabelText (string.Format (CURRENCY_FORMATE, GlobalConfig.GetCurrency (), promotion_.GetOriginalPrice ()), costTrans);
			}
			string localizedPrice =  SessionManager.GetInstance().GetLocalizedPrice(promotion_.GetPromotionIap());
			if(!string.IsNullOrEmpty(localizedPrice)){
				NGUIUtility.SetLabelText(localizedPrice , costBtnTrans);
			}else{
				// Without a matched good the buy button keeps its prefab text.
				if(promotion_.GetGood() != null){
					NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, GlobalConfig.GetCurrency(), promotion_.GetGood().GetPrice()), costBtnTrans);
				}
			}
			if(promotion_.GetGood()!=null){
				// The good's money amount is inserted into a localized ratio format.
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_coin_ratio_num"),promotion_.GetGood().GetMoney()),goodLabel);
			}
		}
		foreach (KnapsackItem k in promotion_.GetReward().GetItems()) {
			AddItem(k);
		}
		// For example, two rewards fill slots 0 and 1 and hide the background, while three or more
		// keep it.
		if (promotion_.GetReward().GetItems().Count < MAXITEM) {
			itemBg.SetActive(false);
		}
		
		
	}	
	
	private void AddItem(KnapsackItem k)
	{
		// Stops at the reward count or when the slots run out. The slots array holds 3 entries, so
		// rewards beyond them are not shown.
		if (index >= promotion_.GetReward().GetItems().Count || index >= slotObjs.Length) {
			return;
		}
		slotObjs[index].gameObject.SetActive(true);
		slotObjs[index].GetComponent<StoryRewardController>().Init(k);
		index++;
	}
	
	public void OnBuy()
	{
		// The purchase goes through the controller's callback, which acts on its own current page
		// rather than on this item's data.
		callback_();
	}
}
