/*
 * Shows the first-purchase offer panel. Create instantiates the panel prefab from Resources and
 * calls Init, which fills the localized labels and builds one reward entry per level-0 VIP item
 * config in a grid. The pay button opens the shop and then closes this panel through End.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstPayController : UIRootComponent
{
    #region this is constans

    private const string GUI_PATH = "GUI/FirstPayPanel";

    private const int MAX_SLOT = 4;

    #endregion

    #region this is ugio

    public Transform titleLabelTrans;

    public Transform payLabelTrans;

    public Transform titleTrans;

    public Transform rewardTrans;

    public GameObject preItem;

    public UIGrid uiGrid;

    public ImageWordsShift content;

    #endregion

    public static FirstPayController Create ()
    {
        // Assumes the prefab at GUI_PATH carries a FirstPayController component, since the result
        // of GetComponent is used without a check.
        GameObject go = (GameObject)GameObject.Instantiate( Resources.Load(GUI_PATH));
        FirstPayController c = go.GetComponent<FirstPayController>();
        c.Init();
        return c;
    }

    public void Init()
    {
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_first_pay_title") , titleLabelTrans );
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_first_pay_title_name") , titleTrans );
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_first_pay_title_reward") , rewardTrans );
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_button_first_pay") , payLabelTrans );

        content.Refresh();
        List<VipItemConfig> itemConfigs = PlayerManager.GetInstance().GetVipItemConfigs( 0 );
        // With no config list, the method returns before building any rewards, so the grid stays
        // empty and is not repositioned.
        if( itemConfigs == null)
        {
            return;
        }
        // The template is switched on only while rewards are built from it, then switched off
        // again before the grid lays out its children.
        preItem.active = true;
        foreach( VipItemConfig vic in itemConfigs)
        {
            KnapsackItem item = vic.ToKnapsackItem();
            // Configs whose ToKnapsackItem returns null are skipped, so the grid can hold fewer
            // entries than there are configs.
            if( item != null)
            {
                StoryRewardController reward = StoryRewardController.CreateByPrefab( preItem , item , false );
                NGUIUtility.SetParent( reward.gameObject , uiGrid.gameObject );
            }
        }
        preItem.active = false;
        uiGrid.Reposition();
    }

    #region this is callbacks

    public void OnEnter()
    {
        // The shop is opened before this panel ends itself.
        ShopController.Create();
        OnClose();
    }

    public void OnClose()
    {
        this.End();
    }

    #endregion
}
