/*
 * Creates the fishing result panel from a Resources prefab and fills its labels in one of two
 * ways. The first shows a given cost and coin reward plus a cheat notice. The second shows a score
 * and derives the coin reward from it. Confirming closes the panel and moves the game to the
 * ship-outside scene.
 */
using UnityEngine;

public class FishResultPanel : UIMaskComponent {

	public UILabel feeTxt;
	public UILabel coinTxt;
	public UILabel cheatTxt;
	public UILabel titleTxt;
	public UILabel confirmTxt;

	private static string RESULT_PATH = "Fish/GUI/FishResultPanel";

	public static FishResultPanel Create(int gameCost, int coinReward) {
		GameObject newPanel = (GameObject)GameObject.Instantiate(Resources.Load(RESULT_PATH));
		FishResultPanel panel = newPanel.GetComponent<FishResultPanel>();
		panel.Init(gameCost, coinReward);
		return panel;
	}

    public static FishResultPanel Create(long score) {
        GameObject newPanel = (GameObject)GameObject.Instantiate(Resources.Load(RESULT_PATH));
        FishResultPanel panel = newPanel.GetComponent<FishResultPanel>();
        panel.Init(score);
        return panel;
    }
    
	private void Init(int gameCost, int coinReward) {
		feeTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_cost_coin"), gameCost);
		coinTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_reward_coin"), coinReward);
		titleTxt.text = LanguageManager.GetInstance().GetText("dialog_fish_result_name");
		confirmTxt.text =  LanguageManager.GetInstance().GetText("dialog_button_enter");
		
		if (FishManager.GetInstance().IsCheat()) {
			(this.cheatTxt as Component).active = true;
			cheatTxt.text = LanguageManager.GetInstance().GetText("dialog_fish_cheat");
		} else {
			(this.cheatTxt as Component).active = false;
		}
	}
	
	private void Init(long score) {
		// The reward is score × (player level + FishCoinParam) × FishCoinRate, truncated to int;
		// e.g. a score of 200, level 10, a parameter of 5 and a rate of 0.1 give 200 × 15 × 0.1 =
		// 300. The cheat label is not set on this path.
		int coinReward = (int)(score * (1.0f * (PlayerInfo.GetInstance().GetLevel() + GlobalConfigManager.FishCoinParam)) * GlobalConfigManager.FishCoinRate);		
		                    
		feeTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_get_score"), score);
		coinTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_reward_coin"), coinReward);
		titleTxt.text = LanguageManager.GetInstance().GetText("dialog_fish_result_name");
		confirmTxt.text =  LanguageManager.GetInstance().GetText("dialog_button_enter");
	}
	
	public void OnConfirm() {
		// The panel is ended before the scene switch.
		End();                                
		GameManager.GetInstance().SceneToShipOutSide();
	}
}
