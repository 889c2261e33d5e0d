/*
 * Builds requests for arena battle replays and shows the result when a replay ends. The two static
 * Wrap overloads add the fight session and the replay flags to the given JSON; the second also
 * adds fbId. InitBattle sets the title after the base setup. BattleFinished reads the replay log,
 * fills a RewardInfo from its reward array, inverts the outcome for a reverted replay and opens
 * the prize panel.
 */
using UnityEngine;
using MiniJson;

public class BattleArenaController : BattleSceneResultController
{
	private MiniJson.JsonValue battlejson = null;

	public BattleArenaController() {
	}
	
	/*
	 * 读取战报录像
	 */
	public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseJson, int isRevert = 0)
	{		
		// Wrap changes the object it is given and returns that same object.
		baseJson.Add ("session", SessionManager.GetInstance().GetFightSession ());
		baseJson.Add ("isVideo", 1);
		baseJson.Add ("isRevert", isRevert);
		return baseJson;
	}


	public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseJson, string fbId, int isRevert = 0) {		
		baseJson.Add ("session", SessionManager.GetInstance().GetFightSession ());
		baseJson.Add ("isVideo", 1);
		baseJson.Add ("isRevert", isRevert);
		baseJson.Add ("fbId", fbId);
		return baseJson;
	}
	
	protected override void InitBattle() {
		base.InitBattle ();
		NGUIUtility.SafeSetLabelText (titleLabel, GetTitleText ());
	}
	
	private void InitTitle(){
	}

	protected override void BattleFinished() {
		MiniJson.JsonValue reward = TBBattleContext.GetInstance().GetBattlVideoLogs();
		Debug.Log("reward:" + MiniJson.JsonUtility.ToString(reward));
		bool isWin = reward.Get("isWin").GetInt() > 0;
		MiniJson.JsonValue rewardInfo_ = reward.Get("reward");
		RewardInfo rinfo = new RewardInfo();
		if(rewardInfo_.GetLength() > 0) {
			for(int i=0; i<rewardInfo_.GetLength(); i++) {
				// Every array element is passed to the same RewardInfo instance; how several
				// entries combine depends on Init.
				rinfo.Init(rewardInfo_.Get(i));
			}
		}
		// In a reverted replay the logged outcome is inverted: an isWin of 1 in the log is shown
		// as a loss.
		if(TBBattleContext.GetInstance().IsRevert()) {
			isWin = !isWin;
		}
		Debug.Log("reward:" + MiniJson.JsonUtility.ToString(rewardInfo_));
		PublicWarPrizeColtroller.Create(isWin, rinfo);
	}
}
