/*
 * Instantiates one help section row and fills its title and unescaped content labels from a
 * WidgetHelperSubInfo.
 */
using UnityEngine;

public class WidgetHelperItemController : MonoBehaviour
{
    public UILabel lbValue;
    public UILabel lbContent;

    private static string GUI_PATH = "GUI/WidgetHelper/WidgetHelperItem";

    public static WidgetHelperItemController Create(WidgetHelperSubInfo info)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH))
            as GameObject;
        WidgetHelperItemController item = obj.GetComponent<WidgetHelperItemController>();
        item.Init(info);

        return item;
    }

    public void Init(WidgetHelperSubInfo info)
    {
        lbValue.text = info.GetTitle();
        lbContent.text = MiniJson.JsonUtility
            .UnEscapeJavascriptString(info.GetContent());
    }

    /// <summary>
    /// 调整BoxCollider 的size
    /// </summary>
    public void ReSizeBoxCollider()
    {

        // Height is 130 plus each label's rendered height (relativeSize.y times scale.y). For
        // example, labels of 30 and 50 give 210, with the center y at -105 + 40 = -65.
        BoxCollider boxC = gameObject.collider as BoxCollider;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        float labelHight = 130;
        foreach(UILabel v in labels)
        {
            labelHight += v.relativeSize.y * v.transform.localScale.y;
        }

        boxC.center = new Vector3(0, -labelHight / 2 + 40f, 0);
        boxC.size = new Vector3(boxC.size.x, labelHight, 1);

    }

}
