/*
 * Displays one rob log entry. The base player view is filled with the opponent from GetEnemy. The
 * coin text then shows GetLossCoin, which is the win amount when the log records my own attack. A
 * localized caption is formatted through LABEL_FORMAT.
 */
using System;
using UnityEngine;

[Serializable]
public class RobLogView : RobPlayerView
{
    public Transform robCoinLabel;
    public Transform robCoinTxt;

    /// <summary>
    /// Refreshs the content.
    /// </summary>
    /// <param name="robLogInfo">Rob log info.</param>
    public void RefreshContent(RobLogInfo robLogInfo)
    {
        RobPlayerInfo robPlayerInfo = robLogInfo.GetEnemy();
        this.RefreshContent(robPlayerInfo);

        NGUIUtility.SetLabelText(robLogInfo.GetLossCoin().ToString(),
            this.robCoinTxt);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,
            LanguageManager.GetInstance().GetText("rob_info_rob_coin")),
            this.robCoinLabel);
    }
}
