/*
 * Holds one sailor's data and answers queries about work, training and battle stats. Init fills it
 * from saved state, and InitWithReward fills it from a reward definition. Init sets exp and star,
 * passes the sailor to SailorManager through CalExp, loads battle stats into a dictionary keyed by
 * the names in GlobalConfig.BattleProps, and fetches training info from SailorManager. Work state
 * depends only on whether workCabin_ is set, and SetWorkCabin keeps that in step with
 * workCabinId_. Localized texts are looked up through LanguageManager at call time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class SailorInfo:IComparable
{
	/// <summary>
	/// Location states. GetState returns only kReside or kWork, because IsAtHome and IsWorking are
	/// exact opposites.
	/// </summary>
	public enum EState : int
	{
		kInBar = 0,
		kReside = 1,
		kWork = 2,
	}
	
	
	private long id_;
	private string name_;
	private int icon_;
	private int star_;
	private int exp_;
	private int prevExp_;
	private int nextExp_;
	private int level_;
	private int military_;
	private int business_;
	private int skillId_;
	private int dreamWork_;
	private int backRepute_;
	private int costCoin_;
	private CabinInfo workCabin_;
	private List<int> propList_ = new List<int>();
	
	private int shipInfoId_;
	private bool isMaxLevel_;
	private int addRate_;
	private string title_;
	private int trainCount_;
	private int trainMaxCount_;
	private int militaryType_;
	private int militaryType1_;
	private int militaryType2_;
	private int dreamBattleRatio_;
	private int workCabinId_;
	private int storyId_;
	private string desc_;

	/// <summary>
	/// Battle stats keyed by property name. Entries exist only after Init, so the stat getters need
	/// Init to have run.
	/// </summary>
	private Dictionary<string ,int> battleProps_= new Dictionary<string, int>();
	
	private SailorTrainInfo sailorTrainInfo_;
	
	
	public SailorInfo()
	{
	}
	
	//返回拷贝
	public SailorInfo Clone() 
	{
		// Copies only id, name, icon, star, exp, level and military into a new object. Every other
		// field keeps its default, and battleProps_ and propList_ start empty.
		SailorInfo newSailor = new SailorInfo();
		
		newSailor.SetID(id_);
		newSailor.SetName(name_);
		newSailor.SetIcon(icon_);
		newSailor.SetStar(star_);
		newSailor.SetExp(exp_);
		newSailor.SetLevel(level_);
		newSailor.SetMilitary(military_);
		
		return newSailor;
	}
	
	
	
	public bool Init(MiniJson.JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetLong();

		star_= jsonData.Get("star").GetInt();
		exp_ = jsonData.Get("exp").GetInt();
		// Called right after exp_ and star_ are set, so SailorManager.CalSailorExp sees this
		// sailor's new values.
		CalExp();
		
		dreamWork_ = jsonData.Get("dreamWork").GetInt();
		// Defaults to 0 when the key is absent. workCabin_ itself is not set here, so the sailor
		// counts as at home until SetWorkCabin runs.
		workCabinId_ = MiniJson.JsonUtility.GetInt(jsonData,"workCabinId",0);
		trainCount_ = jsonData.Get("trainCount").GetInt();
		MiniJson.JsonValue jsonObj = jsonData.Get("prop");
		//只会修改battle中的属性值，属性列表不会变化
		for (int i=0; i<GlobalConfig.BattleProps.Length; i++) 
		{
			string propName = GlobalConfig.BattleProps[i];
			if(!string.IsNullOrEmpty(propName))
			{
				// A null prop object sets every named stat to 0, so the getters still find their
				// keys.
				if(jsonObj.IsNull())
					battleProps_[propName] = 0;
				else 
					battleProps_[propName] = jsonObj.Get(propName).GetInt();
			}
		}
		// Needs id_ and star_ to be read already; GetIsCanTrain later depends on this result.
		sailorTrainInfo_ = SailorManager.GetInstance().GetSailorTrainInfo(id_,star_);
		


		return true;
	}
	
	public bool InitWithReward(MiniJson.JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetLong();
		name_ = jsonData.Get("name").GetString();
		icon_ = jsonData.Get("icon").GetInt();
		star_ = jsonData.Get("initStar").GetInt();
		
		dreamWork_ = jsonData.Get("dreamWork").GetInt();
		backRepute_ = jsonData.Get("backRepute").GetInt();
		costCoin_ = jsonData.Get("costCoin").GetInt();
		skillId_ = jsonData.Get("skillId").GetInt();
		desc_ = jsonData.Get("desc").GetString();
		title_ = jsonData.Get("title").GetString();
		// In this layout the train count comes from exchangeCount and the star from initStar.
		trainCount_ =  jsonData.Get("exchangeCount").GetInt();
		dreamBattleRatio_ = jsonData.Get("dreamBattleRatio").GetInt();
		
		militaryType_ = jsonData.Get("militaryType").GetInt();
		militaryType1_ = jsonData.Get("militaryType1").GetInt();
		militaryType2_ = jsonData.Get("militaryType2").GetInt();
		addRate_ = jsonData.Get("addRate").GetInt();
		storyId_ = jsonData.Get("storyId").GetInt();
		
		// These are appended, not replaced, so calling InitWithReward twice leaves four entries.
		propList_.Add(militaryType1_);
		propList_.Add(militaryType2_);
		
		return true;
	}
	
	public int CompareTo(object other)
	{
		// Sorts higher stars first, then higher levels. With stars 5 and 3, this returns -1 for
		// the 5-star sailor, placing it earlier in an ascending sort. Any other object compares as
		// equal.
		if(other is SailorInfo)
		{
			SailorInfo sailor = (SailorInfo) other;
			if(GetStar()<sailor.GetStar())
			{
				return 1;
			}
			else if(GetStar()==sailor.GetStar())
			{
				if(GetLevel()<sailor.GetLevel())
					return 1;
				else if(GetLevel()==sailor.GetLevel())
					return 0;
			}
			
			return -1;
		}
		
		return 0;
	}
	
	public string GetDreamWorkText()
	{
		// The value 99 gives a fixed text. Business cabins are translated through their model
		// object name, and any other value through its own number as text.
		if(dreamWork_==99f)
		{
			return LanguageManager.GetInstance().GetText("dialog_all_dream_work");
		}
		
		if(CabinConfigManager.GetInstance().IsBusinessCabin(dreamWork_))
		{
			string objName = CabinFactory.GetInstance().GetModelObjectName(dreamWork_);
			return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(objName));
		}
		
		return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(dreamWork_.ToString())); 
	}
	
	//返回对应工作类型 军事或者商业
	public int GetPropWithCabin(CabinType workType)
	{
		// Returns 0 for any cabin type other than military or business.
		if(workType == CabinType.military)
		{
			return military_;
		}else if(workType == CabinType.business)
		{
			return business_;
		}
		return 0;
	}
	
	//是否梦想工作
	public bool IsDreamWork()
	{
		if(dreamWork_==99f)
			return true;
		
		return false;
	}
	
	//是否宿舍休息
	public bool IsAtHome()
	{
		return workCabin_==null;
	}
	
	public bool IsWorking()
	{
		return workCabin_!=null;
	}
	
	public EState GetState()
	{
		if(IsAtHome())
		{
			return EState.kReside;
		}
		else if(IsWorking())
		{
			return EState.kWork;
		}
		
		return EState.kReside;
	}
	
	//是否梦想工作
	public bool IsAtDreamWork()
	{
		if(workCabin_==null)
			return false;
		
		// Any working sailor with dreamWork_ 99 counts as at dream work; otherwise the cabin name
		// id must equal dreamWork_.
		if(dreamWork_==99f)
			return true;
		
		if(workCabin_.GetCabinNameId()==dreamWork_)
			return true;
		
		return false;
	}
	
	public string GetCurrentWorkText()
	{
		if(!IsWorking())
		{
			return LanguageManager.GetInstance().GetText("cabin_nowork");
		}
		
		return workCabin_.GetNameText();
	}
	
	public long GetID()
	{
		return id_;
	}
	
	public void SetID(long val)
	{
		id_ = val;
	}
	
	public string GetName()
	{
		return name_;
	}
	
	public void SetName(string val)
	{
		name_ = val;
	}
	
	
	public string GetLocalName()
	{
		// Only the part before the first '#' is translated, so "abc#2" looks up "abc".
		string[] pkgNames = name_.Split("#"[0]);
		string retName = LanguageManager.GetInstance().GetText(pkgNames[0]);
		return retName;
	}
	
	public int GetIcon()
	{
		return icon_;
	}
	
	public void SetIcon(int val)
	{
		icon_ = val;
	}
	
	public string  GetIconImage()
	{
		return  GlobalConfig.GetSailorIconNameById(icon_);
	}
	
	
	public int GetStar()
	{
		return star_;
	}
	
	public void SetStar(int val)
	{
		star_ = val;
	}
	
	public void AddExp(int val)
	{
		exp_ += val;
		CalExp();
	}
	
	public int GetExp()
	{
		return exp_;
	}
	
	public void SetExp(int val)
	{
		exp_ = val;
	}
	
	public int GetPrevExp()
	{
		return prevExp_;
	}
	
	public void SetPrevExp(int val)
	{
		prevExp_ = val;
	}
	
	public int GetNextExp()
	{
		return nextExp_;
	}
	
	public void SetNextExp(int val)
	{
		nextExp_ = val;
	}
	
	public int GetLevel()
	{
		return level_;
	}
	
	public void SetLevel(int val)
	{
		level_ = val;
	}
	
	public int GetMilitary()
	{
		return military_;
	}
	
	public void SetMilitary(int val)
	{
		military_ = val;
	}
	
	public int GetBusiness()
	{
		return business_;
	}
	
	public void SetBusiness(int val)
	{
		business_ = val;
	}
	
	public int GetDreamWork()
	{
		return dreamWork_;
	}
	
	public void SetDreamWork(int val)
	{
		dreamWork_ = val;
	}
	
	public int GetBackRepute()
	{
		return backRepute_;
	}
	
	public void SetBackRepute(int val)
	{
		backRepute_ = val;
	}
	
	public int GetCostCoin()
	{
		return costCoin_;
	}
	
	public void SetCostCoin(int val)
	{
		costCoin_ = val;
	}
	
	public CabinInfo GetWorkCabin()
	{
		return workCabin_;
	}
	
	public void SetWorkCabin(CabinInfo val)
	{
		// Keeps workCabinId_ in step: 0 for no cabin, otherwise the cabin's index.
		workCabin_ = val;
		if(val == null)
		{
			workCabinId_ = 0;
		}
		else
		{
			workCabinId_ = val.GetIndex();
		}
	}
	
	public int GetShipInfoId()
	{
		return shipInfoId_;
	}
	
	public void SetShipInfoId(int val)
	{
		shipInfoId_ = val;
	}
	
	public int GetWorkCabinId()
	{
		return workCabinId_;
	}
	
	//技能id
	public int GetSkillId()
	{
		return skillId_;
	}
	
	public void SetSkillId(int val)
	{
		skillId_ = val;
	}
	  
	public bool HasSkill()
	{
		return skillId_>0;
	}
	
	public void SetIsMaxLevel(bool val)
	{
		isMaxLevel_ = val;
	}
	
	public bool IsMaxLevel()
	{
		return isMaxLevel_;
	}
	
	public void CalExp()
	{
		SailorManager.GetInstance().CalSailorExp(this);
	}
	
	public int GetStoryId()
	{
		return storyId_;
	}
	
	public string GetLocalDesc()
	{
		return LanguageManager.GetInstance().GetText(desc_);
	}

	public void SetTrainCount(int val)
	{
		trainCount_ = val;
	}
	
	public int GetTrainCount()
	{
		return trainCount_;
	}
	
	public void SetTrainMaxCount(int val)
	{
		trainMaxCount_ = val;
	}
	
	public int GetTrainMaxCount()
	{
		return trainMaxCount_;
	}
	
	public int GetHp()
	{
		// Throws KeyNotFoundException if no "hp" entry was loaded; the other stat getters behave
		// the same way for their names.
		return battleProps_["hp"];
	}
	
	public int GetAttack()
	{
		return battleProps_["attack"];
	}
	
	public int GetArmor()
	{
		return battleProps_["armor"];
	}
	
	public int GetMotion()
	{
		return battleProps_["motion"];
	}
	
	public int GetCri()
	{
		return battleProps_["crit"];
	}
	
	
	public int GetTenacity()
	{
		return battleProps_["tenacity"];
	}
	
	public int GetHit()
	{
		return battleProps_["hit"];
	}
	
	public int GetDodge()
	{
		return battleProps_["dodge"];
	}
	
	
	//获取具体战斗属性值 通过属性名
	public int GetBonusValue(string propTypeStr)
	{
		return battleProps_[propTypeStr];
	}
	//增加战斗属性值  通过属性名
	public void AddBonusValue(string propTypeStr, int val)
	{
		// The property must already be a key; the indexer throws KeyNotFoundException for an
		// unknown name instead of adding it.
		int value = battleProps_[propTypeStr];
		battleProps_[propTypeStr] = value + val ;
	}
	
	public void SetTitle(string title)
	{
		title_ = title;
	}
	
	public string GetTitle()
	{
		return title_;
	}
	
	/// <returns>
	/// The local title.
	/// </returns>
	public string GetLocalTitle()
	{
		// Null or empty gives an empty string. Otherwise title_ is looked up, and that result is
		// looked up again as a key.
		if(title_==null|| title_ == string.Empty)
			return string.Empty;
		
		return LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(title_));
	}
	
	public int GetAddAllRate()
	{
		return addRate_;
	}
	
	public int GetDreamBattleRatio()
	{
		return dreamBattleRatio_;
	}

	public string GetMilitaryName()
	{
		// militaryType_ is used as an index into BattleProps, so it must lie within that array's
		// bounds.
		return GlobalConfig.BattleProps[militaryType_];
	}
	
	public int GetMilitaryType()
	{
		return militaryType_;
	}
	
	public string GetMilitaryName1()
	{
		return GlobalConfig.BattleProps[militaryType1_];
	}
	
	public int GetMilitaryType1()
	{
		return militaryType1_;
	}
	
	public string GetMilitaryName2()
	{
		return GlobalConfig.BattleProps[militaryType2_];
	}
	
	public int GetMilitaryType2()
	{
		return militaryType2_;
	}
	
	public List<int> GetPropList()
	{
		return propList_;
	}

	public bool GetIsCanTrain(){
		bool TempbIsCan = false;
		// True only when this sailor's token count reaches the once-train cost and its star is
		// under 5. sailorTrainInfo_ is assigned only by Init.
		if(SailorTokenManager.GetInstance().GetTokenNumById(GetID()) >= sailorTrainInfo_.GetOnceTrainCount() && GetStar() < 5)
		{
			TempbIsCan = true;
		}
		return TempbIsCan;
	}

}
