/*
 * Builds a one-off banner image for either an arena player or a society, which is shown as one of
 * two alternative object groups. Shot fills the arena group's name and icon through a new
 * CSNameIconHelper. ShotForSociety fills the society group with a badge texture, name, occupy text
 * and an optional king marker. Both calls enable camera_ and then use DelayCloseCamera to turn it
 * off after 0.3 seconds, so the camera renders only briefly.
 */
using UnityEngine;
using System.Collections;

public class BattleNo1BannerTex : MonoBehaviour {

	/// <summary>
	/// 竞技场
	/// </summary>
	public GameObject arenaObj;

	public UILabel nameTxt_;

	public UISprite icon_;
 

	public Camera camera_;

	/// <summary>
	/// 公会
	/// </summary>
	public GameObject societyObj;

	public UITexture societyTex;

	public UILabel lbSocietyName;

	public UILabel lbOccupy;

	public GameObject kingViewObj;
	
	public void Shot(int icon,string nameStr,int nobility) {

		societyObj.gameObject.SetActive(false);
		arenaObj.gameObject.SetActive(true);
		camera_.enabled = true;

		CSNameIconHelper helper =  new CSNameIconHelper();
		helper.SetName(nameStr,nobility,nameTxt_.transform,false);
		helper.SetIcon(icon,icon_.transform,false);
		StartCoroutine(DelayCloseCamera(0.3f));

	}

	public void ShotForSociety(string name,int id,bool isKing) {
	
		arenaObj.gameObject.SetActive(false);
		societyObj.gameObject.SetActive(true);
		camera_.enabled = true;
	
		SailPartType itemConfig = SailFactory.GetInstance().GetBadgePart(id);

		
		societyTex.mainTexture = Resources.Load (itemConfig.texturePath_) as Texture;;
		
		lbSocietyName.text = name;
		lbOccupy.text = LanguageManager.GetInstance().GetText("dialog_battle_society_occupy");
		// The king marker is set in both branches, so a reused banner does not keep the marker
		// from an earlier king.
		if(isKing){
			kingViewObj.SetActive(true);
		}
		else{
			kingViewObj.SetActive(false);
		}
	

		
		StartCoroutine(DelayCloseCamera(0.3f));

	}

	/// <summary>
	/// Each call starts its own timer, so an earlier timer can switch the camera off before a later
	/// call's 0.3 seconds have passed.
	/// </summary>
	public IEnumerator DelayCloseCamera(float second) {
		yield return new WaitForSeconds(second);
		camera_.enabled = false;
	}
}
