/*
 * A cabin view for a slot that is not built yet. On Init it picks a build strategy by cabin kind:
 * business and big-business cabins share one, and military cabins use another. Selecting the cabin
 * starts that strategy's build flow unless friend peep mode is on, the cabin has no data, or its
 * IsTurnToBought check fails. Its name reads as buildable or as needing a level, depending on the
 * player's level.
 */
using UnityEngine;

public class ClosedCabinBehavior : CabinBehavior 
{
	void Start () 
	{
	
	}

	public override void Init(CabinInfo info)
	{
		base.Init(info);

		if (info.IsBigBusinessCabin()) 
		{
			buildStrategy_ = new BuildBussinessStrategy(this);
		}
		else if (info.IsBusinessCabin()) 
		{
			buildStrategy_ = new BuildBussinessStrategy(this); 
		}
		else if (info.IsMilitaryCabin()) 
		{
			buildStrategy_ = new BuildMilitaryStrategy(this);
		}
		else 
		{
			BJDebug.LogError("the row of cabin is invalid"); 
			return; 
		}
	}

	public void Select()
	{
		if(FriendManager.GetInstance().IsFriendPeepMode())
		{
			return;
		}
		if (GetInformationSource() == null) 
		{
			return;
		}
		if (!GetInformationSource().IsTurnToBought())
		{
			return; 
		}
			
		buildStrategy_.BuildCabin(); 
	}

    public override void InitName()
    {
        SetName(LanguageManager.GetInstance().GetText("cabin_unbuilt"), string.Empty, ColorsFactory.GetInstance().invalideColor);
        string describeString=string.Empty;
		// Business rows take their required level from the name config for this index, while
		// military rows look the level up by the index's remainder modulo 300.
		if (cabinInfo_.IsBigBusinessCabin() ||cabinInfo_.IsBusinessCabin() ) 
		{
			int id = CabinConfigManager.GetInstance().GetCabinNameIDByIndex(cabinInfo_.GetIndex());
			CabinNamesConfig configInfo =CabinConfigManager.GetInstance().GetCabinNamesConfig(id);
			if(configInfo == null)
			{
				return;
			}

            
            if (configInfo.level_ <= PlayerInfo.GetInstance().GetLevel())
            {
                SetName(LanguageManager.GetInstance().GetText("cabin_can_build"), string.Empty, ColorsFactory.GetInstance().invalideColor);
            }
            else 
			{
				describeString = string.Format(LanguageManager.GetInstance().GetText("cabin_can_build_level"),configInfo.level_);
				SetName(describeString, string.Empty, ColorsFactory.GetInstance().invalideColor);
			}
		} 
		else if(cabinInfo_.IsMilitaryCabin()) 
		{
			int level = GlobalConfigManager.GetMilitaryOpenLevel(cabinInfo_.GetIndex()%300);
            if (level <= PlayerInfo.GetInstance().GetLevel())
            {
                SetName(LanguageManager.GetInstance().GetText("cabin_can_build"), string.Empty, ColorsFactory.GetInstance().invalideColor);
            }
            else 
			{
				describeString = string.Format(LanguageManager.GetInstance().GetText("cabin_can_build_level"),level);
				SetName(describeString, string.Empty, ColorsFactory.GetInstance().invalideColor);
			}
		}
    }

	private BuildStrategy buildStrategy_; 
}
