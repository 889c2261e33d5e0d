/*
 * Shows one entry of a sixteen-player list with icon, level, nobility-styled name and a rank
 * label, and sends a challenge against that entry. On success outside the guide, it sets a
 * BudoLivePage with tab index 1 as the steps page and then loads the battle scene built from the
 * returned log. Failure only reacts to the no-challenge-count status.
 */
using MiniJson;
using UnityEngine;

public class SixteenPirateItem : MonoBehaviour {
    
    private const string STR_FORMAT     = "{0}{1}";

    public UISprite sptIcon;
    public UILabel lbName;
    public UILabel lbLevel;

    //排名
    public UILabel lbRank;
    public LanguageBudoTextPair challengeTextPair;
    public UISprite sptBtnBG;
    
    /// <summary>
    /// Applied only for rank 1; other ranks leave the label's color as it is.
    /// </summary>
    public UnityEngine.Color kingColor = new Color(233.0f / 255.0f, 142.0f / 255.0f, 58.0f / 255.0f, 1);

    private BudoItemInfo info_;

	private void Awake()
	{
        challengeTextPair.Refresh();
 	}

    public void UpdateItem(BudoItemInfo info)
    {
        info_ = info;
        NGUIUtility.SetPlayerIcon(sptIcon.transform, info.IconID, false);
        lbLevel.text = info.Level.ToString();
        
        GUIHelpManager.GetInstance().SetName(info.Name, info.Nobility, lbName.transform, false);

        if (info.Rank == 1)
        {
            lbRank.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_sixteen_king.ToString());
            lbRank.color = kingColor;
        }
        else
        {
           lbRank.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_sixteen_16.ToString());
        }
    }

    /// <summary>
    /// Passing true changes nothing. Disabling swaps the background sprite, turns off the parent's
    /// collider so clicks stop, and sets the first child label to the already-challenged text.
    /// </summary>
    public void SetBtnEnabled(bool isEnabled)
    {
        if (!isEnabled)
        {
            sptBtnBG.spriteName = "dialog_button_off";
            sptBtnBG.transform.parent.collider.enabled = false;

            string text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_btn_has_challenge.ToString());
            sptBtnBG.transform.parent.GetComponentInChildren<UILabel>().text = text;
        }
    }

    private void OnChallenge()
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SIXTEEN_PIRATE_CHALLENGE, new CSharpCallbackFun(OnRequestSuccess), new CSharpCallbackFun(OnRequestFail));
        cmd.AddField("budoId", info_.GpId);
        BJDebug.Log("budoId" + info_.GpId);
        SocketManager.GetInstance().Send(cmd);
    }
    
    private void OnRequestSuccess(MiniJson.JsonValue json)
    {
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new BudoLivePage(1));
        }

        // The log is used here as JSON directly, not parsed from a string as in the live-list
        // replay.
        JsonValue log = BattleArenaController.Wrap(json.Get("log"), 0);

        string sceneStr = BattleSceneFactory.GetSceneName(log.Get("battleInfo").Get("scene").GetInt());
        BattleScene scene = new BattleScene(log, sceneStr);
        HTSceneManager.GetInstance().LoadScene(scene);
    }
    
    private void OnRequestFail(MiniJson.JsonValue json)
    {
        int sc = json.Get("sc").GetInt();
        if (sc == NetStatusCode.NO_CHALLENGE_COUNT)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_enough_challenge_count.ToString()));
        }
    }
}
