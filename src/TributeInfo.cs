/// <summary>
/// Holds one tribute entry read from a JSON object: an id, a KnapsackItem filled from that same
/// object, a currency cost and type, a VIP requirement and a state. The state is first taken from
/// the server's integer value and then changes only through Help and Fetch. MyTributeItem calls
/// Help and Fetch after successful server responses. The three state checks decide the order in
/// MyTributeController.RefreshData and which buttons each row shows.
/// </summary>
public class TributeInfo 
{
	private int id_;
	private KnapsackItem item_;
	private int currency_;
	private MoneyType currencyType_;
	private TributeState state_;
	private int vip_;

	public TributeInfo () {
	}

	public void Init(MiniJson.JsonValue jsonData) {
		id_ = jsonData.Get ("id").GetInt();

		item_ = new KnapsackItem ();
		item_.Init(jsonData);

		currency_ = jsonData.Get ("currency").GetInt();
		currencyType_ = (MoneyType)jsonData.Get ("currencyType").GetInt();
		state_ = (TributeState)jsonData.Get ("state").GetInt();
		vip_ = jsonData.Get ("vip").GetInt();
	}

	public int GetID () {
		return id_;
	}

	public KnapsackItem GetItem () {
		return item_;
	}

	public int GetNum () {
		return item_.GetNum ();
	}

	public int GetCurrency () {
		return currency_;
	}

	public bool IsCoinType () {
		return MoneyType.Coin == currencyType_;
	}

	public bool IsDiamondType () {
		return MoneyType.Diamond == currencyType_;
	}

	public MoneyType  GetCurrencyType () {
		return currencyType_;
	}

	public void Help () {
		state_ = TributeState.helped;
	}

	public void Fetch () {
		state_ = TributeState.fetched;
	}

	public int GetVip () {
		return vip_;
	}

	public bool IsNoHelp () {
		return state_ == TributeState.noHelp;
	}

	public bool IsHelped () {
		return state_ == TributeState.helped;
	}

	public bool IsFetch () {
		return state_ == TributeState.fetched;
	}
}
