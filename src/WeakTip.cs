// One queued gain/loss notice for WeakTipManager: an amount, an item or a text, with its kind.
public class WeakTip
{
	public enum WeakType
	{
		/// <summary>
		/// Tip has the value 0, the default of an unset WeakType.
		/// </summary>
		Tip,
		AddCoin, DecCoin,
		AddMoney, DecMoney,
		AddFriendshipPoint, DecFriendshipPoint,
		AddEng, DecEng,
		AddScore, CostScore,
		AddFame, CostFame,
		AddFameCoin, DecFameCoin,
		AddPirateCoin, DecPirateCoin,
		AddKnapsackItem, DecKnapsackItem,
		AddFragment, DecFragment,
	}

	/// <summary>
	/// Each constructor sets only one of these three, so the others keep their defaults: 0, null
	/// and the empty string.
	/// </summary>
	private int val_;
	private KnapsackItem knapsackItem_;
	private string desc_ = string.Empty;
	private WeakType weakType_;

	public WeakTip(int val, WeakType weakType)
	{
		val_ = val;
		weakType_ = weakType;
	}

	public WeakTip(KnapsackItem item, WeakType weakType)
	{
		knapsackItem_ = item;
		weakType_ = weakType;
	}

	/// <summary>
	/// A null desc replaces the empty default, so GetDesc can then return null.
	/// </summary>
	public WeakTip(string desc, WeakType weakType)
	{
		desc_ = desc;
		weakType_ = weakType;
	}

	public int GetVal() { return val_; }
	public KnapsackItem GetKnapsackItem() { return knapsackItem_; }
	public string GetDesc() { return desc_; }
	public WeakType GetWeakType() { return weakType_; }
}
