/*
 * Represents one metal element (air, fire, water or soil) as a tappable item with an optional
 * count label. Create clones a template and runs Init, which picks the prefab matching the element
 * type and adds it under mountObj. Taps go through two steps: the first reports to selectCallback,
 * and the second opens a description tip. ClearSeleted rewinds to the first step, and SetAnim
 * blocks taps entirely.
 */
using UnityEngine;
using MiniJson;

public class ElementItemController : MonoBehaviour
{
	public GameObject mountObj;
	public UILabel numTxt;
	private KnapsackItem data_;
	public GameObject preAirElement;
	public GameObject preFireElement;
	public GameObject preWaterElement;
	public GameObject preSoilElement;
	private GameObject bagItem_;
	private bool isSelect_ = false;
	private bool isAnim_ = false;
	
	public delegate void SelectItemDelegate(ElementItemController item);
	public SelectItemDelegate selectCallback;
	
	//注意当你自身作为delegate时不能清空掉引用
	static public ElementItemController Create(GameObject preItem, KnapsackItem item)
	{
		GameObject go = Object.Instantiate(preItem) as GameObject;
		ElementItemController ctrl = go.GetComponent<ElementItemController>();
		
		ctrl.Init(item);
		return ctrl;
	}
	
	void Awake()
	{
	}
	
	private void Init(KnapsackItem item)
	{
		data_ = item;
		isSelect_ = false;
		if (numTxt != null) {
			numTxt.text = item.GetNum().ToString();
		}
		GameObject pre = null;
		
		// Only the four element types have a prefab; any other type leaves pre null when it is
		// passed to AddChild.
		if (item.GetItemType() == KnapsackType.MetallAir) {
			pre = preAirElement;
		} else if (item.GetItemType() == KnapsackType.MetallFire) {
			pre = preFireElement;
		} else if (item.GetItemType() == KnapsackType.MetallWater) {
			pre = preWaterElement;
		} else if (item.GetItemType() == KnapsackType.MetallSoil) {
			pre = preSoilElement;
		}
		
		bagItem_ = NGUITools.AddChild(mountObj, pre);
	}
	
	public KnapsackItem GetData()
	{
		return data_;
	}
	
	//将状态清零
	public void ClearSeleted()
	{
		isSelect_ = false;
	}
	
	/// <summary>
	/// Replaces the data and the count text but keeps the prefab chosen in Init, so a change of
	/// type would not change the visual.
	/// </summary>
	public void UpdateItem(KnapsackItem item)
	{
		data_ = item;
		if (numTxt != null) {
			numTxt.text = item.GetNum().ToString();
		}
	}
	
	public void SetNumValue(string value) 
	{
		if (numTxt != null) {
			numTxt.text = value;
		}
	}
	
	private void OnBtnDown(GameObject go)
	{
		if(isAnim_) return;
		
		if (isSelect_) {
			OnRewardDetail(go);
		} else {
			isSelect_ = true;
			// With no callback attached, as for the panel's preview clones, the first tap already
			// shows the description.
			if (selectCallback != null) {
				selectCallback(this);
			} else {
				OnRewardDetail(go);
			}
		}
	}
	
	public void OnRewardDetail (GameObject target)
	{
		string desc = KnapsackManager.GetInstance().GetItemDesc(data_.GetItemType());
		// The tip is created with duration 14 at the tapped object's world position, without its
		// start animation.
		int duration = 14;
		LightTipController ctrl = LightTipController.Create(desc, duration, target.transform.position);
		ctrl.NoStartAnim();
		
		NGUIRenderQueueModifier radio = ctrl.gameObject.AddComponent<NGUIRenderQueueModifier>();
		radio.DoUpdate();
	}
	
	public void SetAnim(bool isAnim) 
	{
		isAnim_ = isAnim;
	}
}
