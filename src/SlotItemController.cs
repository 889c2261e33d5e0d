/*
 * Shows one wheel symbol: each SetTexture clones the shared material with the icon texture and
 * destroys the previous clone, and OnDestroy destroys the last one.
 */
using UnityEngine;

public class SlotItemController : MonoBehaviour 
{
    Material mat_;
    int slotId_;
	public void SetTexture(int slotId)
    {
        slotId_ = slotId;
        Material newMat = new Material(renderer.sharedMaterial);
        newMat.mainTexture = SlotManager.GetInstance().GetSlotIcon(slotId);
        renderer.material = newMat;
        if (mat_ != null)
        {
            Object.Destroy(mat_);
        }
        mat_ = newMat;
    }

    public int GetSlotId()
    {
        return slotId_;
    }

    public void OnDestroy()
    {
        if (mat_ == null)
        {
            return;
        }
        Object.DestroyImmediate(mat_);
    }
}
