/*
 * Drives the panel for employing or firing the sailors of the current ship for one cabin. Create
 * loads and instantiates the panel prefab, then Init writes the static labels and calls Refresh.
 * Refresh sorts the ship's sailors, builds one row per sailor from the preObj template and selects
 * the first row. Clicking a row sends it back through ItemCallBack, which moves the highlight and
 * rebuilds the detail view with RefreshUI. The action button sends an employ or fire request
 * depending on whether the selected sailor is working, and the server reply updates local state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmploySailorController : UIRootComponent
{
	private const string PANEL_PATH = "GUI/Sailor/EmploySailorPanel";
	
	private const int BIG_TO_SMALL = 1;
	private	const int SMALL_TO_BIG = -1;
	private const int THE_SAME = 0;
	
	public Transform trainLabelTrans;
	public Transform attackLabelTrans;
	public Transform durableLabelTrans;
	public Transform abilityLabelTrans;
	public Transform skillLabelTrans;

	public Transform sailorCountTrans;

	public UILabel trainValueLabel;
	public UILabel attackValueLabel;
	public UILabel durableValueLabel;
	public UILabel abilityValueLabel;
	public UISprite skillSprite;

	public UILabel employBTN_Label;
	
	public UILabel titleLabel;

	private SailorRotate sailorRotate_;

	public UILabel sailorLevelLabel;
	
	public UILabel sailorNameLabel;
	public UIGrid sailorGrid;
	public GameObject preObj;
	
	public GameObject sailorContiner;
	public GameObject abilityObj;
	public GameObject silorBasicInfo;
	public GameObject sailorStarPoint;

	/// <summary>
	/// Multiplier applied to most comparator results in Refresh. At -1 it flips them, so the
	/// preferred sailor sorts first.
	/// </summary>
	private int DEFAULT_SORT = -1;
	private CabinInfo cabin_;
	
	/// <summary>
	/// Row whose sailor the detail view shows. It is null only when the sailor list is empty.
	/// </summary>
	private EmploySailorItemController nowSelect_;

	/// <summary>
	/// Star prefab instance under sailorStarPoint. AddStar replaces it on each detail refresh.
	/// </summary>
	private GameObject starObject_;
	protected List<EmploySailorItemController> sailorItems_ = new List<EmploySailorItemController>();
	
	private static string LABEL_FORMAT = "{0}: ";
	private static string NUM_FORMAT = "{0}/{1}";
	private static string MAX_COLOR_FORMAT = "[ff9b31]MAX[-]";
	
	private SystemDelegate.VoidDelegate refreshCallback_;
	/// <summary>
	/// Loads the panel prefab, clones it and initialises the clone. The refresh callback is invoked
	/// after a successful employ.
	/// </summary>
	public static EmploySailorController Create(CabinInfo cabin, SystemDelegate.VoidDelegate refreshCallback) 
	{
		GameObject obj = (GameObject)GameObject.Instantiate (Resources.Load (PANEL_PATH));
		EmploySailorController controller = obj.GetComponent<EmploySailorController> ();
		controller.Init(cabin, refreshCallback);
		return controller;
	}
	
	public void Init(CabinInfo cabin, SystemDelegate.VoidDelegate refreshCallback)
	{
		refreshCallback_ = refreshCallback;
		cabin_ = cabin;		
		if(titleLabel != null)
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_employ_sailor_list_title"),cabin_.GetNameText()), titleLabel.transform);
		}	
		if(skillLabelTrans != null)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skill"), skillLabelTrans);
		}
		if(abilityLabelTrans != null)
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("sailor_attribute_ability")), abilityLabelTrans);
		}
		
		if(trainLabelTrans != null)
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_train")), trainLabelTrans);
		}
		
		if(sailorCountTrans != null)
		{
			// The localized text is joined to NUM_FORMAT and the whole string is used as the
			// format. For example, a text of "Capacity: " with counts 3 and 10 gives "Capacity:
			// 3/10". Any braces in the localized text would be read as placeholders.
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("cabin_living_capacity_intro") + NUM_FORMAT, 
				SailorTokenManager.GetInstance().GetCollectSailorCount(), SailorTokenManager.GetInstance().GetSailorCount()), sailorCountTrans);
		}
		Refresh();
	}
	
	public void Refresh()
	{
		// Copies the ship's list so sorting does not reorder the list the ship holds.
		List<SailorInfo> sailorList = new List<SailorInfo> (PlayerInfo.GetInstance().GetCurShip().GetSailorList());
		// A negative result puts a before b. The work check is not multiplied by DEFAULT_SORT, so
		// idle sailors always come before working ones. Among sailors with the same working state,
		// the order is: dream work 99 first, then dream work equal to this cabin's name id, then
		// higher star, then higher level. For example, two idle sailors with stars 4 and 2 compare
		// as 1 * -1 = -1, so the 4-star sailor comes first. List.Sort is unstable, so full ties
		// have no fixed order.
		sailorList.Sort (delegate (SailorInfo a, SailorInfo b) 
		{
			if(a.IsWorking() && !b.IsWorking()) return BIG_TO_SMALL;
			if(!a.IsWorking() && b.IsWorking()) return SMALL_TO_BIG;
			
			if(a.GetDreamWork () == 99f && b.GetDreamWork () == 99f)  return (THE_SAME * DEFAULT_SORT);
			if(a.GetDreamWork () == 99f) return (BIG_TO_SMALL * DEFAULT_SORT);
			if(b.GetDreamWork () == 99f) return (SMALL_TO_BIG * DEFAULT_SORT);

			//在小屋搜索优先权最高
			if(a.GetDreamWork () ==  cabin_.GetCabinNameId() && b.GetDreamWork () == cabin_.GetCabinNameId())  	return (THE_SAME * DEFAULT_SORT);
			if(a.GetDreamWork () ==  cabin_.GetCabinNameId()) 										return (BIG_TO_SMALL *DEFAULT_SORT);
			if(b.GetDreamWork () ==  cabin_.GetCabinNameId()) 										return (SMALL_TO_BIG *DEFAULT_SORT);

			if(a.GetStar () > b.GetStar()) return (BIG_TO_SMALL *DEFAULT_SORT);
			if(a.GetStar () < b.GetStar()) return (SMALL_TO_BIG *DEFAULT_SORT);
			
			if(a.GetLevel () > b.GetLevel()) return (BIG_TO_SMALL *DEFAULT_SORT);
			if(a.GetLevel () < b.GetLevel()) return (SMALL_TO_BIG *DEFAULT_SORT);
			
			return (THE_SAME *DEFAULT_SORT);
		});
		
		// Instantiate copies the template's active state. The template is activated so the clones
		// are active, then hidden again afterwards.
		NGUITools.SetActive(preObj.gameObject, true);
		foreach(SailorInfo sailor in sailorList)
		{
			EmploySailorItemController controller = EmploySailorItemController.Create(sailor, cabin_, this.preObj, sailorGrid.gameObject);
			controller.SetCallBack(ItemCallBack);
			sailorItems_.Add(controller);
		}
		NGUITools.SetActive(preObj.gameObject, false);
		// Lays out the newly parented rows in the grid.
		sailorGrid.Reposition ();
		// Selects the first sorted row, or nothing when the ship has no sailors.
		nowSelect_ = sailorItems_.Count > 0 ? sailorItems_[0] : null;
		if(nowSelect_ != null)
		{
			nowSelect_.selector_bg.SetActive(true);
			nowSelect_.selectObj.SetActive(true);
			RefreshUI(nowSelect_);
		}
	}
	
	private void RefreshUI(EmploySailorItemController nowSelect)
	{
		// sailorInfo is the ship's own instance and supplies star, level, training and work state.
		// sailorInfoRel is looked up by the same id and supplies the icon, names, properties and
		// skill.
		SailorInfo sailorInfo = nowSelect.GetSailorInfo();
		SailorInfo sailorInfoRel = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo.GetID());
		// Training data is keyed by sailor id and current star.
		SailorTrainInfo trainInfo = SailorManager.GetInstance().GetSailorTrainInfo(sailorInfo.GetID(), sailorInfo.GetStar());

		// Removes the previous model before building the new one, so only one model is shown.
		HTUtility.ClearChildren(sailorContiner);

		GameObject sailorContiner_ = SailorModelFactory.GetInstance().GetSailorModel(sailorInfoRel.GetIcon());
		sailorContiner_ = HTUtility.BuildPrefab(sailorContiner_, sailorContiner.transform);
		sailorContiner_.animation["stand"].wrapMode = WrapMode.Loop;
		sailorContiner_.animation.Play("stand", PlayMode.StopAll);

		// Moves the model onto the "gui" layer; the true argument is passed to
		// HTUtility.ChangeLayer.
		HTUtility.ChangeLayer(sailorContiner_, "gui", true);
		
		sailorRotate_ = sailorContiner.GetComponent<SailorRotate>();
		sailorRotate_.SelectNewSailor(sailorContiner.gameObject);
		sailorRotate_.SetSailorInfo(sailorInfoRel);
		
		if(attackLabelTrans != null)
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, GlobalConfig.GetPropName(sailorInfoRel.GetMilitaryName1()) ), attackLabelTrans);
		}
		if(durableLabelTrans != null)
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, GlobalConfig.GetPropName(sailorInfoRel.GetMilitaryName2())), durableLabelTrans);
		}

		// The button label and colour match the action OnSelectItem will take: fire when working,
		// employ otherwise.
		if(sailorInfo.IsWorking())
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_fire_verb"), employBTN_Label.transform);		
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().fireSailorColor, employBTN_Label.transform);
		}
		else
		{			
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_employ_verb"), employBTN_Label.transform);		
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().employSailorColor, employBTN_Label.transform);
		}
		NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(sailorInfoRel.GetSkillId()), skillSprite.transform);
		
		// At 5 stars the training counter is replaced by a MAX label.
		if(sailorInfo.GetStar() == 5)
		{
			trainValueLabel.GetComponent<UILabel>().color = Color.white;
			NGUIUtility.SetLabelText(MAX_COLOR_FORMAT, trainValueLabel.transform);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, 
				sailorInfo.GetTrainCount(), trainInfo.GetNeedTrainCount()), trainValueLabel.transform);		
		}	
		
		// Shown value is the base plus the per-training extra times the training count. For
		// example, a base of 100, an extra of 5 and 3 trainings give 115.
		NGUIUtility.SetLabelText((trainInfo.GetMilitaryValue1() + trainInfo.GetMilitaryExtra1()*sailorInfo.GetTrainCount()).ToString(), attackValueLabel.transform);		
		NGUIUtility.SetLabelText((trainInfo.GetMilitaryValue2() + trainInfo.GetMilitaryExtra2()*sailorInfo.GetTrainCount()).ToString(), durableValueLabel.transform);  		
		
		NGUIUtility.SetLabelText(sailorInfo.GetMilitary().ToString(), abilityValueLabel.transform);	
		
		NGUIUtility.SetLabelText(sailorInfo.GetLevel().ToString(), sailorLevelLabel.transform);
		NGUIUtility.SetLabelText(sailorInfoRel.GetLocalName(), sailorNameLabel.transform);
		
		// The star value indexes sailorQualityColors directly, so it must be within that array's
		// range.
		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[sailorInfo.GetStar()], sailorNameLabel.transform);

		AddStar(sailorInfo.GetStar());
	}
		
	private void AddStar(int star)
	{
		// Destroy is deferred until the end of the frame. Detaching first takes the old star out
		// of the hierarchy at once, so it is not under sailorStarPoint next to the new one.
		if(starObject_ != null)
		{
			starObject_.transform.parent = null;
			GameObject.Destroy(starObject_);
			starObject_ = null;
		}
		
		starObject_ = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GlobalConfig.GetIllSailorStarPrefab(star)));
		NGUIUtility.SetParent(starObject_, sailorStarPoint);
	}
		
	private void ItemCallBack(EmploySailorItemController controller)
	{
		// Clicking the row that is already selected returns early, with no sound and no rebuild.
		if (nowSelect_ != null) 
		{
			if(controller.gameObject == nowSelect_.gameObject)
			{
				return;
			}

			nowSelect_.selector_bg.SetActive(false);
			nowSelect_.selectObj.SetActive(false);
			
			controller.selector_bg.SetActive(true);
			controller.selectObj.SetActive(true);
			nowSelect_ = controller;
			
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
			
			RefreshUI(nowSelect_);
		}
		else
		{
			Debug.Log("now select sailor is null");
		}
	}
	
	public void OnClose(GameObject target) 
	{
		End ();
	}
	
	public void OnEmployRequest()
	{
		// OnEmploy runs when the server answers this protocol.
		SocketNetCommand command = new SocketNetCommand (this, NetProtocol.ON_EMPLOY_SAILOR, OnEmploy);
		// The request carries the selected sailor's id and this cabin's index.
		command.AddField("id", nowSelect_.GetSailorInfo().GetID());
		command.AddField("workCabinId", cabin_.GetIndex());
		SocketManager.GetInstance ().Send (command);
	}
	
	private void OnEmploy(MiniJson.JsonValue json)
	{
		// Applies currency from the reply before local sailor state changes. The true flag is
		// passed through to NetUtility.ProcessCurrency.
		NetUtility.ProcessCurrency(json, true);
		SailorManager.GetInstance().EmploySailor(nowSelect_.GetSailorInfo(), cabin_);
		// Lets the opener refresh its view, then closes this panel.
		refreshCallback_ ();
		End();
	}
	
	public void OnSelectItem(GameObject target)
	{
		if(nowSelect_ == null)
		{
			return;
		}
		// The sailor's working state picks fire or employ, the same choice RefreshUI uses for the
		// button label.
		if(nowSelect_.GetSailorInfo().IsWorking())
		{
			OnFireSailor();
			Debug.Log("in OnFireSailor");
		}
		else
		{
			OnEmployRequest();
			Debug.Log("in OnEmployRequest");
		}
	}

	private void OnFireSailor()
	{
		SocketNetCommand command = new SocketNetCommand (this, NetProtocol.ON_FIRE_SAILOR, OnFireSuccess);
		command.AddField("id", nowSelect_.GetSailorInfo().GetID());
		SocketManager.GetInstance ().Send (command);
	}
	
	private void OnFireSuccess(MiniJson.JsonValue json)
	{
		// Unlike an employ, a fire keeps the panel open. The row and detail view are redrawn from
		// the updated sailor.
		NetUtility.ProcessCurrency(json);
		SailorManager.GetInstance().FireSailor(nowSelect_.GetSailorInfo());
		nowSelect_.Refresh();
		RefreshUI(nowSelect_);
	}

	public void OnShowSkill(GameObject sender) {
		// The skill comes from the id lookup, as in RefreshUI. Sailors with no skill open nothing.
		SailorInfo sailorInfoRel = SailorTokenManager.GetInstance().GetSailorByID(nowSelect_.GetSailorInfo().GetID());
		if (!sailorInfoRel.HasSkill ()) {
			return;
		}
		UIComponent root = SkillManager.GetInstance().ShowSkill(sailorInfoRel.GetSkillId());
	}
}
