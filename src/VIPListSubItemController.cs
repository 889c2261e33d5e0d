/*
 * One text line inside a VIP perk row: it loads its prefab, parents it under the given grid, sets
 * the local z to -1 and fills its label with the given text.
 */
using UnityEngine;

public class VIPListSubItemController : MonoBehaviour {

    public Transform labelTrans;

    private static string GUI_PATH = "GUI/User/VIPListSubItem";

    public static VIPListSubItemController Create (string content, GameObject parent) {
        GameObject obj = GameObject.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
        NGUIUtility.SetParent (obj, parent);
        
        Vector3 vec=obj.transform.localPosition;
        vec.z = -1;
        obj.transform.localPosition=vec;

        VIPListSubItemController controller = obj.GetComponent<VIPListSubItemController>();
        controller.Init (content);
        return controller;
    }

    private void Init (string content) {
        NGUIUtility.SetLabelText (content, labelTrans);
    }
}
