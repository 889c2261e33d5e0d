/*
 * Opens a panel for sending a message to a society's members; Create loads it from a resource
 * prefab and runs Init. Init localizes the texts, shows a faded placeholder and caps the input
 * length. A coroutine then repeats every half second to update the remaining-character tip. OnSend
 * refuses the placeholder or overlong text, and otherwise sends the escaped text over the socket.
 * Success shows a tip and closes the panel; a sensitive-word failure shows its own tip.
 */
using System.Collections;
using UnityEngine;

public class SocietySendMsgController : UIMaskComponent
{
    public Transform titleTrans;
    public Transform sendLabelTrans;
    public UIInput contentUIInput;
    public Transform tipLabelTrans;
    
    private SocietyInfo society_;

    private static string GUI_PATH = "Society/SocietySendMsgPanel";
    private static string RECEIVER_FORMAT = "{0}: [e98e3a]{1}[-]";

    public static SocietySendMsgController Create(SocietyInfo society)
    {
        GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SocietySendMsgController controller = go.GetComponent<SocietySendMsgController>();
        controller.Init(society);
        return controller;
    }

    public void Init(SocietyInfo society)
    {
        society_ = society;

        var t1 = string.Format(LanguageManager.GetInstance().GetText("dialog_society_members_de"), society_.GetSocietyName());        
        NGUIUtility.SetLabelText(t1,titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_send"), sendLabelTrans);
        contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify");
        // The placeholder is drawn at 0.8 alpha; OnTouchInput restores full alpha once the player
        // touches the input.
        Color c = contentUIInput.label.color;
        c.a = 0.8f;
        contentUIInput.label.color = c;
        // The character limit and the remaining-count tip both use the same configured maximum.
        contentUIInput.characterLimit = GlobalConfigManager.MsgContentMaxCount;
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount), tipLabelTrans);
        JudgeWordCount();
    }

    public override void Start()
    {
        base.Start();
    }

    public void JudgeWordCount()
    {
        StartCoroutine(JudgeWordCountStep());
    }

    public IEnumerator JudgeWordCountStep()
    {
        yield return new WaitForSeconds(0.5f);
        // While the label still equals the placeholder, the tip shows the full limit. Otherwise it
        // shows the limit minus the typed length, e.g. limit 100 and 30 characters give 70.
        if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
        {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount), tipLabelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length), tipLabelTrans);
        }        
        // Calling JudgeWordCount starts a new coroutine, so this repeats with one half-second wait
        // per pass.
        JudgeWordCount();
    }

    public void OnSend()
    {
        // An input whose label still reads as the placeholder counts as nothing to send.
        if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
        {
            return;
        }

        // A negative remainder means the text is over the limit, e.g. limit 100 and 105 characters
        // give -5.
        if ((GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length) < 0)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"), GlobalConfigManager.MsgContentMaxCount));
            return;
        }

        SocketNetCommand sender = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_SEND_MSG,
            SendMsgSuccess,
            SendMsgFail
            );
        // The input value is escaped and sent as the content.
        sender.AddField("content", MiniJson.JsonUtility.EscapeJavascriptString(contentUIInput.text));
        SocketManager.GetInstance().Send(sender);
    }

    private void SendMsgSuccess(MiniJson.JsonValue jsonData)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_notify"));
        // With more than two UI layers open the panel closes through EndWithMask, otherwise
        // through End; OnClose follows the same rule.
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            EndWithMask();
        }
        else
        {
            End();
        }
    }

    private void SendMsgFail(MiniJson.JsonValue jsonData)
    {
        int resultCode = NetUtility.GetStatusCode(jsonData);

        // Other failure codes show nothing here.
        if (resultCode == NetStatusCode.MSG_CONTAIN_SENSITIVE)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_sensitive_notify"));
        }        
    }

    public void OnTouchInput()
    {
        Color c = contentUIInput.label.color;
        c.a = 1f;
        contentUIInput.label.color = c;
    }

    private void OnClose()
    {
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            EndWithMask();
        }
        else
        {
            End();
        }
    }
}
