/*
 * Shows a popup from a prefab whose label displays the given text; pressing its button closes the
 * popup together with its mask.
 */
using UnityEngine;

public class DailyContentWidgetHelperController : UIRootComponent
{
    public UILabel lbContent;

    private static string GUI_PATH = "GUI/WidgetHelper/ContentWidgetHelperPanel";

    public static DailyContentWidgetHelperController Create(string key)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));

        DailyContentWidgetHelperController controller = obj.GetComponent<DailyContentWidgetHelperController>();
        controller.Init(key);
        return controller;
    }

    public void Init(string key)
    {
        // The string is shown as given behind an NGUI color tag; it is not looked up as a language
        // key.
        lbContent.text = "[d1c1b8]" + key;
    }

    public void OnBtnDown()
    {
        EndWithMask();
    }

}
