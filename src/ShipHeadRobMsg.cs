/*
 * Shows the latest rob event on the ship head: the attacker's name and rank, how long ago it
 * happened, and a society badge and king mark when the attacker has a society. Outside friend peep
 * mode, RefreshRobMsg is registered with RobManager, and a pull of local info is requested. In
 * peep mode, FriendHeadRobInfo is read once in Awake. Both paths hide the message when there is no
 * event or it is more than a day old, and move the offset object to a shifted position when no
 * badge is shown.
 */
using System.Collections.Generic;

using UnityEngine;

public class ShipHeadRobMsg : MonoBehaviour {
    public GameObject kingViewObj;
    public GameObject robMsgObj;
    public GameObject robBGObj;
    public GameObject offset;
    public float offsetX;
    public UILabel nameLabel;
    public LanguageBasicTextPair timeLabel;
    public UITexture badgeTex;
    public LanguageBasicTextPair firstFloorName;
    public LanguageBasicTextPair secondFloorName;
    public LanguageBasicTextPair thirdFloorName;

    /// <summary>
    /// Position taken from the scene; it is restored whenever a badge is shown.
    /// </summary>
    private Vector3 originOffsetVec;
    private Vector3 offsetVec;
    string SOCIETY_COLOR_FORMAT = "[e3a31b]{0}[-]●{1}";

	void Awake () {
        originOffsetVec =  offset.transform.localPosition;
        // offsetX is added on the local z axis; this position is used when there is no badge.
        offsetVec = originOffsetVec + new Vector3(0, 0, offsetX);

        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            RefreshFriendRob();
        }else
        {
            // The callback is registered before the pull is requested.
            RobManager.GetInstance().SetShipHeadRobMsgCallback(this, new CSharpEventCallback(new SystemDelegate.VoidDelegate(RefreshRobMsg)));
            RobManager.GetInstance().PullLocalInfo(this, null);
        }
    }

    void Start()
    {
        firstFloorName.Refresh();
        secondFloorName.Refresh();
        thirdFloorName.Refresh();
    }
	
    private void RefreshRobMsg() {
        BJDebug.Log("refresh the log info ");
        List<RobLogInfo> list = RobManager.GetInstance().GetDefendWinRobLog();
        // Only defend-win entries are used, and the last entry in the list is taken as the latest.
        if (list.Count <= 0) {
            robMsgObj.SetActive(false);
            return;
        }
        RobLogInfo info = list[list.Count -1];
        if (info == null) {
            robMsgObj.SetActive(false);
            return;
        }
        long timeLong = GameManager.GetInstance().GetCurrentTime() - info.GetCreatedTime();
        // Events older than 86400 seconds are hidden: one from 90000 seconds ago is hidden, one
        // from 3600 seconds ago is shown.
        if (timeLong > 24*60*60) { // one day
            robMsgObj.SetActive(false);
            return;
        }
        robMsgObj.SetActive(true);

        // The enemy's name and star go through GUIHelpManager; the time text is relative to the
        // current time.
        RobPlayerInfo enemy = info.GetEnemy();
        GUIHelpManager.GetInstance().SetName(enemy.GetUserName(),
            enemy.GetStar(),
            nameLabel.transform,
            false);
        timeLabel.Refresh(TimeUtility.GetTimeInfoText(info.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime()));
        SocietyInfo society = enemy.GetSociety();
        // Without a society, the badge and king mark are hidden and the offset moves to the
        // shifted position; with one, the badge texture comes from the sail part for the society
        // logo id, and the king mark follows IsKing.
        if (society == null) {
            offset.transform.localPosition = offsetVec;
            badgeTex.gameObject.SetActive(false);
            kingViewObj.SetActive(false);
        }else {
            offset.transform.localPosition = originOffsetVec;
            badgeTex.gameObject.SetActive(true);
            SailPartType type = SailFactory.GetInstance().GetBadgePart(society.GetSocietyLogoID());
            badgeTex.mainTexture = Resources.Load(type.texturePath_) as Texture;
            kingViewObj.SetActive(society.IsKing());
        }

    }

    private void RefreshFriendRob()
    {
        FriendHeadRobInfo info = FriendHeadRobInfo.GetInstance();
        if (info == null)
        {
            robMsgObj.SetActive(false);
            BJDebug.Log("robInfo null---------------");
            return;
        }

        // An empty enemy name hides the message.
        if (info.GetEnemyName() == string.Empty) {
            robMsgObj.SetActive(false);
            return;
        }
        long timeLong = GameManager.GetInstance().GetCurrentTime() - info.GetLastTime();

        if (timeLong > 24 * 60 * 60)
        {
            robMsgObj.SetActive(false);
            return;
        }
        GUIHelpManager.GetInstance().SetName(info.GetEnemyName(),
            info.GetEnemyNobilityLevel(),
            nameLabel.transform,
            false);
        timeLabel.Refresh(TimeUtility.GetTimeInfoText(info.GetLastTime(), GameManager.GetInstance().GetCurrentTime()));

        // The badge is shown only when both the society name and the logo id are set; the king
        // mark is switched on only inside this branch and off only in the else branch.
        if (info.GetSocietyName() != string.Empty && info.GetSocietylogoId() != 0)
        {
            offset.transform.localPosition = originOffsetVec;
            badgeTex.gameObject.SetActive(true);
            SailPartType type = SailFactory.GetInstance().GetBadgePart(info.GetSocietylogoId());
            badgeTex.mainTexture = Resources.Load(type.texturePath_) as Texture;
            if (info.IsKing())
            {
                kingViewObj.SetActive(true);
            }
        }else
        {
            offset.transform.localPosition = offsetVec;
            badgeTex.gameObject.SetActive(false);
            kingViewObj.SetActive(false);
        }
    }
}
