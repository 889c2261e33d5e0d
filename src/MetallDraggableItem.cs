/*
 * Lets an item be dragged out of a scrolling list. A drag at a set angle that moves beyond the
 * item's scale makes a clone, held in the static DragItem, under parentObj. The clone follows the
 * pointer at a fixed z. On release, onDragFinish gets the clone's world position and the clone is
 * destroyed. DragItem is static, so at most one clone exists across all instances.
 */
using UnityEngine;

public class MetallDraggableItem : MonoBehaviour {

	public static MetallDraggableItem DragItem = null;
	public delegate void DragFinishDelegate(GameObject original,Vector3 dragGlobalVc3);
    public DragFinishDelegate onDragFinish;
	public delegate void InSeletedDelegate(GameObject original,GameObject drag);
    public InSeletedDelegate onSeleted;

	public UIScrollView dragPanel;
	public GameObject parentObj;
	public float dragItemZorder;

	[System.Serializable]
	public class DragAngle{
		public float startAngle;
		public float endAngle;
	}

	public DragAngle dragAngle;

	private Camera camera_;
	private Vector3 downPosiVc3_;
	private Vector3 dragPanelScale_;
	private bool enabledDrag_ = true;
	private void Awake(){
		camera_ = UIManager.GetInstance().GetUICamera().camera;
	}

	public void SetDragEnabled(bool enabled)
	{
		enabledDrag_ = enabled;
	}

	private float GetAngle(Vector2 delta){
		// Returns degrees in the range -180 to 180. For example, a straight upward delta (0,1)
		// gives 90, so a range of 45 to 135 catches upward drags.
		return Mathf.Atan2(delta.y,delta.x) * 180 /Mathf.PI;
	}
	
	private void OnPress(bool isDown)
	{
		if(isDown){
			downPosiVc3_ = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
		}else{
			UnSeleted();
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		if (enabledDrag_ == false) {
			return ;
		}
		// Both bounds are exclusive, and drags outside the range keep scrolling the list instead
		// of starting a clone.
		bool isBigAngle = ((GetAngle(delta) > dragAngle.startAngle) && (GetAngle(delta) < dragAngle.endAngle));
		
		Vector3 posi = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
		// The pointer must be farther from the item than its world-scale x before a clone is made.
		bool isbigDis = Vector3.Distance(posi, transform.position) > transform.lossyScale.x;
		if(DragItem == null && isBigAngle == true && isbigDis == true){
			InSeleted();
		}
		
		if(DragItem != null){
			Vector3 posiVc3 = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
			DragItem.transform.position = posiVc3;
			// After the world position is set, local z is forced to dragItemZorder so the clone
			// keeps a fixed depth under parentObj.
			DragItem.transform.localPosition = new Vector3(DragItem.transform.localPosition.x, DragItem.transform.localPosition.y, dragItemZorder);
		}
	}
	
	private void InSeleted()
	{
		if(DragItem != null){
			return;
		}
		
		GameObject obj = Instantiate(this.gameObject) as GameObject;
		DragItem = obj.GetComponent<MetallDraggableItem>();
        if (onSeleted != null)
        {
            onSeleted(this.gameObject, DragItem.gameObject);
        }
		
		NGUIUtility.SetParent(obj,parentObj);
		DragItem.transform.position = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
		DragItem.transform.localPosition = new Vector3(DragItem.transform.localPosition.x, DragItem.transform.localPosition.y, dragItemZorder);
		// Its own UIPanel lets the clone draw apart from the list's panel. Removing the
		// UIDragScrollView components stops dragging the clone from also scrolling the list.
		obj.AddComponent("UIPanel");
		foreach(UIDragScrollView panel in DragItem.gameObject.GetComponentsInChildren<UIDragScrollView>()){
			DestroyImmediate(panel);
		}
	}
	
	private void UnSeleted()
	{
		if(DragItem == null){
			return ;
		}

        if (onDragFinish != null)
		{
            onDragFinish(this.gameObject, DragItem.transform.position);
        }

		// Destroy only happens at the end of the frame, so the clone is detached first to leave
		// parentObj's children at once.
		DragItem.transform.parent = null;
		Destroy(DragItem.gameObject);
		DragItem = null;
		downPosiVc3_ = Vector3.zero;
	}
}
