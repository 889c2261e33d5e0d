/*
 * Drives the compose tab. Activating the tab rebuilds one list entry per compose config from
 * MetallManager and one slot per element item the player holds. Selecting an entry calls
 * SetCurItem, which loads that recipe's config, builds the target item and shows each element as
 * held/required. The Add, Sub and Max buttons change the multiplier chgValue_ and recheck supply,
 * which updates the isCanComp_ and iscanChg_ flags. OnComp sends the request, and on success
 * OnAnim locks the entries, plays the animation, applies the server response and refreshes the
 * counts.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

[RequireComponent (typeof(TabItemController))]
public class MetallCompPanel : MonoBehaviour {

	private TabItemController tabroot_;
	private MetallCompBagItem curItem_;
	private KnapsackItem targetItemCopyData_;
	private MetallConfig config_;
	/// <summary>
	/// Argument 0 is the required count and argument 1 the held count, so this shows
	/// "held/required". COLOR_FORMAT wraps the held part in an NGUI red tag: holding 3 of 5 gives
	/// "[FF0000]3[-]/5".
	/// </summary>
	private static string FORMAT = "{1}/{0}";
	private static string COLOR_FORMAT ="[FF0000]{1}[-]/{0}";
	private MetallTabPanel metallTabPanel_;
	
	private List<GameObject> itemList_ = new List<GameObject> ();
	private Dictionary<int, ElementItemController> elementMap_ = new Dictionary<int, ElementItemController> ();
	/// <summary>
	/// Multiplier for how many times the recipe is made. It starts at 1 on each selection and after
	/// each success.
	/// </summary>
	public int chgValue_ ;
	/// <summary>
	/// Tells whether the Add button may raise chgValue_. It is cleared whenever any element falls
	/// short at the current count.
	/// </summary>
	public bool iscanChg_;
	private bool isCanComp_  = true;
	//ui===================
	public UITable uiTable;
	public GameObject preItem;
	[System.Serializable]
	public class InnerElementItem {
		public GameObject mountObj;
		public UILabel    numText;
	}
	public InnerElementItem centerMountObj;
	public GameObject elementsObj;
	public GameObject preElement;
	public GameObject[]  elementsMountObj;
	public UIPanel[] panels;
	public LanguageMetallTextPair chooseCompBagIntro;
	public LanguageMetallTextPair finalBagItemIntro ;
	public LanguageMetallTextPair compBtnName;
	public float openDoorDelayTime = 0.15f;
	public UILabel maxLabel;
	public GameObject preRecipeFinishEffect;
	//===================
	
	
	private void Awake()
	{
		tabroot_ = gameObject.GetComponent<TabItemController>();
		// Listeners are keyed by this instance's ID so each panel registers its own handlers.
		tabroot_.AddEventListener("ActiveTab", ActiveTab,GetInstanceID().ToString());
		tabroot_.AddEventListener("InActiveTab", InActiveTab,GetInstanceID().ToString());
		tabroot_.AddEventListener("finishSwitchtTabAnim", FinishSwitch,GetInstanceID().ToString());
		Init();
	}
	
	private void Start()
	{

	}
	
	private void Init()
	{
		maxLabel.text = LanguageManager.GetInstance ().GetText ("dialog_max_title_text");
		chooseCompBagIntro.Refresh();
		finalBagItemIntro.Refresh();
		compBtnName.Refresh();
	}
	
	private void OnDestroy()
	{
	}
	
	private void ActiveTab(GameObject go)
	{
		gameObject.SetActive(true);
		
		foreach(UIPanel panel in panels){
			// Panels start invisible and are faded in by FinishSwitch once the tab switch
			// animation ends.
			panel.alpha = 0;
		}
		
		metallTabPanel_ = (MetallTabPanel)tabroot_.GetComponent();
		metallTabPanel_.StopSmallSmokes();
		RefreshData();
		// The element slots stay hidden until FinishSwitch shows them.
		elementsObj.SetActive(false);
	}
	
	private void FinishSwitch(GameObject go)
	{
		elementsObj.SetActive(true);

		foreach(UIPanel panel in panels){
			HOTween.To(panel,0.5f,new TweenParms().Prop("alpha",1)).Play();
		}
			
		metallTabPanel_.PlaySmallSmokes();
	}

	private void RefreshData()
	{
		// Clears the selection state so no earlier recipe's config or target remains after the
		// rebuild.
		centerMountObj.mountObj.SetActive(false);
		curItem_ = null;
		targetItemCopyData_ = null;
		config_ = null;
		
		InitElements();

		foreach(GameObject item in itemList_){
			// DestroyImmediate removes the old entries now, so the table does not reposition
			// around objects awaiting deferred destruction.
			DestroyImmediate(item);
		}
		itemList_.Clear();
		
		// The prefab is switched on only while cloning, so the clones start active while the
		// template itself stays hidden.
		preItem.gameObject.SetActive(true);
		Dictionary<KnapsackType, MetallConfig> configMap = MetallManager.GetInstance().GetConfigCompMap();
		foreach(KeyValuePair<KnapsackType, MetallConfig> item in configMap){
			MetallConfig config = item.Value;
			
			// Each list entry gets a one-count item with the config's ID as its type and empty
			// data.
			MiniJson.JsonValue jsonValue = MiniJson.JsonValue.Object ();
			jsonValue.Add ("type", (int)config.ID);
			jsonValue.Add ("data", string.Empty);
			jsonValue.Add ("num", 1);

			KnapsackItem data = new KnapsackItem();
			data.Init (jsonValue);
			
			MetallCompBagItem metallItem = MetallCompBagItem.Create(preItem,data );
			NGUIUtility.SetParent(metallItem.gameObject,uiTable.gameObject);
			itemList_.Add(metallItem.gameObject);
		}
		preItem.gameObject.SetActive(false);
		uiTable.Reposition();
		metallTabPanel_.SetMetalluryStandy(metallTabPanel_.closeHearthStandy);
	}
	
	public bool IsLock()
	{
		// Needs curItem_ to be set, and it is true when the knapsack has no item of the selected
		// recipe's type.
		return KnapsackManager.GetInstance().Get(curItem_.GetData().GetItemType()) == null;
	}
	
	public void InActiveTab(GameObject go)
	{
		
	}
	
	public void InitElements()
	{
		foreach(ElementItemController item in elementMap_.Values){
			DestroyImmediate(item.gameObject);
		}
		elementMap_.Clear();
		preElement.gameObject.SetActive(true);
		List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
		int index = 0;
		foreach(KnapsackItem item in items){
			ElementItemController itemController = ElementItemController.Create (preElement, item);
			// Slots are filled in the order the group returns, so elementsMountObj needs at least
			// as many entries as there are element items.
			NGUIUtility.SetParent(itemController.gameObject, elementsMountObj[index++]);
			elementMap_[(int)item.GetItemType()] = itemController;
		}
		preElement.gameObject.SetActive(false);
	}
	
	public void AddElements()
	{
		// Resets the craftable and can-add flags before re-checking every element against one unit
		// of the recipe.
		isCanComp_ = true;
		iscanChg_ = true;
		if(config_ == null){
			return;
		}
		List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
		foreach(KnapsackItem item in items){
			// Depends on InitElements having made a controller for every element type. Any type
			// missing from elementMap_ would make the indexer throw.
			ElementItemController itemController = elementMap_[(int)item.GetItemType()];
			itemController.UpdateItem(item);
			// Checks against one unit of the recipe. For example, holding 3 copper where the
			// recipe needs 5 shows a red "3/5".
			itemController.SetNumValue((item.GetNum() >= 0 && item.GetNum() < config_.GetElementNumByKnapsackType(item.GetItemType()))?string.Format(COLOR_FORMAT,config_.GetElementNumByKnapsackType(item.GetItemType()),item.GetNum()):string.Format(FORMAT,config_.GetElementNumByKnapsackType(item.GetItemType()),item.GetNum()));
			
			bool isCanComped = item.GetNum() >= config_.GetElementNumByKnapsackType(item.GetItemType());
			if(isCanComped == false){
				isCanComp_ = false;
				iscanChg_ = false;
			}
		}
	}
	
	public void SetCurItem(MetallCompBagItem item)
	{
		// Picking the entry that is already current does nothing, so the hearth animation does not
		// replay.
		if(curItem_ == item){
			return ;
		}
		if(curItem_){
			curItem_.ClearSeleted();
		}else{
			// Only the first selection after a rebuild opens the hearth. Later selections just
			// clear the previous border.
			metallTabPanel_.PlayAnim(metallTabPanel_.openHearth);
			metallTabPanel_.SetMetalluryStandy(metallTabPanel_.openHearthStandy);
		}
		curItem_ = item;
		
		Vector3 localPosi = curItem_.transform.localPosition;
		localPosi.z = -1;
		curItem_.transform.localPosition = localPosi;
		
		config_ = MetallManager.GetInstance().GetConfig(curItem_.GetData().GetID (), true);
		KnapsackType targetID ;
		string targetData; 
		
		if(MetallManager.GetInstance().IsFragmentMetal(curItem_.GetData().GetItemType()) == true){
			targetID = (KnapsackType)MetallManager.GetInstance().GetFragmentMetalType(curItem_.GetData().GetItemType());
			targetData =  MetallManager.GetInstance().GetFragmentMetalData(curItem_.GetData().GetItemType()).ToString ();
		}else{
			// For non-fragment recipes the target type is the recipe type minus 1000000, so
			// 1000050 gives 50. The target's data is the config's ExtraData when it is positive
			// and empty otherwise.
			targetID = (KnapsackType)((int)curItem_.GetData().GetItemType()- 1000000);
			int tmp = config_.ExtraData;
			if(tmp <= 0 ){
				targetData = string.Empty;
			}else{
				targetData = config_.ExtraData.ToString();
			}
		}
		
		chgValue_ = 1;
		iscanChg_ = true;
		targetItemCopyData_ = new KnapsackItem();
		targetItemCopyData_.SetNum(config_.Num);
		targetItemCopyData_.SetItemType(targetID);
		targetItemCopyData_.SetData(targetData);
		
		if(centerMountObj.mountObj.activeSelf == false){
			centerMountObj.mountObj.SetActive(true);
		}
		GUIHelpManager.GetInstance().CreateKnapsackInfoItemNoShowNum(targetItemCopyData_,centerMountObj.mountObj);
		centerMountObj.numText.text = chgValue_.ToString();
		
		// Refreshes the element counts for one unit, which matches chgValue_ being reset to 1 just
		// above.
		AddElements();
		OnRecipeGUI();
	}
	
	private void OnAddBtn()
	{
		if(curItem_ == null){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_comp.ToString()  ));
			return ;
		}
		
		if(iscanChg_ == false){
			return;
		}
		
		// MetallConfig sets Num to 1 and never reassigns it, so each press changes the multiplier
		// by 1. Add is refused once iscanChg_ is false, so the count cannot be raised past a
		// shortfall.
		CalculateNum(config_.Num);
	}
	
	private void OnSubBtn()
	{
		if(curItem_ == null){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_comp.ToString()  ));
			return ;
		}
		
		CalculateNum(-config_.Num);
	}
	
	private void OnMaxBtn()
	{
		if(curItem_ == null){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_comp.ToString()  ));
			return ;
		}
		
		CalculateMaxNum();
	}
	
	public void CalculateNum(int chgValue)
	{
		if(config_ == null){
			return ;
		}
		
		// Dropping to 0 or below resets the count to 1 and returns without refreshing, so Sub at 1
		// leaves 1.
		chgValue_ += chgValue;
		BJDebug.Log(chgValue_ + "chgValue_ ");
		if(chgValue_ <=0 ){
			chgValue_ = 1;
			return ;
		}
		
		if(chgValue_ <1){
			return;
		}
		
		isCanComp_ = true;
		iscanChg_ = true;
		centerMountObj.numText.text = chgValue_.ToString();
		List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
		foreach(KnapsackItem item in items){
			ElementItemController itemController = elementMap_[(int)item.GetItemType()];
			itemController.UpdateItem(item);
			// Required amount equals the per-unit count times chgValue_. For example, needing 4
			// copper with chgValue_ 3 means 12, so holding 10 shows a red "10/12" and clears both
			// flags, which blocks Add.
			itemController.SetNumValue((item.GetNum() >= 0 && item.GetNum() < config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_)?string.Format(COLOR_FORMAT,config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_,item.GetNum()):string.Format(FORMAT,config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_,item.GetNum()));
			bool isCanComped = item.GetNum() >= config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_;
			if(isCanComped == false){
				isCanComp_ = false;
				iscanChg_ = false;
			}
		}
	}
	
	private void CalculateMaxNum()
	{
		if(config_ == null){
			return ;
		}
		
		isCanComp_ = true;
		// Starts false so that after Max the Add button stays blocked even when every element is
		// sufficient.
		iscanChg_ = false;
		
		bool firstFlag = true;
		List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
		foreach(KnapsackItem item in items){
			int configvalue = config_.GetElementNumByKnapsackType(item.GetItemType());
			// Elements the recipe does not use are skipped so they cannot cap the count or divide
			// by zero.
			if(configvalue == 0){
				continue;
			}
			// The count is the lowest whole number of batches across the elements used. Holding 10
			// copper at 4 each gives 2 and 9 tin at 3 each gives 3, so chgValue_ becomes 2. If no
			// element is used, chgValue_ keeps its earlier value.
			int count = item.GetNum()/configvalue;
			if(firstFlag == true){
				chgValue_ = count;
				firstFlag = false;
			}
			
			if(count < chgValue_){
				chgValue_ = count;
			}
		}
		
		// Too few elements for even one batch still leaves a count of 1, and the checks below then
		// clear isCanComp_.
		if(chgValue_ <1){
			chgValue_ = 1;
		}

		centerMountObj.numText.text = chgValue_.ToString();
		
		BJDebug.Log(chgValue_ + "chgValue_ ");
		foreach(KnapsackItem item in items){
			ElementItemController itemController = elementMap_[(int)item.GetItemType()];
			itemController.UpdateItem(item);
			itemController.SetNumValue((item.GetNum() >= 0 && item.GetNum() < config_.GetElementNumByKnapsackType(item.GetItemType()))?string.Format(COLOR_FORMAT,config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_,item.GetNum()):string.Format(FORMAT,config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_,item.GetNum()));
			bool isCanComped = item.GetNum() >= config_.GetElementNumByKnapsackType(item.GetItemType())*chgValue_;
			if(isCanComped == false){
				isCanComp_ = false;
				iscanChg_ = false;
			}
		}
	}
	
	public void OnRecipeGUI()
	{
		if(config_ == null){
			return ;
		}
	}
	
	private void OnComp()
	{
		// Checks run in this order: animation, selection, supply and recipe ownership. The first
		// failure shows its tip and stops.
		if(metallTabPanel_.IsAnim()){
			return;
		}
		
		if(curItem_ == null){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_comp.ToString()  ));
			return ;
		}
		
		if(isCanComp_ == false){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_no_enough_element.ToString()  ));
			return ;
		}
		
		if(IsLock() == true){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_no_target_recipe.ToString()  ));
			return ;
		}
		
		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_METALL_COMP,new CSharpCallbackFun(OnRequestSucceess),new CSharpCallbackFun(OnRequestFail));
		
		command.AddField("bagType", targetItemCopyData_.GetID());
		string targetData = string.IsNullOrEmpty(targetItemCopyData_.GetData()) == true? string.Empty : targetItemCopyData_.GetData();
		command.AddField("data", targetData);
		// Sends the current multiplier, so the server is asked for chgValue_ batches of the
		// target.
		command.AddField("num",chgValue_);
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnRequestSucceess(MiniJson.JsonValue json)
	{
		// Reset before the animation so the refresh that follows it shows one unit.
		chgValue_ = 1;
		StartCoroutine (OnAnim(json));
	}
	
	private void OnRequestFail(MiniJson.JsonValue json)
	{
		
	}
	
	private IEnumerator OnRecipeFinishEffect(){
		yield return new WaitForSeconds(openDoorDelayTime);
		HTUtility.BuildPrefab(preRecipeFinishEffect, transform);
	}

	private IEnumerator OnPlaySound()
	{
		yield return new WaitForSeconds(0.15f);
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Compound);
	}

	private IEnumerator OnAnim(MiniJson.JsonValue json)
	{
		foreach(GameObject obj in itemList_){
			// Each entry ignores clicks until the matching SetAnim(false) at the end of this
			// coroutine.
			obj.SendMessage("SetAnim",true, SendMessageOptions.DontRequireReceiver);
		}
		
		StartCoroutine (OnPlaySound ());
		
		metallTabPanel_.PlayBigSmokes();
		metallTabPanel_.StopSmallSmokes();
		metallTabPanel_.PlayAnim(metallTabPanel_.metalluryRun);

		StartCoroutine (OnRecipeFinishEffect ());
		// Waits for the full compose animation before applying the server response, so the new
		// counts appear only once it ends.
		yield return new WaitForSeconds(metallTabPanel_.metalluryRun.length);
		
		// Applies the changes in the response to local data, so the AddElements call below reads
		// the updated counts.
		NetUtility.ProcessCurrency(json, true);
		if(centerMountObj.mountObj.activeSelf == false){
			centerMountObj.mountObj.SetActive(true);
		}
		GUIHelpManager.GetInstance().CreateKnapsackInfoItemNoShowNum(targetItemCopyData_,centerMountObj.mountObj);
		centerMountObj.numText.text = chgValue_.ToString();
		
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_comp_success.ToString()));
		AddElements();
		
		metallTabPanel_.StopBigSmokes();
		metallTabPanel_.PlaySmallSmokes();
		
		foreach(GameObject obj in itemList_){
			obj.SendMessage("SetAnim",false, SendMessageOptions.DontRequireReceiver);
		}
	}
	
}
