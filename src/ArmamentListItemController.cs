/*
 * One row of the armament list. It shows an item's icon, quality-coloured name, step badge and
 * +level, plus its current-level bonuses when isShowBonus is set, and it passes clicks to the
 * callback given at creation. Create instantiates the prefab under a parent and calls Init, which
 * stores the item and callback, draws the row and clears the highlight. When built with isStep
 * outside friend peep mode, a VarDetect pairing GetIsHasStep with DoShowRedTip is polled from
 * Update, and DoShowRedTip shows or hides the red tip.
 */
using UnityEngine;

public class ArmamentListItemController : MonoBehaviour 
{
    public delegate void ArmamtDelegate(ArmamentListItemController item);
    private const string GUI_PATH = "GUI/Armament/ArmamentListItem";

    public Transform iconTrans;
    public Transform nameTrans;
    public Transform stepTrans;
    public Transform levelTrans;
    public GameObject selectObj;
    /// <summary>
    /// Prebuilt bonus rows with Label and Value children; at most MAX_ATTR_SIZE are used.
    /// </summary>
    public GameObject[] bonusValues = new GameObject[2];
    public WidgetsSequence widgetsSequence;
    public bool isShowBonus;
    public GameObject redTipObj;
    private ArmamentItem item_;
    private VarDetect ArmamentStepDetect_;
    private ArmamtDelegate finalCallback_;
    private const int MAX_ATTR_SIZE = 2;
    private const string NAME_FORMAT = "{0} ";
    private const string LABEL_FORMAT = "{0}: ";
    private const string ADD_VALUE_FORMAT = "+{0}";
    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";
    /// <summary>
    /// Turns on step detection; read only in Init and Update.
    /// </summary>
    private bool isStep_;
    /// <summary>
    /// The local z is forced to -1 after parenting, whatever value the prefab held.
    /// </summary>
    public static ArmamentListItemController Create(GameObject preObj, ArmamentItem item, ArmamtDelegate callback, GameObject parent, bool isStep = false)
    {
        GameObject guiObj = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(guiObj, parent);
        Vector3 newPos = guiObj.transform.localPosition;
        newPos.z = -1;
        guiObj.transform.localPosition = newPos;
        ArmamentListItemController controller = guiObj.GetComponent<ArmamentListItemController>();
        controller.Init(item, callback, isStep);
        return controller;
    }

    private void Init(ArmamentItem item, ArmamtDelegate callback, bool isStep)
    {
        item_ = item;
        finalCallback_ = callback;
        isStep_ = isStep;
        Refresh();
        SetSelect(false);

        if (isStep_ && !FriendManager.GetInstance().IsFriendPeepMode())
        {
            // 强化材料重检检查检测
            ArmamentStepDetect_ = new VarDetect(DetectArmamentStep, DoShowRedTip);
        }
    }

    void Update() 
    {
        if (isStep_ && !FriendManager.GetInstance().IsFriendPeepMode())
        {
            ArmamentStepDetect_.Update();
        }
    }

    /// <summary>
    /// Redraws from the stored item, so callers must call it after the item changes, for example
    /// after a reinforce reply. The bonuses shown come from the current level config, not the next
    /// one.
    /// </summary>
    public void Refresh()
    {
        NGUIUtility.SetSprite(item_.GetIcon(), iconTrans);
        NGUIUtility.SetLabelText( string.Format(NAME_FORMAT, item_.GetName()), nameTrans);
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)item_.GetQuality()), nameTrans);
        if (item_.GetStep() > 0)
        {
            NGUIUtility.SetSprite(item_.GetStep().ToString(),stepTrans, true);
            NGUITools.SetActive(stepTrans.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(stepTrans.gameObject, false);
        }

        NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, item_.GetLevel()), levelTrans);
        if (isShowBonus)
        {
            ShowBonusInfo(item_.GetLevelConfig().GetBonus());
        }
        widgetsSequence.Refresh();

    }

    /// <summary>
    /// Fills at most two rows in order; with a single bonus the second row is hidden.
    /// </summary>
    private void ShowBonusInfo(System.Collections.Generic.List<BattlePropInfo> bonuses)
    {
        int i = 0;
        foreach (BattlePropInfo bonus in bonuses)
        {
            if (i >= MAX_ATTR_SIZE)
            {
                return;
            }
            ShowBonus(bonus, bonusValues[i]);
            ++i;
        }
        if (i == 1)
        {
            NGUITools.SetActive(bonusValues[i], false);
        }
    }


    private void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj)
    {
        Transform label = bonusValueObj.transform.FindChild(LABEL_NAME);
        Transform value = bonusValueObj.transform.FindChild(VALUE_NAME);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), label);
        NGUIUtility.SetLabelText(bonus.GetValue().ToString(), value);
        NGUITools.SetActive(bonusValueObj, true);

    }


    /// <summary>
    /// Click handler; without a callback the click is ignored.
    /// </summary>
    public void OnButtonDown(GameObject sender)
    {
        if (finalCallback_ == null)
        {
            return;
        }
        finalCallback_(this);
    }

    /// <summary>
    /// selectObj is optional; without it, selection has no visible effect.
    /// </summary>
    public void SetSelect(bool val)
    {
        if (selectObj != null)
        {
            NGUITools.SetActive(selectObj, val);
        }
    }

    public ArmamentItem GetItem()
    {
        return item_;
    }

    /// <summary>
    /// Returns true when a next config exists and either every upgrade item is held in the required
    /// number or, failing that, a step stone matching the next config's quality is held. No next
    /// config gives false. For example, if 3 of an item are needed and 2 are held, the result is
    /// still true when the matching step stone is in the knapsack.
    /// </summary>
    public bool GetIsHasStep()
    {
        ArmamentConfig config = ArmamentManager.GetInstance().GetNextConfig(item_);
        bool isHasItem = true;
        if (config != null)
        {
            
            foreach (KnapsackItem upgradeItem in config.GetUpgradeItems())
            {
                if (KnapsackManager.GetInstance().GetItemNum(upgradeItem.GetItemType()) < upgradeItem.GetNum())
                {
                    isHasItem = false;
                    break;
                }
            }
            if(!isHasItem)
            {
                ArmamentQuality quality = config.GetQuality();
                if (KnapsackManager.GetInstance().HasItem(ArmamentManager.GetInstance().GetKnapsackTypeForStep(quality)) )
                {
                    isHasItem = true;
                }
                else
                {
                    isHasItem = false;
                }
            }
            
        }
        else
        {
            isHasItem = false;
        }
        return isHasItem;
    }

    /// <summary>
    /// Condition that VarDetect polls each frame while detection is on.
    /// </summary>
    private bool DetectArmamentStep()
    {
        return GetIsHasStep();
    }

    private void DoShowRedTip(bool newState)
    {
        NGUITools.SetActive(redTipObj.gameObject, newState);
    }
}
