/*
 * Loads id and model-path pairs from "GameConfigSailorClient" once in Awake and serves sailor
 * model prefabs from Resources by id, either synchronously, asynchronously through a callback, or
 * at random. An unknown id falls back to the first config row, so every lookup needs at least one
 * row. It also exposes a sleep-effect prefab assigned on the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SailorModelFactory : MonoBehaviour
{
	private static string CONFIG_MODEL_FILE = "GameConfigSailorClient";
        
	// Use this for initialization
	private static SailorModelFactory instance_;
	/// <summary>
	/// Per component, so Init runs once per Awake and a new component loads the config again into
	/// its own list.
	/// </summary>
	private bool isInit = false;
	void Awake()
	{
		if (instance_) BJDebug.LogError("Constructor twice!!!"); //Avoid doing anything else
		instance_ =  this;
		
		if (!isInit) 
		{
			Init ();
			isInit = true;
		}
	}
	
	public static SailorModelFactory GetInstance()
	{
		return instance_;
	}
	
	public void Init()
	{
		MiniJson.JsonValue configList = HTUtility.LoadJsonConfig(CONFIG_MODEL_FILE);
		MiniJson.JsonValue list = configList.Get("root");
		for (int i=0;i<list.GetLength();++i)
		{
			SailorModelPair model = new SailorModelPair();
			model.Init(list.Get(i));
			sailorModelMap_.Add(model);
		}
	}
	
	// id 为海员模型的ID，看Config
	public IEnumerator GetSailorModelAsync(int id,SystemDelegate.LoadAsyncDelegate loadAsyncDel)
	{
		// The first row is the default; the linear search takes the first matching id.
		string path = sailorModelMap_[0].modelPath;
		foreach (SailorModelPair sailorModel in this.sailorModelMap_) {
			if (sailorModel.id == id) {
				path = sailorModel.modelPath;
				break;
			}
		}
		ResourceRequest rr = Resources.LoadAsync(path,typeof(GameObject));
		// Polls once per frame until the load finishes, then passes the asset to the callback,
		// which receives null when nothing loaded.
		while (!rr.isDone)
		{
			yield return (0);
		}
		if (loadAsyncDel != null) {
			loadAsyncDel((GameObject)rr.asset);
		}
	}
	
	public GameObject GetSailorModel(int id)
	{
		foreach (SailorModelPair sailorModel in this.sailorModelMap_) {
			if (sailorModel.id == id) {
				return (GameObject)Resources.Load(sailorModel.modelPath, typeof(GameObject));
			}
		}
		return (GameObject)Resources.Load(sailorModelMap_[0].modelPath, typeof(GameObject));
	}

	public GameObject RandomSailorModel()
	{
		// The integer Random.Range excludes the upper bound, so the index runs from 0 to Count -
		// 1.
		return (GameObject)Resources.Load(sailorModelMap_[(int)Random.Range(0, sailorModelMap_.Count)].modelPath, typeof(GameObject));
	}

	public GameObject GetSleepEffect()
	{
		return preSleepEffect_;
	}

	public SailorModelPair[] sailorModels_;
	private List<SailorModelPair> sailorModelMap_ = new List<SailorModelPair>();
	public GameObject preSleepEffect_;
}
