/*
 * Military cabin on the ship: on Start it registers its cabin index with the red tip manager, and
 * when selected outside friend peep mode it opens the military panel. Its name line shows the
 * cabin name and level in the military colour and, only for Chinese, one short coloured label per
 * bonus property.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilitaryCabinBehavior : WorkingCabinBehavior
{
    const string RED_TIP_PATH = "NewCabin/Tips/RedTip";
    Dictionary<int, CrystalItem> data_;
    private int slotMaxNum_;

    /// <summary>
    /// Registers the cabin index together with this game object in the red tip manager.
    /// </summary>
    void Start() {
        RedTipManager.GetInstance().AddMilitaryType(cabinInfo_.GetIndex(), gameObject);
    }

	public override void SetInformationSource(CabinInfo info) {
		base.SetInformationSource(info);
    }

	override protected void SelectImpl()
	{
		if (FriendManager.GetInstance().IsFriendPeepMode())
		{
			return;
		}

		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
		GameObject go = MilitaryCabinController.Create(this).gameObject;
		// During the guide the panel is also pushed onto the navigator stack.
		if (GuideManager.GetInstance().IsWorking())
		{
			NavigatorManager.GetInstance().PushUI(go);
		}
	}

	public override void InitName()
	{
		SetName(GetInformationSource().GetNameText(), cabinInfo_.GetLevel().ToString(), ColorsFactory.GetInstance().militaryColor);

		// For other languages only the name and level are shown.
		if (!LanguageManager.GetInstance().IsChinese())
		{
			return;
		}
		BattlePropInfo[] props = cabinInfo_.GetBonuses();
		for (int i = 0; i < props.Length; i++)
		{
			// Builds one prop label prefab per bonus, each taking its text from the short name of
			// the property type.
			GameObject name = HTUtility.BuildPrefab(CabinFactory.GetInstance().GetMilitaryCabinProp(), transform);
			ObjectContainer objs = name.GetComponent<ObjectContainer>();

			BattlePropInfo propInfo = props[i];
			string value = LanguageManager.GetInstance().GetText(
				GlobalConfig.GetBattlePropLocalShortName(propInfo.GetPropType()));
			NGUIUtility.SetLabelText(value, objs.gameObjs[0].transform);

			Vector3 pos = name.transform.localPosition;
			// Each label is shifted 1.6 units further along negative local x than the prefab's own
			// position; the third bonus (i = 2) sits 3.2 units from the first.
			pos.x = name.transform.localPosition.x - 1.6f * i;
			name.transform.localPosition = pos;

			// The colour is chosen by property type and applied to the same label as the text.
			Color color = CabinFactory.GetInstance().GetPorpColor(propInfo.GetPropType());
			NGUIUtility.SetWidgetColor(color, objs.gameObjs[0].transform);

		}
	}

    private void CrystalMosaic() {
        bool isTip = false;
        if (FriendManager.GetInstance().IsFriendPeepMode()) {
            return;
        }
        slotMaxNum_ = GlobalConfigManager.GetCrystalSlotUnlockNum(cabinInfo_.GetLevel());
        if (slotMaxNum_ == 0) { return; }
        data_ = cabinInfo_.GetCrystals();
        if (IsFillCrystal()) {
            isTip = false;
        } else {
            if (HasExtraCrystal()) {
                isTip = true;
            } else {
                isTip = false;
            }
        }
        DoShowRedTip(isTip);
    }

    private bool IsFillCrystal() {
        for (int k = 0; k < slotMaxNum_; k++) {
            if (data_[k + 1] == null) {
                return false;
            }
        }
        return true;
    }

    private bool HasExtraCrystal() {
        bool hasEmpty = false;
        List<KnapsackType> crystalInBox = KnapsackManager.GetInstance().GetKnapTypesByGroup(KnapsackGroupType.Crystal);

        //遍历所有可能拿来镶嵌的水晶
        foreach (KnapsackType type in crystalInBox) {
            CrystalItem item = CrystalManager.GetInstance().Get((int)type);
            if (item == null || item.GetNum() <= 0) {
                continue;
            }

            for (int i = 0; i < slotMaxNum_; i++) {
                if (data_[i + 1] == null) {
                    hasEmpty = true;
                } else {
                    if (data_[i + 1].GetItemType() == item.GetItemType()) {
                        hasEmpty = false;
                        break;
                    }
                }

            }

            if (hasEmpty) { break; }

        }

        return hasEmpty;
    }

    private void DoShowRedTip(bool newState) {
        Transform origTip = transform.Find("RedTip(Clone)");
        if (newState) {
            if (origTip == null) {
                GameObject tip = HTUtility.BuildPrefab(RED_TIP_PATH, transform);

                Vector3 vec = new Vector3();
                vec = tip.transform.localPosition;
                vec.y = 7.0f;
                tip.transform.localPosition = vec;
            }
        } else {
            if (origTip != null) {
                origTip.transform.parent = null;
                Destroy(origTip.gameObject);
            }
        }
    }

}
