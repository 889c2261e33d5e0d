/*
 * Builds one row of the GVG round list. Create instantiates the prefab under the given parent, and
 * Init reads the log entry at the index. It refreshes the attacker and defender views with
 * opposite win flags. It then updates GVGManager's shared streak counters by comparing this round
 * with the previous one. Rows must be created in index order after the counters are cleared.
 */
using UnityEngine;

public class GVGWarPrizeItem : MonoBehaviour {

	static string GUI_PATH = "GUI/Warfare/GVGWarPrizeItem";

	public GVGWarPrizeItemView attackView;
	public GVGWarPrizeItemView defendView;
	public GameObject attackStreakObj;
	public GameObject defendStreakObj;
	public LanguageGVGTextPair attackWinStreak;
	public LanguageGVGTextPair defendWinStreak;
	public static GVGWarPrizeItem Create(MiniJson.JsonValue jsonData, GameObject parent, int index) {
		GameObject gui = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(gui, parent);
		GVGWarPrizeItem infoController = gui.GetComponent<GVGWarPrizeItem>();
		infoController.Init(jsonData, index);
		return infoController;
	}


	void Init(MiniJson.JsonValue jsonData, int index) {
		MiniJson.JsonValue warInfo = jsonData.Get(index);

		bool isAttackWin = warInfo.Get("isWin").GetInt() > 0 ?true:false;

		attackView.Refresh(warInfo,"attack",isAttackWin);
		defendView.Refresh(warInfo,"defend",!isAttackWin);
		// The first row has no previous round and skips streak tracking. When the result matches
		// the previous round, that side's counter is increased and shown. A changed result clears
		// both counters.
		if(index!=0){

		int lastIsWin = jsonData.Get(index-1).Get("isWin").GetInt();
		int isWin = warInfo.Get("isWin").GetInt();

		if(lastIsWin ==isWin){
			if(isWin>0){
				GVGManager.GetInstance().AddWinNum();
				attackStreakObj.SetActive(true);
				attackWinStreak.Refresh(GVGManager.GetInstance().GetWinNum().ToString());
			}
			else                   
			{
				GVGManager.GetInstance().AddLoseNum();
				defendStreakObj.SetActive(true);
				defendWinStreak.Refresh(GVGManager.GetInstance().GetLoseNum().ToString());
			}
		}
		else
		{
			GVGManager.GetInstance().ClearWinNum();
			GVGManager.GetInstance().ClearLoseNum();
		}


	}
	}
}
