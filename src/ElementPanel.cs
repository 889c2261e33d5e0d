/*
 * Drives the decompose tab: a table of backpack items on the left, four element slots, and a
 * right-hand preview of the chosen element. The player picks a bag item, and SetBagItem loads its
 * decompose config. The player also picks an element through SetElementItem. The add, subtract and
 * max buttons then change the amount through ChgSlider, and OnDecompose sends the request. On
 * success OnAnim locks all rows, plays the furnace animation, reloads counts from the managers and
 * unlocks the rows. curItem_, curElementItem_, config_, total_ and chgValue_ hold the shared
 * selection state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJson;

[RequireComponent(typeof(TabItemController))]
public class ElementPanel : MonoBehaviour {

	private TabItemController tabroot_;

	//表格
	public UITable uiTable;
	//预设
	public GameObject preItem;
	//背包信息的父物体
	public GameObject leftMountObj;
	public Transform leftNumTrans;
	
	private ElementBagItem curItem_;
	public GameObject preSelectElement;
	//制作选择的父物体
	public GameObject rightMountObj;
	
	/// <summary>
	/// Data of the selected bag item, shown in the left info slot; its count is rewritten after a
	/// decomposition.
	/// </summary>
	private KnapsackItem copyItemData_;
	/// <summary>
	/// Decompose config of the selected bag item. Num is the batch size, and null means the item
	/// cannot be decomposed.
	/// </summary>
	private MetallConfig config_;
	/// <summary>
	/// Amount of the bag item chosen for decomposition; the buttons change it in steps of
	/// config_.Num.
	/// </summary>
	public int chgValue_ = 0;
	/// <summary>
	/// Count of the selected bag item, taken when it was chosen; it is the upper bound for
	/// chgValue_.
	/// </summary>
	private int total_ = 0;
	private MetallTabPanel metallTabPanel_;
	
	/// <summary>
	/// Rows created by RefreshData; all of them are destroyed and rebuilt on each refresh.
	/// </summary>
	private List<GameObject> itemList_ = new List<GameObject>();
	
	//第二排
	public GameObject elementsObj;
	public GameObject preElement;
	//四个父物体
	public GameObject[] elementsMountObj;
	
	public GameObject preEleInHearth;
	public GameObject elementInHearthMountObj;
	
	private ElementItemController curElementItem_;
	private KnapsackItem copyElementData_;
	private List<GameObject> elementList_ = new List<GameObject>();
	
	
	public TableAdjust ExchangeTable;
	/// <summary>
	/// Preview clone of the chosen element on the right; UpdateNum sets its label to the count the
	/// element will have after decomposition.
	/// </summary>
	private ElementItemController eleItemController_;
	/// <summary>
	/// Clone placed in the furnace while the decompose animation plays.
	/// </summary>
	private ElementItemController eleInHearthController_;
	
	public UILabel lbTextLeft;
	public UILabel lbTextRight;
	
	public GameObject toObj;
	
	public UISlider slider;
	
	public UIPanel[] panels;
	//当你选择背包物体的时候出现的闪光特效
	public GameObject preSelectElementEffect;
	//分解动画消失的时候跑出来的开门特效
	public GameObject preOpenDoorEffect;
	//背包物体选中出来的特效的父节点
	public GameObject selectBagItemEffectMountObj;
	//背包物体出来的特效的父物体
	public GameObject selectEleEfectMountObj;
	//分解说明，融合说明、按钮文字
	public LanguageMetallTextPair deCompIntroText;
	public LanguageMetallTextPair mergeIntroText;
	public LanguageMetallTextPair deCompBtnLabel;
	//最大等级
	public UILabel maxLabel;
	//改变label的menu的时候，清空当前的label
	public UILabel[] lbNullTexts;


	/// <summary>
	/// Registers the tab callbacks under this instance's ID and sets the static texts once.
	/// </summary>
	void Awake () {
		tabroot_ = gameObject.GetComponent<TabItemController>();
		tabroot_.AddEventListener("PostStart", PostStart, GetInstanceID().ToString());
		tabroot_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
		tabroot_.AddEventListener("InActiveTab", InActiveTab, GetInstanceID().ToString());
		tabroot_.AddEventListener("finishSwitchtTabAnim", FinishSwitch, GetInstanceID().ToString());
		
		foreach(var lb in lbNullTexts)
			lb.text = string.Empty;
		
		//最大等级
		maxLabel.text = LanguageManager.GetInstance().GetText("dialog_max_title_text");
		
		//初始化不显示
		toObj.SetActive(false);
		
		//初始化文字
		deCompIntroText.Refresh();
		mergeIntroText.Refresh();
		deCompBtnLabel.Refresh();
	}
	
	// Use this for initialization
	void Start () {
		
	}

	private void PostStart(GameObject go)
	{
		metallTabPanel_ = (MetallTabPanel)tabroot_.GetComponent();
		metallTabPanel_.RunStandyAnim();
	}
	
	private void OnDestroy()
	{
	}
	
	/// <summary>
	/// Sets every panel to alpha 0 and hides the element row, so that FinishSwitch can fade them in
	/// once the tab switch animation ends.
	/// </summary>
	private void ActiveTab(GameObject go)
	{
		gameObject.SetActive(true);

		foreach(var p in panels)
			p.alpha = 0f;

		metallTabPanel_ = (MetallTabPanel)tabroot_.GetComponent();
		metallTabPanel_.StopSmallSmokes();
		RefreshData();
		
		elementsObj.SetActive(false);
	}
	
	private void FinishSwitch(GameObject go)
	{
		elementsObj.SetActive(true);
		// Fades each panel to full alpha over half a second.
		foreach(var p in panels)
			Holoville.HOTween.HOTween.To(p, 0.5f, new Holoville.HOTween.TweenParms().Prop("alpha", 1)).Play();

		metallTabPanel_.PlaySmallSmokes();
		
	}
	
	/// <summary>
	/// Rebuilds the backpack table from three sources: ordinary knapsack items that pass the
	/// filter, fragments, and sailor tokens. The template is enabled while cloning so that the
	/// clones start active, and it is disabled again afterwards.
	/// </summary>
	private void RefreshData()
	{
		// The selected rows are destroyed below and in RefreshElement, so Unity's check on
		// curItem_ and curElementItem_ then fails and the final ChgSlider(0) takes its clearing
		// branch.
		ClearSeletedGUI();
		
		foreach(GameObject c in itemList_)
		{
			DestroyImmediate(c);
		}
		itemList_.Clear();
		
		preItem.gameObject.SetActive(true);
		List<KnapsackItem> list = KnapsackManager.GetInstance().GetItems();
		
		// Fragments and sailor tokens are skipped in this loop because they are added from their
		// own managers further down. Items with a count of zero or less, and the listed groups and
		// event types, are left out.
		foreach(KnapsackItem i in list)
		{
			//碎片还有珍贵碎片不显示
			if (i.GetItemType() >= KnapsackType.PreciousMaterial || i.GetItemType() == KnapsackType.SailorToken) {
				continue;	
			} else if (i.GetNum() <= 0) {
				continue;
			} else if (KnapsackManager.GetInstance().GetItemGroupType(i.GetItemType()) == KnapsackGroupType.MetallElement) { //此类物体不显示
				continue;
			} else if (KnapsackManager.GetInstance().GetItemGroupType(i.GetItemType()) == KnapsackGroupType.MazeTools) { //此类物体不显示
				continue;
			} else if (i.GetItemType() == KnapsackType.MagicStone) {
				continue;
			} else if (FragmentManager.GetInstance().IsFragment(i)) {
				continue;
			} else if (i.GetItemType() == KnapsackType.ChristmasTree) {
				continue;
			} else if (HalloweenManager.GetInstance().IsPumpkinLight(i.GetItemType()) || i.GetItemType() == KnapsackType.HalloweenFamily ||
				i.GetItemType() == KnapsackType.HalloweenFriendship || i.GetItemType() == KnapsackType.HalloweenLove ||
				i.GetItemType() == KnapsackType.HalloweenKnife || i.GetItemType() == KnapsackType.HalloweenPumpkin) {
				continue;
			}
			
			GameObject go = UnityEngine.Object.Instantiate(preItem) as GameObject;
			NGUIUtility.SetParent(go, uiTable.gameObject);
			go.GetComponent<ElementBagItem>().Init(i);
			
			itemList_.Add(go);
		}
		
		foreach(var i in FragmentManager.GetInstance().GetAllFragmentData())
		{
			if(i.GetNum()<=0) continue;
			GameObject go = UnityEngine.Object.Instantiate(preItem) as GameObject;
			
			NGUIUtility.SetParent(go, uiTable.gameObject);
			go.GetComponent<ElementBagItem>().Init(i);
			
			itemList_.Add(go);
		}
		
		foreach(SailorTokenInfo i in SailorTokenManager.GetInstance().GetTokens())
		{
			if(i.GetNum() <= 0) { //不显示
				continue;
			}
			// Each token is wrapped in a KnapsackItem built from JSON, with its ID as the data
			// string and its count, so the row and the request handle it like any other item.
			JsonValue jv = JsonValue.Object();
			jv.Add("type", (int)KnapsackType.SailorToken);
			jv.Add("data", i.GetID().ToString());
			jv.Add("num", i.GetNum());
			KnapsackItem item = new KnapsackItem();
			item.Init(jv);
			GameObject go = UnityEngine.Object.Instantiate(preItem) as GameObject;
			NGUIUtility.SetParent(go, uiTable.gameObject);
			go.GetComponent<ElementBagItem>().Init(item);
			itemList_.Add(go);
		}
		preItem.gameObject.SetActive(false);
		uiTable.Reposition();
		
		RefreshElement();
		//设置分解的物体的数值属性
		chgValue_ = 0;
		ChgSlider(0);
	}
	
	//刷新左边的元素
	public void RefreshElement()
	{
		// Destroys and recreates one ElementItemController per MetallElement item, each wired to
		// SelectElementItem.
		foreach(GameObject c in elementList_)
		{
			DestroyImmediate(c);
		}
		elementList_.Clear();
		
		preElement.gameObject.SetActive(true);
		
		List<KnapsackItem> list = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
		int i = 0;
		foreach(KnapsackItem item in list) {
			ElementItemController ctrl = ElementItemController.Create(preElement, item);
			// Slots are assigned in list order, one element per parent.
			NGUIUtility.SetParent(ctrl.gameObject, elementsMountObj[i++]);
			
			ctrl.selectCallback = SelectElementItem;
			elementList_.Add(ctrl.gameObject);
		}
		preElement.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Empties the left info slot, clears and hides its count label, and destroys the right
	/// preview; it does not reset curItem_ or curElementItem_.
	/// </summary>
	public void ClearSeletedGUI()
	{
		foreach(Transform t in leftMountObj.transform)
		{
			DestroyImmediate(t.gameObject);
		}
		NGUIUtility.SetLabelText(null, leftNumTrans);
		NGUITools.SetActive(leftNumTrans.gameObject, false);
		
		if(eleItemController_!=null)
		{
			DestroyImmediate(eleItemController_.gameObject);
			eleItemController_ = null;
		}
				
	}
	
	public void InActiveTab(GameObject go)
	{
		
	}
	
	/// <summary>
	/// Adds chgValue to chgValue_ when both a bag item and an element are selected, then redraws
	/// the slider and labels; with either one missing it clears them. A step larger than total_ -
	/// chgValue_ is refused. Example with total_ 7 and Num 3: from 0, +3 gives 3 and slider 3/6 =
	/// 0.5; another +3 gives 6; a further +3 is refused because only 1 remains. Going below zero
	/// resets the amount to 0 and returns without redrawing.
	/// </summary>
	private void ChgSlider(int chgValue)
	{
		if (curElementItem_ && curItem_) {
			if (total_ - chgValue_ < chgValue) {
				return;
			}
			if (config_ == null) {
				return;
			}
			chgValue_ += chgValue;
			BJDebug.Log(chgValue_ + "chgValue_ ");
			if (chgValue_ < 0) {
				chgValue_ = 0;
				return;
			}
			// The slider range is total_ rounded down to a multiple of Num. If fewer than Num
			// items are owned, the slider stays at zero.
			if (total_ - total_ % config_.Num >= config_.Num) {
				slider.sliderValue = (float)chgValue_/(float)(total_ - total_ % config_.Num);
			} else {
				slider.sliderValue = 0f;
			}
			toObj.SetActive(true);
			
			// Left shows the count, right shows count times the element yield from the
			// config.
			lbTextLeft.text = chgValue_ + "";
			copyElementData_ = curElementItem_.GetData().Copy();
			lbTextRight.text = (chgValue_ * config_.GetElementNumByKnapsackType(copyElementData_.GetItemType())) + "";
			ExchangeTable.Reposition();
		} else {
			lbTextLeft.text = string.Empty;
			lbTextRight.text = string.Empty;
			toObj.SetActive(false);
			
			slider.sliderValue = 0f;
		}
	}
	
	//全部按钮添加
	private void OnMaxBtn()
	{		
		if (curItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}
		if (curElementItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
		
		// Starts from zero and adds the largest multiple of Num not above total_; for example, 7
		// owned with Num 3 selects 6.
		chgValue_ = 0;
		ChgSlider(total_ - total_ % config_.Num);
		UpdateNum();
	}
	
	//分解按钮点击事件
	private void OnDecompose()
	{
		// Ignored while the furnace animation runs.
		if(metallTabPanel_.IsAnim()) return;
		
		if (curItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}
		if (curElementItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
		
		if (chgValue_ == 0) {
			//至少得分解1个物体
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_target_mount_no_empty.ToString()));
			return;
		}
		
		// A successful response starts OnAnim through OnRequestSucceess; OnRequestFail does
		// nothing.
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_METALL_ELEMENT, 
			new CSharpCallbackFun(OnRequestSucceess), 
			new CSharpCallbackFun(OnRequestFail));
		
		cmd.AddField("bagType", curItem_.GetData().GetID());
		// A null data string is sent as an empty one.
		string curItemDataString = curItem_.GetData().GetData() == string.Empty || string.IsNullOrEmpty(curItem_.GetData().GetData())  ? string.Empty : curItem_.GetData().GetData();  
		cmd.AddField("data", curItemDataString);
		cmd.AddField("num", chgValue_);
		cmd.AddField("elementId", curElementItem_.GetData().GetID());
		
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void OnRequestSucceess(JsonValue json)
	{
		StartCoroutine(OnAnim(json));
	}
	
	/// <summary>
	/// Plays the decompose sound 0.15 seconds after the animation starts.
	/// </summary>
	private IEnumerator OnPlaySound (){
		yield return new WaitForSeconds(0.15f);
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Decompose);
	}
	
	/// <summary>
	/// Runs after the server accepts the request. Rows are locked through SetAnim for the whole
	/// sequence, and new counts are applied only after the elementalRun clip length has passed.
	/// </summary>
	private IEnumerator OnAnim(JsonValue json)
	{
		//set stop effect
		foreach(var obj in elementList_) {
			obj.SendMessage("SetAnim", true, SendMessageOptions.DontRequireReceiver);
		}
		foreach(var obj in itemList_) {
			obj.SendMessage("SetAnim", true, SendMessageOptions.DontRequireReceiver);
		}
		
		StartCoroutine(OnPlaySound());

		BuildElementInHearth();
		metallTabPanel_.PlayAnim(metallTabPanel_.elementalRun);
		
		metallTabPanel_.PlayBigSmokes();
		metallTabPanel_.StopSmallSmokes();

		HTUtility.BuildPrefab(preOpenDoorEffect, transform);
		yield return new WaitForSeconds(metallTabPanel_.elementalRun.length);	
		
		// Applies the server response before the counts are read back from the managers below.
		NetUtility.ProcessCurrency(json, true);
		
		// Reads the fresh count of the bag item from the knapsack by type. A sailor token is
		// looked up instead by the ID stored as data, and a fragment by its type and data.
		KnapsackItem curItemData = KnapsackManager.GetInstance().Get(curItem_.GetData().GetItemType());
		if(curItem_.GetData().IsSailorToken()) {
			SailorTokenInfo sailorTokenInfo = SailorTokenManager.GetInstance().GetToken(long.Parse(curItem_.GetData().GetData()));
			curItemData = sailorTokenInfo.GetKnapsackItem();
		}
		if (FragmentManager.GetInstance().IsFragment(curItem_.GetData().GetItemType())) {
			curItemData = FragmentManager.GetInstance().GetKnapsackItem(curItem_.GetData().GetItemType(), curItem_.GetData().GetData());
		}
		KnapsackItem curElementItemData = KnapsackManager.GetInstance().Get(curElementItem_.GetData().GetItemType());
		
		// Writes the new counts into the rows' data and redraws them, then into the copies shown
		// in the left slot and the right preview.
		curItem_.GetData().SetNum(curItemData.GetNum());
		curItem_.UpdateItem(curItem_.GetData());

		curElementItem_.GetData().SetNum(curElementItemData.GetNum());
		curElementItem_.UpdateItem(curElementItem_.GetData());


		//显示数据
		copyItemData_.SetNum(curItemData.GetNum());
		GUIHelpManager.GetInstance().CreateKnapsackInfoItem(copyItemData_, leftNumTrans, leftMountObj);
		
		copyElementData_.SetNum(curElementItemData.GetNum());
		eleItemController_.UpdateItem(copyElementData_);
		
		if(eleInHearthController_!=null)
			DestroyImmediate(eleInHearthController_.gameObject);
		
		//刷一遍，是因为有些物体只有1个了，不要让它显示
		if (curItem_.GetData().GetNum() == 0) {
			RefreshData();
			ClearSeletedGUI();
			chgValue_ = 0;
			ChgSlider(0);
		} else {
			// The item still has stock, so total_ becomes the new count and one batch of Num is
			// preselected again.
			chgValue_ = 0;
			total_ = curItem_.GetData().GetNum();
			ChgSlider(config_.Num);
		}

		//播放动画
	    metallTabPanel_.StopBigSmokes();
		metallTabPanel_.PlaySmallSmokes();
		
		foreach(var obj in elementList_) {
			obj.SendMessage("SetAnim", false, SendMessageOptions.DontRequireReceiver);
		}
		foreach(var obj in itemList_) {
			obj.SendMessage("SetAnim", false, SendMessageOptions.DontRequireReceiver);
		}
		// Refreshes the left remaining count and the right total for the current selection.
		UpdateNum();
	}
	
	private void OnRequestFail(JsonValue json)
	{
	}
	
	/// <summary>
	/// Adds one batch of Num; ChgSlider refuses it when fewer than Num remain unchosen.
	/// </summary>
	private void OnAddBtn()
	{
		if (curItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}
		if (curElementItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
		ChgSlider(config_.Num);
		UpdateNum();
	}
	
	/// <summary>
	/// Removes one batch. Below zero, ChgSlider resets the amount to 0 and leaves the labels as
	/// they were.
	/// </summary>
	private void OnSubBtn()
	{
		if (curItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}
		if (curElementItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
		ChgSlider(-config_.Num);
		UpdateNum();
	}
	
	/// <summary>
	/// Selections from bag rows are ignored while the furnace animation runs.
	/// </summary>
	public void SelectItem(ElementBagItem item)
	{		
		if(metallTabPanel_.IsAnim()) return;
		SetBagItem(item);
	}
	
	public void SelectElementItem(ElementItemController item)
	{
		if(metallTabPanel_.IsAnim()) return;
		SetElementItem(item);
	}

	private bool IsElementItem(ElementBagItem item) 
	{
		return KnapsackManager.GetInstance().GetItemGroupType(item.GetData().GetItemType()) == KnapsackGroupType.MetallElement;
	}
	
	private bool IsSailorToken(ElementBagItem item) 
	{
		return item.GetData().GetItemType() == KnapsackType.SailorToken;
	}

	/// <summary>
	/// Makes item the current bag selection, looks up its decompose config and preselects one
	/// batch. Reselecting the current item does nothing.
	/// </summary>
	public void SetBagItem(ElementBagItem item)
	{
		if (curItem_ == item) {
			return;		
		}
		
		if (curItem_) {
			curItem_.ClearSeleted();
		}
		
		curItem_ = item;
		Vector3 pos = curItem_.transform.localPosition;
		pos.z = -1;
		curItem_.transform.localPosition = pos;
			
		copyItemData_ = curItem_.GetData().Copy();
		config_ = MetallManager.GetInstance().GetConfig(copyItemData_.GetID(), copyItemData_.GetData(), false);

		// Items without a config cannot be decomposed, so the row is deselected and no bag item
		// stays selected.
		if (config_ == null) {
			BJDebug.Log("ElementPanel \t----有相应的物品，但是没有相应的物品的分解配置");	
			curItem_.ClearSeleted();
			curItem_ = null;
			return;
		}
		
		GUIHelpManager.GetInstance().CreateKnapsackInfoItem(copyItemData_, leftNumTrans, leftMountObj);
		
		//设置数量相关数据
		total_ = curItem_.GetData().GetNum();
		chgValue_ = 0;
		ChgSlider(config_.Num);
		
		// UpdateNum needs the right preview, so it runs only after an element has been chosen and
		// shown.
		if (eleItemController_ != null && eleItemController_.numTxt.text != string.Empty) {
			UpdateNum();	
		}
		
		NGUITools.AddChild(selectBagItemEffectMountObj, preSelectElementEffect);
	}
	
	/// <summary>
	/// Shows the counts after the chosen amount. The left count is owned minus lbTextLeft, and the
	/// right preview is the selected element's count plus lbTextRight. Example: with 7 owned and 6
	/// chosen, the left shows 1; an element count of 10 plus a yield of 12 shows 22. curItem_,
	/// curElementItem_ and eleItemController_ must be set.
	/// </summary>
	private void UpdateNum() 
	{
		if (lbTextLeft.text != null) {
			// When the item is used up, the left slot is cleared instead.
			if (curItem_.GetData().GetNum() == 0) {
				ClearSeletedGUI();
			} else {
				NGUIUtility.SetLabelText((curItem_.GetData().GetNum() - Convert.ToInt32(lbTextLeft.text)).ToString(), leftNumTrans);
				eleItemController_.numTxt.text = (Convert.ToInt32(curElementItem_.numTxt.text) + Convert.ToInt32(lbTextRight.text)) + "";
			}
		} else {
			NGUIUtility.SetLabelText(curItem_.GetData().GetNum().ToString(), leftNumTrans);
			eleItemController_.numTxt.text = (Convert.ToInt32(curElementItem_.numTxt.text) + Convert.ToInt32(lbTextRight.text)) + "";
		}
	}
	
	/// <summary>
	/// Makes item the current element and rebuilds the right preview from a clone of
	/// preSelectElement. When a bag item with a config is selected, it also preselects one batch.
	/// </summary>
	public void SetElementItem(ElementItemController item)
	{
		if (curElementItem_ == item) {
			return;
		}
		if (curElementItem_) {
			curElementItem_.ClearSeleted();
		}
		
		curElementItem_ = item;
		Vector3 pos = curElementItem_.transform.localPosition;
		pos.z = 0;
		curElementItem_.transform.localPosition = pos;	
		// copyElementData_ refers to the selected slot's own data here; ChgSlider later replaces
		// it with the result of Copy.
		copyElementData_ = curElementItem_.GetData();
		
		// The template is enabled only while cloning, so the clone starts active.
		preSelectElement.SetActive(true);
		
		if(eleItemController_ != null)
		{
			DestroyImmediate(eleItemController_.gameObject);
		}
		
		// The preview gets no selectCallback, so tapping it shows the element description
		// directly.
		eleItemController_ = ElementItemController.Create(preSelectElement, copyElementData_);
		NGUIUtility.SetParent(eleItemController_.gameObject, rightMountObj);
		
		preSelectElement.SetActive(false);
		chgValue_ = 0;
		if (config_ != null) {
			//有config_才行，因为ChgSlider方法中访问了config_对象了
			ChgSlider(config_.Num);
		}
		
		// UpdateNum runs only when the left count label already has text, that is, when a bag item
		// is shown.
		if (leftNumTrans != null && leftNumTrans.GetComponent<UILabel>().text != string.Empty) {
			UpdateNum();
		}
		
		NGUITools.AddChild(selectEleEfectMountObj, preSelectElementEffect);
	}
	
	/// <summary>
	/// 建立View视图所显示信息
	/// </summary>
	private void BuildElementInHearth()
	{
		// Places a fresh clone of the selected element in the furnace and replaces any previous
		// one; OnAnim destroys it when the animation ends.
		preEleInHearth.SetActive(true);
		if(eleInHearthController_ != null)
		{
			DestroyImmediate(eleInHearthController_.gameObject);
		}
		eleInHearthController_ = ElementItemController.Create(preEleInHearth, copyElementData_);
		NGUIUtility.SetParent(eleInHearthController_.gameObject, elementInHearthMountObj);
		
		preEleInHearth.SetActive(false);
	}
}

/// <summary>
/// Text pair keyed by a LanguageMetallKey. null_key counts as empty, and the key's enum name is the
/// lookup string.
/// </summary>
[Serializable]
public class LanguageMetallTextPair : LanguageTextPair
{
	public LanguageMetallKey metallKey;
	
	protected override bool CheckNull()
	{
		return metallKey == LanguageMetallKey.null_key;
	}
	
	public override string GetKeyStr()
	{
		return metallKey.ToString();
	}
}
