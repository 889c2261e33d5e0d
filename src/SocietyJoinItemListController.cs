/*
 * Builds one row in a list of applications to join the player's society, and sends the owner's
 * agree or refuse reply to the server. Create instantiates the row prefab and calls Init, which
 * stores the application record and a refresh callback and then fills the labels in ReGUI. OnAgree
 * and OnRefuse each send a socket command carrying the player's id, the society id and the
 * applicant's id. On success, or when the server reports that the applicant has already joined,
 * the record is marked disposed, the row destroys itself and the refresh callback runs. Other
 * failure codes only show a short tip and leave the row in place.
 */
using UnityEngine;
using MiniJson;

public class SocietyJoinItemListController : MonoBehaviour
{
	public UILabel lbHonor;
	public UILabel lbName;
    public UILabel lbLevel;
    public UILabel lbDot;
    public UILabel lbVIP;
	public UISprite sptIcon;
	public UILabel lbVisit;
	public UILabel lbAgree;
	public UILabel lbRefuse;
    public UILabel lbTitle;

    public WidgetsSequence sequence;

    private SocietyAuditInfo data_;
    private SystemDelegate.VoidDelegate refreshFunc_;

	private static string GUI_PATH = "Society/SocietyJoinItemList";

	/// <summary>
	/// Clones preObj and initialises its controller component, so the prefab must carry a
	/// SocietyJoinItemListController.
	/// </summary>
	public static SocietyJoinItemListController Create(GameObject preObj,SocietyAuditInfo data, SystemDelegate.VoidDelegate refreshFunc)
	{
		GameObject go = (GameObject)Instantiate(preObj);

		SocietyJoinItemListController controller = go.GetComponent<SocietyJoinItemListController>();
		controller.Init(data, refreshFunc);

		return controller;
	}

	public void Init(SocietyAuditInfo data, SystemDelegate.VoidDelegate refreshFunc)
	{
		this.data_ = data;
		this.refreshFunc_ = refreshFunc;

		ReGUI();
	}

	/// <summary>
	/// Redraws every label from data_, so Init must have stored a record first.
	/// </summary>
	public void ReGUI()
	{
        string lv_info = LanguageManager.GetInstance().GetText("dialog_label_level"); 
        // A VIP level of 0 blanks the VIP label and hides its separator dot; level 3, for example,
        // shows "VIP3" with the dot visible.
        if (data_.GetVipLv() == 0) {
            lbVIP.text = string.Empty;
            lbDot.gameObject.SetActive(false);
        }
        else {
            lbDot.gameObject.SetActive(true);
            lbVIP.text = string.Format("VIP{0}", data_.GetVipLv());
        }

        lbName.text = data_.GetName();
        // The name colour comes from the applicant's nobility level.
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetNobilityColor(data_.GetNobilityLevel()), lbName.transform);
        lbHonor.text = string.Format("{0}", data_.GetHonor());

        NGUIUtility.SetPlayerIcon(sptIcon.transform, data_.GetIconID(), false);
        sequence.Refresh();
        lbLevel.text = data_.GetLv().ToString();
		lbVisit.text = LanguageManager.GetInstance().GetText("dialog_friend_peep_ship");
		lbAgree.text = LanguageManager.GetInstance().GetText("dialog_button_agree");
		lbRefuse.text = LanguageManager.GetInstance().GetText("dialog_button_rate_app_cancel");
        lbTitle.text = LanguageManager.GetInstance().GetText("dialog_society_join_title");
	}

	/// <summary>
	/// Acts only in peep mode when FriendManager is not in its friend peep mode, and otherwise does
	/// nothing.
	/// </summary>
	public void OnVisit()
	{
		if (HTSceneManager.GetInstance().isPeepMode && !FriendManager.GetInstance().IsFriendPeepMode())
		{
            // The step page is not set while a guide is running, but the applicant's data is still
            // fetched.
            if (!GuideManager.GetInstance().IsWorking())
            {
                SessionManager.GetInstance().SetStepsPage(new SocietyEditPage());
            }
			FriendManager.GetInstance().FetchFriendData(data_.GetGpId());
		}			
	}

	public void OnAgree()
    {
        OnRequestAgree();
	}

	public void OnRefuse()
    {
        OnRequestRefuse();
	}

    public void OnRequestAgree()
    {
        // The agree and refuse requests differ only in their protocol, and both report success to
        // OnRequsetSuccess.
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_AGREE, OnRequsetSuccess, OnRequsetAgreeFail);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("societyId", SocietyManager.GetInstance().GetMySocietyId());
        cmd.AddField("applyGpId", data_.GetGpId());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Marks the record disposed and removes this row before the refresh callback runs, then
    /// reloads the society info and resets its red tip.
    /// </summary>
    void OnRequsetSuccess(JsonValue jsonData)
    {
        data_.SetIsDisposed(true);
        End();

        if (refreshFunc_ != null)
            refreshFunc_();

        SocietyManager.GetInstance().PullMySocietyInfo();
        RedTipManager.GetInstance().ResetSocietyRed();
    }

    void OnRequsetAgreeFail(JsonValue jsonData)
    {
        // Only three status codes get a reaction, and any other failure code is ignored.
        int statusCode = NetUtility.GetStatusCode(jsonData);
        // An applicant who has already joined is dropped from the list in the same way as after a
        // success, but the society info is not reloaded.
        if (statusCode == NetStatusCode.SOCIETY_HAS_JOINED)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_player_has_join"));
            data_.SetIsDisposed(true);
            End();

            if (refreshFunc_ != null)
                refreshFunc_();
        }
        else if (statusCode == NetStatusCode.SOCIETY_MAX_NUM)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_members_full"));
        }
        else if (statusCode == NetStatusCode.NOT_ENOUGH_PERMISSION)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_not_enough_permission"));
        }
    }

    public void OnRequestRefuse() 
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_REFUSE, OnRequsetSuccess, OnRequsetAgreeFail);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("societyId", SocietyManager.GetInstance().GetMySocietyId());
        cmd.AddField("applyGpId", data_.GetGpId());
        SocketManager.GetInstance().Send(cmd);      
    }

    public void End()
    {
        // Destroy only takes effect at the end of the frame. Detaching first takes the row out of
        // its parent's children at once, so the refreshFunc_ call that follows End no longer sees
        // it.
        transform.parent = null;
        Destroy(gameObject);
    }

    void OnRequsetRefuseFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == NetStatusCode.NOT_ENOUGH_PERMISSION)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_not_enough_permission"));
        }
    }
}
