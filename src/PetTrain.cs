/*
 * Holds one training method loaded from config: its method type and two parallel lists, where
 * entry i gives a training count and the total cost for that many trainings. Load appends, so
 * calling it twice on the same object doubles both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class PetTrain 
{
	// 训练方式是金币还是钻石
	private PetTrainMethod petTrainMethod_;
	// 记录训练的次数
	private List<int> trainCount_ = new List<int>();
	// 记录训练的花销
	private List<int> trainCost_  = new List<int>();

	public PetTrain()
	{}

	public void Load(JsonValue jsonData)
	{
		petTrainMethod_ = (PetTrainMethod)(jsonData.Get("type").GetInt());
		JsonValue trainJsons = jsonData.Get("train");
		for(int i=0;i<trainJsons.GetLength();++i)
		{
			JsonValue json= trainJsons.Get(i);
			trainCount_.Add(json.Get("count").GetInt());
			trainCost_.Add(json.Get("value").GetInt());
		}
	}

	public PetTrainMethod GetTrainMethod()
	{
		return petTrainMethod_;
	}

	public List<int> GetTrainCounts()
	{
		return trainCount_;
	}
	
	public int GetTrainCount(int index)
	{
		return trainCount_[index];
	}
	public List<int> GetTrainCosts()
	{
		return trainCost_;
	}
	
	public int GetTrainCost(int index)
	{
		return trainCost_[index];
	}
}
