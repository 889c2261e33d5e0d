/*
 * A single selectable entry in the compose list. Create clones the prefab and Init builds an item
 * display under mountObj, then checks whether the knapsack holds an item of the same type as the
 * recipe; without one the entry is grayed out. A click is ignored while the panel animates.
 * Without the recipe it opens an unlock detail panel. A second click on a selected entry opens the
 * item's detail, and a first click shows the border and hands the entry to the parent
 * MetallCompPanel as the current selection.
 */
using UnityEngine;

public class MetallCompBagItem : MonoBehaviour {
	
	public GameObject mountObj;
	public UISprite sptBorder;
	public GameObject preBagItem;
	private KnapsackItem data_;
	
	private GameObject bagItem_;
	
	private bool hasReceipt ;
	private bool isAnim_;
	
	public static MetallCompBagItem Create(GameObject preItem, KnapsackItem item) 
	{
		GameObject instantiateItem = Instantiate(preItem) as GameObject;
		MetallCompBagItem compBagItem = instantiateItem.GetComponent<MetallCompBagItem>();
		compBagItem.Init(item);
		return compBagItem;
	}
	
	private void Awake()
	{
	}
	
	private void Start()
	{
	}
	
	public void Init(KnapsackItem item)
	{
		data_ = item;
		sptBorder.gameObject.SetActive(false);
		
		// A custom prefab replaces the default info item when one is assigned.
		if(preBagItem != null){
			bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItemByPrefab(item,preBagItem,mountObj);
		}else{
			bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItem(item,mountObj);
		}

		// The recipe counts as owned only if the knapsack returns an item of this exact type.
		KnapsackItem receipeItem = KnapsackManager.GetInstance().Get(item.GetItemType());
		if(receipeItem == null){
			hasReceipt = false;
			SetGray();
			// The "0"/"1" prefix puts entries that have a recipe ahead of those that lack one
			// under any ordering by name.
			gameObject.name = "1" + gameObject.name;
		}else{
			hasReceipt = true;
			gameObject.name = "0" + gameObject.name;
		}
		
		UIEventListener.Get(this.gameObject).onClick = OnSelectItem;
	}
	
	public KnapsackItem GetData()
	{
		return data_;
	}
	
	public void ClearSeleted()
	{
		sptBorder.gameObject.SetActive(false);
	}
	
	public void SetGray()
	{
		// RequireReceiver means Unity logs an error if nothing under the info item handles
		// SetGray.
		bagItem_.BroadcastMessage("SetGray",SendMessageOptions.RequireReceiver);
	}
	
	private void OnSelectItem(GameObject go)
	{
		// The panel sets this through SetAnim for the length of the compose animation, so no
		// clicks are taken then.
		if(isAnim_){
			return;
		}
		
		if(hasReceipt == false){
			UIComponent item = MetallReceipeUnlockDetailPanel.Create(data_);
			NGUIRenderQueueModifier panelModifier = item.gameObject.AddComponent<NGUIRenderQueueModifier>();
			panelModifier.DoUpdate();
			return;
		}
		
		// An active border means this entry is already selected, so the click opens its detail
		// instead.
		if(sptBorder.gameObject.activeSelf == true){
			bagItem_.SendMessage ("OnRewardDetail", go );
			return ;
		}
		sptBorder.gameObject.SetActive (true);
		
		NGUITools.FindInParents<MetallCompPanel>(gameObject).SetCurItem(this);
	}

	public void SetAnim (bool isAnim){
		isAnim_ = isAnim;
	}
}
