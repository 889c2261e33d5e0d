/*
 * Switches a player icon between normal and grey through the CSNameIconHelper singleton, showing
 * the dead marker only while it is grey, and shows or hides the whole object.
 */
using UnityEngine;

public class IconPlayerController : MonoBehaviour {
    public GameObject bg_;
    public GameObject icon_;
	public GameObject dead_;

	public void updateInfo(){
	}
	public void SetHide() {
		gameObject.SetActive(false);
	}
	public void SetShow() {
		gameObject.SetActive(true);
	}
	public void SetGray(int icon,bool isSailor){
		CSNameIconHelper.GetInstance().SetGrayIcon(icon, this.icon_.transform,isSailor);
		dead_.SetActive(true);
	}
	public void SetNormal(int icon,bool isSailor){
          CSNameIconHelper.GetInstance().SetNormalIcon(icon, this.icon_.transform,isSailor);
		dead_.SetActive(false);
	}
}
