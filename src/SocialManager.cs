/*
 * Wraps the Facebook SDK as a lazily created singleton: login with a permission set chosen by
 * whether the Facebook app is installed, photo posts, feed dialogs, app requests and friend
 * lookup. Public actions that need a session call Login and return when no user is logged in, so
 * the caller must retry after login. Result callbacks show a localized tip and report shares,
 * invite tasks and friend ids to the game server through SocketManager commands.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;

public class SocialManager {

	public static string FACEBOOK_SECOND_PERMISSIONS = "basic_info,publish_actions";
    public static string FACEBOOK_PERMISSIONS = "public_profile,user_friends,publish_actions";//permission
 
    private static string fbPackName = "com.facebook.katana";

	private static SocialManager instance_ = null;

	/// <summary>
	/// Created on first call and reused afterwards; it is not a MonoBehaviour, so it lives outside
	/// scenes.
	/// </summary>
	public static SocialManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new SocialManager();
		}

		return instance_;
	}

	public void Init()
	{
	}

	public bool IsLogined()
	{
		return FB.IsLoggedIn;
	}

	public void Login()
	{
        FB.Login(GetInstance().GetCurFBPermission(), FacebookLoginCallback);
	}

	public void FacebookLoginCallback(FBResult result)
	{
	}

    /// <summary>
    /// Picks FACEBOOK_SECOND_PERMISSIONS when MobileSDK reports the package in fbPackName as
    /// installed, otherwise FACEBOOK_PERMISSIONS; Login passes the result to FB.Login.
    /// </summary>
    public string GetCurFBPermission()
    {
        if (MobileSDK.IsInstallFB(fbPackName))
        {
            BJDebug.Log("[SocialManager]: "+ FACEBOOK_SECOND_PERMISSIONS);
            return FACEBOOK_SECOND_PERMISSIONS;
        }

        BJDebug.Log("[SocialManager]: " + FACEBOOK_PERMISSIONS);
        return FACEBOOK_PERMISSIONS;
    }

    public void PublishWithPic(WWWForm form)
    {
        if (!IsLogined())
        {
            // The upload is dropped, not queued: after login the player must share again.
            Login();
            return;
        }
        // Uploads the form to the user's photos; SocialShareController fills it with a PNG under
        // image and text under message.
        FB.API("me/photos", HttpMethod.POST, PublishWithPicCallback, form);
    }

    private void PublishWithPicCallback(FBResult result)
    {
        Debug.Log("PublishWithPicCallback:" + result.Text);
        // The server is told of the share before the result is checked, so the share is reported
        // on failure too.
        RequestShareToFB();

        if (result.Error == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_success_notify"));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_fail_notify"));
        }
    }

	public void Feed(string title, string message, string pictureUrl)
	{
        if (!IsLogined())
        {
            Login();
            return;
        }

		// The link and caption come from GlobalConfig; the empty dictionary is passed as
		// properties.
		string link = GlobalConfig.GetFBLinkUrl();
        BJDebug.LogCG("link: " + link);
		string mediaSource = GlobalConfig.GetPackageName();
		Dictionary<string, string[]> actionLinks = new Dictionary<string, string[]>();

        FB.Feed(
            FB.UserId,
			link: link, 
			linkName: title,
			linkCaption: mediaSource,
			linkDescription: message,
			picture: pictureUrl,
			mediaSource: String.Empty,
			actionName: String.Empty,
			actionLink: String.Empty,
			reference: String.Empty,
			properties: actionLinks,
			callback: FeedCallback);
	}

    private void FeedCallback(FBResult result)
    {
        Debug.Log("FeedCallback:" + result.Text);
        // Text that parses to null or to a JSON null leaves isCancelled false, so such results go
        // on to report the share and show a tip.
        MiniJson.JsonValue data = MiniJson.JsonUtility.ToObjectFromJS(result.Text);
        bool isCancelled = false;
        // A cancelled dialog stops here, so nothing is reported and no tip is shown.
        if (data != null && !data.IsNull())
            isCancelled = data.Get("cancelled").GetBoolean();
        if (isCancelled)
            return;

        RequestShareToFB();
        if (result.Error == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_success_notify"));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_fail_notify"));
        }
    }

	public void Like() {
		string fbPageId = GlobalConfig.GetFBPageID();
		// With no page ID configured nothing opens; otherwise the page URL is opened through
		// GoURL.
		if (fbPageId == String.Empty) {
			BJDebug.LogCG("Not Page ID, Please Add page ID");
			return;
		}

		GoURL("https://www.facebook.com/" + fbPageId);
	}

	/// <summary>
	/// As an iterator, its body, including the login check, runs only when the enumerator is
	/// advanced, for example by StartCoroutine; it ends right after starting the request.
	/// </summary>
	public IEnumerator GetFbFriends()
	{
        if (!IsLogined())
            yield break;
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic["fields"] = "friends";
		FB.API("/me", HttpMethod.GET, GetFbFriendsCallback, dic);
	}

    private void GetFbFriendsCallback(FBResult result)
    {
        Debug.Log("GetFbFriendsCallback:" + result.Text);

        if (result.Error != null)
        {
            return;
        }
        // Collects only each friend's id; for example, data [{id:'1'},{id:'2'}] becomes ['1','2'],
        // which is sent to the server with account type Facebook.
        MiniJson.JsonValue list = MiniJson.JsonValue.Array();
        MiniJson.JsonValue friends = MiniJson.JsonUtility.ToObjectFromJS(result.Text);
        MiniJson.JsonValue friendsArray = friends.Get("friends").Get("data");
        for (int i = 0; i < friendsArray.GetLength(); i++)
        {
            list.Add(friendsArray.Get(i).Get("id").GetString());
        }

        AddFbFriendInGame(list);
    }

    private void AddFbFriendInGame(MiniJson.JsonValue json)
    {
        Debug.Log("AddFbFriendInGame:fbid－－" + MiniJson.JsonUtility.ToString(json));
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ADD_FB_FRIEND, new SystemDelegate.NetDelegate(RequestRequestSuccess));
        command.AddField("accountType", AccountType.Facebook);
        command.AddField("accounts", json);
        // SetIsBlock(false) and SetDoGlobalHandle(false) are applied before sending; the reply is
        // only logged by RequestRequestSuccess.
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(command);
    }

    private void RequestRequestSuccess(MiniJson.JsonValue json)
    {
        BJDebug.LogCG("AddFbFriendInGame Success－－－" + MiniJson.JsonUtility.ToString(json));
    }

    public void SendMsgToFriend(string id, string title, string message, int type)
    {
        if (!IsLogined())
        {
            Login();
            return;
        }

        // A null or empty id list sends nothing; otherwise ids are comma-separated, so "12,34"
        // becomes two recipients.
        if (id == null || id == string.Empty)
            return;
        string[] toIdArray = id.Split(",".ToCharArray());
		BJDebug.LogCG("SendMsgToFriend--- id" + id);

        // Type 0 sends a plain request, 1 a Send action and any other value an AskFor action, the
        // last two with the same objectId.
        if (type == 0)
        {
            FB.AppRequest(
                message: message,
                to: toIdArray,
                data: String.Empty,
                title: title,
                callback: SendMsgToFriendCallback
                );
        }
        else if (type == 1)
        {
            FB.AppRequest(
                message: message,
                actionType: OGActionType.Send,
                objectId: "YOUR_FB_OBJECT_ID",
                to: toIdArray,
                data: String.Empty,
                title: title,
                callback: SendMsgToFriendCallback);
        }
        else
        {
            FB.AppRequest(
                message: message,
                actionType: OGActionType.AskFor,
                objectId: "YOUR_FB_OBJECT_ID",
                to: toIdArray,
                data: String.Empty,
                title: title,
                callback: SendMsgToFriendCallback);
        }
    }

    private void SendMsgToFriendCallback(FBResult result)
    {
        Debug.Log("SendMsgToFriendCallback:" + result.Text);
    }

    /// <summary>
    /// No fields are added; the reply is only logged.
    /// </summary>
    public void RequestShareToFB()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SHARE_TO_FB, new SystemDelegate.NetDelegate(RequestShareToFBSuccess));
        SocketManager.GetInstance().Send(command);
    }

    private void RequestShareToFBSuccess(MiniJson.JsonValue json)
    {
        BJDebug.Log("[SocialManager]RequestShareToFBSuccess " + json.ToString());
    }

	public void InviteFriends()
	{
        if (!IsLogined())
        {
            Login();
            return;
        }
        // Filtering to app_non_users lists only friends who don't use the app, capped at 1000
        // recipients.
        List<object> findObjArray = new List<object>();
        findObjArray.Add("app_non_users");
        FB.AppRequest(
				message: LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_social_invite_firends_message_notify.ToString()),
            to: null,
            filters: findObjArray,
            excludeIds: null,
            maxRecipients: (int?)1000,
            data: string.Empty,
            title: string.Empty,
            callback: InviteCallback
            );
	}

    private void InviteCallback(FBResult result)
    {
        BJDebug.Log("[SocialManager] " + result.Text);
        // Unlike FeedCallback, this parses with ToObject; a cancelled dialog returns before any
        // tip is shown.
        MiniJson.JsonValue to = MiniJson.JsonUtility.ToObject(result.Text);
        bool isCancelled = false;
        if (to != null && !to.IsNull())
            isCancelled = to.Get("cancelled").GetBoolean();
        if (isCancelled)
            return;
        // The invite task is reported only when at least inviteFbFriendNumber friends were chosen;
        // for example, with a threshold of 5, inviting 3 still shows the tip but reports nothing.
        if (to != null && !to.IsNull() && to.Get("to").GetLength() >= GlobalConfigManager.inviteFbFriendNumber)
        {
            RequestFBInviteTask();
        }
        if (result.Error == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_success_notify"));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_fail_notify"));
        }
    }

    public void RequestFBInviteTask()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_INVITE_FB_FRIEND, new SystemDelegate.NetDelegate(RequestFBInviteTaskSuccess));
        SocketManager.GetInstance().Send(command);
    }

    private void RequestFBInviteTaskSuccess(MiniJson.JsonValue jsonData)
    {
        BJDebug.Log("[SocialManager]RequestFBInviteTaskSuccess " + jsonData.ToString());
    }

    public void FightWinFriendAndRequest(WWWForm form)
    {
        BJDebug.Log("[SocialManager]FightWinFriendAndRequest");
        // Posts the form to the user's own /me node and only logs the reply.
        FB.API("/me", HttpMethod.POST, RequestFightWinSuccess, form);
    }

    private void RequestFightWinSuccess(FBResult result)
    {
        BJDebug.Log("[SocialManager]RequestFightWinSuccess " + result.Text);
    }

	public void GoURL(string url) 
	{
        WebController.Create(url);
    }
}
