/*
 * Fills a sailor model entry's inherited id and modelPath from the JSON keys "id" and "path".
 */
using MiniJson;
using System;

[Serializable]
public class SailorModelPair : FactoryItemPair
{
	public SailorModelPair()
	{
	}

	public void Init(JsonValue json)
	{
		id = json.Get("id").GetInt();
		modelPath = json.Get("path").GetString();
	}
}
