/*
 * Holds one row of warship level data that Init reads from a JSON object into plain fields, which
 * the getters return unchanged. A row is keyed by ShipUtility.GetHashId over id, level and step,
 * and both CompareTo and the manager's level cache use that key. The knapsack field is JSON text
 * that is parsed a second time to get the required item. Copy builds a fresh instance from the
 * stored JSON, so Init must have run on the source first.
 */
using UnityEngine;
using MiniJson;

public class WarShipLevelConfig : System.IComparable
{
    public const int LEVELCOUNT = 100;
    public const int STEPCOUNT = 100;

    private int id_ = 0;
	/// <summary>
	/// Kept only so that Copy can run Init again on the same data.
	/// </summary>
	private JsonValue jsonInfo_ = null;
    private JsonValue requireKnapsack_ = null;

    private int level_ = 0;
    private int step_ = 0;
    private int attack_ = 0;
    private int armor_ = 0;
    private int hp_ = 0;
    private int motion_ = 0;
    private int hit_ = 0;
    private int dodge_ = 0;
    private int critical_ = 0;
    private int tenacity_ = 0;
    private int needNobility_ = 0;
    private int exp_ = 0;
	private int currencyType_ = 0;
    private int currencyCount_ = 0;
	private int inheritCoin_ = 0 ;
	// 背包的东西
    private int knapsackType_ = 0;
    private int knapsackNum_ = 0;
	private string kanpsackData_ = "";

    public WarShipLevelConfig()
    {

    }
    public void Init(JsonValue requireJson)
    {
		jsonInfo_ = requireJson;

        id_ = requireJson.Get("id").GetInt();
        level_ = requireJson.Get("level").GetInt();
        step_ = requireJson.Get("step").GetInt();
        attack_ = requireJson.Get("attack").GetInt();
        armor_ = requireJson.Get("armor").GetInt();
        hp_ = requireJson.Get("hp").GetInt();
        motion_ = requireJson.Get("motion").GetInt();
        hit_ = requireJson.Get("hit").GetInt();
        dodge_ = requireJson.Get("dodge").GetInt();
        critical_ = requireJson.Get("critical").GetInt();
        tenacity_ = requireJson.Get("tenacity").GetInt();
        exp_ = requireJson.Get("exp").GetInt();
        needNobility_ = requireJson.Get("needNobility").GetInt();
		currencyType_ = requireJson.Get("currencyType").GetInt();
        currencyCount_ = requireJson.Get("currency").GetInt();

		inheritCoin_= requireJson.Get("disassembleCoin").GetInt() ;

        // The "knapsack" value is itself JSON text, so it is parsed again. When it parses to null
        // or to a JSON null, the knapsack fields keep their defaults of 0 and "".
        requireKnapsack_ = JsonUtility.ToObjectFromJS(requireJson.Get("knapsack").GetString());
        if (requireKnapsack_ != null && !requireKnapsack_.IsNull())
        {
            // Each entry overwrites the same three fields, so after the loop only the last entry's
            // type, num and data remain, while requireKnapsack_ still holds the whole array.
            for (int i = 0; i < requireKnapsack_.GetLength(); ++i)
            {
                knapsackType_ = requireKnapsack_.Get(i).Get("type").GetInt();
                knapsackNum_ = requireKnapsack_.Get(i).Get("num").GetInt();
				kanpsackData_ = requireKnapsack_.Get(i).Get("data").GetString();
            }
        }

    }
	public WarShipLevelConfig Copy()
	{
		WarShipLevelConfig config = new WarShipLevelConfig ();
		config.Init (jsonInfo_);
		return config;
	}
	public int GetKnapsackType() {
		return knapsackType_;
	}
	public int GetKnapsackTypeSprite() {
		int knapsackType = knapsackType_;
		if (FragmentManager.GetInstance ().IsFragment ((KnapsackType)knapsackType_)) {
			// Joins the decimal digits of the type and the data string, so type 12 with data "3"
			// gives 123. Data that is not all digits makes int.Parse throw.
			knapsackType = int.Parse(knapsackType_.ToString()+kanpsackData_);
		}
		return knapsackType;
	}
	public int GetKnapsackNum() {
		return knapsackNum_ ;
	}
	public string GetKnapsackData() {
		return kanpsackData_ ;
	}
	public int GetInHeritCoin() {
		return inheritCoin_ ;
	}
	public int GetCurrencyType() {
		return currencyType_ ;
	}
	public int GetCurrencyCount() {
		return currencyCount_ ;
	}
	public int GetId()
	{
		return id_;
	}
	public JsonValue GetRequireKnapsack()
	{
		return requireKnapsack_;
	}
	public int GetLevel()
	{
		return level_;
	}

	public int GetStep()
	{
		return step_;
	}

	public int GetAttack()
	{
		return attack_;
	}

	public int GetArmor()
	{
		return armor_;
	}

	public int GetHp()
	{
		return hp_;
	}

	public int GetMotion()
	{
		return motion_;
	}

	public int GetHit()
	{
		return hit_;
	}

	public int GetDodge()
	{
		return dodge_;
	}

	public int GetCritical()
	{
		return critical_;
	}

	public int GetTenacity()
	{
		return tenacity_;
	}

	public int GetHashId()
	{
		return ShipUtility.GetHashId(id_,level_,step_);
	}

	public int GetExp()
	{
		return exp_;
	}

	public int GetNeedNobility()
	{
		return needNobility_;
	}

	public int CompareTo(object other)
	{
		// An object of any other type compares as equal (0) instead of throwing.
		if (!(other is WarShipLevelConfig))
			return 0;
		
		WarShipLevelConfig otherConfig = (WarShipLevelConfig)other;
		// Rows are ordered by their hash id, so the sort order follows ShipUtility.GetHashId.
		if (this.GetHashId() < otherConfig.GetHashId())
			return -1;
		else if (this.GetHashId() == otherConfig.GetHashId())
			return 0;
		else
			return 1;	
	}
}
