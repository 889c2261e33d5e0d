/*
 * Builds the team-mode roster rows for both sides of a battle. The INIT_USER_INTERFACE event calls
 * Init, which calls Create. Create clears old rows, reads each side's icons and rotates them so
 * that side's current index comes first. It then fills rows of at most nine items cloned from a
 * row prefab. The side with fewer teammates may be padded with empty items. Finally, rows are
 * repositioned, each item's background is set by its place in the row, and the rows are
 * repositioned again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeammateCreator : MonoBehaviour {
    public const int donotFreshIdx = -99999;

    public UITable leftTeam;
    public UITable rightTeam;
    public GameObject hasIconPre;
    public GameObject hasNotPre;
    public UITable preLeftTable;
    public UITable preRightTable;
    public UITable[] leftBuff;
    public UITable[] rightBuff;

    private int maxTeammate_;

    /// <summary>
    /// Clones are activated here because Awake deactivates both item prefabs.
    /// </summary>
    private BattleTeammateItemController CreateController(GameObject pre, GameObject parent) {
        GameObject obj = Instantiate(pre) as GameObject;
        obj.SetActive(true);
        NGUIUtility.SetParent(obj, parent);
        return obj.GetComponent<BattleTeammateItemController>();

    }

    public void AddChild(GameObject obj, bool isLeft) {
        UITable table = isLeft ? leftTeam : rightTeam;
        NGUIUtility.SetParent(obj, table.gameObject);
        table.Reposition();
    }

    /// <summary>
    /// Row tables created for each side; ClearAll destroys them and empties the lists.
    /// </summary>
    private List<UITable> leftTableList_ = new List<UITable>();
    private List<UITable> rightTableList_ = new List<UITable>();

    /// <summary>
    /// DestroyImmediate takes the old rows out at once, so the rebuild and repositioning that
    /// follow in the same call don't see them.
    /// </summary>
    public void ClearAll() {
        for (int i = 0; i < leftTableList_.Count; i++) {
            DestroyImmediate(leftTableList_[i].gameObject);
        }
        for (int i = 0; i < rightTableList_.Count; i++) {
            DestroyImmediate(rightTableList_[i].gameObject);
        }

        leftTableList_.Clear();
        rightTableList_.Clear();
    }

    public void Create(bool isWithEmpty) {
        ClearAll();

        var battleContext = TBBattleContext.GetInstance();
        if (!battleContext.IsTeamMode()) {
            return;
        }

        // isRevert swaps which side's icons and index are shown on the left.
        bool isRevert = battleContext.IsRevert();
        int[] leftIcons = battleContext.GetIcons(!isRevert);
        int[] rightIcons = battleContext.GetIcons(isRevert);
        // The larger team size; with 5 icons on one side and 3 on the other it is 5, which every
        // item receives in Init.
        maxTeammate_ = leftIcons.Length > rightIcons.Length ? leftIcons.Length : rightIcons.Length;

        List<int> leftList = HTUtility.ArrayToList(leftIcons);
        List<int> rightList = HTUtility.ArrayToList(rightIcons);

        List<int> leftSortedList = SortListByCurrentIndex(leftList, battleContext.GetIdx(!isRevert));
        List<int> rightSortedList = SortListByCurrentIndex(rightList, battleContext.GetIdx(isRevert));

        CreateImpl(leftSortedList, true);
        CreateImpl(rightSortedList, false);

        // Padding adds empty items to the smaller side.
        if (isWithEmpty) {
            CreateEmpty(leftIcons.Length, rightIcons.Length);
        }

        // RefreshTable reads each row's laid-out children, and in gvg it moves the buff tables
        // under the team tables, so a second pass is needed to lay them out.
        Reposition();
        RefreshTable();
        Reposition();
    }

    public void Reposition() {
        for (int i = 0; i < leftTableList_.Count; i++) {
            leftTableList_[i].Reposition();
        }
        for (int i = 0; i < rightTableList_.Count; i++) {
            rightTableList_[i].Reposition();
        }
		// Buff tables only take part in gvg battles.
		if(TBBattleContext.GetInstance().GetBattleFightId() == BattleFightId.gvg) {
			foreach(UITable table in leftBuff) {
				table.Reposition();
			}

			foreach(UITable table in rightBuff) {
				table.Reposition();
			}
		}

        leftTeam.Reposition();
        rightTeam.Reposition();
    }

    /// <summary>
    /// j is an item's place within its own row, not within the whole team.
    /// </summary>
    public void RefreshTable() {
        for (int i = 0; i < leftTableList_.Count; i++) {
            List<Transform> childList = leftTableList_[i].GetChildList();
            for (int j = 0; j < childList.Count; j++) {
                BattleTeammateItemController tiCtr = childList[j].gameObject.GetComponent<BattleTeammateItemController>();

                bool isFirst = (j == 0);
                bool isEnd = (j == childList.Count - 1);

                tiCtr.RefreshUI(GetBgState(isFirst, isEnd, true));
            }
        }

        for (int i = 0; i < rightTableList_.Count; i++) {
            List<Transform> childList = rightTableList_[i].GetChildList();
            for (int j = 0; j < childList.Count; j++) {
                BattleTeammateItemController tiCtr = childList[j].gameObject.GetComponent<BattleTeammateItemController>();

                bool isFirst = (j == 0);
                bool isEnd = (j == childList.Count - 1);
                
                // With the flags swapped and isLeft false, a right-side row gets the same states
                // as a left one: first item Left, last item Right, a single item All.
                tiCtr.RefreshUI(GetBgState(isEnd, isFirst, false));
            }
        }

		if(TBBattleContext.GetInstance().GetBattleFightId() == BattleFightId.gvg) {
			foreach(UITable table in leftBuff) {
				AddChild(table.gameObject, true);
			}

			foreach(UITable table in rightBuff) {
				AddChild(table.gameObject, false);
			}
		}
    }

    /// <summary>
    /// Maps an item's place in its row to a background piece: a single item gets All, the first of
    /// several gets Left on the left side, the last gets Right, and middle items get None.
    /// </summary>
    public BGState GetBgState(bool isFirst, bool isEnd, bool isLeft) {
        BGState result = BGState.None;
        if (isFirst && isEnd) {
            result = BGState.All;
        } else if (isFirst && !isEnd) {
            result = isLeft ? BGState.Left : BGState.Right;
        } else if (!isFirst && isEnd) {
            result = isLeft ? BGState.Right : BGState.Left;
        }

        return result;
    }

    /// <summary>
    /// Each call adds one row table and fills it from curCreateIdx. When nine items have been made,
    /// it recurses to start a new row at the current index; 12 icons give a row with indices 0–8
    /// and a row with 9–11.
    /// </summary>
    protected void CreateImpl(List<int> iconList, bool isLeft, int curCreateIdx = 0) {
        UITable rootTable = isLeft ? leftTeam : rightTeam;
        UITable preTable = isLeft ? preLeftTable : preRightTable;
        List<UITable> list = isLeft ? leftTableList_ : rightTableList_;

        GameObject pre = hasIconPre;
        UITable five = NGUITools.AddChild(rootTable.gameObject, preTable.gameObject).GetComponent<UITable>();
        list.Add(five);

        int count = 0;
        for (int i = curCreateIdx; i < iconList.Count; i++) {
            // Each item keeps its absolute index i, not its place within the row.
            if (count == 9) {
                CreateImpl(iconList, isLeft, i);
                break;
            }
            BattleTeammateItemController tCtr = CreateController(pre, five.gameObject);
            tCtr.Init(isLeft, i, maxTeammate_, iconList.Count);
            int icon = i < iconList.Count ? iconList[i] : donotFreshIdx;
            tCtr.SetIcon(icon);
            count++;
        }
    }

    /// <summary>
    /// Equal sizes need no padding. Otherwise the smaller side gets one empty item for each missing
    /// index; left 3 and right 5 add two left items with indices 3 and 4.
    /// </summary>
    public void CreateEmpty(int leftMax, int rightMax) {
        if (leftMax == rightMax) {
            return;
        }

        bool isLeft = (rightMax > leftMax);
        int min = leftMax > rightMax ? rightMax : leftMax;
        int max = leftMax > rightMax ? leftMax : rightMax;
        List<UITable> list = isLeft ? leftTableList_ : rightTableList_;
        if (list.Count == 0) {
            UITable root = isLeft ? leftTeam : rightTeam;
            UITable preTable = isLeft ? preLeftTable : preRightTable;

            UITable five = NGUITools.AddChild(root.gameObject, preTable.gameObject).GetComponent<UITable>();
            list.Add(five);
        }

        // Empty items all go into the last row, without the nine-item split used in CreateImpl.
        UITable lastRow = list[list.Count - 1];

        for (int i = min; i < max; i++) {
            BattleTeammateItemController tCtr = CreateController(hasNotPre, lastRow.gameObject);
            tCtr.Init(isLeft, i, maxTeammate_, maxTeammate_);
        }
    }

    /// <summary>
    /// Rotates the list so currentIndex comes first: [a,b,c,d] with index 2 gives [c,d,a,b]. An
    /// index above the count returns the list unchanged, and an index equal to it gives the same
    /// order.
    /// </summary>
    public List<int> SortListByCurrentIndex(List<int> icons, int currentIndex) {
        if (currentIndex > icons.Count) {
            BJDebug.Log("currentIndex >= icons.Length");
            return icons;
        }

        List<int> frontList = new  List<int>();

        for (int i = 0; i < currentIndex; i++) {
            frontList.Add(icons[i]);
        }

        List<int> sortedList = new List<int>();

        for (int i = currentIndex; i < icons.Count; i++) {
            sortedList.Add(icons[i]);
        }

        // The items before the index move to the end.
        sortedList.AddRange(frontList);

        return sortedList;
    }

    /// <summary>
    /// Both item prefabs are hidden so only their clones are displayed.
    /// </summary>
    void Awake() {
        EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", Init);
        hasNotPre.SetActive(false);
        hasIconPre.SetActive(false);
    }

    void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", Init);
    }

    private void Init() {
        TBBattleContext battleContext = TBBattleContext.GetInstance();
        if (!battleContext.IsTeamMode()) {
            return;
        }

        BattleFightId fightId = TBBattleContext.GetInstance().GetBattleFightId();
        // Empty padding is used in every team battle except gvg, treasure and star.
        bool isWithEmpty = (fightId != BattleFightId.gvg && fightId != BattleFightId.treasure && fightId != BattleFightId.star);
        Create(isWithEmpty);
    }
}
