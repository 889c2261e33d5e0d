/*
 * Parses one reward-and-cost record from JSON into scalar gains and costs plus lists of item
 * entries, then answers queries about it. Init reads the reward and cost item arrays as nested
 * JSON, while InitWithConfig reads them as strings that must be parsed first; both go through
 * InitHandler. Each item that FragmentManager flags as a fragment goes into both the full list and
 * the fragment list, as the same object. The list getters hand out the live lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardInfo
{
	protected List<KnapsackItem> item_= new List<KnapsackItem>();
	protected List<KnapsackItem> costItem_= new List<KnapsackItem>();
	protected List<KnapsackItem> tokenItem_= new List<KnapsackItem>();
	
	//碎片物品
	protected List<KnapsackItem> fragmentItem_= new List<KnapsackItem>();
	protected List<KnapsackItem> costFragmentItem_= new List<KnapsackItem>();
	
	
	/// <summary>
	/// Doubled braces are literal braces under string.Format, so formatting this with X yields
	/// {"root":X}.
	/// </summary>
	private const string REWARDINFO_JSON_FORMAT="{{\"root\":{0}}}";
	
	//实际数值
	private int pirateCoin_;
	private int exp_;
	private int coin_;
	private int money_;
	private int friendshipPoint_;
	private int physicalPower_;
	private int addScore_;
	private int fame_;
	private int addDevote_;
	private int fameCoin_;
	private int costPirateCoin_;
	//消耗
	private int costCoin_;
	private int costMoney_;
	private int costFriendshipPoint_;
	private int costPp_;
	private int costScore_;
	private int costFame_;
	private int costDevote_;
	private int costFameCoin_;
	
	public void Init(MiniJson.JsonValue jsonData)
	{
		InitHandler(jsonData,false);
	}
	public void InitWithConfig(MiniJson.JsonValue jsonData)
	{
		InitHandler(jsonData,true);
	}
	
	
	/// <summary>
	/// Fills every scalar from its add or cost key first, then the item lists. The lists are never
	/// cleared here, so a second call appends to what the first one added.
	/// </summary>
	private void InitHandler(MiniJson.JsonValue jsonData,bool isConfig)
	{
		coin_ = jsonData.Get("addCoin").GetInt();
		money_ = jsonData.Get("addMoney").GetInt();
		friendshipPoint_= jsonData.Get("addFriendshipPoint").GetInt();
		physicalPower_ = jsonData.Get("addPp").GetInt();
		addScore_ = jsonData.Get("addScore").GetInt();
		fame_= jsonData.Get("addFame").GetInt();
		addDevote_ = jsonData.Get("addDevote").GetInt();
		exp_ = jsonData.Get("addExp").GetInt();
		pirateCoin_ = jsonData.Get("addPirateCoin").GetInt();

		fameCoin_ = jsonData.Get("addFameCoin").GetInt();
		
		costCoin_ = jsonData.Get("costCoin").GetInt();
		costMoney_ = jsonData.Get("costMoney").GetInt();
		costFriendshipPoint_ = jsonData.Get("costFriendshipPoint").GetInt();
		costPp_ = jsonData.Get("costPp").GetInt();
		costScore_ = jsonData.Get("costScore").GetInt();
		costFame_= jsonData.Get("costFame").GetInt();
		costDevote_ = jsonData.Get("costDevote").GetInt();
		costPirateCoin_ = jsonData.Get("costPirateCoin").GetInt();
		costFameCoin_ = jsonData.Get("costFameCoin").GetInt();
		
		MiniJson.JsonValue rewardInfo;
		if(isConfig)
		{
			// In config data the item array is stored as a string, so ToObjectFromJS parses it
			// into a JSON value before the loop reads it.
			rewardInfo = MiniJson.JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString());
		}
		else
		{
			rewardInfo = jsonData.Get("rewardInfo");
		}
		
		// A missing or JSON-null array leaves item_ and fragmentItem_ as they were.
		if(rewardInfo!=null&&!rewardInfo.IsNull())
		{
			for(int i=0;i<rewardInfo.GetLength();i++)
			{
				KnapsackItem itemInfo = new KnapsackItem();
				itemInfo.Init(rewardInfo.Get(i));
				item_.Add(itemInfo);
				
				if(FragmentManager.GetInstance().IsFragment(itemInfo))
				{
					fragmentItem_.Add(itemInfo);
				}
			}
		}
		
		MiniJson.JsonValue costInfo;
		
		if(isConfig)
		{
			costInfo = MiniJson.JsonUtility.ToObjectFromJS(jsonData.Get("costInfo").GetString());
		}
		else
		{
			costInfo = jsonData.Get("costInfo");
		}
		
		if(costInfo!=null&&!costInfo.IsNull())
		{
			for(int i=0;i<costInfo.GetLength();i++)
			{
				KnapsackItem itemInfo = new KnapsackItem();
				itemInfo.Init(costInfo.Get(i));
				costItem_.Add(itemInfo);
				
				if(FragmentManager.GetInstance().IsFragment(itemInfo))
				{
					costFragmentItem_.Add(itemInfo);
				}
			}
		}

		// Unlike the reward and cost arrays, tokenInfo is read directly in both modes and is not
		// split into fragments.
		MiniJson.JsonValue tokenInfo = jsonData.Get("tokenInfo");

		if(tokenInfo!=null&&!tokenInfo.IsNull())
		{
			for(int i=0;i<tokenInfo.GetLength();i++)
			{
				KnapsackItem itemInfo = new KnapsackItem();
				itemInfo.Init(tokenInfo.Get(i));
				tokenItem_.Add(itemInfo);
			}
		}
		
	}
	
	public MiniJson.JsonValue ToJson()
	{
		// Only coin, fame, fame cost and exp are written; every other field and all item lists are
		// left out.
		MiniJson.JsonValue jsonObj= new MiniJson.JsonValue();
		jsonObj.Add("addCoin",coin_);
		jsonObj.Add("addFame",fame_);
		jsonObj.Add("costFame",costFame_);
		jsonObj.Add("addExp",exp_);
		return jsonObj;
	}

	public void SetPirateCoin(int val)
	{
		pirateCoin_ = val;
	}
	
	public int GetPirateCoin()
	{
		return pirateCoin_;
	}

	public void SetCostPirateCoin(int val)
	{
		costPirateCoin_ = val;
	}
	
	public int GetCostPirateCoin()
	{
		return costPirateCoin_;
	}
	
	public bool HasReward()
	{
		// Counts coin, money, physical power, exp and any item. Fame, friendship points, devote
		// and the other scalars alone do not make this true.
		return HasCurrency()||GetExp()>0||item_.Count>0;
	}
	
	public bool HasCurrency()
	{
		return GetCoin()>0||GetMoney()>0||GetPhysicalPower()>0;
	}
	
	public void SetExp(int val)
	{
		exp_ = val;
	}
	
	public int GetExp()
	{
		return exp_;
	}
	
	public void SetCoin(int val)
	{
		coin_ = val;
	}
	
	public int GetCoin()
	{
		return coin_;
	}

	public void SetFriendshipPoint(int val)
	{
		friendshipPoint_ = val;
	}
	
	public int GetFriendshipPoint()
	{
		return friendshipPoint_;
	}
	
	public int GetScore()
	{
		return addScore_;
	}
	
	public int GetCostScore()
	{
		return costScore_;
	}
	
	public void SetMoney(int val)
	{
		money_ = val;
	}
	
	public int GetMoney()
	{
		return money_;
	}
	
	public void SetFame(int val)
	{
		fame_ = val;
	}
	
	public int GetFame()
	{
		return fame_;
	}

	public void SetFameCoin(int val)
	{
		fameCoin_ = val;
	}
	
	public int GetFameCoin()
	{
		return fameCoin_;
	}

	public void SetDevote(int val)
	{
		addDevote_ = val;
	}
	
	public int GetDevote()
	{
		return addDevote_;
	}
	
	public int GetSmallExpBook()
	{
		// Only the first ExpBook1 entry is counted; a second entry of the same type is ignored,
		// and having none gives 0.
		KnapsackItem item = GetItem(KnapsackType.ExpBook1);
		if(item!=null)
		{
			return item.GetNum();
		}
		
		return 0;
	}
	public int GetLargeExpBook()
	{
		KnapsackItem item = GetItem(KnapsackType.ExpBook3);
		if(item!=null)
		{
			return item.GetNum();
		}

		return 0;
	}

	public void SetPhysicalPower(int val)
	{
		physicalPower_ = val;
	}
	
	public int GetPhysicalPower()
	{
		return physicalPower_;
	}
	
	public int GetCostCoin()
	{
		return costCoin_;
	}
	
	public int GetCostMoney()
	{
		return costMoney_;
	}
	
	public int GetCostFriendshipPoint()
	{
		return costFriendshipPoint_;
	}
	
	public int GetCostPp()
	{
		return costPp_;
	}

	public void SetCostFame(int val)
	{
		costFame_ = val;
	}
	
	public int GetCostFame()
	{
		return costFame_;
	}
	
	public void SetCostDevote_(int val)
	{
		costDevote_ = val;
	}
	
	public int GetCostDevote()
	{
		return costDevote_;
	}

	public int GetCostFameCoin()
	{
		return costFameCoin_;
	}
	
	public bool HasExtraItems()
	{
		return item_.Count>0;
	}
	
	public bool HasCostExtraItems()
	{
		return costItem_.Count>0;
	}
	
	/// <summary>
	/// The live list is returned, so a caller's changes show up in HasReward, GetItem and every
	/// later query.
	/// </summary>
	public List<KnapsackItem> GetItems()
	{
		return item_;
	}
	
	public List<KnapsackItem> GetCostItems()
	{
		return costItem_;
	}
	
	public int GetTokenSailorNum()
	{
		// Reads SailorToken from the reward items, not from the tokenItem_ list; the local
		// variable hides that field inside this method.
		KnapsackItem tokenItem_=GetItem(KnapsackType.SailorToken);
		if(tokenItem_!=null)
		{
			return tokenItem_.GetNum();
		}
		
		return 0;
	}

	/// <summary>
	/// Returns a new list of the reward items whose type passes IsCurrencyKnapsackType; the items
	/// themselves are shared with item_.
	/// </summary>
	public List<KnapsackItem> GetCurrencyItem()
	{
		List<KnapsackItem> res= new List<KnapsackItem>();
		foreach(KnapsackItem item in item_)
		{
			if(IsCurrencyKnapsackType(item.GetItemType()))
			{
				res.Add(item);
			}
		}
		return res;
	}
	
	public bool HasAdvancedSailor()
	{
		// True when at least one SuperSailor entry exists among the reward items, whatever its
		// count.
		KnapsackItem item = GetItem(KnapsackType.SuperSailor);
		
		return item!=null;
	}
	
	public bool HasSailorToken()
	{
		KnapsackItem item = GetItem(KnapsackType.SailorToken);
		
		return item!=null;
	}
	
	public KnapsackItem GetItem(KnapsackType t)
	{
		// Scans only the reward items, not the cost or token lists. It returns the first entry of
		// the type, or null when there is none.
		KnapsackItem item = null;
		
		foreach(KnapsackItem it in item_)
		{
			if(it.GetItemType()==t)
			{
				item = it;
				break;
			}
		}
		
		return item;
	}
	
	private bool IsCurrencyKnapsackType(KnapsackType type)
	{
		// Six types count as currency here: Coin, Fame, FameCoin, Money, PhysicalPower and Exp.
		if(type == KnapsackType.Coin)
			return true;
		
		if(type == KnapsackType.Fame)
			return true;
		if(type == KnapsackType.FameCoin)
			return true;
		
		if(type == KnapsackType.Money)
			return true;
		
		if(type == KnapsackType.PhysicalPower)
			return true;
		
		if(type == KnapsackType.Exp)
			return true;

		return false;
	}

	public List<KnapsackItem> GetTokenItems()
	{
		return tokenItem_;
	}

	public List<KnapsackItem> GetFragmentItems()
	{
		return fragmentItem_;
	}
	
	public List<KnapsackItem> GetCostFragmentItems()
	{
		return costFragmentItem_;
	}
}
