/*
 * Represents one enemy of a story stage, read from JSON on top of the AbilityInfo fields. Beyond
 * those fields it exposes the enemy id, story id, star, battle order and a localized name.
 * CompareTo orders enemies by battle order for sorting.
 */
using MiniJson;
using System;


public class StoryEnemy:AbilityInfo,IComparable
{
	private int enemyId_;
	private int storyId_;
	private int star_;
	private int order_;//战斗顺序
	
	public override void Init(JsonValue enemyJson)
	{
		base.Init(enemyJson);
		enemyId_ = enemyJson.Get("enemyId").GetInt();
		// When "storyId" is null, the story id is read from "chapterId" instead.
		if(enemyJson.Get("storyId").IsNull() == false)
		{
			storyId_ = enemyJson.Get("storyId").GetInt();
		}
		else
		{
			storyId_ = enemyJson.Get("chapterId").GetInt();
		}
		star_ =  enemyJson.Get("star").GetInt();
		order_ = enemyJson.Get("order").GetInt();
	}
	
	public int GetStoryId()
	{
		return storyId_;
	}
	
	public int GetEnemyId()
	{
		return enemyId_;
	}
	
	public string GetIconImage()
	{
		return GlobalConfig.GetSailorIconNameById(icon_);
	}
	
	public string GetLocalName()
	{
		// Only the text before the first '#' is used as the language key.
		string[] nameArray = name_.Split("#"[0]);
		string localName = LanguageManager.GetInstance().GetText(nameArray[0]);
		return localName;
	}

	public override int GetStar()
	{
		// Stars of zero or below are reported as 1.
		if(star_ <= 0)
		{
			return 1;
		}
		return star_;
	}
	
	public int GetOrder()
	{
		return order_;
	}
	
	public override AbilityInfoType GetInfoType ()
	{
		return AbilityInfoType.storyEnemy;
	}
	
	//sort 排序方法，对异常的处理暂时延续以前的逻辑，有异常时，只是不排序而已
	public int CompareTo(object other)
	{
		// Anything that is not a StoryEnemy, null included, compares as equal. Otherwise orders of
		// 2 and 5 give -1, so the lower order sorts first.
		if(!(other is StoryEnemy))
		{
			return 0;
		}
		StoryEnemy otherEnemy = (StoryEnemy)other;
		//order从小到大排序
		if(GetOrder() < otherEnemy.GetOrder())
		{
			return -1;
		}
		else if(GetOrder() == otherEnemy.GetOrder())
		{
			return 0;
		}
		else
		{
			return 1;
		}
	}

}
