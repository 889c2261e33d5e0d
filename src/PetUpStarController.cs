using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// Star-up window of a pet. The row of the pet's current star asks for a number of pets of a given
/// star; the player's other pets of that star (not the fighting one) are listed, the player picks
/// that many, and command 23404 raises the star. The picked pets are gone afterwards.
/// </summary>
public class PetUpStarController : UIComponent
{
	private const string GUI_PATH = "GUI/Pet/PetUpStarPanel";

	public UILabel titleLabel;
	public UILabel costLabel;
	public UIGrid uiGrid;

	private MyPetInfo petInfo_;
	private PetStarInfo starInfo_;
	private string costText_;
	private List<string> selectIds_ = new List<string>();
	private Dictionary<string, PetOptionItemController> items_ = new Dictionary<string, PetOptionItemController>();

	public static PetUpStarController Create(MyPetInfo petInfo)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		PetUpStarController controller = obj.GetComponent<PetUpStarController>();
		controller.Init(petInfo);
		return controller;
	}

	public void Init(MyPetInfo petInfo)
	{
		petInfo_ = petInfo;
		starInfo_ = PetManager.GetInstance().GetPetStarInfo(petInfo.GetPetID(), petInfo.GetStar());
		costText_ = string.Format(LanguageManager.GetInstance().GetText("star_up_cost_desc"),
		                          starInfo_.GetCostNum(), starInfo_.GetCostStar());
		NGUIUtility.SafeSetLabelText(titleLabel, LanguageManager.GetInstance().GetText("star_up_power_up"));
		NGUIUtility.SafeSetLabelText(costLabel, costText_);

		int index = 0;
		foreach (MyPetInfo pet in PetManager.GetInstance().GetPetListByStar(starInfo_.GetCostStar()))
		{
			if (pet.GetID() == petInfo.GetID() || pet.GetIsFight())
			{
				continue;
			}
			PetOptionItemController item = PetOptionItemController.Create(uiGrid.gameObject, pet, index++);
			item.SetCallBack(OnSelectPet);
			items_[pet.GetID()] = item;
		}
		uiGrid.Reposition();
	}

	/// <summary>
	/// Tapping a pet picks or unpicks it; no more than the cost can be picked.
	/// </summary>
	private void OnSelectPet(MyPetInfo pet)
	{
		bool isSelect = !selectIds_.Contains(pet.GetID());
		if (isSelect && selectIds_.Count >= starInfo_.GetCostNum())
		{
			return;
		}
		if (isSelect)
		{
			selectIds_.Add(pet.GetID());
		}
		else
		{
			selectIds_.Remove(pet.GetID());
		}
		items_[pet.GetID()].Select(isSelect);
	}

	public void OnStarUp()
	{
		if (selectIds_.Count < starInfo_.GetCostNum())
		{
			WeakTipController.Create(costText_);
			return;
		}
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_PET_UPSTAR, OnStarUpSuccess);
		command.AddField("id", petInfo_.GetID());
		JsonValue costIds = JsonValue.Array();
		foreach (string id in selectIds_)
		{
			costIds.Add(id);
		}
		command.AddField("costIds", costIds);
		SocketManager.GetInstance().Send(command);
	}

	private void OnStarUpSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		foreach (string id in selectIds_)
		{
			PetManager.GetInstance().DecMyPets(id);
		}
		petInfo_.SetStar(petInfo_.GetStar() + 1);
		PetManager.GetInstance().ResetMyPets(petInfo_);
		EventNotificationCenter.GetInstance().Broadcast(PetStarUpPageController.PET_UP_STAR_EVENT);
		OnClose();
	}

	/// <summary>
	/// The refresh event shows the pet model again, which the star-up page hid when it opened this.
	/// </summary>
	public void OnClose()
	{
		EventNotificationCenter.GetInstance().Broadcast(PetBasicPage.REFRESH_EVENT);
		End();
	}
}
