/*
 * Builds the end-of-session panel for the material scene: it shows the score and one list item per
 * material count from FishMaterialConfigManager.GetData, and confirming or going back leaves for
 * the ship outside scene.
 */
using UnityEngine;


public class FishMaterialResultController : UIMaskComponent
{
    public UILabel scoreTxt;
    public UIGrid grid;
    public GameObject preItem;
    public UILabel titleTxt;
    public UILabel confirmTxt;

    static string GUI_PATH = "Fish/GUI/FishMaterialResultPanel";
    public static FishMaterialResultController Create(int score)
    {
        var go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        var fmrc = go.GetComponent<FishMaterialResultController>();
        fmrc.Init(score);
        return fmrc;
    }

    void Init(int score)
    {
        scoreTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_get_score"), score);
        titleTxt.text = LanguageManager.GetInstance().GetText("dialog_fish_result_name");
        confirmTxt.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        var map = FishMaterialConfigManager.GetInstance().GetData();
        int i = 1;
        // The template is made active while copies are made so the copies come out active, then
        // hidden again so only the copies show.
        preItem.SetActive(true);
        // GetData returns null when the material log is missing or empty, and then no items are
        // added.
        if (map != null)
        {
            foreach (var item in map)
            {
                var go = NGUITools.AddChild(grid.gameObject, preItem);
                go.name = "material_" + i;
                var kilc = go.GetComponent<KnapsackListItemController>();
                kilc.InitConfig(item.Key, item.Value);
                i++;
            }
        }
        preItem.SetActive(false);
    }

    /// <summary>
    /// The back action behaves like the confirm button.
    /// </summary>
    public override void BackEnd()
    {
        OnConfirm();
    }

    public void OnConfirm()
    {
        End();
        GameManager.GetInstance().SceneToShipOutSide();
    }


}
