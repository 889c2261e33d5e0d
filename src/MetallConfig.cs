/*
 * Holds one compose recipe read from JSON. It stores the recipe type, an optional integer extra
 * value, a required count for each MetallElementType and a list of sources. Lookups by element or
 * knapsack type return 0 for types the recipe does not name.
 */
using System.Collections.Generic;

public class MetallConfig {
	
	private bool isComp_;
	private KnapsackType id_;
	private int extraData_;
	private int num_ = 1;
	private List<MetallRecipeSource> sourceList_ = new List<MetallRecipeSource>();
	private Dictionary<int,int> elements_ = new Dictionary<int,int>();
	
	public void Load(MiniJson.JsonValue json)
	{
		// Falls back to the "id" field when "bagType" converts to KnapsackType.ERROR.
		id_ = (KnapsackType)json.Get("bagType").GetInt();
		if(id_ == KnapsackType.ERROR){
			id_ = (KnapsackType)json.Get("id").GetInt();
		}
		string tmpstr = json.Get("data").ToString();
		if (string.IsNullOrEmpty (tmpstr) == false) {
			// A non-empty "data" value must be an integer, or int.Parse throws.
			extraData_ = int.Parse (tmpstr);
		}

		foreach(string str in System.Enum.GetNames(typeof(MetallElementType))){
			// Each element count is read from the JSON field named after the enum member and keyed
			// by its integer value.
			int key = (int)System.Enum.Parse(typeof(MetallElementType), str);
			elements_[key] = json.Get(str).GetInt();
		}
		
		string sourceListJson = json.Get ("source").GetString();
		if(sourceListJson == string.Empty){
			return;
		}
		// The "source" field is a JSON array in string form, so it is wrapped as the "root" field
		// of an object before parsing.
		sourceListJson = "{\"root\" : " + sourceListJson +"}";
		MiniJson.JsonValue sourceListJsonValue = MiniJson.JsonUtility.ToObjectFromJS (sourceListJson).Get("root");
		if(sourceListJsonValue == null || sourceListJsonValue.IsNull()){
			return;
		}
		
		for(int i=0;i<sourceListJsonValue.GetLength();i++){
			MetallRecipeSource recipeSource = new MetallRecipeSource();
			recipeSource.Load (sourceListJsonValue.Get(i));
			sourceList_.Add (recipeSource);
		}
	}
	
	public bool IsComp{
		get{return isComp_;}
		set{isComp_ = value;}
	}
	
	public int Num{
		get{
			return num_;
		}
	}

	public KnapsackType ID{
		get {return id_;}
		set {id_ = value;}
	}
	
	public int ExtraData{
		get {return extraData_;}
	}
	
	public List<MetallRecipeSource> GetSourceList()
	{
		return sourceList_;
	}
	
	/// <summary>
	/// Returns the first source whose ID matches, or null when none does.
	/// </summary>
	public MetallRecipeSource GetSourceById(int id)
	{
		foreach(MetallRecipeSource source in sourceList_){
			if(source.ID == id){
				return source;
			}
		}
		return null;
	}
	
	public Dictionary<int,int> Elements{
		get {return elements_;}
	}
	
	public int GetElementNum(MetallElementType type)
	{
		int key = (int)type;
		if(elements_.ContainsKey(key) == true){
			return elements_[key];
		}
		return 0;
	}
	
	public int GetElementNumByKnapsackType(KnapsackType type)
	{
		int key = (int)type;
		// Keys are MetallElementType integers, so a knapsack type matches only where its integer
		// value equals one of them.
		if(elements_.ContainsKey(key) == true){
			return elements_[key];
		}
		return 0;
	}
}
