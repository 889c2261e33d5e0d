/*
 * Parses one star-level row of pet data from JSON and answers lookups on it. The constructor reads
 * the ids and costs. It then parses the nested addProp and addPropRate strings into per-attribute
 * dictionaries, each with an index map by position. It also copies the flat stat values into the
 * attack_ to hit_ fields. The star-up and training pages read the dictionaries and index maps. The
 * setters change only the flat fields and never the dictionaries.
 */
using UnityEngine;
using System.Collections.Generic; 
using MiniJson;

public class PetStarInfo
{
	private int attack_;
	private int armor_;
	private int hp_;
	private int motion_;
	private int critical_;
	private int tenacity_;
	private int dodge_;
	private int hit_;
	private int petId_;
	private int star_;
	private int addAllPropRate_;
	private int addAllSkillLevel_;
	private int costStar_;
	private int costNum_;
	/// <summary>
	/// Kept so GetAddTransJson can return the parsed addProp array as it was read.
	/// </summary>
	private JsonValue addPropJson_;
	private	Dictionary<PetAttribute, int> petAttributeDic_ = new Dictionary<PetAttribute, int>();
	/// <summary>
	/// Maps an addProp entry's position (0, 1, 2, ...) to its attribute, so the star-up page can
	/// ask for the attribute at nextStar-1.
	/// </summary>
	private	Dictionary<int, PetAttribute> petAttIndex_     = new Dictionary<int, PetAttribute>();
	private	Dictionary<PetAttribute, int> petAttributeRateDic_ = new Dictionary<PetAttribute, int>();
	/// <summary>
	/// Works like petAttIndex_, but its keys start at 3; see the second constructor loop.
	/// </summary>
	private	Dictionary<int, PetAttribute> petAttRateIndex_     = new Dictionary<int, PetAttribute>();
	public PetStarInfo(JsonValue json)
	{
		petId_ = json.Get("petId").GetInt();
		star_ = json.Get("petStar").GetInt();
		addAllPropRate_ = json.Get("addAllPropRate").GetInt();
		addAllSkillLevel_ = json.Get("addAllSkillLevel").GetInt();
		// starUpCost, addProp and addPropRate arrive as JSON text inside the row, so each must be
		// parsed again before its fields can be read.
		JsonValue costJson = JsonUtility.ToObjectFromJS(json.Get("starUpCost").GetString());
		costStar_ = costJson.Get("star").GetInt();
		costNum_ = costJson.Get("num").GetInt();
		addPropJson_ = JsonUtility.ToObjectFromJS(json.Get("addProp").GetString());
		for (int i = 0; i < addPropJson_.GetLength(); ++i)
		{
			JsonValue temp = addPropJson_.Get(i);
			PetAttribute type = (PetAttribute)temp.Get("type").GetInt();
			int num = temp.Get("num").GetInt();
			// Dictionary.Add throws if the same type appears twice in addProp, so each attribute
			// may be listed only once per row.
			petAttributeDic_.Add(type, num);
			petAttIndex_.Add(i, type);
		}
		// Attributes missing from addProp leave their field at 0. Types outside the eight cases
		// are kept only in the dictionary.
		foreach(KeyValuePair<PetAttribute, int> item in petAttributeDic_)
		{
			switch(item.Key)
			{
			case PetAttribute.ATTACK:
				attack_ = item.Value;
				break;
			case PetAttribute.ARMOR:
				armor_ = item.Value;
				break;
			case PetAttribute.HP:
				hp_ = item.Value;
				break;
			case PetAttribute.MOTION:
				motion_ = item.Value;
				break;
			case PetAttribute.CRITICAL:
				critical_ = item.Value;
				break;
			case PetAttribute.TENACITY:
				tenacity_ = item.Value;
				break;
			case PetAttribute.DODGE:
				dodge_ = item.Value;
				break;
			case PetAttribute.HIT:
				hit_ = item.Value;
				break;
			}

		}
		JsonValue addPropRateJson = JsonUtility.ToObjectFromJS(json.Get("addPropRate").GetString());
		for (int i = 0; i < addPropRateJson.GetLength(); ++i)
		{
			JsonValue temp = addPropRateJson.Get(i);
			PetAttribute type = (PetAttribute)temp.Get("type").GetInt();
			int num = temp.Get("num").GetInt();
			petAttributeRateDic_.Add(type, num);
			// Keys start at 3 so that stars 4 and 5 can look up with nextStar-1. The first rate
			// entry answers index 3 and the second answers index 4.
			petAttRateIndex_.Add (i+3,type);
		}
	}
	public int GetAttack()
	{
		return attack_;
	}

	public void SetAttack(int attack)
	{
		attack_ = attack;
	}

	public int GetArmor()
	{
		return armor_;
	}

	public void SetArmor(int armor)
	{
		armor_ = armor;
	}

	public int GetHp()
	{
		return hp_;
	}

	public void SetHp(int hp)
	{
		hp_ = hp;
	}

	public int GetMotion()
	{
		return motion_;
	}

	public void SetMotion(int motion)
	{
		motion_ = motion;
	}

	public int GetHit()
	{
		return hit_;
	}

	public void SetHit(int hit)
	{
		hit_ = hit;
	}

	public int GetDodge()
	{
		return dodge_;
	}

	public void SetDodge(int dodge)
	{
		dodge_ = dodge;
	}

	public int GetCritical()
	{
		return critical_;
	}

	public void SetCritical(int critical)
	{
		critical_ = critical;
	}

	public int GetTenacity()
	{
		return tenacity_;
	}

	public void SetTenacity(int tenacity)
	{
		tenacity_ = tenacity;
	}
	
	public Dictionary<PetAttribute, int> GetPropDictionay()
	{
		return petAttributeDic_;
	}
	
	/// <summary>
	/// Returns 0 for an attribute this row does not add, instead of throwing.
	/// </summary>
	public int GetPropByType(PetAttribute type)
	{
		if(petAttributeDic_.ContainsKey(type))
		{
			return petAttributeDic_[type];
		}
		return 0;
	}
	
	/// <summary>
	/// A position with no entry gives PetAttribute.None.
	/// </summary>
	public PetAttribute GetAttByIndex(int index)
	{
		if(petAttIndex_.ContainsKey(index))
		{
			return petAttIndex_[index];
		}
		return PetAttribute.None;
	}

	public Dictionary<PetAttribute, int> GetPropRateDictionay()
	{
		return petAttributeRateDic_;
	}		

	public int GetPropRateByType(PetAttribute type)
	{
		if(petAttributeRateDic_.ContainsKey(type))
		{
			return petAttributeRateDic_[type];
		}
		return 0;
	}	

	public PetAttribute GetAttRateByIndex(int index)
	{
		if(petAttRateIndex_.ContainsKey(index))
		{
			return petAttRateIndex_[index];
		}
		return PetAttribute.None;
	}	

	/// <summary>
	/// Does the same lookup as GetPropRateByType.
	/// </summary>
	public int GetPropRateByAtt(PetAttribute petAtt)
	{
		if(petAttributeRateDic_.ContainsKey(petAtt))
		{
			return petAttributeRateDic_[petAtt];
		}
		return 0;
	}
	
	public int GetId()
	{
		return petId_;
	}
	
	public int GetStar()
	{
		return star_;
	}

	public int GetAllPropRate()
	{
		return addAllPropRate_;
	}
	
	public int GetAllSkillLevel()
	{
		return addAllSkillLevel_;
	}
	
	public int GetCostStar()
	{
		return costStar_;
	}
	
	public int GetCostNum()
	{
		return costNum_;
	}
	
	public JsonValue GetAddTransJson()
	{
		return addPropJson_;
	}
}
