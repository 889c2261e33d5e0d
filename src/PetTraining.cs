using System.Collections.Generic;
using MiniJson;

/// <summary>
/// One row of a pet training result: its number, whether the result was kept, the pet's trained
/// values before it and the change it made, per attribute.
/// </summary>
public class PetTraining
{
	private int index_;
	private bool isSuccess_;
	private Dictionary<PetAttribute, int> curProp_ = new Dictionary<PetAttribute, int>();
	private Dictionary<PetAttribute, int> trainProp_ = new Dictionary<PetAttribute, int>();

	/// <summary>
	/// Reads one entry of the reply's trainResult: index, isSuccess and the {type, num} lists
	/// curProp and trainProp.
	/// </summary>
	public void Load(JsonValue json)
	{
		index_ = json.Get("index").GetInt();
		isSuccess_ = json.Get("isSuccess").GetBoolean();
		curProp_ = ReadProps(json.Get("curProp"));
		trainProp_ = ReadProps(json.Get("trainProp"));
	}

	private static Dictionary<PetAttribute, int> ReadProps(JsonValue json)
	{
		Dictionary<PetAttribute, int> props = new Dictionary<PetAttribute, int>();
		for (int i = 0; i < json.GetLength(); i++)
		{
			props[(PetAttribute)json.Get(i).Get("type").GetInt()] = json.Get(i).Get("num").GetInt();
		}
		return props;
	}

	public int GetIndex()
	{
		return index_;
	}

	public void SetIndex(int index)
	{
		index_ = index;
	}

	public bool GetIsSuccess()
	{
		return isSuccess_;
	}

	public void SetIsSuccess(bool isSuccess)
	{
		isSuccess_ = isSuccess;
	}

	public Dictionary<PetAttribute, int> GetCurProp()
	{
		return curProp_;
	}

	public void SetCurProp(Dictionary<PetAttribute, int> curProp)
	{
		curProp_ = curProp;
	}

	public Dictionary<PetAttribute, int> GetTrainProp()
	{
		return trainProp_;
	}

	public void SetTrianProp(Dictionary<PetAttribute, int> trainProp)
	{
		trainProp_ = trainProp;
	}
}
