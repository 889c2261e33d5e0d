/*
 * Shows one backpack entry in the decompose panel. Init builds the info widget under mountObj and
 * hides the border, and the border's visibility is the selection state. A first tap shows the
 * border and reports this row to the enclosing ElementPanel. A second tap, while the border is
 * visible, forwards OnRewardDetail to the info widget. SetAnim blocks taps while the panel
 * animates.
 */
using UnityEngine;
using MiniJson;

public class ElementBagItem : MonoBehaviour
{
	public GameObject mountObj;
	public UISprite sptBorder;
	private KnapsackItem    data_;
	public GameObject preBagItem;
	private GameObject bagItem_;
	
	private bool isAnim_ = false;
	
	void Awake()
	{
	}
	
	public void Init(KnapsackItem item)
	{
		data_ = item;
		sptBorder.gameObject.SetActive(false);
		CreateBagItem(item);
	}
	
	private void CreateBagItem(KnapsackItem item)
	{
		// When preBagItem is set it is used as the info widget's prefab; otherwise the helper
		// builds its default one.
		if (preBagItem != null) {
			bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItemByPrefab(item, preBagItem, mountObj);
		} else {
			bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItem(item, mountObj);
		}
	}
	
	public KnapsackItem GetData()
	{
		return data_;
	}
	
	public void ClearSeleted()
	{
		sptBorder.gameObject.SetActive(false);
	}
	
	public void UpdateItem(KnapsackItem item)
	{
		CreateBagItem(item);
	}
	
	private void OnBtnDown(GameObject go)
	{
		BJDebug.Log("isAnim_ " + isAnim_);
		if(isAnim_) return;
		
		if (sptBorder.gameObject.activeSelf) {
			bagItem_.SendMessage("OnRewardDetail", go);
		} else {
			sptBorder.gameObject.SetActive(true);
			BJDebug.Log("select it");
			
			NGUITools.FindInParents<ElementPanel>(gameObject).SelectItem(this);
		}
	}
	
	public void SetAnim(bool isAnim)
	{
		isAnim_ = isAnim;
	}
}
