/*
 * Fills a cabin model entry from JSON: "id" and "path" go to the inherited id and modelPath,
 * "level" and "name" to its own fields.
 */
using MiniJson;
using System;

[Serializable]
public class CabinModelPair : FactoryItemPair
{
	public string modelName;
	public int level;

	public CabinModelPair()
	{
	}

	public void Init(JsonValue json)
	{
		id = json.Get("id").GetInt();
		modelPath = json.Get("path").GetString();
		level = json.Get("level").GetInt();
		modelName = json.Get("name").GetString();
	}
}
