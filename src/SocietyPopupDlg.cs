/*
 * Builds a context menu of actions on one society member. It chooses the buttons from the viewer's
 * own duty and the target's nobility, each read as 0, 1 or other. SetItemType must run first: it
 * stores the target id, lays out the visible buttons, wires their clicks and sizes the background.
 * Each handler acts on the stored id through the society manager and hides the menu. Transfer and
 * kick first ask for confirmation, and promotion is refused once the vice-owner list has reached
 * the configured maximum.
 */
using UnityEngine;

public class SocietyPopupDlg : MonoBehaviour
{
    public GameObject btnVisit;
    public GameObject btnUpOrDown;
    public GameObject btnKick;
    public GameObject btnTransfer;

    public UILabel visitLabel;
    public UILabel upOrDownLabel;
    public UILabel kickLabel;
    public UILabel transferLabel;

    public UISprite bg;

    private int itemType_;
    private int step_ = 45;
    /// <summary>
    /// Background height for the three-button layout; the four-button layout adds 40 for its extra
    /// row.
    /// </summary>
    private int len_ = 130;

    /// <summary>
    /// Viewer's own duty from the society info; -1 until SetItemType runs.
    /// </summary>
    private int myType_ = -1;
    private string myId_ = string.Empty;
    
    public void SetItemType(SocietyUserInfo data)
    {
        itemType_ = data.GetSocietyUserNobility();
        myId_ = data.GetSocietyUserID();
        myType_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyDuty();
        visitLabel.text = LanguageManager.GetInstance().GetText("dialog_friend_peep_ship");
        kickLabel.text = LanguageManager.GetInstance().GetText("society_kick");
        upOrDownLabel.text = LanguageManager.GetInstance().GetText("society_demotion");
        upOrDownLabel.text = LanguageManager.GetInstance().GetText("society_upgrade");
        transferLabel.text = LanguageManager.GetInstance().GetText("society_transfer");

        btnTransfer.gameObject.SetActive(false);

        // Viewer duty 0: a target of nobility 0 gets no menu, nobility 1 gets visit, demote,
        // transfer and kick, and any other nobility gets visit, promote and kick.
        if (myType_ == 0)
        {
            if (itemType_ == 0)
            {
                this.gameObject.SetActive(false);
            }
            else if (itemType_ == 1)
            {
                this.gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = true;
                btnKick.active = true;
                btnTransfer.gameObject.SetActive(true);
                // Rows are stacked 40 units apart from y = -25, so the fourth row lands at -145.
                btnVisit.transform.localPosition = new Vector3(0, -25, 0);
                btnUpOrDown.transform.localPosition = new Vector3(0, -65, 0);
                btnTransfer.transform.localPosition = new Vector3(0, -105, 0);
                btnKick.transform.localPosition = new Vector3(0, -145, 0);

                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
                UIEventListener.Get(btnUpOrDown).onClick = OnDownEventHandler;
                UIEventListener.Get(btnKick).onClick = OnKickEventHandler;
                UIEventListener.Get(btnTransfer).onClick = OnTransferEventHandler;
                // The shared up/down button gets its handler and its label set together, so the
                // text matches the action: demote here, promote in the next branch.
                btnUpOrDown.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_demotion");

                bg.height = len_ + 40;
            }
            else
            {
                this.gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = true;
                btnKick.active = true;
                btnVisit.transform.localPosition = new Vector3(0, -25, 0);
                btnUpOrDown.transform.localPosition = new Vector3(0, -65, 0);
                btnKick.transform.localPosition = new Vector3(0, -105, 0);

                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
                UIEventListener.Get(btnUpOrDown).onClick = OnUpEventHandler;
                UIEventListener.Get(btnKick).onClick = OnKickEventHandler;
                btnUpOrDown.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_upgrade");

                bg.height = len_;
            }
        }
        else if (myType_ == 1)
        {
            // Viewer duty 1 can only visit targets of nobility 0 or 1, and can visit or kick
            // anyone else. The background is then one row (50) or two rows (90) high.
            if (itemType_ == 0 || itemType_ == 1)
            {
                this.gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = false;
                btnKick.active = false;
                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;

                bg.height = 40 + 10;
            }
            else
            {
                this.gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = false;
                btnKick.active = true;
                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
                UIEventListener.Get(btnKick).onClick = OnKickEventHandler;

                btnVisit.transform.localPosition = new Vector3(0, -25, 0);
                btnKick.transform.localPosition = new Vector3(0, -65, 0);

                bg.height = 80 + 10;
            }
        }
        else
        {
            // Any other viewer duty only gets the visit button.
            this.gameObject.active = true;
            btnVisit.active = true;
            btnUpOrDown.active = false;
            btnKick.active = false;
            UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;

            bg.height = 40 + 10;
        }
    }

    private void OnTransferEventHandler(GameObject go)
    {
        UIConfirmController.CreateWithText(OnSureTransfer, null, LanguageManager.GetInstance().GetText("dialog_society_tranfer_prompt_tip"));
    }

    /// <summary>
    /// Confirm callback of the transfer prompt; the transfer is only requested after the player
    /// accepts.
    /// </summary>
    private void OnSureTransfer(GameObject go)
    {
        SocietyManager.GetInstance().PullSocietyTransfer(myId_);
        this.gameObject.SetActive(false);
    }
    
    private void OnVisitEventHandler(GameObject go)
    {
        //参观好友页面
        BJDebug.Log("todo: 参观");
        // The current page is recorded as the return step only when no guide is running; the
        // friend data for the target id is requested either way.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new SocietyPage());
        }
        FriendManager.GetInstance().FetchFriendData(myId_);
        this.gameObject.SetActive(false);
    }

    private void OnDownEventHandler(GameObject go)
    {
        BJDebug.Log("todo: 降职");
        SocietyManager.GetInstance().PullSocietyDemotion(myId_);
        this.gameObject.SetActive(false);
    }

    private void OnUpEventHandler(GameObject go)
    {
        BJDebug.Log("todo : 升职");
        int len = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyViceOwners().Count;
        // When the vice-owner count equals the configured maximum, an info panel is shown, no
        // request is sent and the menu stays open.
        if(len == GlobalConfigManager.MaxNumOfSocietyViceLord)
        {
            UIConfirmController.CreateInfoPanel(null, LanguageManager.GetInstance().GetText("society_max_vice_owner_tip"));
            return;
        }
        SocietyManager.GetInstance().PullSocietyUpgrade(myId_);
        this.gameObject.SetActive(false);
    }

    private void OnKickEventHandler(GameObject go)
    {
        BJDebug.Log("todo : 踢出");
        UIConfirmController.CreateWithText(OnSureKick, null, LanguageManager.GetInstance().GetText("dialog_society_kick_tip"));
    }

    private void OnSureKick(GameObject go)
    {
        SocietyManager.GetInstance().pullSocietyKick(myId_);
        this.gameObject.SetActive(false);
    }

    public void InActive()
    {
        this.gameObject.SetActive(false);
    }
}
