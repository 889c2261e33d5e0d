/*
 * Holds one training-limit row parsed from JSON: the star, the attribute, the min and max gain per
 * training, and the cap for training that attribute. The star-up page subtracts GetCanAddAttrMax
 * for two stars to show how much the cap rises.
 */
using MiniJson;

public class PetTrainInfo 
{
	private int petStar_;
	private PetAttribute attributeType_;
	private int addAttrMax_;
	private int addAttrMin_;
	private int canAddAttrMax_;

	public PetTrainInfo(JsonValue json)
	{
		petStar_  = json.Get("petStar").GetInt();
		attributeType_ = (PetAttribute)(json.Get("addPropType").GetInt());
		addAttrMax_ = json.Get("trainPropMax").GetInt();
		addAttrMin_ = json.Get("trainPropMin").GetInt();
		canAddAttrMax_ = json.Get("addPropMax").GetInt();
	}
	public int GetAddAttrMax()
	{
		return addAttrMax_;
	}

	public int GetAddAttrMin()
	{
		return addAttrMin_;
	}
	
	public int GetStar()
	{
		return petStar_;
	}

	public int GetCanAddAttrMax()
	{
		return canAddAttrMax_;
	}
	
	public PetAttribute GetAttrType()
	{
		return attributeType_;
	}
}
