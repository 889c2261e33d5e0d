/*
 * Shows a knapsack item as a row of icon, count and name, and opens a tip with its description
 * when tapped. The static factories instantiate the first or second Resources prefab, or a given
 * one, parent it, set its local z through GetRefineVec and run Init. InitConfig fills a row from a
 * type and count instead of an item. OnButtonDown turns off the row's BoxCollider until the tip
 * calls CallBack, and End re-enables the collider while destroying the row.
 * KnapsackNewGroupComparer orders items for the inventory tab by new group type and then by type
 * number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KnapsackListItemController : MonoBehaviour 
{
	/// <summary>
	/// Create loads the first prefab and Create2 the second; apart from the prefab, both work like
	/// CreateWithPrefab.
	/// </summary>
	private const string GUI_PATH = "GUI/Global/KnapsackListItem";
	private const string GUI_PATH_2 = "GUI/Global/KnapsackListItem2";

	private const string NUM_FORMAT = "x{0}";

	public Transform iconTrans;
	public Transform numLabelTrans;
	public Transform nameLabelTrans;

	public Transform iconBg;

	private KnapsackItem item_;

	public static KnapsackListItemController Create(KnapsackItem item, GameObject parent)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z,
		                                                       -1);
		KnapsackListItemController controller = obj.GetComponent<KnapsackListItemController>();
		controller.Init(item);
		return controller;
	}

	public static KnapsackListItemController Create2(KnapsackItem item, GameObject parent)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH_2));
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z,
		                                                       -1);
		KnapsackListItemController controller = obj.GetComponent<KnapsackListItemController>();
		controller.Init(item);
		return controller;
	}
	
	public static KnapsackListItemController CreateWithPrefab(KnapsackItem item, GameObject prefab, GameObject parent)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(prefab);
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z,
		                                                       -1);
		KnapsackListItemController controller = obj.GetComponent<KnapsackListItemController>();
		controller.Init(item);
		return controller;
	}
	
	public void Init(KnapsackItem item)
	{
		// The icon background is hidden for rows filled by Init and shown for rows filled by
		// InitConfig.
		if (iconBg != null) {
			NGUITools.SetActive(iconBg.gameObject, false);
		}

		item_ = item;
		KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);

		// Design and artifact fragments use their fragment icon from RewardGuiAtlas, and
		// design-range types use their type number as the sprite name in that atlas; both are
		// resized to 40 by 40. Every other item uses the helper's icon.
		if (item_.IsWarShipDesign() || item_.IsClothDesign()||item_.IsArtifactFragment())
		{
			NGUIUtility.SetAtlas("Atlas/RewardGuiAtlas", iconTrans, 
			                     GlobalConfig.GetFragmentIcon((int)item_.GetItemType(), item_.GetData()));
			iconTrans.GetComponent<UISprite>().width = 40;
			iconTrans.GetComponent<UISprite>().height = 40;
		} else if (item_.IsWarDesignRange() || item_.IsClothDesignRange()) {
			NGUIUtility.SetAtlas("Atlas/RewardGuiAtlas", iconTrans, 
			                     ((int)item_.GetItemType()) + string.Empty);
			iconTrans.GetComponent<UISprite>().width = 40;
			iconTrans.GetComponent<UISprite>().height = 40;
		} else 
		{
			NGUIUtility.SetSprite(helper.GetIcon(), iconTrans, false);
		}
		// In fish-material mode the count is blank, coins are shortened through
		// CurrencyUtility.CutDownNum, and other items show x followed by their count.
		if (KnapsackManager.GetInstance().GetIsFishMaterial()) {
			NGUIUtility.SetLabelText(string.Empty, numLabelTrans);
		} else if (item_.IsCoin()) {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(item_.GetNum())), numLabelTrans);
		} else {
			int num = item_.GetNum();
			// For design-range types the count comes from FragmentManager. The first three digits
			// of the type number give the fragment type and the rest give its data, so 12345
			// becomes type 123 with data "45". A type number with fewer than three digits makes
			// Substring throw.
			if (item_.IsWarDesignRange() || item_.IsClothDesignRange()) {
				string type = ((int)item_.GetItemType()).ToString();
				int result = int.Parse(type.Substring(0, 3));
				string data = type.Substring(3);
				num = FragmentManager.GetInstance()
					.GetNumByType((KnapsackType)result, data);
			}
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, num), numLabelTrans);
		}
        
        // The name uses the same split: fragments and design-range types get localized fragment
        // names, and everything else gets the helper's name.
        if (FragmentManager.GetInstance().IsFragment(item_))
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)item_.GetItemType(), item_.GetData())), nameLabelTrans);
        }
        else if (item_.IsWarDesignRange() || item_.IsClothDesignRange())
        {
            string type = ((int)item_.GetItemType()).ToString();
            int result = int.Parse(type.Substring(0, 3));
            string data = type.Substring(3);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName(result, data)), nameLabelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(helper.GetName(), nameLabelTrans);
        }
	}

    public void ActiveNameLabel(bool isActive)
    {
		// Redraws the count and name as Init does, but without the design-range lookups, then
		// blanks both labels when isActive is false. item_ must already be set by Init or
		// InitConfig.
		if (KnapsackManager.GetInstance().GetIsFishMaterial()) {
			NGUIUtility.SetLabelText(string.Empty, numLabelTrans);
		} else if (item_.IsCoin()) {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(item_.GetNum())), numLabelTrans);
		} else {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numLabelTrans);
		}
		if (FragmentManager.GetInstance().IsFragment(item_))
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)item_.GetItemType(), item_.GetData())), nameLabelTrans);
		}
		else
		{
			KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
			NGUIUtility.SetLabelText(helper.GetName(), nameLabelTrans);
		}
        if(!isActive)
        {
            NGUIUtility.SetLabelText(string.Empty, numLabelTrans);
            NGUIUtility.SetLabelText(string.Empty, nameLabelTrans);
        }
    }

	public void InitConfig(KnapsackType type, int num)
	{
		// Builds its own item from the type and count, so later taps describe this item.
		item_ = KnapsackItem.Create(type, num);

		if (iconBg != null) {
			NGUITools.SetActive(iconBg.gameObject, true);
		}

		if (item_.IsWarShipDesign() || item_.IsClothDesign()||item_.IsArtifactFragment())
		{
			// Design and artifact types take the type number as a RewardGuiAtlas sprite name;
			// other types pass it as the sprite name to SetSprite.
			NGUIUtility.SetAtlas("Atlas/RewardGuiAtlas", iconTrans, 
			                     ((int)type) + string.Empty);
		}
		else
			NGUIUtility.SetSprite(((int)type) + string.Empty, iconTrans, false);

		// The count is written raw here, without the coin shortening that Init applies.
		NGUIUtility.SetLabelText("x" + num, numLabelTrans);
		NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemName(type), nameLabelTrans);
	}

	public void End()
	{
		transform.parent = null;
		Destroy(gameObject);
		GetComponent<BoxCollider>().enabled = true;
	}

	public void OnButtonDown() 
	{
        KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
        string desc = helper.GetDesc();
        int fontSize = 14;
        // Each step below can overwrite the one before it. Ratio values put the count into the
        // description. ActivityMoney puts in the count divided by ten with integer division (25
        // gives 2). Fragment and design-range types replace it with their fragment description.
        if (item_.IsRatioValue())
        {
            desc = string.Format(desc, item_.GetNum());
        }
		if (item_.GetItemType() == KnapsackType.ActivityMoney)
		{
			desc = string.Format(desc, item_.GetNum()/10);
		}
		if (item_.IsWarShipDesign() || 
		    item_.IsClothDesign() || 
		    item_.GetItemType() == KnapsackType.ArtifactFragment) {
			desc = LanguageManager.GetInstance().GetText(GlobalConfig
			                                             .GetFragmentDesc((int)item_.GetItemType(),
			                                                              item_.GetData()));
		}
		if (item_.IsWarDesignRange() || item_.IsClothDesignRange()) {
			string type = ((int)item_.GetItemType()).ToString();
			int result = int.Parse(type.Substring(0, 3));
			string data = type.Substring(3);
			desc = LanguageManager.GetInstance().GetText(GlobalConfig
			                                             .GetFragmentDesc(result, data));
		}
		                                                      
        // The tip opens at the icon's world position with a fixed font size of 14. The collider
        // stays off until the tip runs CallBack, so repeated taps do nothing meanwhile.
        LightTipController topLv = LightTipController.Create(desc, fontSize, iconTrans.transform.position, CallBack);
		GetComponent<BoxCollider>().enabled = false;
	}

	public void CallBack()
	{
		GetComponent<BoxCollider>().enabled = true;
	}
}

public class KnapsackNewGroupComparer : IComparer<KnapsackItem> {

	public KnapsackNewGroupComparer() {
	}

	public int Compare(KnapsackItem xItem, KnapsackItem yItem) {
		// Items sort ascending by new group type. Within group 14 CompareCrystal decides; within
		// any other group the lower type number comes first.
		int xType = (int)KnapsackManager.GetInstance().GetItemNewGroupType(xItem.GetItemType());
		int yType = (int)KnapsackManager.GetInstance().GetItemNewGroupType(yItem.GetItemType());
		
		int gapNum = 1;
		
		int ltNum = -1;
		
		if(xType > yType) {
			return gapNum;
		}
		
		if(xType < yType) {
			return ltNum;
		}

		if (xType == 14 && yType == 14) {
			return CompareCrystal (xItem, yItem);
		}
		
		if((int)xItem.GetItemType() > (int)yItem.GetItemType()) {
			return gapNum;
		}
		
		if((int)xItem.GetItemType() < (int)yItem.GetItemType()) {
			return ltNum;
		}
		
		return 0;
	}

	public int CompareCrystal(KnapsackItem xItem, KnapsackItem yItem) {
		int xIndex = (int)xItem.GetItemType();
		int yIndex = (int)yItem.GetItemType();
		// Type numbers of 1000 and above split into hundreds and the last two digits, and smaller
		// ones into tens and the last digit: 1203 gives group 12 and sub-type 3, while 405 gives
		// group 40 and sub-type 5. Items compare by that group first, then by sub-type.
		int xItemType = xIndex % 100;
		int yItemType = yIndex % 100;
		int xItemTypeGlobal = xIndex / 100;
		if (xItemTypeGlobal < 10) {
			xItemTypeGlobal = xIndex / 10;
			xItemType = xIndex % 10;
		}
		int yItemTypeGlobal = yIndex / 100;
		if (yItemTypeGlobal < 10) {
			yItemTypeGlobal = yIndex / 10;
			yItemType = yIndex % 10;
		}
		
		int gapNum = 1;
		
		int ltNum = -1;
		
		if (xItemTypeGlobal > yItemTypeGlobal) {
			return gapNum;
		}
		if (xItemTypeGlobal < yItemTypeGlobal) {
			return ltNum;
		}
		if (xItemType > yItemType) {
			return gapNum;
		}
		if (xItemType < yItemType) {
			return ltNum;
		}
		return 0;
	}
}
