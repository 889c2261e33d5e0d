/*
 * Holds one sailor partner group config: id, add rate, name, a military bonus type and the member
 * ids.
 */
using System.Collections.Generic;
using System.Text;
using MiniJson;

public class SailorPatnerConfig
{
	public int id_;
	public int addRate_;
	public string name_;
	private int militaryType_; //军种加成
	public List<int> members_ = new List<int>();
		
	public SailorPatnerConfig()
	{
	}
	
	public void Init(JsonValue json)
	{
		id_ = json.Get("id").GetInt();
		addRate_ = json.Get("addRate").GetInt();
        name_ = json.Get("name").GetString();
        militaryType_ = json.Get("militaryType").GetInt();
		members_.Clear();
		JsonValue arrayJson = json.Get("members");
		// members may arrive as a JSON array or as a string containing one; a string is parsed
		// before the ints are read.
		if(!arrayJson.IsArray())
		{
			arrayJson = JsonUtility.ToObjectFromJS(arrayJson.GetString());
		}
		for(int ind = 0; ind < arrayJson.GetLength(); ++ind)
		{
			members_.Add(arrayJson.Get(ind).GetInt());
		}
	}

	public string GetMilitaryName(){
		// militaryType_ is used directly as an index into GlobalConfig.BattleProps.
		return GlobalConfig.BattleProps[militaryType_];
	}

	public int GetMilitaryType(){
		return militaryType_;
	}
	
}
