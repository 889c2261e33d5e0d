/*
 * Drives the armament step-up panel: it lists the player's armaments, shows the selected one's
 * current and next step with the items or step stone the next step needs, and sends the step-up
 * request. OnMoveStep checks the selection and the stock, locks switching with
 * SetPermiteSwitch(false) and sends ArmamentMoveStep. The success handler updates the item and
 * tweens one step slider, then StepFinish and DoAnim redraw the view and release the lock; the
 * fail handler releases it at once. currentItem_, isUsingKnapsack and isUpGrate are shared across
 * these callbacks, and a new selection is refused while the lock is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MiniJson;
using Holoville.HOTween;

public class ArmamentStepController : TabItemController
{
    private const string GUI_PATH = "GUI/Armament/ArmamentStepPanel";
    private const int MAX_KNAPSACK_SIZE = 3;
    private const string NAME_FORMAT = "{0} ";
    private const string ADD_VALUE_FORMAT = "+{0}";
    private const string ICON_FRAME_SPRITE = "frame_2";
    private const string ICON_SPRITE_NAME = "IconSprite";
    private const string ITEM_ICON_SPRITE_NAME = "ItemIconSprite";
    private const int MIN_REINFORCE_LEVEL = 1;
	
	public Transform iconTrans;
	public Transform nameTrans;
	public Transform stepTrans;
	public Transform levelTrans;
    public WidgetsSequence widgetsSequence;
    public Transform stepTipLabelTrans;

    public GameObject nextStepInfoObj;
    public Transform nextStepLabelTrans;
    public Transform nextNameTrans;
    public Transform nextStepTrans;
    public Transform nextLevelTrans;
    public WidgetsSequence nextWidgetsSequence;
    public Transform stepKnapsackLabelTrans;
    public GameObject knapsackObj;
    public Transform knapsackLabelTrans;
    public Transform knapsackIconTrans;
    public Transform knapsackNumTrans;
    public GameObject knapsackSelectObj;
    /// <summary>
    /// Slots for the next step's required items; SetNextStepKnapsackItems indexes all
    /// MAX_KNAPSACK_SIZE of them, so the array needs that many entries.
    /// </summary>
    public ArmamentIconController[] knapsackItemObjs = new ArmamentIconController[MAX_KNAPSACK_SIZE];

    public Transform stepButtonTrans;
    public UIGrid uiGrid;
    /// <summary>
    /// One entry per armament from ArmamentManager, built on the first RefreshItems call and only
    /// refreshed afterwards.
    /// </summary>
    protected List<ArmamentListItemController> items_ = new List<ArmamentListItemController>();
    private ArmamentListItemController currentItem_;
    public ArmamentAnim armamentAnim;
    public Animator moveStepAnim;
    public GameObject preArmamentItemObj;
    public GameObject UpGradeEffectObj;

    /// <summary>
    /// When true, the step-up is paid with the stone from GetKnapsackTypeForStep and the request
    /// carries card=1; otherwise the next config's upgrade items are checked. RefreshSelectItem can
    /// overwrite the value that OnSelectKnapsack set.
    /// </summary>
    private bool isUsingKnapsack = false;
    /// <summary>
    /// Set when a successful step-up returns step 0. It makes DoAnim wait and clear every step
    /// effect and slider before redrawing, and DoAnim resets it at its end.
    /// </summary>
    private bool isUpGrate = false;
    /// <summary>
    /// Indexed by step position. RefreshSelectItemView and DoAnim walk nornalEffect and index
    /// lightEffect with the same counter, so lightEffect needs at least as many entries.
    /// </summary>
    public GameObject[] nornalEffect;
    public GameObject[] onStepEfffect;
    public UISprite[] lightEffect;
    public UISlider[] stepSlider;

    public AudioClip levelUpEffect;
	
	/// <summary>
	/// Loads the panel prefab from GUI_PATH, which must carry this component, and runs Init on the
	/// new instance.
	/// </summary>
	public static ArmamentStepController Create()
	{
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        ArmamentStepController panel = obj.GetComponent<ArmamentStepController>();
		panel.Init();
		return panel;
    }

    /// <summary>
    /// Fills the fixed localized labels once. The consume notice is unescaped first because it is
    /// stored as an escaped JavaScript string.
    /// </summary>
    public void Init()
    {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_next_step"), nextStepLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_max_step_notify"), stepTipLabelTrans);
        NGUIUtility.SetLabelText(MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("dialog_armament_step_consume_knapsack_notify")), stepKnapsackLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_knapsack_notify"), knapsackLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_step_up"), stepButtonTrans);
    }

	public override void ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);
		base.ActiveTab();
		
        // Each activation starts with the stone toggle off and no pending grade effect;
        // RefreshSelectItem may then turn isUsingKnapsack back on from the stock.
        isUsingKnapsack = false;
        isUpGrate = false;
        UpGradeEffectObj.SetActive(false);
		RefreshKnapsack();
		RefreshSelectItem();
	}

	public override void NextFrame()
	{
		// While a guide is running, the panel is pushed onto the navigator before the list is
		// built.
		if (GuideManager.GetInstance().IsWorking())
		{
            NavigatorManager.GetInstance().PushUI(this.gameObject);
		}
		base.NextFrame();
		
		RefreshItems();
	}

	public override void InActiveTab()
	{
		base.InActiveTab();
        // Step-up effects are hidden so they do not replay when the tab is shown again.
        InitMoveStepEffect();
		NGUITools.SetActive(gameObject, false);
	}

	public void OnSelectKnapsack()
	{
		// Only the check mark changes here; OnMoveStep reads the flag when it sends.
		isUsingKnapsack = !isUsingKnapsack;
		RefreshKnapsack();
	}

    public void OnMoveStep()
    {
        // Nothing is sent while nothing is selected, or while an earlier step-up still holds the
        // switch lock.
        if (currentItem_ == null)
        {
            return;
        }

        if (IsPermiteSwitch() == false)
        {
            return;
        }
        
        ArmamentItem item = currentItem_.GetItem();

        // At the last step GetNextConfig returns null, so the player gets the max-step tip
        // instead.
        if (!HasNextStep(item))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_armament_step_max_step_notify"));
            return;
        }

        // 神器升阶书是否足够
        KnapsackType stepKnapsackType = GetKnapsackTypeForStep(currentItem_.GetItem());
        // With the stone toggle on, holding the next tier's stone is enough. Otherwise every
        // upgrade item of the next config must be in stock, and the first short item is named in
        // the tip.
        if (isUsingKnapsack)
        {
            if (!KnapsackManager.GetInstance().HasItem(stepKnapsackType))
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), KnapsackManager.GetInstance().GetItemName(stepKnapsackType)));
                return;
            }
        }
        else
        {
            ArmamentConfig config = GetNextConfig(item);
            List<KnapsackItem> knapsackItems = config.GetUpgradeItems();
            foreach (KnapsackItem knapsackItem in knapsackItems)
            {
                if (KnapsackManager.GetInstance().GetItemNum(knapsackItem.GetItemType()) < knapsackItem.GetNum())
                {
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), KnapsackItemHelper.Create(knapsackItem).GetName()));
                    return;
                }
            }
        }

        AudioManager.GetInstance().PlaySound(levelUpEffect);
        // Locks tab and item switching until OnRequestMoveStepFail runs or DoAnim ends.
        SetPermiteSwitch(false);

        SocketNetCommand netCommand = new SocketNetCommand(this, (short)NetCommand.ArmamentMoveStep, OnRequestMoveStepSuccess, OnRequestMoveStepFail);
        // card=1 asks for payment with the step stone; without it only the armament id is sent.
        if (isUsingKnapsack)
		{
            netCommand.AddField("card", 1);
		}
        netCommand.AddField("id", item.GetID());
        SocketManager.GetInstance().Send(netCommand);
    }

    private void InitMoveStepEffect()
    {
        foreach (GameObject eff in onStepEfffect)
        {
            eff.SetActive(false);
        }
    }

    private void OnRequestMoveStepSuccess(JsonValue jsonData)
    {
        moveStepAnim.SetTrigger("circle");

        NetUtility.ProcessCurrency(jsonData, true);

        ArmamentItem item = currentItem_.GetItem();
        // The reply reinitialises the shared item object, which is then passed to
        // ArmamentManager.Assemble.
        item.Init(jsonData);
        // A returned step of 0 marks a change of grade and sets isUpGrate.
        if (item.GetStep() == 0)
        {
            isUpGrate = true;
        }
        ArmamentManager.GetInstance().Assemble(item);
        // The slider to fill is the one for the new step: step 3 gives index 2, and step 0 gives
        // index 0.
        int index = 0;
        if (item.GetStep() > 0)
        {
            index = item.GetStep() - 1;
        }
        // Toggling off and then on restarts the grade effect if it is already showing.
        if (isUpGrate)
        {
            UpGradeEffectObj.SetActive(false);
            UpGradeEffectObj.SetActive(true);
        }
        RedTipManager.GetInstance().ResetArmamentRed();
        stepSlider[index].gameObject.SetActive(true);
        // The slider's sliderValue tweens to full over 0.8 seconds, then StepFinish is called.
        HOTween.To(stepSlider[index], 0.8f, new TweenParms().Prop("sliderValue", 1f).OnComplete(StepFinish)).Play();
    }

    private void OnRequestMoveStepFail(JsonValue jsonData)
    {
        // Only the lock is released; the panel keeps showing the state from before the request.
        SetPermiteSwitch(true);
    }

    private void StepFinish()
    {
        // At step 0 no step effect plays and DoAnim gets index 0. Otherwise the effect for the new
        // step restarts: step 2 restarts onStepEfffect[1].
        int index = 0;
        if (currentItem_.GetItem().GetStep() != 0)
        {
            index = currentItem_.GetItem().GetStep() - 1;
            onStepEfffect[index].SetActive(false);
            onStepEfffect[index].SetActive(true);
        }
        StartCoroutine(DoAnim(index));
    }

    private IEnumerator DoAnim(int index)
    {
        // After a grade change the panel waits one second, hides every effect and empties every
        // slider, then waits 0.2 seconds so the redraw starts from a blank state.
        if (isUpGrate)
        {
            yield return new WaitForSeconds(1);
            int curIndex = 0;
            foreach (GameObject obj in nornalEffect)
            {
                nornalEffect[curIndex].SetActive(false);
                lightEffect[curIndex].gameObject.SetActive(false);
                ++curIndex;
            }
            foreach (UISlider slider in stepSlider)
            {
                slider.sliderValue = 0;
            }
            yield return new WaitForSeconds(0.2f);
        }
        // The view, the list entry and the detail panel are all redrawn from the updated item
        // before the lock is released.
        RefreshSelectItemView();
        currentItem_.Refresh();
        RefreshSelectItem();
        if (isUpGrate)
        {
            isUpGrate = false;
        }
        // Releases the lock set in OnMoveStep; a successful step-up that never gets here leaves
        // switching locked.
        SetPermiteSwitch(true);
    }

    private void RefreshKnapsack()
    {
		NGUITools.SetActive(knapsackSelectObj, isUsingKnapsack);
    }

    /// <summary>
    /// The first call creates one entry per armament, lays out the grid and selects the first
    /// entry. Later calls only refresh the entries already built.
    /// </summary>
    private void RefreshItems()
    {
		if(items_.Count == 0)
		{
			List<ArmamentItem> list = ArmamentManager.GetInstance().GetItems();
			foreach(ArmamentItem item in list)
			{
				ArmamentListItemController tmp = ArmamentListItemController.Create(preArmamentItemObj, item, SelectItem, uiGrid.gameObject, true);
                items_.Add(tmp);
			}
			uiGrid.Reposition();
			
			if (items_.Count != 0)
			{
				SelectItem(items_[0]);
			}
		}
		else
		{
			foreach(ArmamentListItemController item in items_)
			{
				item.Refresh();
			}
		}
    }

    /// <summary>
    /// Ignored while the switch lock is held, so the selection cannot change during a step-up. A
    /// null item clears the selection and empties the detail panel.
    /// </summary>
    private void SelectItem(ArmamentListItemController item)
    {
        if (IsPermiteSwitch() == false)
        {
            return;
        }

        if (currentItem_ != null)
        {
            currentItem_.SetSelect(false);
        }

        currentItem_ = item;
        if (currentItem_ != null)
        {
            currentItem_.SetSelect(true);
        }

        RefreshSelectItem();
		RefreshSelectItemView();
    }

    /// <summary>
    /// An effect at index i is on when the step is at least i, and a slider is full when the step
    /// is above i; at the last step all of them are on. For step 2 this lights effects 0 to 2 and
    /// fills sliders 0 and 1.
    /// </summary>
    private void RefreshSelectItemView()
    {
        if (currentItem_ != null)
        {
            int index = 0;
            foreach (GameObject obj in nornalEffect)
            {
                if (currentItem_.GetItem().GetStep() >= index || !HasNextStep(currentItem_.GetItem()))
                {
                    nornalEffect[index].SetActive(true);
                    lightEffect[index].gameObject.SetActive(true);
                }
                else
                {
                    nornalEffect[index].SetActive(false);
                    lightEffect[index].gameObject.SetActive(false);
                }
                ++index;
            }
            index = 0;
            foreach (UISlider slider in stepSlider)
            {
                if ((currentItem_.GetItem().GetStep() != 0 && currentItem_.GetItem().GetStep() > index) || !HasNextStep(currentItem_.GetItem()))
                {
                    slider.gameObject.SetActive(true);
                    slider.sliderValue = 1;
                }
                else
                {
                    slider.gameObject.SetActive(false);
                    slider.sliderValue = 0;
                }
                ++index;
            }
            if (currentItem_.GetItem().GetStep() == 0)
            {
                nornalEffect[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// With no selection, the icon and step are hidden and the name and level are emptied;
    /// otherwise both the current and next-step panels are filled from the item.
    /// </summary>
    private void RefreshSelectItem()
    {
        if (currentItem_ == null)
        {
            NGUITools.SetActive(iconTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, nameTrans);
            NGUITools.SetActive(stepTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, levelTrans);

            NGUITools.SetActive(nextStepInfoObj, false);
			NGUITools.SetActive(stepTipLabelTrans.gameObject, false);
			NGUITools.SetActive(stepKnapsackLabelTrans.gameObject, true);

            NGUITools.SetActive(knapsackObj, false);
        }
		else
		{
			ArmamentItem item = currentItem_.GetItem();

			NGUITools.SetActive(iconTrans.gameObject, true);
			NGUIUtility.SetSprite(item.GetIcon(), iconTrans);
			NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, item.GetName()), nameTrans);
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)item.GetQuality()), nameTrans);
			
			if (item.GetStep() > 0)
			{
				NGUIUtility.SetSprite(item.GetStep().ToString(), stepTrans, true);
				NGUITools.SetActive(stepTrans.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(stepTrans.gameObject, false);
			}
			
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, item.GetLevel()), levelTrans);
			
			// When a next step exists, its name, colour, step sprite, required items and resulting
			// level are shown; otherwise the max-step tip replaces them.
			if (HasNextStep(item))
			{
				NGUITools.SetActive(nextStepInfoObj, true);
				NGUITools.SetActive(stepTipLabelTrans.gameObject, false);
				NGUITools.SetActive(stepKnapsackLabelTrans.gameObject, true);

				ArmamentConfig nextConfig = GetNextConfig(item);
                SetNextStepKnapsackItems(nextConfig.GetUpgradeItems());

				NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, nextConfig.GetLocalName()), nextNameTrans);
				NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)nextConfig.GetQuality()), nextNameTrans);

				if (nextConfig.GetStep() > 0)
				{
					NGUIUtility.SetSprite(nextConfig.GetStep().ToString(), nextStepTrans, true);
					NGUITools.SetActive(nextStepTrans.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(nextStepTrans.gameObject, false);
				}

				// If ArmamentManager says the item can step by knapsack, the toggle is hidden.
				// Otherwise it is shown, and isUsingKnapsack is set whenever the matching stone is
				// held, which replaces the player's own toggle choice.
				if (ArmamentManager.GetInstance().IsCanStepByKnapsack(item))
				{
					NGUITools.SetActive(knapsackSelectObj, false);
				}
				else
				{
					NGUITools.SetActive(knapsackSelectObj, KnapsackManager.GetInstance().HasItem(GetKnapsackTypeForStep(item)));
					isUsingKnapsack = KnapsackManager.GetInstance().HasItem(GetKnapsackTypeForStep(item));
				}

				// The level after a step-up drops by ArmamentMoveStepReduceLevel but not below
				// MIN_REINFORCE_LEVEL. With a reduction of 3, level 5 shows +2 and level 2 shows
				// +1.
				NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, Mathf.Max(MIN_REINFORCE_LEVEL, item.GetLevel() - GlobalConfigManager.ArmamentMoveStepReduceLevel)), nextLevelTrans);
				nextWidgetsSequence.Refresh();
			}
			else
			{
				NGUITools.SetActive(nextStepInfoObj, false);
				NGUITools.SetActive(stepTipLabelTrans.gameObject, true);
				NGUITools.SetActive(stepKnapsackLabelTrans.gameObject, false);
			}
			
			// The stone icon and owned count are shown even at the last step, where the tier
			// follows the current quality.
			NGUITools.SetActive(knapsackObj, true);
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(GetKnapsackTypeForStep(item)), knapsackIconTrans);
			NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemNum(GetKnapsackTypeForStep(item)).ToString(), knapsackNumTrans);

            widgetsSequence.Refresh();
		}
    }
	
	/// <summary>
	/// Fills the slots in order and clears the rest. Two items fill slots 0 and 1 and set slot 2 to
	/// null; items past the third are not shown.
	/// </summary>
	private void SetNextStepKnapsackItems(List<KnapsackItem> upgradeItems)
	{
		for (int i = 0; i < MAX_KNAPSACK_SIZE; i++)
		{
            if (i > (upgradeItems.Count - 1))
			{
				knapsackItemObjs[i].SetItem(null);
				continue;
			}
			
            knapsackItemObjs[i].SetItem(upgradeItems[i]);
		}
	}
	
	/// <summary>
	/// Picks the stone by the quality of the next step, or of the current item at the last step.
	/// White to Gold map to StepStone1 to StepStone5, and any other quality gives
	/// KnapsackType.None.
	/// </summary>
	private KnapsackType GetKnapsackTypeForStep(ArmamentItem item)
	{
		KnapsackType type = KnapsackType.None;
		ArmamentQuality quality;
		
		if (HasNextStep(item))
		{
			ArmamentConfig config = GetNextConfig(item);
			quality = config.GetQuality();
		}
		else
		{
			quality = item.GetQuality();
		}

		switch (quality)
		{
			case ArmamentQuality.White:
				type = KnapsackType.StepStone1;
			break;
			case ArmamentQuality.Green:
				type = KnapsackType.StepStone2;
			break;
			case ArmamentQuality.Blue:
				type = KnapsackType.StepStone3;
			break;
			case ArmamentQuality.Purple:
				type = KnapsackType.StepStone4;
			break;
			case ArmamentQuality.Gold:
				type = KnapsackType.StepStone5;
			break;
		}

		return type;
	}
    
	private ArmamentConfig GetNextConfig(ArmamentItem item)
	{
        return ArmamentManager.GetInstance().GetNextConfig(item);
	}

	/// <summary>
	/// A null next config from ArmamentManager means the item is at its last step.
	/// </summary>
	private bool HasNextStep(ArmamentItem item)
	{
		return GetNextConfig(item) != null;	
	}
	
    /// <summary>
    /// Shows a tip for the current step stone and expects a selection. Descriptions with
    /// placeholders get the owned count, which is divided by 10 with integer division for
    /// ActivityMoney, so 25 becomes 2.
    /// </summary>
    public void ShowKnapsackObj()
    {
        KnapsackType knapsackType = GetKnapsackTypeForStep(currentItem_.GetItem());
        KnapsackItem knapsackItem = KnapsackItem.Create(knapsackType, KnapsackManager.GetInstance().GetItemNum(knapsackType));
        KnapsackItemHelper itemHelper = KnapsackItemHelper.Create(knapsackItem);
        string tipString = itemHelper.GetDesc();
        int size = 14;
        if (knapsackItem.IsRatioValue())
        {
            tipString = string.Format(tipString, knapsackItem.GetNum());
        }
        if (knapsackItem.GetItemType() == KnapsackType.ActivityMoney)
        {
            tipString = string.Format(tipString, knapsackItem.GetNum()/10);
        }
        LightTipController.Create(tipString, size, knapsackIconTrans.transform.position);
    }
}
