/*
 * Pet encyclopedia panel. Create instantiates the prefab and Init wires the close button, sets the
 * title and builds one grid item per pet config, showing the first one. Clicking an item goes
 * through OnItemSelect, which moves the highlight and calls RefreshUI; that rebuilds the attribute
 * rows in SetArr and the model and stars in CreatePet. Attribute rows always come from the star
 * info at PET_MAX_STAT, and rows above the selected config's star carry a lock label. The shared
 * state is the shown config, the highlighted item, the id-to-item map and the list of created
 * rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetIllustratedController : UIComponent
{

	private static string GUI_PATH = "GUI/Pet/PetIllustratedPanel";

	public Transform titleTrans;
	public GameObject closeObj;
	public GameObject preObj;
	public UIScrollView scroll;
	public UIGrid petGrid;
	/// <summary>
	/// Config currently shown; it stays null until CreatePetItems picks the first config.
	/// </summary>
	private PetConfig petConfig_;
	private PetIllustratedItem curItem_;
	/// <summary>
	/// Items keyed by pet id, so OnItemSelect can find the item for a clicked config; a duplicate
	/// id would make Add throw.
	/// </summary>
	private Dictionary<int, PetIllustratedItem> petItems_ = new Dictionary<int, PetIllustratedItem>();

	public Transform petNameTrans;
	public GameObject petobj;
	public GameObject petStarObj;
	public GameObject attPetOffsetObj;
	public UIGrid attGrid;
	public GameObject attPreObj;

	/// <summary>
	/// Star level passed to GetPetStarInfo, so every row lists its value at this star whatever the
	/// config's own star is.
	/// </summary>
	private static int PET_MAX_STAT = 7;
	/// <summary>
	/// Rows built by SetArr, kept so their lock labels can be lined up after layout; ResetArr
	/// empties it together with the grid.
	/// </summary>
	private List<PetAttItemController> petAttItems = new List<PetAttItemController>();

	public static PetIllustratedController Create()
	{
		GameObject prefab = (GameObject)MonoBehaviour.Instantiate(Resources.Load(PetIllustratedController.GUI_PATH));
		PetIllustratedController controller = prefab.GetComponent<PetIllustratedController>();
		controller.Init();
		return controller;
	}

	/// <summary>
	/// CreatePetItems comes last because it ends in RefreshUI, which needs the title, grids and
	/// templates in place.
	/// </summary>
	private void Init()
	{
		UIEventListener.Get(closeObj.gameObject).onClick += OnClose;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pet_illurated_name"), titleTrans);	
		CreatePetItems();
	}

	private void RefreshUI(PetConfig petConfig)
	{
		petConfig_ = petConfig;
		SetArr(petConfig_);
		CreatePet(petConfig_);
	}

	/// <summary>
	/// index counts shown rows from 1 and skips NONE attributes. A row whose index is at most the
	/// config's star is unlocked (starLock 0); later rows get SetLock(index). With star 2, rows 1
	/// and 2 are plain and row 3 shows a lock for 3. maxLength keeps the widest lock width, so all
	/// lock labels can be aligned to it.
	/// </summary>
	private void SetArr(PetConfig petConfig)
	{
		ResetArr();
		// The template must be active while it is cloned; after that it is hidden when there is no
		// skill-add id, and otherwise reused to show the skill text.
		NGUITools.SetActive(attPreObj.gameObject, true);
		float maxLength = 0;
		int index = 1;

		PetStarInfo petStarInfo = PetManager.GetInstance().GetPetStarInfo(petConfig.GetId(), PET_MAX_STAT);
		for (int i = 0; i < petStarInfo.GetPropDictionay().Count; i++)
		{
			var att = petStarInfo.GetAttByIndex(i);
            if (att == PetAttribute.NONE)
            {
                continue;
            }
            if (petConfig.GetStar() >= index)
            {
                CreatePropText(att, petStarInfo, ref maxLength, 0);
            }
            else
            {
                CreatePropText(att, petStarInfo, ref maxLength, index);
            }
			
			index++;
		}
		
		// The indices given to GetAttRateByIndex run from 3 to Count + 2, and they keep the same
		// index counter as the flat attributes.
		for (int i = 3; i < petStarInfo.GetPropRateDictionay().Count + 3; i++)
		{
			var att = petStarInfo.GetAttRateByIndex(i);
            
            if (att == PetAttribute.NONE)
            {
                continue;
            }
            
            if (petConfig.GetStar() >= index)
            {
                CreatePropRateText(att, petStarInfo, ref maxLength, 0);
            }
            else
            {
                CreatePropRateText(att, petStarInfo, ref maxLength, index);
            }
        
            index++;
		}

		if (petStarInfo.GetAllPropRate() != 0)
		{
			// The all-attribute rate row always gets a lock at the current index, whatever the
			// config's star is.
			PetAttItemController component = PetAttItemController.CreateAllPropRateText(attPreObj, petStarInfo.GetAllPropRate());
			NGUIUtility.SetParent(component.gameObject, attGrid.gameObject);
			float tempLength = component.SetLock(index);
			maxLength = maxLength >= tempLength ? maxLength : tempLength;
			petAttItems.Add(component);
			index++;
		}

		// The all-skill-level row follows the same rule, one index after the previous row.
		if (petStarInfo.GetAllSkillLevel() != 0)
		{
			PetAttItemController component = PetAttItemController.CreateAllSkillRateText(attPreObj,  petStarInfo.GetAllSkillLevel());
			NGUIUtility.SetParent(component.gameObject, attGrid.gameObject);
			float tempLength = component.SetLock(index);
			maxLength = maxLength >= tempLength ? maxLength : tempLength;
			petAttItems.Add(component);
			index++;
		}

		if (petConfig.GetSkillAddID() == 0)
		{
			NGUITools.SetActive(attPreObj.gameObject, false);
		}

		// The grid is laid out first, and only then is each lock label moved to the shared width.
		attGrid.Reposition();

		foreach (PetAttItemController item in petAttItems)
		{
			item.SetLockPositionX(maxLength);
		}

		if (petConfig.GetSkillAddID() != 0)
		{
			PetAttItemController component = attPreObj.GetComponent<PetAttItemController>();
			component.InitSkillText(petConfig);
		}
	}

	/// <summary>
	/// A starLock of 0 means the row is unlocked; it adds 0 to the width and never lowers the
	/// running maximum.
	/// </summary>
	private void CreatePropText(PetAttribute type, PetStarInfo petStarInfo, ref float length, int starLock)
	{
		PetAttItemController component = PetAttItemController.CreatePropAddText(attPreObj, type, petStarInfo.GetPropByType(type));
		NGUIUtility.SetParent(component.gameObject, attGrid.gameObject);

		float tempLength = 0;
		if (starLock != 0)
		{
			tempLength = component.SetLock(starLock);
		}
		length = length >= tempLength ? length : tempLength;
		petAttItems.Add(component);
	}


	/// <summary>
	/// Same as CreatePropText, but for rate attributes and their rate values.
	/// </summary>
	private void CreatePropRateText(PetAttribute type, PetStarInfo petStarInfo, ref float length, int starLock)
	{
		PetAttItemController component = PetAttItemController.CreatePropRateText(attPreObj, type, petStarInfo.GetPropRateByType(type));
		NGUIUtility.SetParent(component.gameObject, attGrid.gameObject);

		float tempLength = 0;
		if (starLock != 0)
		{
			tempLength = component.SetLock(starLock);
		}
		length = length >= tempLength ? length : tempLength;
		petAttItems.Add(component);
	}

	/// <summary>
	/// DestroyImmediate removes the child at once, so childCount falls on every pass; a deferred
	/// Destroy would leave the count unchanged and the loop would never end.
	/// </summary>
	private void ResetArr()
	{
		petAttItems.Clear();
		while(attGrid.transform.childCount >0 )
		{
			GameObject.DestroyImmediate(attGrid.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Sets the name and star graphic, then swaps the old model for the Normal-effect prefab of
	/// this pet, moved to the "gui" layer.
	/// </summary>
	private void CreatePet(PetConfig petConfig)
	{
		NGUIUtility.SetPetName(petNameTrans, petConfig.GetId(), petConfig.GetStar());
		SetPetStar(petConfig.GetStar());
		HTUtility.ClearChildren(petobj);

		GameObject tempGo = PetFactoryImpl.GetPrefab(PetEffect.Normal, petConfig.GetId());
		GameObject go = NGUITools.AddChild(petobj, tempGo);
		HTUtility.ChangeLayer(go, "gui", true);
	}

	/// <summary>
	/// Replaces the star graphic with the prefab that GlobalConfig names for this star count.
	/// </summary>
	private void SetPetStar(int star)
	{
		HTUtility.ClearChildren(petStarObj);
		GameObject starNum = (GameObject)MonoBehaviour.Instantiate(Resources.Load(GlobalConfig.GetPetIllPrefab(star)) as GameObject);
		NGUIUtility.SetParent(starNum, petStarObj);
	}

	/// <summary>
	/// The template is active only while the items are cloned, then hidden so it does not show in
	/// the grid. The first config iterated becomes the shown one only if none is set yet.
	/// </summary>
	private void CreatePetItems()
	{
		Dictionary<int, PetConfig> data = PetManager.GetInstance().GetPetConfigs();
		petItems_.Clear();
		NGUITools.SetActive(this.preObj.gameObject,true);
		foreach (PetConfig item in data.Values)
		{
			PetIllustratedItem petItem = PetIllustratedItem.Create(preObj, item, OnItemSelect);
			NGUIUtility.SetParent(petItem.gameObject, petGrid.gameObject);
			petItems_.Add(item.GetId(), petItem);
			if (petConfig_ == null)
			{
				petConfig_ = item;
				curItem_ = petItem;
				curItem_.SetSelect(true);
			}
		}
		NGUITools.SetActive(this.preObj.gameObject, false);
		petGrid.Reposition();
		// The scroll reset waits one frame, so it runs after the grid has repositioned its items.
		StartCoroutine(DelayReset());

		RefreshUI(petConfig_);
	}

	private IEnumerator DelayReset()
	{
		// Yielding a plain value waits a single frame.
		yield return 1;
		scroll.ResetPosition();
	}

	/// <summary>
	/// The highlight moves only if an item was already highlighted and the clicked id is known, but
	/// the details always refresh.
	/// </summary>
	private void OnItemSelect(PetConfig petConfig)
	{
		if (curItem_ != null)
		{
			curItem_.SetSelect(false);
			if (petItems_.ContainsKey(petConfig.GetId()))
			{
				petItems_[petConfig.GetId()].SetSelect(true);
				curItem_ = petItems_[petConfig.GetId()];
			}
		}
		RefreshUI(petConfig);
	}

	private void OnClose(GameObject go)
	{
		// Other listeners are told to refresh before the panel ends.
		EventNotificationCenter.GetInstance().Broadcast("PET_PAGE_REFRESH");

		End();
	}
}
