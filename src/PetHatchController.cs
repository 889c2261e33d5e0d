/*
 * Pet hatch panel: Create adds it under a parent and refreshes every assigned egg controller, and
 * Start fills the localized title.
 */
using UnityEngine;

public class PetHatchController : MonoBehaviour
{
    public UILabel titleLabel;
    public void Start()
    {
        RefreshLocalText();
    }

    public void RefreshLocalText()
    {
        NGUIUtility.SafeSetLabelText(this.titleLabel, LanguageManager.GetInstance().GetText("dialog_click_pet_egg"));
    }

    private const string GUI_PATH = "GUI/Pet/PetHatchPanel";

    public static PetHatchController Create(GameObject parent)
    {
        // Create refreshes the eggs at once, and the title is set later, when Unity calls Start on
        // the new panel.
        GameObject go = NGUITools.AddChild(parent , Resources.Load(PetHatchController.GUI_PATH) as GameObject);
        var panel = go.GetComponent<PetHatchController>();
        panel.Refresh();
        return panel;
    }

    public PetEggController[] petEggControllers;

    public void Refresh()
    {
        foreach (PetEggController item in petEggControllers) {
            item.Refresh();
        }
    }
}
