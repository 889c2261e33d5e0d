/*
 * Holds, as a single scene-wide instance, the pet tables read from three JSON configs and the
 * player's owned pets, and derives the bonuses the current fighting pet gives. InitConfig fills
 * the per-pet configs, the per-pet per-star info and the per-star per-attribute training info, and
 * it must run before any lookup, since every getter returns null or an empty result on a missing
 * key. AddPet records owned pets by string ID and keeps myPetInfo_ pointing at the pet flagged as
 * fighting. The bonus methods then read that pet's star data through GetPetStarInfo. A friend's
 * pet list is stored separately and only read back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;



public class PetManager : MonoBehaviour {
	
	/// <summary>
	/// Broadcast through EventNotificationCenter once AddPet(JsonValue) has loaded every pet in a
	/// batch.
	/// </summary>
	public const string			RELOAD_EVENT		= "PET_PAGE_QUIT_BACKGROUND";
	protected int		petMaxLevel_;
	/// <summary>
	/// The pet currently flagged as fighting, or null. AddPet, RefreshFightPet and IsPetFight set
	/// it, DecMyPets and RefreshFightPet clear it, and the bonus methods read it.
	/// </summary>
	private MyPetInfo			myPetInfo_;
	private const string		PET_CONFIG		= "GameConfigPet";
	private const string		PET_STAR_CONFIG	= "GameConfigPetStar";
	private const string		PET_TRAIN_CONFIG = "GameConfigPetTrain";
	private Dictionary<int, PetConfig> dicPetConfigs_ = new Dictionary<int, PetConfig>();
	/// <summary>
	/// Training info keyed first by star, then by attribute, as filled by AddPetTrainInfo.
	/// </summary>
	private Dictionary<int, Dictionary<PetAttribute,PetTrainInfo>> dicPetTrainInfos_ = new Dictionary<int, Dictionary<PetAttribute,PetTrainInfo>>();
	/// <summary>
	/// Star info keyed first by pet config ID, then by star level.
	/// </summary>
	private Dictionary<int,Dictionary<int,PetStarInfo>> dicPetStarInfos_ = new Dictionary<int, Dictionary<int, PetStarInfo>>();
	/// <summary>
	/// Owned pets keyed by the string instance ID from MyPetInfo.GetID, so two pets with the same
	/// config ID are separate entries.
	/// </summary>
	private Dictionary<string, MyPetInfo> myPets_ = new Dictionary<string,MyPetInfo>();
	private List<int> friendPets_ = new List<int>();
	
	/// <summary>
	/// Highest star seen in the star config; stays 0 until InitConfig runs.
	/// </summary>
	private int		MAX_STAR = 0;
	
	private static PetManager instance_ = null;
	/// <summary>
	/// First ID in the last friend pet list, or -1 when that list was empty or never loaded.
	/// </summary>
	private int friendPetId_ = -1;
		
	/// <summary>
	/// Position i matches (PetAttribute)i, and index 0 holds a placeholder so the names start at 1.
	/// GetPetAddRate, GetSpecificPercentNum and GetMatchingNum rely on this alignment.
	/// </summary>
	string[] propertyArr = { ".", "attack", "armor", "hp", "motion", "crit", "tenacity", "dodge", "hit" };
	
	public static PetManager GetInstance()
	{
		return instance_;
	}
	
	public void Awake()
    {
		// A second instance logs an error but still replaces the static reference, so the newest
		// component wins.
		if(instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
	/// <summary>
	/// Empties the tables and owned pets but leaves myPetInfo_, MAX_STAR and friendPetId_ as they
	/// were.
	/// </summary>
	public void Clear()
	{
		dicPetConfigs_.Clear();
		dicPetTrainInfos_.Clear();
		dicPetStarInfos_.Clear();
		myPets_.Clear();
		friendPets_.Clear ();
	}
	
	/// <summary>
	/// Each config file holds its records under a root array, and each record is handed to its
	/// type's constructor to read the fields.
	/// </summary>
	public void InitConfig()
    {
        MiniJson.JsonValue jsonData = HTUtility.LoadJsonConfig(PET_CONFIG);

        MiniJson.JsonValue petArray = jsonData.Get("root");

        BJDebug.LogCG("PET_CONFIG Json :" + MiniJson.JsonUtility.ToString(petArray) + "---------------------------------------------------------------------------------------------------------------------------------------------------------------");

        for (int i = 0; i < petArray.GetLength(); ++i)
        {
            MiniJson.JsonValue petJson = petArray.Get(i);
            PetConfig petConfig = new PetConfig(petJson);
            int id = petConfig.GetId();
    

            // Duplicate IDs keep the first record, because AddPetConfig ignores later ones.
            AddPetConfig(id, petConfig);
        }
		
		jsonData = HTUtility.LoadJsonConfig(PET_STAR_CONFIG);
		petArray = jsonData.Get("root");

        BJDebug.LogCG("PET_STAR_CONFIG Json :" + MiniJson.JsonUtility.ToString(petArray) + "---------------------------------------------------------------------------------------------------------------------------------------------------------------");

		for(int i = 0;i < petArray.GetLength();++i)
		{
			MiniJson.JsonValue petJson = petArray.Get(i);
			PetStarInfo starInfo = new PetStarInfo(petJson);
			int Id = starInfo.GetId();
			int star = starInfo.GetStar();
			
			// Tracks the largest star across all pets, e.g. records with stars 1, 3, 2 leave
			// MAX_STAR at 3.
			MAX_STAR = Mathf.Max(star,MAX_STAR);
			
			AddPetStarInfo(Id,star,starInfo);
		}
		
		jsonData = HTUtility.LoadJsonConfig(PET_TRAIN_CONFIG);
		petArray = jsonData.Get("root");

        BJDebug.LogCG("PET_TRAIN_CONFIG Json :" + MiniJson.JsonUtility.ToString(petArray) + "---------------------------------------------------------------------------------------------------------------------------------------------------------------");

        for (int i = 0; i < petArray.GetLength(); ++i)
        {
			MiniJson.JsonValue petJson = petArray.Get(i);
			PetTrainInfo trainInfo = new PetTrainInfo(petJson);
			
			AddPetTrainInfo(trainInfo);
			
		}
	}
	
	
	protected void AddPetConfig(int id, PetConfig config)
    {
        if (dicPetConfigs_.ContainsKey(id))
        {
            return;
        }

        dicPetConfigs_.Add(id, config);
    }


    public PetConfig GetPetConfig(int id)
    {
        if (dicPetConfigs_.ContainsKey(id))
        {
            return dicPetConfigs_[id];
        }

        return null;
    }
	
	public Dictionary<int,PetConfig> GetPetConfigs()
	{
		return dicPetConfigs_;
	}
	
	
	/// <summary>
	/// Creates the inner dictionary on first use of a pet ID. Dictionary.Add throws on a repeated
	/// (id, star) pair, whereas AddPetConfig ignores duplicates.
	/// </summary>
	public void AddPetStarInfo(int id, int star, PetStarInfo starInfo)
    {
		Dictionary<int,PetStarInfo> curDic;
		if(!dicPetStarInfos_.TryGetValue(id, out curDic))
		{
			curDic = new Dictionary<int, PetStarInfo>();
			dicPetStarInfos_.Add (id,curDic);
		}
		curDic.Add(star,starInfo);
    }
	

    /// <summary>
    /// Returns null when either the pet ID or the star is absent.
    /// </summary>
    public PetStarInfo GetPetStarInfo(int id, int star)
    {
		Dictionary<int, PetStarInfo> curDic;
		if(dicPetStarInfos_.TryGetValue(id ,out curDic))
		{
			if(curDic.ContainsKey(star))
			{
				return curDic[star];
			}
		}
        return null;
    }
	
	/// <summary>
	/// Only a positive skill level from the fighting pet's current star info counts. With no
	/// fighting pet or no matching star info the result is 0.
	/// </summary>
	public int GetAddSkillLevel()
	{
		int result = 0;
		
		if(myPetInfo_ != null)
		{
			PetStarInfo petStarInfo = GetPetStarInfo(myPetInfo_.GetPetID (),myPetInfo_.GetStar ());
			if(petStarInfo != null &&  petStarInfo.GetAllSkillLevel() > 0)
			{
				result += petStarInfo.GetAllSkillLevel();
			}
		}
		
		return result;
	}
	

    /// <summary>
    /// Groups training info by its own star; a second record for the same star and attribute makes
    /// Dictionary.Add throw.
    /// </summary>
    private void AddPetTrainInfo(PetTrainInfo config)
    {
		Dictionary<PetAttribute,PetTrainInfo> curDic;
		if(!dicPetTrainInfos_.TryGetValue(config.GetStar(), out curDic))
		{
			curDic = new Dictionary<PetAttribute, PetTrainInfo>();
			dicPetTrainInfos_.Add (config.GetStar(),curDic);
		}
		curDic.Add(config.GetAttrType(),config);
    }


    public PetTrainInfo GetPetTrainInfo(int star,PetAttribute propType)
    {
		Dictionary<PetAttribute, PetTrainInfo> curDic;
		if(dicPetTrainInfos_.TryGetValue(star, out curDic))
		{
			if(curDic.ContainsKey(propType))
			{
				return curDic[propType];
			}
		}
		
		return null;
    }
	
	/// <summary>
	/// Returns the stored dictionary itself when present, so changes made by the caller alter the
	/// table. An unknown star gets a fresh empty one instead.
	/// </summary>
	public Dictionary<PetAttribute,PetTrainInfo> GetPetTrainInfoDic(int star)
    {
		return dicPetTrainInfos_.ContainsKey(star) ? dicPetTrainInfos_[star] : new Dictionary<PetAttribute, PetTrainInfo>();
    }

	
	
	/// <summary>
	/// Loads every entry of the pets array, makes any pet flagged as fighting the current one, then
	/// broadcasts RELOAD_EVENT once after the loop.
	/// </summary>
	public void AddPet(MiniJson.JsonValue Json)
    {
		MiniJson.JsonValue petArray = Json.Get("pets");
		
		for(int i = 0; i < petArray.GetLength();++i)
		{
			MiniJson.JsonValue petJson = petArray.Get(i);
			
			MyPetInfo myPetInfo = new MyPetInfo();
			myPetInfo.Load(petJson);
			if(myPetInfo.GetIsFight())
			{
				// If several entries are flagged, the last one wins; AddPet below assigns the same
				// value again.
				myPetInfo_ = myPetInfo;
			}
			AddPet(myPetInfo);
		}

        EventNotificationCenter.GetInstance().Broadcast(RELOAD_EVENT);
	}	
    /// <summary>
    /// Inserts or replaces by instance ID. Both branches then point myPetInfo_ at the pet when it
    /// is flagged as fighting; a non-fighting pet never clears myPetInfo_.
    /// </summary>
    public void AddPet(MyPetInfo info)
    {
        if (!myPets_.ContainsKey(info.GetID()))
        {
            myPets_.Add(info.GetID(), info);
			if(info.GetIsFight ())
			{
				myPetInfo_ = info;	
			}
        }
        else
        {
            myPets_[info.GetID()] = info;
			if(info.GetIsFight())
			{
                myPetInfo_ = info;
			}
        }
    }
	
	/// <summary>
	/// Replaces the friend's pet list with the ints in the JSON array and keeps the first one as
	/// friendPetId_. An empty array leaves the list empty and the ID at -1.
	/// </summary>
	public void LoadFriendPets(MiniJson.JsonValue json)
	{
		friendPets_.Clear();
		friendPetId_ = -1;
		bool first = true;
		BJDebug.Log("PetJson ------ " + MiniJson.JsonUtility.ToString(json));
		for(int i = 0;i < json.GetLength();++i)
		{
			if(first)
			{
				friendPetId_ = json.Get(i).GetInt();
				first = false;
			}
			
			friendPets_.Add(json.Get(i).GetInt());
		}
	}
	
	
	public List<int> GetFriendPets()
	{
		return friendPets_;
	}
	
	public int GetFriendFightPet()
	{
		return friendPetId_;
	}
	
	/// <summary>
	/// True only after a non-empty list has been loaded.
	/// </summary>
	public bool IsFriendHavePet()
	{
		return friendPetId_ != -1 && GetFriendPets().Count > 0;
	}

    /// <summary>
    /// Matches by pet config ID, not instance ID, and scans all owned pets even after a match.
    /// </summary>
    public bool IsHavePet(int id)
    {
        bool hasPet = false;

        foreach (MyPetInfo item in myPets_.Values)
        {
            if (item.GetPetID() == id)
            {
                hasPet = true;
            }
        }

        return hasPet;
    }

    public bool IsHavePet()
    {
        return myPets_.Count>0;
    }

    public int GetPetCount()
    {
        return myPets_.Count;
    }

    /// <summary>
    /// Returns the config whose source equals GlobalConfigManager.halloweenPetSource, or null if
    /// none does. With several matches, the last one in dictionary enumeration order is returned.
    /// </summary>
    public PetConfig GetHalloweenPetConfig()
    {
        PetConfig petConfig = null;
        foreach (var config in dicPetConfigs_.Values)
        {
            if (config.GetSource() == GlobalConfigManager.halloweenPetSource)
            {
                petConfig = config;
            }
        }
        return petConfig;
    }
	
	/// <summary>
	/// Starts from the fighting pet's star stats, or zeros if no star info matches, then adds each
	/// trained attribute bonus to the matching field; attributes outside the switch are ignored.
	/// E.g. star attack 50 plus trained ATTACK 12 gives attack_ 62. With no fighting pet a default
	/// BattleInfo is returned.
	/// </summary>
	public BattleInfo GetAddBattleInfo()
	{
        if (myPetInfo_ != null)
        {
            PetStarInfo config = GetPetStarInfo(myPetInfo_.GetPetID(), myPetInfo_.GetStar());
            BattleInfo baseAttribute = new BattleInfo();

            if (config != null)
            {
                baseAttribute.hp_ = config.GetHp();
                baseAttribute.attack_ = config.GetAttack();
                baseAttribute.armor_ = config.GetArmor();
                baseAttribute.motion_ = config.GetMotion();
                baseAttribute.hit_ = config.GetHit();
                baseAttribute.dodge_ = config.GetDodge();
                baseAttribute.critical_ = config.GetCritical();
                baseAttribute.tenacity_ = config.GetTenacity();
            }

            foreach (KeyValuePair<PetAttribute, int> item in myPetInfo_.GetAddPropTrain())
            {
                switch (item.Key)
                {
                    case PetAttribute.ATTACK:
                        {
                            baseAttribute.attack_ += item.Value;

                            break;
                        }
                    case PetAttribute.ARMOR:
                        {
                            baseAttribute.armor_ += item.Value;

                            break;
                        }
                    case PetAttribute.HP:
                        {
                            baseAttribute.hp_ += item.Value;

                            break;
                        }
                    case PetAttribute.MOTION:
                        {
                            baseAttribute.motion_ += item.Value;

                            break;
                        }
                    case PetAttribute.CRITICAL:
                        {
                            baseAttribute.critical_ += item.Value;

                            break;
                        }
                    case PetAttribute.TENACITY:
                        {
                            baseAttribute.tenacity_ += item.Value;

                            break;
                        }
                    case PetAttribute.DODGE:
                        {
                            baseAttribute.dodge_ += item.Value;

                            break;
                        }
                    case PetAttribute.HIT:
                        {
                            baseAttribute.hit_ += item.Value;
                            break;
                        }
                }
            }
            return baseAttribute;
        }
        else
        {
            return new BattleInfo();
        }
	}
	
    /// <summary>
    /// Finds prop's index in propertyArr, casts it to PetAttribute, and adds the star's rate for
    /// that attribute to the all-property rate. E.g. "armor" is index 2, so the result is
    /// GetPropRateByAtt((PetAttribute)2) plus GetAllPropAdd(). An unknown name gives 0.
    /// </summary>
    public int GetPetAddRate(string prop)
    {

        if (myPetInfo_ == null)
            return 0;
        PetStarInfo config = GetPetStarInfo(myPetInfo_.GetPetID(), myPetInfo_.GetStar());
        int addRate = 0;

        for (int i = 0; i < propertyArr.Length; i++)
        {

            if (prop == propertyArr[i])
            {
                addRate = config.GetPropRateByAtt((PetAttribute)i) + GetAllPropAdd();
                break;
            }
        }
        return addRate;
    }
	
	/// <summary>
	/// Scales each original property value by the pet rate for the attribute at the same position,
	/// skipping propertyArr's placeholder, then divides by 1000. E.g. 2000 attack at rate 150 gives
	/// 2000*150/1000 = 300, and integer division truncates. Returns null with no fighting pet.
	/// </summary>
	public List<int> GetSpecificPercentNum()
	{
		if (myPetInfo_ == null)
            return null;
		var percentNumList = new List<int>();
		var listNum = CombinationShipManager.GetInstance().GetOriginalPropertyNum();
		for(int i = 1; i <= listNum.Count; i++)
		{
			int addNum = listNum[i - 1] * GetPetAddRate (propertyArr[i]);
			percentNumList.Add(addNum/1000);
		}
			
		return percentNumList;
	}
	
	/// <summary>
	/// Looks up str in propertyArr and takes the entry one position earlier in
	/// GetSpecificPercentNum's list, because that list starts from propertyArr index 1. An unknown
	/// name gives 0.
	/// </summary>
	public int GetMatchingNum(string str)
	{
		if (myPetInfo_ == null)
            return 0;
		var percentNumList = GetSpecificPercentNum();
		int getNum = 0;
		for(int i = 0; i < propertyArr.Length; i++)
		{
			if(propertyArr[i] == str)
			{
				getNum = percentNumList[i - 1];	
				break;
			}
		}
		return getNum;
	}
	
	/// <summary>
	/// Reads the all-property rate from the fighting pet's current star info, or returns 0 with no
	/// fighting pet.
	/// </summary>
	public int GetAllPropAdd()
	{
		int result = 0;
		
		if(myPetInfo_ != null)
		{
			PetStarInfo curStarInfo = GetPetStarInfo(myPetInfo_.GetPetID(),myPetInfo_.GetStar ());
			result = curStarInfo.GetAllPropRate();
		}
		
		return result;
	}
	
	public Dictionary<string,MyPetInfo> GetPets()
	{
		return myPets_;
	}

    /// <summary>
    /// Filters owned pets by star into a new list, in the dictionary's enumeration order.
    /// </summary>
    public List<MyPetInfo> GetPetListByStar(int star)
    {
        return myPets_.Values.Where(i => i.GetStar() == star).ToList();
    }
	
	public MyPetInfo GetMyPetInfoByID(string id)
	{
		if(myPets_.ContainsKey(id))
		{
			return myPets_[id];
		}
		
		return null;
		
	}
	
	/// <summary>
	/// Replaces only pets already present; unlike AddPet, an unknown ID is ignored.
	/// </summary>
	public void ResetMyPets(MyPetInfo pet)
	{
		if(myPets_.ContainsKey(pet.GetID())){
			myPets_[pet.GetID()] = pet;
		}
	}
	
	/// <summary>
	/// Removing the fighting pet also clears myPetInfo_. Any other ID is removed if present, and an
	/// unknown ID does nothing.
	/// </summary>
	public void DecMyPets(string id)
	{
        if (myPetInfo_!= null && myPetInfo_.GetID() == id)
        {
            myPets_.Remove (id);
            myPetInfo_=null;
            return;
        }

		if (myPets_.ContainsKey (id))
		{		
		 	MyPetInfo info = myPets_[id];
			myPets_.Remove (id);
			info =null;
			return;
		}
		
	}
	
	public int GetMaxStar()
	{
		return MAX_STAR;
	}

    /// <summary>
    /// Toggles the fight flag. A pet already fighting is switched off and myPetInfo_ is cleared,
    /// returning before AddPet. Otherwise the old fighting pet is switched off, info becomes
    /// current, and it is stored via AddPet.
    /// </summary>
    public void RefreshFightPet(MyPetInfo info)
    {
        if (info.GetIsFight())
        {
        	info.SetIsFight(false);
			myPetInfo_.SetIsFight (false);
            myPetInfo_ = null;
            return;
        }
        else
        {
            if (myPetInfo_ != null)
            {
                myPetInfo_.SetIsFight(false);
            }
            myPetInfo_ = info;
            myPetInfo_.SetIsFight(true);
        }

        AddPet(myPetInfo_);

        return;
    }

	public MyPetInfo GetPet(string id)
	{
		if(myPets_.ContainsKey(id))
		{
			return myPets_[id];			
		}
		
		return null;
	}
	
	public MyPetInfo  GetCurrentPet(){
		return myPetInfo_;
	}
	
	/// <summary>
	/// Copies the pet's star attribute table and adds each nonzero training bonus with LocalAdd, so
	/// the star info's own dictionary is left unchanged. An unknown ID gives an empty dictionary.
	/// </summary>
	public Dictionary<PetAttribute,int> GetPetAttributeWithString(string Id){
		Dictionary<PetAttribute,int> result = new Dictionary<PetAttribute, int>();
		MyPetInfo pet=GetPet(Id);
		if(pet ==null){
			return result;
		}
		PetStarInfo starInfo =GetPetStarInfo(pet.GetPetID(),pet.GetStar());
		result = new Dictionary<PetAttribute, int>(starInfo.GetPropDictionay());
		foreach(var addPtr in pet.GetAddPropTrain()){
			if(addPtr.Value == 0){
				continue;
			}
			LocalAdd(result,addPtr.Key,addPtr.Value);
		}
		return result;
				
	}
	
	/// <summary>
	/// Adds val to the existing entry, or creates the entry with val.
	/// </summary>
	public void LocalAdd(Dictionary<PetAttribute,int> dic,PetAttribute type,int val){
		if(dic.ContainsKey(type)){
			dic[type] +=val;
		}
		else{
			dic.Add(type,val);
		}
	}
	
	/// <summary>
	/// Besides answering, sets myPetInfo_ to the first owned pet found flagged as fighting. With
	/// none it returns false and leaves myPetInfo_ unchanged.
	/// </summary>
	public bool IsPetFight()
	{
		foreach (var item in myPets_)
		{
			if (item.Value.GetIsFight())
			{
				myPetInfo_ = item.Value;
				return true;
			}
		}
		
		return false;
	}
}
