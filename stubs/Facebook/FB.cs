// Stand-in for the Facebook Unity SDK (FB, FBResult, Facebook.HttpMethod, OGActionType): logged in only after FB.Login; graph posts, feeds and requests are recorded and answered as done.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void FacebookDelegate(FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
}

public enum OGActionType { Send, AskFor, Turn }

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public const string GuestUserId = "100000000000001";
    public const string GuestUserName = "Guest";
    public const string FriendUserId = "100000000000002";

    /// <summary>What the game asked of Facebook, one line per call.</summary>
    public static readonly List<string> Calls = new List<string>();

    private static int posts_;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = string.Empty;

    /// <summary>
    /// The stub never calls onHideUnity and ignores authResponse; in the SDK, onHideUnity fires as
    /// Facebook's own views open and close.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        Record("Init");
        if (onInitComplete != null) SdkCallbacks.Post(() => onInitComplete());
    }

    /// <summary>
    /// No login dialog opens, unlike the SDK: the stub logs in at once as the fixed guest, whatever
    /// scope asks for.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Record("Login " + scope);
        IsLoggedIn = true;
        UserId = GuestUserId;
        Reply(callback, "{\"user_id\":\"" + UserId + "\"}");
    }

    public static void Logout()
    {
        Record("Logout");
        IsLoggedIn = false;
        UserId = string.Empty;
    }

    public static void ActivateApp()
    {
        Record("ActivateApp");
    }

    /// <summary>
    /// formData is dropped and nothing reaches the Graph API; a logged-in GET gets the guest's
    /// profile with an empty friend list, whatever the query.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        Graph(query, method, callback);
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
    {
        Graph(query, method, callback);
    }

    /// <summary>
    /// No share dialog opens, unlike the SDK; only link and picture are recorded.
    /// </summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
                            string linkDescription = "", string picture = "", string mediaSource = "",
                            string actionName = "", string actionLink = "", string reference = "",
                            Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        Record("Feed " + link + " " + picture);
        Reply(callback, "{\"id\":\"" + (++posts_) + "\"}");
    }

    public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to,
                                  string data = "", string title = "", FacebookDelegate callback = null)
    {
        Request(message, to, callback);
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null,
                                  string[] excludeIds = null, int? maxRecipients = null, string data = "",
                                  string title = "", FacebookDelegate callback = null)
    {
        Request(message, to, callback);
    }

    // The recipients are the ids that the request names; a request that names none opens the friend picker, where the
    // user picks one friend.
    private static void Request(string message, string[] to, FacebookDelegate callback)
    {
        string ids = "\"" + string.Join("\",\"", to == null || to.Length == 0 ? new[] { FriendUserId } : to) + "\"";
        Record("AppRequest [" + ids + "] " + message);
        Reply(callback, "{\"request\":\"" + (++posts_) + "\",\"to\":[" + ids + "]}");
    }

    private static void Graph(string query, HttpMethod method, FacebookDelegate callback)
    {
        Record("API " + method + " " + query);
        if (method == HttpMethod.GET)
        {
            Reply(callback, "{\"id\":\"" + UserId + "\",\"name\":\"" + GuestUserName + "\",\"friends\":{\"data\":[]}}");
        }
        else
        {
            Reply(callback, "{\"id\":\"" + (++posts_) + "\"}");
        }
    }

    private static void Reply(FacebookDelegate callback, string text)
    {
        if (callback == null) return;
        var result = IsLoggedIn ? new FBResult(text, null) : new FBResult(string.Empty, "not logged in");
        SdkCallbacks.Post(() => callback(result));
    }

    private static void Record(string call)
    {
        lock (Calls) Calls.Add(call);
    }
}
