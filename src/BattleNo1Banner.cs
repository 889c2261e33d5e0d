/*
 * Reads icon, nobility and name from the JSON and passes them to the battle banner's Shot.
 */
using MiniJson;
using UnityEngine;

public class BattleNo1Banner : MonoBehaviour 
{
	public Material no1Material;
    public void Create(JsonValue json)
    {
        int icon = json.Get("icon").GetInt();
        int nobility = json.Get("nobility").GetInt();
        string targetName = json.Get("name").GetString();
        BattleManager.GetInstance().bannerTex.Shot( icon, targetName, nobility);
    }
}
