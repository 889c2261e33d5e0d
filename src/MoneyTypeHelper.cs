// Per-currency helpers: the player's balance check and deduction, icon names and texts.
public static class MoneyTypeHelper
{
	// Whether the player holds at least count of the currency. A currency with no balance here holds none.
	public static bool CheckEnough(MoneyType type, int count)
	{
		PlayerInfo player = PlayerInfo.GetInstance();
		switch (type)
		{
			case MoneyType.Coin: return player.IsCoinEnough(count);
			case MoneyType.Diamond: return player.IsMoneyEnough(count);
			case MoneyType.PirateCoin: return player.IsEnoughPirateCoin(count);
			case MoneyType.FriendshipPoint: return player.IsEnoughFriendshipPoint(count);
			default: return count <= 0;
		}
	}

	// Deducts count from the player's balance and tells the panels; isTip also shows the floating tip.
	public static void CutDown(MoneyType type, int count, bool isTip)
	{
		PlayerInfo player = PlayerInfo.GetInstance();
		int before;
		switch (type)
		{
			case MoneyType.Coin:
				before = player.GetCoin();
				player.CostCoin(count);
				NetUtility.SendCurrencyMessage(new CurrencyPack(MoneyType.Coin, before, player.GetCoin() - before));
				if (isTip) WeakTipManager.GetInstance().DecCoin(count);
				break;
			case MoneyType.Diamond:
				before = player.GetMoney();
				player.CostMoney(count);
				NetUtility.SendCurrencyMessage(new CurrencyPack(MoneyType.Diamond, before, player.GetMoney() - before));
				if (isTip) WeakTipManager.GetInstance().DecMoney(count);
				break;
			case MoneyType.PirateCoin:
				player.CostPirateCoin(count);
				if (isTip) WeakTipManager.GetInstance().DecPirateCoin(count);
				break;
			case MoneyType.FriendshipPoint:
				player.CostFriendshipPoint(count);
				if (isTip) WeakTipManager.GetInstance().DecFriendshipPoint(count);
				break;
		}
	}

	public static string GetCurrencyIconName(MoneyType type)
	{
		switch (type)
		{
			case MoneyType.Coin: return "coin";
			case MoneyType.Diamond: return "diamond";
			case MoneyType.Design: return "design";
			case MoneyType.PirateCoin: return "pirate_coin";
			case MoneyType.FriendshipPoint: return "friendship_point";
			case MoneyType.Active: return "active";
			default: return string.Empty;
		}
	}

	// The currency's icon as an image tag for the HTML labels.
	public static string GetCurrencyIconState(MoneyType type)
	{
		return string.Format("<img src='HtmlAtlas/{0}' height = 25 width = 25>", GetCurrencyIconName(type));
	}

	public static string GetMoneyTypeName(MoneyType type)
	{
		return LanguageManager.GetInstance().GetText("money_type_name_" + (int)type);
	}

	// The "not enough" text for the currency.
	public static string GetMoneyTypeNoEnough(MoneyType type)
	{
		switch (type)
		{
			case MoneyType.Coin: return LanguageManager.GetInstance().GetText("basic_no_coin");
			case MoneyType.Diamond: return LanguageManager.GetInstance().GetText("basic_no_enough_money");
			case MoneyType.PirateCoin: return LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString());
			default: return LanguageManager.GetInstance().GetText("basic_no_enough_" + GetCurrencyIconName(type));
		}
	}
}
