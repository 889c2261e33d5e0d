/*
 * Runs the society description tab. It shows the society name and description, fetches the current
 * description once from the server, and sends edits back. Create instantiates the prefab, so Awake
 * runs first and subscribes OnRequest to the "NextFrame" event. Init then fills in the labels from
 * SocietyManager's cached info. The server reply overwrites the label and is also handed to
 * SocietyManager through FlushDescReset. Renaming opens ResetNameController, but only if the
 * knapsack holds a name reset card.
 */
using UnityEngine;
using MiniJson;

public class SocietyDescribeController : TabItemController
{

    public UILabel lbHeadDesc;
    public UILabel lbBtnUpdate;
    public UILabel lbDesc;

    public LanguageSocietyTextPair lbNameIntro;
    public UILabel lbNameTxt;             // 行会名称
    public LanguageSocietyTextPair lbResetName;
    public GameObject resetNameBtn;             // 行会名称改名按钮

    private TabItemController root_;
    private static string GUI_PATH = "Society/SocietyDescPanel";

    /// <summary>
    /// Becomes true after the first successful pull; from then on OnRequest sends nothing.
    /// </summary>
    private bool isRequest_ = false;

    public static SocietyDescribeController Create()
    {
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SocietyDescribeController sc = go.GetComponent<SocietyDescribeController>();
        sc.Init();
        return sc;
    }

    void Awake()
    {
        // This component is itself a TabItemController, so root_ is the tab on this object whose
        // "NextFrame" event starts the pull.
        root_ = this.gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, base.GetInstanceID().ToString());
    }

    public void Init()
    {
        lbHeadDesc.text = LanguageManager.GetInstance().GetText("dialog_society_describe_title");
        lbBtnUpdate.text = LanguageManager.GetInstance().GetText("dialog_suit_button_equip");

        string strDesc = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyDesc();

        lbNameIntro.Refresh();
        lbResetName.Refresh();
        lbNameTxt.text = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
        UIEventListener.Get(resetNameBtn).onClick = OnResetName;
        
        // Shows the cached description until the server reply replaces it.
        InitDescLabel(strDesc);

        // Keeps the name label in step when the society info is edited, for example after a
        // rename.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_INFO_EDIT_EVENT",() => {
            lbNameTxt.text = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
        }, base.GetInstanceID().ToString());
    }

    public void NextFrame(GameObject go) { OnRequest(); }

    public void OnPermissonCheck()
    {
		// Turning the colliders off stops taps on the description label and on the update button.
		BoxCollider bcDesc = lbDesc.gameObject.GetComponent<BoxCollider>();
		BoxCollider bcBTN = lbBtnUpdate.transform.parent.gameObject.GetComponent<BoxCollider>();

        // 只有会长和副会长有修改权限
        if (SocietyManager.GetInstance().GetMySocietyDuty() != (int)SocietyDutys.duty_normal_member)
        {
			bcDesc.enabled = true;
			bcBTN.enabled = true;
        }
        else 
        {
			bcDesc.enabled = false;
			bcBTN.enabled = false;
        }
    }


    public void InitDescLabel(string strDesc)
    {
        // The default text is used when either the given description or the current label text is
        // empty; otherwise the given description is shown.
        if (strDesc == string.Empty || lbDesc.text == string.Empty)
        {
            lbDesc.text = LanguageManager.GetInstance().GetText("dialog_society_describe_default_desc");
        }
        else
        {
            lbDesc.text = strDesc;
        }
    }
    
    /////////////////////////////////////////////////////////////////
    //  网络请求
    ////////////////////////////////////////////////////////////////

    public void OnRequest()
    {
        // Until a request succeeds, every NextFrame event sends the pull again.
        if (isRequest_) { return; }

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_DESC_PULL, OnRequestSuccess);
        command.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        command.AddField("societyId", SocietyManager.GetInstance().GetMySocietyId());
        command.UseSign();
        SocketManager.GetInstance().Send(command);
    }

    void OnRequestSuccess(JsonValue jsondata)
    {
        isRequest_ = true;
        InitDescLabel(jsondata.Get("des").GetString());
        // Passes the fetched description to SocietyManager's cached info as well.
        SocietyManager.GetInstance().FlushDescReset(jsondata.Get("des").GetString());
    }

    void OnRequsetFail(JsonValue jsondata)
    {
        int statusCode = NetUtility.GetStatusCode(jsondata);
        if (statusCode == NetStatusCode.DATA_IS_NEW)
        {
            BJDebug.Log("描述是最新的!");
        }
    }


    public void BtnUpdateSocietyDesc()
    {
        OnUpdateSocietyDesc();
    }

    public void OnUpdateSocietyDesc()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SOCIETY_DESC_UPDATE, OnUpdateSocietyDescSuccess, OnUpdateSocietyDescFail);
        command.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        // The text sent is whatever the description label holds at the moment of the call.
        command.AddField("des", lbDesc.text);
        SocketManager.GetInstance().Send(command);
    }

    void OnUpdateSocietyDescSuccess(JsonValue jsondata)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_describe_update_success"));
    }

    void OnUpdateSocietyDescFail(JsonValue jsondata)
    {        
        int statusCode = NetUtility.GetStatusCode(jsondata);
        // Known status codes are mapped to tips; any other failure code shows nothing.
        if (statusCode == NetStatusCode.NOT_ENOUGH_PERMISSION)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_not_enough_permission"));
        }
        else if (statusCode == 3005)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_describe_long"));
        }
        else if (statusCode == NetStatusCode.SOCIETY_DESC_SENSITIVE)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_describe_sensitive"));
        }
    }

    private void OnResetName(GameObject go)
    {
        // The rename dialog opens only if the knapsack holds a name reset card; otherwise a tip is
        // shown.
        if (KnapsackManager.GetInstance().HasItem(KnapsackType.NameResetCard))
        {
            ResetNameController.CreateForSociety();
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_reset_card"));
        }
        
    }
}
