/*
 * Notice tab that fetches the server list and shows the returned notice as HTML. Awake subscribes
 * to the tab's NextFrame and ActiveTab events, and NextFrame sends the server-list request. On
 * success the notice and server list are stored in SessionManager, then RefreshUI shows either the
 * notice or the tab's no-data panel. Link clicks inside the HTML reach onLinkClicked, which opens
 * the link's URL.
 */
using System;
using System.Text;
using UnityEngine;

using MiniJson;
using HTMLEngine.NGUI;

[RequireComponent(typeof(TabItemController))]
public class NoticeController : MonoBehaviour {
    const string GUI_PATH = "GUI/Help/NoticePanel";
    const string demo0 = "";

    public Transform contentTrans;
    public UIScrollView contentDragPanel;
    public GameObject paperBg;
    NGUIHTML html;
    SocketNetCommand loadCommand_;
    TabItemController root_;

    void Awake() {
        root_ = gameObject.GetComponent<TabItemController>();
        // Both listeners are keyed by this component's instance id.
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
    }

    /// <summary>
    /// Matches the LinkFunctionName set in InitUI, with this component set as the link receiver; a
    /// sender without NGUILinkText is ignored.
    /// </summary>
    internal void onLinkClicked(GameObject senderGo) {
        NGUILinkText lText = senderGo.GetComponent<NGUILinkText>();
        if (lText != null) {
            SocialManager.GetInstance().GoURL(lText.linkText);
        }
    }

    /// <summary>
    /// Runs on every refresh that has content, so the logger, device and link settings are
    /// registered again each time; the HTML is cleared here before the caller sets it.
    /// </summary>
    void InitUI() {
        html = GetComponentInChildren<NGUIHTML>();

        html.linkReceiver = this;
        HTMLEngine.HtEngine.RegisterLogger(new HTMLEngine.Unity3D.Unity3DLogger());
        HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());
        HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtColor.Parse("#FF4444");
        HTMLEngine.HtEngine.LinkPressedFactor = 0.5f;
        HTMLEngine.HtEngine.LinkFunctionName = "onLinkClicked";
        html.html = string.Empty;
    }

    public void NextFrame(GameObject go) {        
        GetServerList();
    }

    void ActiveTab(GameObject go) {
    }

    void RefreshUI() {
        string raw = SessionManager.GetInstance().GetNotice().ToString();
        // An empty notice hides the paper background and shows the no-data panel instead of
        // rendering anything.
        if (raw.Equals(null) || raw.Equals(string.Empty)) {
            paperBg.SetActive(false);
            root_.AddNoDataPanel();
            return;
        } else {
            paperBg.SetActive(true);
            root_.RemoveNoDataPanel();
        }
        InitUI();
        html.html = raw;
        // Scrolls back to the start once the new content is set.
        contentDragPanel.ResetPosition();
    }

    #region Net
    void GetServerList() {
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_GET_SERVERS, new SystemDelegate.NetDelegate(GetServerSuccess), new SystemDelegate.NetDelegate(GetServerFail));
        loadCommand_.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        loadCommand_.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        loadCommand_.UnAddGID();
        loadCommand_.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        loadCommand_.AddField("lang", LanguageManager.GetInstance().GetLanguage());
        loadCommand_.AddField("versionCode", GamePlatform.GetInstance().GetVersion());
        // loginId is sent only when the session has one, while areaId, lang and versionCode are
        // always added.
        if (SessionManager.GetInstance().HasLoginId()) {
            loadCommand_.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        }
        SocketManager.GetInstance().Send(loadCommand_);
    }

    void GetServerSuccess(JsonValue jsonData) {
        // A missing notice leaves the notice stored by an earlier call in place, and RefreshUI
        // then shows that one.
        if (!jsonData.Get("notice").IsNull()) {
            SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
        }
        SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
        RefreshUI();
    }

    void GetServerFail(JsonValue jsonData) {
    }
    #endregion
}
