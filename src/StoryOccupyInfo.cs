/*
 * Plain record of one chapter's occupation state, filled by Load from a JSON object. The integer
 * flags isFullyOccupy, canOccupy, hasOtherSocietyMember and isMyOccupy become true only when they
 * are greater than zero.
 */
using MiniJson;

public class StoryOccupyInfo
{
	public int chapterId_;
	public string societyName_;
	public int societyLogo_;
	public long occupyTime_;
	public bool isFullyOccupy_;
	public bool isCanOccupy_;
	public bool hasOtherSocietyMember_;
	public long occupyEndTime_;
	public bool isMyOccupy_;
	
	public void Load(JsonValue jsonData)
	{
		chapterId_ = jsonData.Get("chapterId").GetInt();
		societyName_ = jsonData.Get("name").GetString();
		societyLogo_ = jsonData.Get("logo").GetInt();
		occupyTime_ = jsonData.Get("occupyTime").GetLong();
		isFullyOccupy_ = jsonData.Get("isFullyOccupy").GetInt() > 0 ? true : false;
		isCanOccupy_ = jsonData.Get("canOccupy").GetInt() > 0 ? true : false;
		hasOtherSocietyMember_ = jsonData.Get("hasOtherSocietyMember").GetInt() > 0 ? true : false;
		occupyEndTime_ = jsonData.Get("occupyEndTime").GetLong();
		isMyOccupy_ = jsonData.Get("isMyOccupy").GetInt() > 0 ? true : false;
	}
}
