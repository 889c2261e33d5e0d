/*
 * Shows the attack or defend rob log in a UIInfiniteScroller under two tabs. The scroller asks for
 * rows by index, and the handler fills each through RobInfoItemController.Init in reverse array
 * order; a no-data panel appears when the list is empty. Switching tabs clears the scroller and
 * updates the tab sprites at once, then refills one frame later in a coroutine. The first fill
 * happens in NextFrame, after Init has set the starting tab.
 */
using System.Collections;
using UnityEngine;

public class RobInfoListController : UIRootComponent 
{
    public GameObject preItem;
    public float TIME_MOVE = 0.01f;
    public UILabel tabAttackLabel;
    public UILabel tabDefendLabel;
    public Transform attackTabTrans;
    public Transform defendTabTrans;
    public float listPosX_;
    public int itemHeight_;
    public int limitItemCount2_;
    public UIInfiniteScroller scroller;
    private Bounds bound;
    private Vector2 min;
    private Vector3 offset;
    public UILabel closeLabel;

    private RobLogType robLogType_;

    /// <summary>
    /// Length of the last loaded list; RefreshDataPanel reads it to choose the empty-state panel.
    /// </summary>
    public int infoCount_;

    public static RobInfoListController Create(GameObject preRobInfoObj, RobLogType defaultType)
    {
        GameObject obj = (GameObject)GameObject.Instantiate( preRobInfoObj);
        RobInfoListController component = obj.GetComponent<RobInfoListController>();
        component.Init( defaultType);
        return component;
    }

    private void Init( RobLogType defaultType)
    {
        robLogType_ = defaultType;
        tabAttackLabel.text = LanguageManager.GetInstance().GetText( "dialog_rob_info_attack_title");
        tabDefendLabel.text = LanguageManager.GetInstance().GetText( "dialog_rob_info_defend_title");

        closeLabel.text = LanguageManager.GetInstance().GetText( "dialog_button_close");
    }

    public override void PostStart()
    {
    }

    public override void NextFrame()
    {
        // Records the drag panel's x before the first fill and tab marking.
        listPosX_ = dragPanel.transform.localPosition.x;
        RefreshContent();
        AssignTab();
    }

    public void ClearAllContent()
    {
        scroller.Clear();
    }

    public void RefreshContent()
    {
        AddRobInfo();
        RefreshDataPanel();
    }

    void AddRobInfo()
    {
        RobLogInfo[] robInfos;
        if ( robLogType_ == RobLogType.attack)
        {
            robInfos = RobManager.GetInstance().GetAttackRobLogInfoList();
        }
        else
        {
            robInfos = RobManager.GetInstance().GetDefendRobLogInfoList();
        }

        // Row index 0 maps to the last array element: with 5 logs, index 0 shows robInfos[4] and
        // index 4 shows robInfos[0]. Indexes at or past size are ignored.
        int count = robInfos.Length;
        infoCount_ = count;
        int size = count;
        scroller.total = size;

        // The lambda captures this call's array and size, so each refill installs a fresh
        // snapshot. robLogType_ is read from the field at the moment each row is filled.
        scroller.onAddItemEventHandler = ( GameObject go, int index) =>
        {
            if ( index >= size)
            {
                return;
            }
            RobInfoItemController robController = go.GetComponent<RobInfoItemController>();
            robController.Init( robInfos[count - 1 - index], robLogType_);
        };
        scroller.Reposition();
    }

    public void OnTabAttack( GameObject clickObject)
    {
        // Clicking the tab that is already active does nothing. Otherwise the type changes before
        // DelayRefresh, so the refill loads the other list.
        if ( robLogType_ == RobLogType.attack)
            return;
        robLogType_ = RobLogType.attack;
        StartCoroutine( DelayRefresh());
    }

    public void OnTabDefend( GameObject clickObject)
    {
        if ( robLogType_ == RobLogType.defend)
            return;
        robLogType_ = RobLogType.defend;
        StartCoroutine( DelayRefresh());
    }

    void RefreshDataPanel()
    {
        if ( infoCount_ == 0)
        {
            AddNoDataPanel();
        }
        else
        {
            RemoveNoDataPanel();
        }
    }

    void AssignTab()
    {
        NGUIUtility.SetSprite( robLogType_ == RobLogType.attack? NGUIUtility.SELECT_SPRITE_NAME: NGUIUtility.NORMAL_SPRITE_NAME, attackTabTrans);
        NGUIUtility.SetSprite( robLogType_ == RobLogType.defend? NGUIUtility.SELECT_SPRITE_NAME: NGUIUtility.NORMAL_SPRITE_NAME, defendTabTrans);
    }

    /// <summary>
    /// Clears the rows and marks the tabs straight away, then yields one frame before the refill;
    /// in Unity, yielding a plain object resumes on the next frame.
    /// </summary>
    IEnumerator DelayRefresh()
    {
        ClearAllContent();
        AssignTab();
        yield return 1;
        RefreshContent();
    }

    public void OnConfirm()
    {
        EndWithMask();
    }
}
