/*
 * On Awake, binds btnObj's NGUI click to opening the knapsack detail panel for this component's
 * groupType through GUIHelpManager.
 */
using UnityEngine;

public class KnapsackDetailBtn : MonoBehaviour
{
    public KnapsackGroupType groupType;
    public GameObject btnObj;

    void Awake()
    {
        UIEventListener.Get(btnObj).onClick = OnShowDetail;
    }

    void OnShowDetail(GameObject go)
    {
        GameObject prefab = GUIHelpManager.GetInstance().CreateKnapsackDetailPanel(groupType); 
        UIComponent uiObj = prefab.GetComponent<UIComponent>();
    }
}
