/*
 * Shows one dropped reward. Init stores the DropConfig, sets the icon sprite from its knapsack
 * type, then builds the KnapsackItem that OnRewardDetail later describes in a tip at the clicked
 * object. Init must run before OnRewardDetail, since that method reads item_ without a null check.
 * End detaches the object from its parent and then destroys it.
 */
using UnityEngine;
using MiniJson;

public class DropItemController : MonoBehaviour {

	private static string COIN_ICON_NAME = "reward_icon_coin";
	private static string EXPBOOK_ICON_NAME1 = "reward_icon_expBook1";
	private static string EXPBOOK_ICON_NAME3 = "reward_icon_expBook3";
	private static int COIN_ID = 100001;
	private static int ExpBook1ID = 100;
	private static int ExpBook3ID = 101;

	private DropConfig config_;
	private KnapsackItem item_;
	public Transform bgSprite;
	public Transform iconTrans;

	public void Init(DropConfig config){
		config_ = config;
		InitData ();
		item_ = ToKnapsackItem ();

	}
	
	private void InitData (){
		int knapsackType = config_.KnapsackType;
		Debug.Log ("knapsackType------------------:" + knapsackType);

		// The three fixed ids get named sprites; any other knapsack type uses its number as the
		// sprite name, so type 7 looks for a sprite named "7".
		if (knapsackType == COIN_ID) {
			NGUIUtility.SetSprite (COIN_ICON_NAME, iconTrans);
		} else if (knapsackType == ExpBook1ID){
			NGUIUtility.SetSprite (EXPBOOK_ICON_NAME1, iconTrans);
		} else if(knapsackType == ExpBook3ID){
			NGUIUtility.SetSprite (EXPBOOK_ICON_NAME3, iconTrans);
		}else {
			NGUIUtility.SetSprite (config_.KnapsackType.ToString (), iconTrans);
		}


	}
	/// <summary>
	/// The four Metall types and Coin are created with a count of 0; every other type casts the raw
	/// knapsack type to KnapsackType and carries DropNum.
	/// </summary>
	public KnapsackItem ToKnapsackItem ()
	{
		KnapsackItem k = null;
		switch (config_.KnapsackType) {
		case (int)KnapsackType.MetallAir:
			k = KnapsackItem.Create (KnapsackType.MetallAir, 0);
			break;
		case (int)KnapsackType.MetallWater:
			k = KnapsackItem.Create (KnapsackType.MetallWater, 0);
			break;
		case (int)KnapsackType.MetallFire:
			k = KnapsackItem.Create (KnapsackType.MetallFire, 0);
			break;
		case (int)KnapsackType.MetallSoil:
			k = KnapsackItem.Create (KnapsackType.MetallSoil, 0);
			break;
		case (int)KnapsackType.Coin:
			k = KnapsackItem.Create (KnapsackType.Coin, 0);
			break;
		default:
			k = KnapsackItem.Create (((KnapsackType)config_.KnapsackType), config_.DropNum);
			break;
		}
		return k;
	}

	public void OnRewardDetail(GameObject target)
	{
		KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
		string desc = helper.GetDesc();
		int fontSize = 14;
		switch ( item_.GetItemType()) {
		case KnapsackType.Sailor4Token:
		case KnapsackType.Sailor5Token:
		case KnapsackType.SailorToken:
			desc = string.Format(LanguageManager.GetInstance().GetText("light_tip_reward_token_detail"), helper.GetName());
			fontSize = 18;
			break;
		case KnapsackType.SuperSailor:
			desc = string.Format(LanguageManager.GetInstance().GetText("light_tip_reward_boss_detail"), helper.GetName());
			fontSize = 16;
			break;
		}
		
		// Fills the {0} placeholder in the description with the item count.
		if (item_.IsRatioValue())
		{
			desc = string.Format(desc, item_.GetNum());
		}

		if (item_.GetItemType() == KnapsackType.ActivityMoney)
		{
			// The count is shown after integer division, so a count of 25 shows as 2.
			desc = string.Format(desc, item_.GetNum() / 10);
		}
		
		LightTipController.Create(MiniJson.JsonUtility.UnEscapeJavascriptString(desc), fontSize, target.transform.position);
	}

	public void End()
	{
		transform.parent = null;
		Destroy(gameObject);
	}
}
