/*
 * Story chapter map node: Init fills the base node first, then reads the chapter id and the name
 * key from the same JSON. The stored id and base index then yield label keys, the map sprite name
 * and the atlas path.
 */
using UnityEngine;

/// <summary>
/// Story Chapter
/// </summary>
public class Chapter : MapNode
{
	private const int CHAPTER_GROUP_COUNT = 6;
	private const int CHAPTER_INTERVAL = 100;

	private int chapterId_;
	private string name_;

	public override void Init(MiniJson.JsonValue jsonData)
	{
		base.Init(jsonData);
		SetChapterId(jsonData.Get("chapterId").GetInt());
		name_ = jsonData.Get("name").GetString();
	}

	public void SetChapterId(int val)
	{
		chapterId_ = val;
	}

	public int GetChapterId()
	{
		return chapterId_;
	}

	public string GetNodeName()
	{
		return "chapter_name_" + (index_ + 1);
	}

	public string GetMapSpriteName()
	{
		return "map_" + chapterId_;
	}

	public string GetMapAtlasPath()
	{
		// Ids are bucketed by integer division in steps of six hundred: id 705 gives 605/6 = 100,
		// then 100/100 = 1, so group 1*600+100 = 700 and StoryMap700Atlas; ids 100 to 699 give
		// 100.
		int group = (chapterId_ - CHAPTER_INTERVAL)/CHAPTER_GROUP_COUNT/CHAPTER_INTERVAL; 
		group = group * CHAPTER_INTERVAL * CHAPTER_GROUP_COUNT + CHAPTER_INTERVAL;
		return "Atlas/Map/StoryMap" + group + "Atlas";
	}

	public string GetLocalName()
	{
		return LanguageManager.GetInstance().GetText(name_);
	}

}
