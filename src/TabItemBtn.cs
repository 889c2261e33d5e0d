/*
 * Plain data holder that ties a numeric id and a label to a TabItemController; it has no behaviour
 * of its own.
 */
using UnityEngine;

public class TabItemBtn : MonoBehaviour {
	public int id_;
	public TabItemController tabItemController_;
	public UILabel tabLabel_;
	
}
