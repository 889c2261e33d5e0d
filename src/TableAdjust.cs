/*
 * Keeps a UITable horizontally centred on xCenterTrans after each reposition. Awake hooks
 * RepositionSelf into the table's onReposition. RepositionSelf measures the first and last
 * children in the table parent's space, then shifts the table by the gap between their midpoint
 * and the target x.
 */
using UnityEngine;

public class TableAdjust : MonoBehaviour
{
	public Transform xCenterTrans;
	public UITable table;

	public Bounds firstCorners;
	public Bounds endCorners;

	public void Reposition()
	{
		table.Reposition();
	}
	public void Awake()
	{
		table.onReposition = RepositionSelf;
	}

	void RepositionSelf()
	{
		System.Collections.Generic.List<Transform> childList = table.GetChildList();
		// Needs at least one child. The measured span runs from the first child's left edge to the
		// last child's right edge.
		UIWidget firstWidget = childList[0].GetComponent<UIWidget>();
		UIWidget endWidget = childList[childList.Count - 1].GetComponent<UIWidget>();
		firstCorners = NGUIMath.CalculateRelativeWidgetBounds(table.transform.parent, firstWidget.transform);
		float minX = firstCorners.center.x - firstCorners.size.x / 2f;
		endCorners = NGUIMath.CalculateRelativeWidgetBounds(table.transform.parent, endWidget.transform);
		float maxX = endCorners.center.x + endCorners.size.x / 2f;
		float centerX = (minX + maxX) / 2f;
		
		// 标准中心
		float addX = centerX - xCenterTrans.localPosition.x;
		Vector3 pos = table.transform.localPosition;
		pos.x -= addX;
		table.transform.localPosition = pos;
	}
}
