/*
 * Applies the currency and item changes described in a reply to the client's state, and wraps the
 * common reply fields. ProcessCurrency builds a RewardInfo from the JSON, then handles each cost
 * and gain above zero. It updates PlayerInfo, SocietyManager, KnapsackManager or FragmentManager,
 * sends a CurrencyPack for coin and diamond changes and, when isTip is set, queues weak tips. The
 * remaining helpers read or write the "sc", "gpId", "timeNow" and "mac" fields that requests and
 * replies carry.
 */
using System.Collections.Generic;

public class NetUtility
{   
	public static RewardInfo ProcessCurrency(MiniJson.JsonValue json)
	{
		// Applies the changes without showing any tips.
		return ProcessCurrency(json, false);
	}
	
    public static RewardInfo ProcessCurrency(MiniJson.JsonValue json, bool isTip)
    {
    	RewardInfo info = new RewardInfo();
		info.Init(json);
		int num = 0;
		// Costs are applied before gains. The pack records the balance before the change and the
		// difference read back from PlayerInfo afterwards: if coins go from 500 to 380, the pack
		// carries 500 and -120.
		if(info.GetCostCoin() > 0)
		{
			num = PlayerInfo.GetInstance().GetCoin();
			PlayerInfo.GetInstance().CostCoin(info.GetCostCoin());
			SendCurrencyMessage(new CurrencyPack(MoneyType.Coin, num, PlayerInfo.GetInstance().GetCoin() - num));
			if(isTip)
			{
				WeakTipManager.GetInstance().DecCoin(info.GetCostCoin());
			}
		}
		
		if(info.GetCostMoney() > 0)
		{
			num = PlayerInfo.GetInstance().GetMoney();
			PlayerInfo.GetInstance().CostMoney(info.GetCostMoney());
			SendCurrencyMessage(new CurrencyPack(MoneyType.Diamond, num, PlayerInfo.GetInstance().GetMoney() - num));
			if(isTip)
			{
				WeakTipManager.GetInstance().DecMoney(info.GetCostMoney());
			}
		}
		
		if(info.GetCostFriendshipPoint() > 0)
		{
			PlayerInfo.GetInstance().CostFriendshipPoint(info.GetCostFriendshipPoint());
			if(isTip)
			{
				WeakTipManager.GetInstance().DecFriendshipPoint(info.GetCostFriendshipPoint());
			}
		}
		
		// Physical power is only shown as a tip; this method stores no value for it. The physical
		// power and exp gains further down work the same way.
		if(info.GetCostPp() > 0 && isTip)
		{
			WeakTipManager.GetInstance().DecPhysicalPower(info.GetCostPp());
		}
		
		if(info.GetCostScore() > 0)
		{
			PlayerInfo.GetInstance().CostSlotScore(info.GetCostScore());
			if(isTip)
			{
				WeakTipManager.GetInstance().DecScore(info.GetCostScore());
			}
		}
		
		if(info.GetCoin() > 0)
		{
			num = PlayerInfo.GetInstance().GetCoin();
			PlayerInfo.GetInstance().AddCoin(info.GetCoin());
			SendCurrencyMessage(new CurrencyPack(MoneyType.Coin, num, PlayerInfo.GetInstance().GetCoin() - num));
			if(isTip)
			{
				WeakTipManager.GetInstance().AddCoin(info.GetCoin());
			}
		}
		
		if(info.GetMoney() > 0)
		{
			num = PlayerInfo.GetInstance().GetMoney();
			PlayerInfo.GetInstance().AddMoney(info.GetMoney());
			SendCurrencyMessage(new CurrencyPack(MoneyType.Diamond, num, PlayerInfo.GetInstance().GetMoney() - num));
			if(isTip)
			{
				WeakTipManager.GetInstance().AddMoney(info.GetMoney());
			}
		}
		
		if(info.GetFriendshipPoint() > 0)
		{
			PlayerInfo.GetInstance().AddFriendshipPoint(info.GetFriendshipPoint());
			if(isTip)
			{
				WeakTipManager.GetInstance().AddFriendshipPoint(info.GetFriendshipPoint());
			}
		}		
		
		if(info.GetPhysicalPower() > 0 && isTip)
		{
			WeakTipManager.GetInstance().AddPhysicalPower(info.GetPhysicalPower());
		}
		
		if(info.GetFameCoin() > 0)
		{
			PlayerInfo.GetInstance().AddFameCoin(info.GetFameCoin());
			if(isTip)
			{
				WeakTipManager.GetInstance().AddFameCoin(info.GetFameCoin());
			}
		}
		
		if(info.GetCostFameCoin() > 0)
		{
			PlayerInfo.GetInstance().CostFameCoin(info.GetCostFameCoin());
			if(isTip)
			{
				WeakTipManager.GetInstance().DecFameCoin(info.GetCostFameCoin());
			}
		}
			
		if(info.GetScore() > 0)
		{
			PlayerInfo.GetInstance().AddSlotScore(info.GetScore());
			if(isTip)
			{
				WeakTipManager.GetInstance().AddScore(info.GetScore());
			}
		}
		
		if(info.GetExp() > 0 && isTip)
		{
			WeakTipManager.GetInstance().AddKnapsackItem(KnapsackItem.Create(KnapsackType.Exp, info.GetExp()));
		}
		
		if(info.GetFame() > 0)
		{
			// Fame and devote changes go to SocietyManager instead of PlayerInfo.
			SocietyManager.GetInstance().AddSocietyFame(info.GetFame());
			if(isTip)
			{
				WeakTipManager.GetInstance().AddFame(info.GetFame());
			}
		}
		
		if(info.GetCostFame() > 0)
		{
			SocietyManager.GetInstance().CostSocietyFame(info.GetCostFame());
			if(isTip)
			{
				WeakTipManager.GetInstance().DecFame(info.GetCostFame());
			}
		}
		
		if(info.GetDevote() > 0)
		{
			SocietyManager.GetInstance().AddMyDevote(info.GetDevote());
			if(isTip)
			{
				// Devote tips are built from localized format strings and sent as plain tip
				// messages.
				WeakTipManager.GetInstance().AddTipMessage(string.Format(LanguageManager.GetInstance().GetText("dialog_add_devote_notify"), info.GetDevote()));
			}
		}
		
		if(info.GetCostDevote() > 0)
		{
			SocietyManager.GetInstance().CostMyDevote(info.GetCostDevote());
			if(isTip)
			{
				WeakTipManager.GetInstance().AddTipMessage(string.Format(LanguageManager.GetInstance().GetText("dialog_cost_devote_notify"), info.GetCostDevote()));
			}
		}
		
		if(info.GetPirateCoin() > 0)
		{
			PlayerInfo.GetInstance().AddPirateCoin(info.GetPirateCoin());
			if(isTip)
			{
				WeakTipManager.GetInstance().AddPirateCoin(info.GetPirateCoin());
			}
		}
		
		if(info.GetCostPirateCoin() > 0)
		{
			PlayerInfo.GetInstance().CostPirateCoin(info.GetCostPirateCoin());
			if(isTip)
			{
				WeakTipManager.GetInstance().DecPirateCoin(info.GetCostPirateCoin());
			}
		}
		
		List<KnapsackItem> itemsList = info.GetItems();
		for(int i = 0; i < itemsList.Count; ++i)
		{
			KnapsackItem item = itemsList[i];
			// Items that FragmentManager classifies as fragments are neither added to the knapsack
			// nor tipped in this loop; fragment additions come from GetFragmentItems below.
			if(FragmentManager.GetInstance().IsFragment(item)){
				continue;
			}
			KnapsackManager.GetInstance().Add(item);
			if(isTip)
			{
				if(item.IsRecipe())
				{
					// A recipe produces no item tip. Instead, one message is queued for each cabin
					// of the current ship whose name id matches the "Metall" cabin: with no such
					// cabin nothing is shown, and with two cabins two messages are queued.
					int metall = CabinFactory.GetInstance().GetCabinId("Metall");
					foreach(CabinInfo cinfo in PlayerInfo.GetInstance().GetCurShip().GetCabins())
					{ 
						if(cinfo.GetCabinNameId() != metall)
						{
							continue;
						}
						MiniJson.JsonValue msgJson = new MiniJson.JsonValue();
						msgJson.Add("type", (int)MsgInfo.MsgType.Recipe);
						string tstr = LanguageManager.GetInstance().GetText("top_tip_recipe_fetch");
						tstr = string.Format(tstr, KnapsackManager.GetInstance().GetItemName((KnapsackType)item.GetID()));
						msgJson.Add("msg", tstr);
						MessageManager.GetInstance().AddMsg(msgJson);
					}
				}
				else
				{	
					WeakTipManager.GetInstance().AddKnapsackItem(item);
				}
			}
			// Registered whether or not isTip is set, and after the item has already been added to
			// the knapsack.
			if(item.IsSuitShip()){
				WarShipManager.GetInstance().BoughtWarshipOrCloth(item.GetSuitShipId());
			}
		}
		
		itemsList = info.GetCostItems();
		foreach(KnapsackItem item in itemsList)
		{
			if(FragmentManager.GetInstance().IsFragment(item)){
				continue;
			}
			// Fragment costs are skipped here in the same way and taken from GetCostFragmentItems
			// below.
			KnapsackManager.GetInstance().Cost(item);
			if(isTip)
			{
				WeakTipManager.GetInstance().DecKnapsackItem(item);
			}
		}
		
		itemsList = info.GetTokenItems();
		foreach(KnapsackItem item in itemsList)
		{
			// Token items are added with no fragment check and no tip, even when isTip is set.
			KnapsackManager.GetInstance().Add(item);
		}
		
		itemsList = info.GetFragmentItems();
		foreach(KnapsackItem item in itemsList)
		{
			FragmentManager.GetInstance().AddFragment(item);
			if(isTip)
			{
				WeakTipManager.GetInstance().AddFragmentKnapsackItem(item);
			}
		}
		
		itemsList = info.GetCostFragmentItems();
		foreach(KnapsackItem item in itemsList)
		{
			FragmentManager.GetInstance().DecFragment(item);
			if(isTip)
			{
				WeakTipManager.GetInstance().DecFragmentKnapsackItem(item);
			}
		}
		
		// The parsed RewardInfo is returned after all changes have been applied.
		return info;
    }
    
    public static void SendCurrencyMessage(CurrencyPack pack)
    {
    	GUIHelpManager.GetInstance().SendCurrencyMessage(pack);
    }

	/// <summary>
	/// Stores the id under "gpId". The overload below does the same on a socket command, and
	/// GetGameProfileId reads it back from JSON.
	/// </summary>
	public static void SetGameProfileId(MiniJson.JsonValue jsonData, string userId)
	{
		jsonData.Add("gpId", userId);
	}
	
	public static void SetGameProfileId(SocketNetCommand command, string userId){
		command.AddField("gpId", userId);
	}
	
	public static string GetGameProfileId(MiniJson.JsonValue jsonData)
	{
		return jsonData.Get("gpId").GetString();
	}
	
	public static bool IsSuccess(MiniJson.JsonValue jsonData)
	{
		return GetStatusCode(jsonData) == NetStatusCode.SUCCESS;
	}
	
	public static bool IsDataNew(MiniJson.JsonValue jsonData)
	{
		return GetStatusCode(jsonData) == NetStatusCode.DATA_IS_NEW;
	}
	
	/// <summary>
	/// Shared by IsSuccess and IsDataNew; reads "sc" as an int.
	/// </summary>
	public static int GetStatusCode(MiniJson.JsonValue jsonData)
	{
		return jsonData.Get("sc").GetInt();
	}
	
	/// <summary>
	/// Marks a locally built reply as a success and stamps "timeNow", so IsSuccess accepts it like
	/// a server reply.
	/// </summary>
	public static void FakeStatusAssign(MiniJson.JsonValue json){
		json.Add("sc", NetStatusCode.SUCCESS);
		json.Add("timeNow", HTUtility.GetStandardFileTime());
	}
	
	public static void AddMacAddress(SocketNetCommand command){
		command.AddField("mac", SessionManager.GetInstance().GetMacAddr());
	}
}
