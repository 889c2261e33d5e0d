/*
 * Drives the chat panel. It creates the panel from a prefab, fills in the labels, and shows one
 * channel at a time using ChatManager's cached lists. Each tab switch goes through Load, which
 * rebuilds both the message list and the chatter list. Update polls the server, with one request
 * at a time, and appends only messages not yet marked read. SendChat checks the input, shows the
 * message at once, stores it in ChatManager and sends it over the socket. When translation is
 * enabled, a successful send starts coroutines that send a translated copy for each other enabled
 * language. Closing restores what Init hid and then runs the optional callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using System.Text.RegularExpressions;

public class ChatController : UIComponent
{
    private const string GUI_PATH = "GUI/Chat/ChatPanel";

    /// <summary>
    /// Polling pause in seconds after each pull, used when the configured interval is zero or
    /// negative.
    /// </summary>
    private const int LOAD_TIME_STEP = 5;

    private const string TAB_NORMAL = "liaotian_btn_tabe02";
    /// <summary>
    /// Sprite names swapped onto tab buttons by SelectTab to show which tab is pressed.
    /// </summary>
    private const string TAB_PRESSED = "liaotian_btn_tabe01";

    /// <summary>
    /// Pads each item name to seven digits, so string order matches numeric order for every index
    /// below 10,000,000.
    /// </summary>
    private const string CHAT_CONTENT_NAME_FORMAT = "{0:0000000}";

    /// <summary>
    /// Starting value for currentIndex_. The first item shown after Load is named "8999999", the
    /// next "8999998", and so on.
    /// </summary>
    private const int CHAT_MAX = 9000000;

    //--------------------------------------------------------------
    public Transform worldLabelTrans;
    public Transform privateChatTrans;
    public Transform unionTrans;
    public Transform systemTrans;
    public Transform sendTrans;
    public UIInput chatUIInput;
    public UIGrid chatterGrid;
    public UITable chatContentTable;
    public GameObject[] tabObjs;
    public GameObject chatObject;
    public Transform chatContainer;
    public GameObject offsetObj;

    //--------------------------------------------------------------
    private List<ChatContentListItemController> chatContentData_ = new List<ChatContentListItemController>();
    private List<ChatterListItemController> chatterData_ = new List<ChatterListItemController>();
    private ChatType currentType_;
    private ChatterInfo currentChatter_;
    /// <summary>
    /// True while a pull request is in flight or its wait is still running. It keeps Update from
    /// sending a second request.
    /// </summary>
    private bool isLoading_;
    /// <summary>
    /// Counts down once for every message item created, so each new item's name sorts before the
    /// previous one.
    /// </summary>
    private int currentIndex_;
    /// <summary>
    /// Set when the panel was opened from the main screen. Init and OnClose then run the matching
    /// hide and show navigator commands.
    /// </summary>
    private bool isFromMainOpen_;
    private SystemDelegate.VoidDelegate callback_;
    /// <summary>
    /// Snapshot of the last attempted send. ChatOtherLan and showWWW read it later, after the input
    /// has been reset.
    /// </summary>
    private string content_;
    private ChatType contentType_;
    private ChatterInfo contentChatter_;

    /// <summary>
    /// Shared by all instances. Setting it to false stops Update from starting new pulls.
    /// </summary>
    public static bool canRefrush = true;


    /// <summary>
    /// Instantiates the prefab from Resources, takes its ChatController and runs Init before
    /// returning it.
    /// </summary>
    public static ChatController Create(bool isFromMainOpen = true)
    {
        GameObject ui = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        ChatController controller = ui.GetComponent<ChatController>();
        controller.Init(isFromMainOpen);
        return controller;
    }
    public override void NextFrame()
    {
        offsetObj.SetActive(true);
    }

    public void SetCallBack(SystemDelegate.VoidDelegate callback)
    {
        this.callback_ = callback;
    }

    /// <summary>
    /// Must run before use. It resets the polling flag, hides the main screen's chat widget, fills
    /// the labels and input hint, and finally loads the World tab.
    /// </summary>
    public void Init(bool isFromMainOpen)
    {
        isLoading_ = false;
        isFromMainOpen_ = isFromMainOpen;

        if (UIManager.GetInstance().chatWidget_ != null)
        {
            UIManager.GetInstance().chatWidget_.gameObject.SetActive(false);
        }
        if (isFromMainOpen_)
        {
            NavigatorManager.GetInstance().RunCommand(
                NavigatorManager.BASE_COMMAND_NOT_DISPLAY_CHAT
            );
        }


        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_label_world_chat"), 
            worldLabelTrans
        );
        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_label_private_chat"), 
            privateChatTrans
        );
        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_label_union_chat"), 
            unionTrans
        );
        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_label_system_chat"), 
            systemTrans
        );
        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_label_send"), 
            sendTrans
        );

        chatUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_chat_input_notify");
        // The hint is dimmed to 0.8 alpha; OnTouchInput brings it back to full alpha once the
        // player touches the input.
        chatUIInput.label.alpha = 0.8f;
        chatUIInput.characterLimit = GlobalConfigManager.ChatContentMaxCount;

        Load(ChatType.World);
    }

    /// <summary>
    /// Remembers the target chatter. If the private tab is already open only the UI is refreshed;
    /// otherwise the tab is fully reloaded.
    /// </summary>
    public void GoPrivateChat(ChatterInfo chatter)
    {
        currentChatter_ = chatter;
        if (currentType_ == ChatType.PrivateChat)
        {
            RefreshUI();
            return;
        }
        Load(ChatType.PrivateChat);
    }

    //-------------------------------------------------------------------
    // Assets
    //------------------------------------------------------------------- 
    public void Load(ChatType chatType)
    {
        // Tab buttons must be ordered to match the enum values starting at 1, so a chat type with
        // value 1 picks tabObjs[0].
        Load(tabObjs[(int)chatType - 1], chatType);
    }

    /// <summary>
    /// Guild chat is refused with a tip when the player has not joined one; the tab and current
    /// type then stay unchanged. Otherwise the message list is rebuilt from ChatManager, and each
    /// message is marked read so later pulls do not add it again.
    /// </summary>
    public void Load(GameObject target, ChatType chatType)
    {
        // 如果是家族
        if (chatType == ChatType.Society)
        {
            if (!SocietyManager.GetInstance().IsJoinSociety())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_chat_not_join_society"));
                return;
            }

            LoadSociety();
        }

        OnTab(target);
        currentType_ = chatType;
        // Clear Content List
        foreach (ChatContentListItemController chatController in chatContentData_)
        {
            chatController.End();
        }
        chatContentData_.Clear();

        List<ChatInfo> dataList = ChatManager.GetInstance().GetData(currentType_);
        // Numbering restarts on every reload, so names only need to be unique within one list.
        currentIndex_ = CHAT_MAX;
        foreach (ChatInfo chatInfo in dataList)
        {
            currentIndex_ -= 1;
            chatInfo.SetRead();

            chatContentData_.Add(
                ChatContentListItemController.Create(
                chatInfo,
                string.Format(CHAT_CONTENT_NAME_FORMAT, currentIndex_),
                chatContentTable.gameObject));
        }
        chatContentTable.Reposition();
        RefreshChatters();
        RefreshUI();
    }

    /// <summary>
    /// Registers a one-shot listener under this instance's id, then asks SocietyManager for fresh
    /// guild data. When it arrives, the guild's chatters are updated in ChatManager, the listener
    /// removes itself, and the chatter list is rebuilt.
    /// </summary>
    private void LoadSociety()
    {
        SocietyManager.GetInstance().AddEventListener(
            "SOCIETY_OPEN_SIGNIN", 
            delegate() {
                ChatManager.GetInstance().UpdateSocietyChatters(SocietyManager.GetInstance().GetSocietyInfo());    
                SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_SIGNIN", GetInstanceID().ToString());
                RefreshChatters();
            },
            GetInstanceID().ToString()
        );
        SocietyManager.GetInstance().PullMySocietyInfo();
    }

    /// <summary>
    /// Destroys the current chatter items and recreates them from ChatManager for the current type.
    /// Clicking an item opens a private chat with that chatter.
    /// </summary>
    private void RefreshChatters()
    {
        // Clear Chatter List
        foreach (ChatterListItemController chatController in chatterData_)
        {
            chatController.End();
        }
        chatterData_.Clear();
        List<ChatterInfo> dataList = ChatManager.GetInstance().GetChatterData(currentType_);
        BJDebug.Log("Count:" + dataList.Count);
        foreach (ChatterInfo chatterInfo in dataList)
        {
            chatterData_.Add(ChatterListItemController.Create(
                chatterInfo, 
                delegate(ChatterInfo chatter) {
                GoPrivateChat(chatter);
            }, 
                chatterGrid.gameObject));
        }
        chatterGrid.Reposition();
    }

    /// <summary>
    /// Hides the input area only on the System tab, where OnChat also does nothing.
    /// </summary>
    public void RefreshUI()
    {
        int typeVal = (int)currentType_;
        Color typeColor = ColorsFactory.GetInstance().GetChatColor(typeVal);
        switch (currentType_)
        {
        case ChatType.World:
            NGUITools.SetActive(chatObject, true);
            break;
        case ChatType.Society:
            NGUITools.SetActive(chatObject, true);
            break;
        case ChatType.System:
            NGUITools.SetActive(chatObject, false);
            break;
        case ChatType.PrivateChat:
            NGUITools.SetActive(chatObject, true);
            break;
        }
    }

    public void OnWorld(GameObject target)
    {
        Load(ChatType.World);
    }

    public void OnPrivateChat(GameObject target)
    {
        Load(ChatType.PrivateChat);
    }

    public void OnUnion(GameObject target)
    {
        Load(ChatType.Society);
    }

    public void OnSystem(GameObject target)
    {
        Load(ChatType.System);
    }

    /// <summary>
    /// Presses the tab that matches target and releases every other tab. Tabs without a UISprite
    /// child are skipped.
    /// </summary>
    private void OnTab(GameObject target)
    {
        foreach (GameObject tabObj in tabObjs)
        {
            if (tabObj == target)
            {
                SelectTab(tabObj, true);
            }
            else
            {
                SelectTab(tabObj, false);
            }
        }
    }

    private void SelectTab(GameObject tabObj, bool isSelect)
    {
        UISprite sprite = tabObj.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = isSelect ? TAB_PRESSED : TAB_NORMAL;
        }
    }

    /// <summary>
    /// Send button handler. System messages cannot be sent. Private chat needs a selected chatter,
    /// otherwise a tip is shown.
    /// </summary>
    public void OnChat()
    {
        switch (currentType_)
        {
        case ChatType.World:
            SendChat();
            break;
        case ChatType.Society:
            SendChat();
            break;
        case ChatType.System:
            break;
        case ChatType.PrivateChat:
            if (currentChatter_ == null)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_chat_private_chat_limit_notify"));
            }
            else
            {
                SendChat();
            }
            break;
        }
    }

    /// <summary>
    /// Takes a snapshot of the text, type and chatter before any checks. The message is rejected if
    /// it contains a backslash after escaping, if it is the unchanged hint text, if it is empty, or
    /// if the player is below the chat level.
    /// </summary>
    private void SendChat()
    {
        string content = HTUtility.EscapeSpecialString(chatUIInput.label.text);
        content_ = content;
        contentType_ = currentType_;
        contentChatter_ = currentChatter_;
        bool xg = false;
        foreach(char c in content.ToCharArray()){
            BJDebug.Log("isXg : " + c);
            if(c == '\\'){
                xg = true;
                break;
            }
        }
        if(xg){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_illegal_character"));
            return;
        }

        if (LanguageManager.GetInstance().GetText("dialog_chat_input_notify").Equals(content))
        {
            return;
        }
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfChat)
        {
            WeakTipController.Create(string.Format(
                LanguageManager.GetInstance().GetText("dialog_chatting_no_enough_level"),
                GlobalConfigManager.BaseLevelOfChat));
            return;
        }

        // The GUID lets ChatInfo.Equals tell this message apart from the server's copies.
        ChatInfo data = new ChatInfo();
        data.SetID(PlatformUtility.GenerateGUID());
        data.SetFromGpId(PlayerInfo.GetInstance().GetUserId());
        data.SetFromName(PlayerInfo.GetInstance().GetUserName());
        data.SetFromLevel(PlayerInfo.GetInstance().GetLevel());
        data.SetFromIcon(PlayerInfo.GetInstance().GetIcon());
        data.SetChatType(currentType_);
        data.SetContent(content);
        data.SetTime(GameManager.GetInstance().GetCurrentTime());
        data.SetLang(LanguageManager.GetInstance().GetLanguage());
        // Marked read before it is added to ChatManager, so a later pull does not show it a second
        // time.
        data.SetRead();
        if (currentType_ == ChatType.PrivateChat)
        {
            data.SetToGpId(currentChatter_.GetGpId());
            data.SetToName(currentChatter_.GetName());
        }
        ChatManager.GetInstance().AddChat(data);

        // Add to show list
        currentIndex_ -= 1;
        chatContentData_.Add(
            ChatContentListItemController.Create(
            data,
            string.Format(CHAT_CONTENT_NAME_FORMAT, currentIndex_),
            chatContentTable.gameObject
        )
        );
        chatContentTable.Reposition();
        if (currentType_ == ChatType.PrivateChat)
        {
            // A private-chat copy of the chatter is added to the on-screen list only when
            // ChatManager does not know it yet. It is then passed to AddToChatterData in either
            // case.
            ChatterInfo chatter = currentChatter_.Copy();
            chatter.SetChatType(ChatType.PrivateChat);
            if (!ChatManager.GetInstance().HasChatterData(chatter))
            {
                chatterData_.Add(
                    ChatterListItemController.Create(
                    chatter,
                    delegate(ChatterInfo c) {
                    GoPrivateChat(c);
                },
                    chatterGrid.gameObject
                )
                );
                chatterGrid.Reposition();
            }
            ChatManager.GetInstance().AddToChatterData(chatter);
        }
        // Puts the dimmed hint back into the input label.
        ResetChatInput();
       

        SocketNetCommand loadCommand = new SocketNetCommand(
            this, 
            NetProtocol.ON_CHAT_SEND,
            SendChatSuccess,
            SendChatFail
            );
        loadCommand.AddField("chat", data.ToJson());
        SocketManager.GetInstance().Send(loadCommand);
    }

    /// <summary>
    /// Translation only starts after the server accepts the original message.
    /// </summary>
    void SendChatSuccess(JsonValue jsonData)
    {
        if (GlobalConfigManager.IsOpenChatTranlate)
        {
            ChatOtherLan();
        }
    }
    /// <summary>
    /// Only the message-too-long status code shows a tip, with the configured character limit
    /// filled in. Other failures are silent.
    /// </summary>
    private void SendChatFail(JsonValue jsonData)
    {
        int errorCode = NetUtility.GetStatusCode(jsonData);
        if (errorCode == (int)SOCIETY_STATUS.SOCIETY_STATUS_MSG_FULL_WORD)
        {
            WeakTipController.Create(string.Format(
                LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"),
                GlobalConfigManager.ChatContentMaxCount));
        }
    }

    //向 google 发送翻译指令
    public void ChatOtherLan()
    {

        string url = "http://translate.google.cn/?langpair={0}&text={1}";
        string sendUrl = null;
        foreach (Language emum in System.Enum.GetValues(typeof(Language)))
        {
            LanguageType type = LanguageType.GetLangByType(emum);
            if (!type.GetEnable())
            {
                continue;
            }

            if (type.GetGameLang() == LanguageManager.GetInstance().GetLanguage())
            {
                continue;
            }
            sendUrl = string.Format(url, "auto" + "|" + type.GetTranlateLang(), ToUrlEncode(content_));
            StartCoroutine(showWWW(sendUrl, type.GetGameLang()));

        }
    }


    /// <summary>
    /// The channel and chatter are read before the first yield, so a later send cannot change them.
    /// An error that is null or empty counts as success. The regex takes the inner text of the
    /// first span nested in the result_box span. The translation is escaped, tagged with the target
    /// game language, and sent without blocking and without a fail handler. It is not added to
    /// ChatManager locally.
    /// </summary>
    IEnumerator showWWW(string url, string Lang)
    {
        ChatType chatType = contentType_;
        ChatterInfo chatter = contentChatter_;
        WWW reqUrl = new WWW(url);
        yield return reqUrl;
        if(reqUrl.error == null || reqUrl.error == ""){

            string trText = reqUrl.text;
            reqUrl.Dispose();

            string chatRegex = @"<\s*?span id=result_box[^>]*><\s*?span[^>]*>([\s\S]*?)</\s*?span\s*?>" ;
            Regex regex = new Regex(@chatRegex);


            if (regex.IsMatch( trText))
            {

                Match m = regex.Match(trText);

                string lan = HTUtility.EscapeSpecialString(m.Groups[1].ToString());
                ChatInfo chat = new ChatInfo();
                chat.SetID(PlatformUtility.GenerateGUID());
                chat.SetFromGpId(PlayerInfo.GetInstance().GetUserId());
                chat.SetFromName(PlayerInfo.GetInstance().GetUserName());
                chat.SetFromLevel(PlayerInfo.GetInstance().GetLevel());
                chat.SetFromIcon(PlayerInfo.GetInstance().GetIcon());
                // The channel and chatter are the ones in use when the original message was sent,
                // so switching tabs in between does not change where the copy goes.
                chat.SetChatType(chatType);
                chat.SetContent(lan);
                chat.SetTime(GameManager.GetInstance().GetCurrentTime());
                chat.SetLang(Lang);
                chat.SetRead();
                if (chatType == ChatType.PrivateChat)
                {
                    chat.SetToGpId(chatter.GetGpId());
                    chat.SetToName(chatter.GetName());
                }
      
                SocketNetCommand loadCommand = new SocketNetCommand(
                    this, NetProtocol.ON_CHAT_SEND,
                    SendOtherChatSuccess);
                loadCommand.AddField("chat", chat.ToJson());
                loadCommand.SetIsBlock(false);
                SocketManager.GetInstance().Send(loadCommand);

            }

        }
    }

    void SendOtherChatSuccess(JsonValue jsonData){

    }


    /// <summary>
    /// Converts the text to UTF-8 and goes byte by byte. ASCII letters and digits are kept, and
    /// every other byte becomes "%" plus its lowercase hex. For example "a b" becomes "a%20b".
    /// </summary>
    public string ToUrlEncode(string strCode)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strCode);
        System.Text.RegularExpressions.Regex regKey = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9]+$");
        for (int i = 0; i < byStr.Length; i++)
        {
            string strBy = System.Convert.ToChar(byStr[i]).ToString();
            if (regKey.IsMatch(strBy))
            {
                //是字母或者数字则不进行转换  
                sb.Append(strBy);
            }
            else
            {
                sb.Append("%" + System.Convert.ToString(byStr[i], 16));
            }
        }
        return (sb.ToString());
    }

    public void ResetChatInput()
    {
        chatUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_chat_input_notify");
        chatUIInput.label.alpha = 0.8f;
    }

    //-------------------------------------------------------------------
    // Close
    //------------------------------------------------------------------- 
    public override void BackEnd()
    {
        OnClose();
    }

    /// <summary>
    /// Undoes Init: if opened from the main screen, shows chat on it again, re-enables the chat
    /// widget, runs the callback, and then ends the panel.
    /// </summary>
    public void OnClose()
    {
        if (isFromMainOpen_)
        {
            NavigatorManager.GetInstance().RunCommand(
                NavigatorManager.BASE_COMMAND_DISPLAY_CHAT
            );
        }
        if (UIManager.GetInstance().chatWidget_ != null)
        {
            UIManager.GetInstance().chatWidget_.gameObject.SetActive(true);
        }

        if (callback_ != null)
        {
            callback_();
        }

        End();
    }
    public void OnTouchInput()
    {
        chatUIInput.label.alpha = 1f;
    }

    //-------------------------------------------------------------------
    // Update
    //------------------------------------------------------------------- 
    public void Update()
    {
        if (isLoading_ || canRefrush == false )
        {
            return;
        }
        isLoading_ = true;
        PullChat();
    }
    
    /// <summary>
    /// The pull is non-blocking and turns off global handling, so background polling does not
    /// disturb the rest of the UI.
    /// </summary>
    public void PullChat()
    {
        SocketNetCommand loadCommand = new SocketNetCommand(
            this, 
            NetProtocol.ON_CHAT_LOAD,
            PullSuccess,
            PullFail
            );
        loadCommand.SetIsBlock(false);
        loadCommand.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(loadCommand);
    }

    /// <summary>
    /// Merges the server's messages into ChatManager, then shows only the unread ones for the
    /// current tab. When ChatMaxCount is positive, the oldest item is dropped each time the list
    /// goes over it. With a limit of 50, adding a 51st item removes item 0. Success and failure
    /// both end in FinishPullChat.
    /// </summary>
    private void PullSuccess(JsonValue jsonData)
    {
        
        if (!jsonData.Get("chat").IsNull())
        {
            ChatManager.GetInstance().Load(jsonData.Get("chat"));
            List<ChatInfo> dataList = ChatManager.GetInstance().GetData(currentType_);
            foreach (ChatInfo chatInfo in dataList)
            {
                if (!chatInfo.IsRead())
                {
                    currentIndex_ -= 1;
                    chatInfo.SetRead();
                    chatContentData_.Add(
                        ChatContentListItemController.Create(
                        chatInfo,
                        string.Format(CHAT_CONTENT_NAME_FORMAT, currentIndex_),
                        chatContentTable.gameObject
                    )
                    );
                           
                    if (chatContentData_.Count > GlobalConfigManager.ChatMaxCount 
                        && GlobalConfigManager.ChatMaxCount > 0)
                    {
                        ChatContentListItemController prev = chatContentData_[0];
                        prev.End();
                        chatContentData_.RemoveAt(0);
                    }
                }
            }
            chatContentTable.repositionNow = true;
            RefreshChatters();
            System.GC.Collect ();
        }
        FinishPullChat();
    }

    private void PullFail(JsonValue jsonData)
    {
        FinishPullChat();
    }

    public void FinishPullChat()
    {
        StartCoroutine(FinishPullChatCallback());
    }

    /// <summary>
    /// Waits the configured interval, or 5 seconds if that is zero or negative, and then allows the
    /// next pull.
    /// </summary>
    public IEnumerator FinishPullChatCallback()
    {
        int timeInterval = LOAD_TIME_STEP;
        if (GlobalConfigManager.ChatLoadTimeInterval > 0)
        {
            timeInterval = GlobalConfigManager.ChatLoadTimeInterval;
        }
        BJDebug.Log("[ChatController] Time interval: " + timeInterval);
        yield return new WaitForSeconds(timeInterval);
        isLoading_ = false;
    }
}
