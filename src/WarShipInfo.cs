/*
 * Holds one warship's or suit's id, look (mesh, logo and their colours), level, step and owned
 * flag. Load(JsonValue) fills it from server data and marks it bought, while Load(int) makes an
 * unowned entry at level 1, step 0. ToJson writes back the look and progress but not the boss id
 * or owned flag. Ids above 100 are warships; all others are suits.
 */
using UnityEngine;
using MiniJson;

public class WarShipInfo
{
	public const int DEFAULT_SUIT_ID = 1;

	/// <summary>
	/// Starts at 1, the same value as DEFAULT_SUIT_ID.
	/// </summary>
	private int id_ = 1;

	private string bossId_ = string.Empty;

	private int meshId_;

	private int logoId_;

	private int meshColor_;

	private int logoColor_;

	private int level_;

	private int step_;

	private bool isBought_;

	public void Load(JsonValue json)
	{
		// The boss key is optional. Level defaults to 1, and step, mesh and meshColor default to 0
		// when missing, while logo and logoColor are read without defaults.
		if (!json.Get("boss").IsNull())
		{
			bossId_ = json.Get("boss").GetString();
		}
		id_ = json.Get("id").GetInt();
		level_ = MiniJson.JsonUtility.GetInt(json, "level", 1);
		step_ = MiniJson.JsonUtility.GetInt(json, "step", 0);
		meshId_ = MiniJson.JsonUtility.GetInt(json, "mesh", 0);
		logoId_ = json.Get("logo").GetInt();
		meshColor_ = MiniJson.JsonUtility.GetInt(json, "meshColor", 0);
		logoColor_ = json.Get("logoColor").GetInt();
		isBought_ = true;
	}

	public void Load(int id)
	{
		id_ = id;
		level_ = 1;
		step_ = 0;
		isBought_ = false;
	}

	public JsonValue ToJson()
	{
		JsonValue json = new JsonValue();
		json.Add("id", id_);
		json.Add("mesh", meshId_);
		json.Add("logo", logoId_);
		json.Add("meshColor", meshColor_);
		json.Add("logoColor", logoColor_);
		json.Add("level", level_);
		json.Add("step", step_);
		return json;
	}

	public void SetupData()
	{
		id_ = 1;

		isBought_ = true;
	}

	/// <summary>
	/// Copies everything except bossId_ and isBought_, so the copy reports not bought and an empty
	/// boss id.
	/// </summary>
	public WarShipInfo Copy()
	{
		return new WarShipInfo
		{
			id_ = id_,
			meshId_ = meshId_,
			meshColor_ = meshColor_,
			logoId_ = logoId_,
			logoColor_ = logoColor_,
			step_ = step_,
			level_ = level_
		};
	}

	public int GetId()
	{
		return id_;
	}

	public bool IsWarShip()
	{
		// For example, 101 is a warship and 100 is not.
		return id_ > 100;
	}

	public int GetHashId()
	{
		return ShipUtility.GetHashId(id_, level_, step_);
	}

	public int GetStep()
	{
		return step_;
	}

	public int GetLevel()
	{
		return level_;
	}

	public int GetMeshId()
	{
		return meshId_;
	}

	public int GetLogoId()
	{
		return logoId_;
	}

	public int GetMeshColor()
	{
		return meshColor_;
	}

	public int GetLogoColor()
	{
		return logoColor_;
	}

	public int IncLevel()
	{
		level_++;

		return level_;
	}

	public void SetLevel(int level)
	{
		level_ = level;
	}

	public int IncStep()
	{
		step_++;

		return step_;
	}

	public void SetStep(int step)
	{
		step_ = step;
	}

	/// <summary>
	/// Resets progress to level 1, step 0 and keeps the look and owned flag.
	/// </summary>
	public void Deplete()
	{
		level_ = 1;
		step_ = 0;
	}

	public void Bought()
	{
		isBought_ = true;
	}

	public bool IsBought()
	{
		return isBought_;
	}

	public void UseLogo(int logoId, int logoColor)
	{
		logoId_ = logoId;
		logoColor_ = logoColor;
	}

	public string GetBossId()
	{
		BJDebug.Log("bossId_:" + bossId_);
		return bossId_;
	}
}
