/*
 * Shows the society devotion ranking in a popup. Create instantiates the prefab and calls Init.
 * Init sets the localized title and close text, creates a RankListContainer of type devote, and
 * sends a rank request that asks for as many entries as GlobalConfigManager.RankNumCount. When the
 * reply arrives, its "infos" value goes straight to the container. OnConfirm closes the popup.
 */
using MiniJson;
using UnityEngine;

// @简介: 公会贡献排行面板

public class SocietyDevoteRankController : UIRootComponent
{
    public Transform title_;

    public Transform closeButtonTrans;

    public GameObject preRankListContainer;

    public GameObject rankListParent;

    private const string kSplitStr = ".";

    /////////////////////////////////////////////////////
    private RankListContainer rankListContainer_;

    public static SocietyDevoteRankController Create()
    {
        GameObject gui = (GameObject)Instantiate(Resources.Load("Society/SocietyDevoteRankPanel"));
        SocietyDevoteRankController panel = gui.GetComponent<SocietyDevoteRankController>();

        panel.Init();

        return panel;
    }

    public void Init()
    {
        // lan
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_society_rank_devote_title"), title_);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeButtonTrans);

        // data
        rankListContainer_ =
            RankListContainer.Create(preRankListContainer, rankListParent, RankType.devote);

        // The command is built with this panel as its first argument, and OnFetchRanks handles the
        // reply.
        SocketNetCommand command =
            new SocketNetCommand(this, NetProtocol.ON_DEVOTE_RANK, OnFetchRanks);

        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("num", GlobalConfigManager.RankNumCount);

        SocketManager.GetInstance().Send(command);
    }

    void OnFetchRanks(JsonValue json)
    {
        // Building and filling the list rows is left to the container.
        JsonValue rankInfo = json.Get("infos");
        rankListContainer_.FetchRanks(rankInfo);
    }

    public void OnConfirm()
    {
        EndWithMask();
    }
}
