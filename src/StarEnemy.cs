/*
 * Reads one star-stage enemy from JSON on top of AbilityInfo, taking its star id from starId, or
 * from signId when starId is null.
 */
using MiniJson;
/// <summary>
/// 星星副本敌人
/// </summary>
public class StarEnemy : AbilityInfo
{
	private int enemyId_;
	private int starId_;
	private int star_;

	public override void Init(JsonValue enemyJson)
	{
		base.Init(enemyJson);
		enemyId_ = enemyJson.Get("id").GetInt();

		if (!enemyJson.Get("starId").IsNull())
		{
			starId_ = enemyJson.Get("starId").GetInt();
		}
		else
		{
			starId_ = enemyJson.Get("signId").GetInt();
		}

		star_ = enemyJson.Get("star").GetInt();
	}

	public int GetStarId()
	{
		return starId_;
	}

	public int GetEnemyId()
	{
		return enemyId_;
	}

	public override int GetIcon()
	{
		return icon_;
	}

	public string GetLocalName()
	{
		return name_;
	}

	public override int GetStar()
	{
		// A missing or non-positive rating is reported as 1 star.
		if (star_ <= 0)
		{
			return 1;
		}

		return star_;
	}
}
