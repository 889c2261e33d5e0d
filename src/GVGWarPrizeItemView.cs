/*
 * Fills one side of a round row from the "attack" or "defend" object. It sets the icon, a name
 * with a coloured Win or Lose prefix, a matching background sprite, a nobility colour and the
 * level.
 */
using UnityEngine;

public class GVGWarPrizeItemView : MonoBehaviour {

	public UILabel levelLabel;
	public UILabel nameLabel;
	public UISprite icon;
	public UISprite iconBg;

	/// <summary>
	/// NGUI colour markup is used: [rrggbb] starts a colour and [-] ends it.
	/// </summary>
	static string LOSE_FORMAT = "[686868]Lose•[-]{0}";
	static string WIN_FORMAT = "[e98e3a]Win•[-]{0}";

	public void Refresh(MiniJson.JsonValue jsonData,string type , bool isWin) {
		MiniJson.JsonValue shipJson;
		// Any type other than "attack" reads the "defend" object.
		if(type == "attack"){
			shipJson = jsonData.Get("attack");
		}else{
			shipJson = jsonData.Get("defend");
		}
		
		GUIHelpManager.GetInstance().SetIcon(shipJson.Get("icon").GetInt(),icon.transform,false);	


		if(isWin)
		{
			nameLabel.text= string.Format(WIN_FORMAT,shipJson.Get("name").GetString());
			iconBg.spriteName = "player_win_bg";
		}
		else
		{
			nameLabel.text = string.Format(LOSE_FORMAT,shipJson.Get("name").GetString());
			iconBg.spriteName = "player_lose_bg";
		}
		nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(shipJson.Get("nobility").GetInt());
		levelLabel.text  = shipJson.Get("level").GetInt().ToString();
		
	}

}
