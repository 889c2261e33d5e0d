/// <summary>
/// Builds one match-history entry from a log JSON. Both sides load the shared base fields and then
/// their myself or enemy object. The enemy's IsWinner and RoleType are negated after loading, and
/// the rewards are read from the same JSON.
/// </summary>
public class BudoMyGameLogInfo
{
	public BudoMyGameLogInfo()
	{
	}
	
	// info 
	private BudoItemInfo enemy_ = new BudoItemInfo();
	private BudoItemInfo myself_ = new BudoItemInfo();

	private RewardInfo rewards_ = new RewardInfo();

	public void Load(MiniJson.JsonValue json)
	{
		// this user can be attacker or block
		myself_.LoadBase(json);
		myself_.LoadPerson(json.Get ("myself"));
		
		// opp
		enemy_.LoadBase(json);
		enemy_.LoadPerson(json.Get("enemy"));
		enemy_.IsWinner = !enemy_.IsWinner;
		enemy_.RoleType = !enemy_.RoleType;

		rewards_.Init (json);
	}

	public BudoItemInfo Enemy
	{
		set{ enemy_ = value;}
		get{ return enemy_;}
	}
	public BudoItemInfo Myself
	{
		set{ myself_ = value;}
		get{ return myself_;}
	}

	public RewardInfo Rewards 
	{
		set{ rewards_ = value;}
		get{ return rewards_;}
	}
}
