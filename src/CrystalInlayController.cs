/*
 * Drives the crystal inlay tab for one cabin. Four slot cells mirror the cabin's crystal
 * dictionary, keyed 1 to 4. A bag list, built on the first NextFrame from the knapsack's crystal
 * types, lets the player click a crystal into the first free unlocked slot, and clicking a filled
 * slot empties it. Each change writes the slots back into the dictionary, redraws the attribute
 * rows and sends all four ids to the server. Success and failure both refresh the bag counts. A
 * placement starts a 1.5 second animation that blocks tab switching and deactivation until
 * FinishAnim ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJson;

public class CrystalInlayController : TabItemController
{
    private const string GUI_PATH = "GUI/Crystal/CrystalInlayPanel";
    private const string DRAG_ITEM_PATH = "GUI/Crystal/CrystalInlayDragListItem";

    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";
    private const string ADD_FORMAT = "+{0}";

    /// <summary>
    /// Bag entries, one per crystal knapsack type; empty until the first RefreshItems, then reused.
    /// </summary>
    private List<CrystalInlayListItemController> items_ = new List<CrystalInlayListItemController>();

    private CabinInfo cabin_;

    /// <summary>
    /// Cabin crystals keyed by slot number 1 to 4; selectedItems[i] maps to key i + 1, and a null
    /// value means the slot is empty.
    /// </summary>
    private Dictionary<int, CrystalItem> data_;
    private Camera uiCamera_;

    /// <summary>
    /// Id of the crystal most recently taken out of a slot, set by RemoveSelected and by
    /// ReplaceSelected when the target slot was filled.
    /// </summary>
    private int addCrystalId_ = 0;
    /// <summary>
    /// Id of the bag crystal most recently placed into a slot.
    /// </summary>
    private int removeCrystalId_ = 0;

    /// <summary>
    /// True while FinishAnim is waiting; InActiveTab returns early while it is set.
    /// </summary>
    private bool isAnim_;

    /// <summary>
    /// Init and RefreshAttrs index this array and attrItems at 0 to 3, so each needs four entries.
    /// </summary>
    public CrystalInlayListItemController[] selectedItems;
    public GameObject[] attrItems;
    public UITable uiTable;

    public UILabel titleLabel;
    public UILabel attr11Label;
    public UILabel attr22Label;
    public UILabel attr33Label;
    public UILabel attr44Label;

    /// <summary>
    /// Init runs before the controller is returned, because the click handlers and refreshes rely
    /// on data_ and cabin_.
    /// </summary>
    public static CrystalInlayController Create(CabinInfo cabin)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        CrystalInlayController ctrl = obj.GetComponent<CrystalInlayController>();
        ctrl.Init(cabin);
        return ctrl;
    }

    private void Init(CabinInfo cabin)
    {
        cabin_ = cabin;
        data_ = cabin_.GetCrystals();
        uiCamera_ = UIManager.GetInstance().GetUICamera().camera;

        int unlockNum = GlobalConfigManager.GetCrystalSlotUnlockNum(cabin_.GetLevel());

        for (int i = 0; i < 4; i++)
        {
            // data_ needs keys 1 to 4; a missing key makes the Dictionary indexer throw.
            selectedItems[i].SetItem(data_[i + 1]);
            // Locks a slot when its 1-based number exceeds unlockNum; with unlockNum 2, slots 3
            // and 4 are locked.
            selectedItems[i].SetLock(System.Convert.ToBoolean((i + 1 > unlockNum) ? 1 : 0));
            selectedItems[i].SetSelected(true);
            selectedItems[i].SetIndex(i);
            selectedItems[i].Refresh();
            UIEventListener.Get(selectedItems[i].gameObject).onClick = OnClickSelectedItem;
        }

        RefreshLabel();
        RefreshAttrs();
    }

    /// <summary>
    /// selectedItem点击时，如果为锁定状态显示解锁条件， 如果为空出现默认静态框，如果有，放置回去；
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSelectedItem(GameObject go)
    {
        CrystalInlayListItemController ctrl = go.GetComponent<CrystalInlayListItemController>();
        if (ctrl == null)
        {
            return;
        }

        if (ctrl.IsLock())
        {
            // A locked slot only reports its unlock level and never changes state.
            ShowUnlockSlotConfirm(ctrl.gameObject);
            return;
        }

        if (ctrl.HasItem())
        {
            // Empties this slot and pushes the new layout to the server at once.
            RemoveSelected(ctrl);
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Fire);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_inlay_select_help_intro"));
        }
        
    }

    /// <summary>
    /// 背包物品点击时，如果列表中有相同类型的水晶，飘出已装备表示不能在装，如果选择表为空，则没有位置表示没有位置可放，否则执行动画，并
    /// 进行替换操作
    /// </summary>
    /// <param name="go"></param>
    private void OnClickItem(GameObject go)
    {
        CrystalInlayListItemController ctrl = go.GetComponent<CrystalInlayListItemController>();
        BJDebug.Log("has item " + ctrl.HasItem());
        if (ctrl == null)
        {
            return;
        }
        
        if (!ctrl.HasItemInBag())
        {
            return;
        }

        // Only one crystal of each item type may sit in the slots at a time.
        if (HasSelectedCrystalType(ctrl))
        {
            ShowSameTypeNotify();
            return;
        }
        
        // Takes the first slot, in array order, that is neither filled nor locked.
        CrystalInlayListItemController ctrl2 = GetSelectedCrystalSlot();
        if (ctrl2 == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_inlay_no_place_intro"));
            return;
        }
        
        ctrl.DoAnim();
        ctrl2.DoAnim();

        // The slot changes and the server request go out immediately; the animations only finish
        // 1.5 seconds later.
        ReplaceSelected(ctrl, ctrl2);

        // Keeps the player from leaving the tab until FinishAnim restores switching.
        SetPermiteSwitch(false);
        isAnim_ = true;
        StartCoroutine(FinishAnim(ctrl, ctrl2));

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Fire);
    }


    /// <summary>
    /// Replaces only the z of a transform's local position, keeping x and y.
    /// </summary>
    private void SetZ(Transform trans, int z)
    {
        Vector3 local = trans.localPosition;
        local.z = z;
        trans.localPosition = local;
    }

    private void ShowUnlockSlotConfirm(GameObject target)
    {
        CrystalInlayListItemController ctrl = target.GetComponent<CrystalInlayListItemController>();
        if (!ctrl.IsLock())
        {
            return;
        }

        // The slot's position in selectedItems picks its unlock level, so
        // CabinCrystalSlotUnlockLevels must follow the same slot order.
        for(int i=0; i<selectedItems.Length; i++)
        {
            if (selectedItems[i].gameObject == target)
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_unlock_level_notify"), GlobalConfigManager.CabinCrystalSlotUnlockLevels[i]));
                break;
            }
        }
    }

    private void ShowSameTypeNotify()
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_same_type_limit_notify"));
    }

    private bool HasSelectedCrystalType(CrystalInlayListItemController item)
    {
        return GetSelectedCrystalTypeCount(item) > 0;
    }

    /// <summary>
    /// Counts filled slots whose crystal has the same item type as item; item must hold a crystal,
    /// which OnClickItem ensures through HasItemInBag.
    /// </summary>
    private int GetSelectedCrystalTypeCount(CrystalInlayListItemController item)
    {
        int count = 0;
        foreach (CrystalInlayListItemController ctrl in selectedItems)
        {
            if(ctrl.HasItem() && ctrl.GetItem().GetItemType() == item.GetItem().GetItemType())
            {
                count++;
            }
        } 
        return count;
    }

    /// <summary>
    /// Returns null when every slot is filled or locked.
    /// </summary>
    private CrystalInlayListItemController GetSelectedCrystalSlot()
    {
        foreach (CrystalInlayListItemController ctrl in selectedItems)
        {
            if (ctrl.HasItem() || ctrl.IsLock())
            {
                continue;
            }
            return ctrl;
        }
        return null;
    }

    public override void ActiveTab()
    {
        // While an animation runs, switching is off and activating this tab is ignored.
        if (!IsPermiteSwitch())
        {
            return;
        }
        NGUITools.SetActive(gameObject, true);
        base.ActiveTab();
    }

    public override void NextFrame()
    {
        base.NextFrame();
        // Builds the bag list the first time and refreshes its counts afterwards.
        RefreshItems();
    }

    public override void InActiveTab()
    {
        if (isAnim_)
        {
            return;
        }
        base.InActiveTab();
        NGUITools.SetActive(gameObject, false);
    }

    private void RefreshItems()
    {
        // The first call creates one entry per crystal knapsack type and lays out the table; later
        // calls only redraw the existing entries.
        if (items_.Count == 0)
        {
            List<KnapsackType> itemTypes = KnapsackManager.GetInstance().GetKnapTypesByGroup(KnapsackGroupType.Crystal);
            foreach (KnapsackType type in itemTypes)
            {
                CrystalInlayListItemController item = CrystalInlayListItemController.Create(
                    CrystalManager.GetInstance().Get((int)type), uiTable.gameObject);
                items_.Add(item);
                UIEventListener.Get(item.gameObject).onClick = OnClickItem;
            }
            uiTable.Reposition();
        }
        else
        {
            foreach (CrystalInlayListItemController item in items_)
            {
                item.Refresh();
            }
        }
    }

    private void RemoveSelected(CrystalInlayListItemController dragItem)
    {
        // Called with a slot cell whose index was set in Init, so this lookup returns that same
        // cell.
        CrystalInlayListItemController ctrl = selectedItems[dragItem.GetIndex()];
        addCrystalId_ = ctrl.GetItem().GetID();
        ctrl.SetItem(null);
        ctrl.Refresh();
        PushSelectedToServer();
    }

    private void ReplaceSelected(CrystalInlayListItemController dragItem, CrystalInlayListItemController targetItem)
    {
        if(targetItem.HasItem())
        {
            addCrystalId_ = targetItem.GetItem().GetID();
        }
        removeCrystalId_ = dragItem.GetItem().GetID();
        // The slot gets a fresh CrystalItem made from the bag entry's knapsack type, so the bag
        // entry keeps its own item object.
        targetItem.SetItem(CrystalManager.GetInstance().Create((int)dragItem.GetItem().GetKnapsackType()));
        targetItem.Refresh();
        PushSelectedToServer();
    }


    private void PushSelectedToServer()
    {
        // data_ is updated first because RefreshAttrs reads it.
        foreach (CrystalInlayListItemController ctrl in selectedItems)
        {
            data_[ctrl.GetIndex() + 1] = ctrl.GetItem();
        }

        RefreshAttrs();

        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_CABIN_INLAY_CRYSTAL, 
            new CSharpCallbackFun(OnSaveSelectedSuccess), 
            new CSharpCallbackFun(OnSaveSelectedFail));
        cmd.AddField("index", cabin_.GetIndex());

        JsonValue array = JsonValue.Array();
        // The id array follows slot order, with 0 for empty slots; slots [A, empty, B, empty] send
        // [idA, 0, idB, 0].
        foreach (CrystalInlayListItemController ctrl in selectedItems)
        {
            if (ctrl.HasItem())
            {
                array.Add(ctrl.GetItem().GetID());
            }
            else
            {
                array.Add(0);
            }
        }
        cmd.AddField("crystals", array);
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Applies currency changes from the reply, redraws bag counts and resets this cabin's crystal
    /// red tip.
    /// </summary>
    private void OnSaveSelectedSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData);
        RefreshItems();

        //更新红点状态

        RedTipManager.GetInstance().ResetCrystalRedByIndex(cabin_.GetIndex());
    }

    /// <summary>
    /// Only redraws the bag; the slots and data_ keep the change already made locally.
    /// </summary>
    private void OnSaveSelectedFail(JsonValue jsonData)
    {
        RefreshItems();
    }

    /// <summary>
    /// Hides the row for an empty slot; otherwise shows the crystal's battle property name and its
    /// value with a plus sign, so 12 shows as "+12".
    /// </summary>
    private void RefreshAttrs()
    {
        for (int i = 0; i < 4; i++)
        {
            if (data_[i + 1] == null)
            {
                NGUITools.SetActive(attrItems[i], false);
            }
            else
            {
                NGUITools.SetActive(attrItems[i], true);
                CrystalItem item = data_[i + 1];
                Transform label = attrItems[i].transform.FindChild(LABEL_NAME);
                Transform value = attrItems[i].transform.FindChild(VALUE_NAME);
                NGUIUtility.SetLabelText(item.GetBattleProp().GetPropTypeText(), label);
                NGUIUtility.SetLabelText(string.Format(ADD_FORMAT, item.GetBattleProp().GetValue()), value);
            }
        }
    }

    private void RefreshLabel()
    {
        titleLabel.text = LanguageManager.GetInstance().GetText("dialog_label_crystal_mosaic");
        attr11Label.text = LanguageManager.GetInstance().GetText("user_attr_crit");
        attr22Label.text = LanguageManager.GetInstance().GetText("user_attr_tenacity");
        attr33Label.text = LanguageManager.GetInstance().GetText("user_attr_dodge");
        attr44Label.text = LanguageManager.GetInstance().GetText("user_attr_hit");
    }

    /// <summary>
    /// Waits 1.5 seconds, then hides both animations and clears the flags that OnClickItem set.
    /// </summary>
    private IEnumerator FinishAnim(CrystalInlayListItemController dragItem, CrystalInlayListItemController targetItem)
    {
        yield return new WaitForSeconds(1.5f);
        dragItem.FinishAnim();
        targetItem.FinishAnim();
        SetPermiteSwitch(true);
        isAnim_ = false;
    }
}
