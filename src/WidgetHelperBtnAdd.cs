/*
 * At Start, records its enum key as the current helper key, instantiates preObject or the default
 * button prefab as a child, and then adjusts the child's z, depth, button position and sorting
 * order. RecieveWidgetHelperKey later replaces the current key with "CABIN_{id}". WidgetHelperBtn
 * calls SetCurKey on click, so the key is set again before the panel opens.
 */
using UnityEngine;

public class WidgetHelperBtnAdd : MonoBehaviour
{
    public WidgetHelperKey key;
    public GameObject preObject;
    /// <summary>
    /// A zero vector, -1 and 10 act as "unset" values that leave the prefab's own settings in
    /// place.
    /// </summary>
    public Vector3 posiOfHelperBtn = Vector3.zero;
    public int zOrder = -1;
    public int depthOrder = 10;
    public int renderQueValue;

    UIPanel panel;
    GameObject curObj;

    private static string GUI_PATH = "GUI/WidgetHelper/WidgetHelperBtn";
    private static string FORMAT = "CABIN_{0}";

    void Start()
    {
        DelayShow();
    }

    private void DelayShow()
    {
        WidgetHelperManager.GetInstance().SetCurKey(key.ToString());

        GameObject obj = null;
        if (!preObject)
        {
            obj = GameObject.Instantiate(Resources.Load(GUI_PATH))
                as GameObject;
        }
        else
        {
            obj = GameObject.Instantiate(preObject) as GameObject;
        }
        obj.transform.parent = gameObject.transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        // z of -1 places the button in front of its parent unless zOrder overrides it.
        obj.transform.localPosition = new Vector3(0, 0, -1);
        curObj = obj;
        
        RePosition();
    }

    public void SetCurKey()
    {
        // With None, the key stays whatever RecieveWidgetHelperKey last set.
        if (key != WidgetHelperKey.None)
        {
            WidgetHelperManager.GetInstance().SetCurKey(key.ToString());
        }
    }

    /// <summary>
    /// 重定位
    /// </summary>
    private void RePosition()
    { 
        //测试需求，还是留着，但不做测试对应的HelperKey 的检测
        if (key == WidgetHelperKey.None)
        {
            curObj.SetActive(false);
        }

        if (zOrder != -1)
        {
            Vector3 position = curObj.transform.localPosition;
            curObj.transform.localPosition = new Vector3(position.x, position.y, zOrder);
        }

        WidgetHelperBtn widget = curObj.GetComponent<WidgetHelperBtn>();
        panel = curObj.GetComponent<UIPanel>();

        if (depthOrder != 10)
            panel.depth = depthOrder;

        if (posiOfHelperBtn != Vector3.zero)
        {
            widget.btnObj.transform.localPosition = posiOfHelperBtn;
        }

        // Stores the position actually in use, whether it came from the override or the prefab.
        posiOfHelperBtn = widget.btnObj.transform.localPosition;

        panel.sortingOrder = renderQueValue;
        // Final depth is this object's UIPanel depth plus 5 (for example, 20 gives 25), so this
        // object needs a UIPanel.
        panel.depth = transform.GetComponent<UIPanel>().depth + 5;
    }

    /// <summary>
    /// 接收WidgetHelperKey
    /// </summary>
    /// <param name="id"></param>
    public void RecieveWidgetHelperKey(int id)
    {

        BJDebug.Log("RecieveWidgetHelperKey CabinID" + id);

        //测试需求，还是留着，但不做测试对应的HelperKey 的检测
        if (key == WidgetHelperKey.None)
        {
            // With None, visibility follows the config. For example, id 7 shows the button only if
            // "CABIN_7" exists.
            curObj.SetActive(WidgetHelperManager.GetInstance().IsContainKey(
                string.Format(FORMAT, id)));
        }

        WidgetHelperManager.GetInstance().SetCurKey(
                string.Format(FORMAT, id));
    }
}
