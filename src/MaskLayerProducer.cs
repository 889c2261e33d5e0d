/*
 * Gives a UI panel a mask layer from UIManager for as long as this component exists. It uses the
 * panel on its own GameObject when none is assigned and hands the mask back when destroyed.
 */
using UnityEngine;

public class MaskLayerProducer : MonoBehaviour
{
    public UIPanel associatedPanel;

    public UIPanel maskPanel_;

    void Awake()
    {
        if (associatedPanel == null)
        {
            associatedPanel = gameObject.GetComponent<UIPanel>();
        }

        maskPanel_ = UIManager.GetInstance().CreateMaskLayer(associatedPanel);
        BJDebug.Log("create mask layer");
    }


    void OnDestroy()
    {
        BJDebug.Log("destory mask layer");
        UIManager.GetInstance().DestroyMaskLayer(maskPanel_);
    }
}
