/*
 * Fills a ship model entry's id, modelPath and level from JSON; the "isCloth" key is read as an
 * integer into isCloth_.
 */
using MiniJson;
using System;

[Serializable]
public class ShipModelPair : FactoryItemPair
{
	public int level;
	public bool isCloth;
	public int isCloth_;

	public ShipModelPair()
	{
	}

	public void Init(JsonValue json)
	{
		id = json.Get("id").GetInt();
		modelPath = json.Get("path").GetString();
		level = json.Get("level").GetInt();
		isCloth_ = json.Get("isCloth").GetInt();
	}
}
