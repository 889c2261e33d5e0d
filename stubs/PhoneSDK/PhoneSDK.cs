// Stand-in for the phone's native SDK (sign-in, store, billing, share, stats) behind MobileSDKInterface: answers as the native side does, by SendMessage to the game's SDK message handler object in a later frame.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs most calls to Calls and, for some of them, queues a SendMessage to the handler object
/// through SdkCallbacks, so the reply lands in a later frame rather than during the call. Login
/// state is kept per SDK type set by the last Init, so Login, Logout, IsLogined, GetUin and
/// GetNickname all follow that type. Every billing call goes through one path that either closes
/// the wait layer or, when PurchasesSucceed is set, sends a receipt numbered from a per-instance
/// counter.
/// </summary>
public class PhoneSDK : MobileSDKInterface
{
    public const string GuestId = "phone_guest";
    public const string GuestName = "Guest";

    // Game Center request types and notification types of the handler's messages.
    public const int GameCenterSignOut = 2;
    public const int GameCenterLoginStateType = 1;
    public const int GameCenterSignOutStateType = 2;

    /// <summary>Name of the GameObject that holds MobileSDKPlatformMsgHandler.</summary>
    public static string HandlerObjectName = "MobileSDKPlatformMsgHandler";

    /// <summary>Billing answers unpaid (cancelled) unless a test sets this.</summary>
    public static bool PurchasesSucceed;

    /// <summary>What the game asked of the SDK, one line per call.</summary>
    public static readonly List<string> Calls = new List<string>();

    private int sdkType_;
    private int orders_;
    private readonly HashSet<int> logined_ = new HashSet<int>();

    public void Init(int sdkType)
    {
        sdkType_ = sdkType;
        Record("Init " + sdkType);
        Answer("kNdCPInitDidFinishNotification", string.Empty);
    }

    public void Login()
    {
        Record("Login " + sdkType_);
        logined_.Add(sdkType_);
        Answer("kNdCPLoginNotification", "userId=" + GuestId + "&userName=" + GuestName + "&accountType=" + sdkType_);
    }

    public void LoginR2()
    {
        Record("LoginR2");
        Answer("kNdCPLoginR2Notification", "userId=" + GuestId + "&userName=" + GuestName);
    }

    /// <summary>There is no Game Center here: a login stays signed out, a sign-out is confirmed.</summary>
    public void LoginGameCenter(int type)
    {
        Record("LoginGameCenter " + type);
        if (type == GameCenterSignOut) {
            Answer("kNdGameCenterNotification", "type=" + GameCenterSignOutStateType + "&state=1");
        } else {
            Answer("kNdGameCenterNotification", "type=" + GameCenterLoginStateType + "&state=0");
        }
    }

    public void OpenGameCenter(int sdkType, string content) { Record("OpenGameCenter " + sdkType + " " + content); }

    public void BindR2(string uid, string r2uid, string flag)
    {
        Record("BindR2 " + uid + " " + r2uid + " " + flag);
        Answer("kNdCPBindR2Notification", "result=1");
    }

    public void GalroTraLogin(string userName, string passWord) { Record("GalroTraLogin " + userName); }
    public void QuickLogin() { Record("QuickLogin"); }
    public void BindAccount() { Record("BindAccount"); }
    public void SetDebugMode() { Record("SetDebugMode"); }
    public void Pause() { Record("Pause"); }
    public void GoToStore(string extra) { Record("GoToStore " + extra); }

    public void UniPay(string cooOrderSerial, string productId, string productName,
        double productPrice, double productOriginalPrice, int productCount, string payDescription)
    {
        Purchase("UniPay", cooOrderSerial, productId);
    }

    public void Pay(string orderId, string itemId) { Purchase("Pay", orderId, itemId); }
    public void ThirdPay(string orderId, string itemId) { Purchase("ThirdPay", orderId, itemId); }

    public void GameViewPay(string itemId, string loginId, string areaId, string gpId, string goodId)
    {
        Purchase("GameViewPay", goodId, itemId);
    }

    public void GameViewThirdPay(string itemId, string loginId, string areaId, string gpId, string goodId)
    {
        Purchase("GameViewThirdPay", goodId, itemId);
    }

    public void AlipayPay(string tradeNo, float price, int diamondNum, string callUrl)
    {
        Purchase("AlipayPay", tradeNo, diamondNum.ToString());
    }

    public void PayConfirm(string itemId, double price, string extra) { Record("PayConfirm " + itemId + " " + price); }
    public void SetScreenOrientation(int orientation) { Record("SetScreenOrientation " + orientation); }

    public void Logout()
    {
        Record("Logout " + sdkType_);
        logined_.Remove(sdkType_);
    }

    public bool IsLogined() { return logined_.Contains(sdkType_); }
    public void EnterPlatform(string extra) { Record("EnterPlatform " + extra); }
    public void UserFeedBack() { Record("UserFeedBack"); }
    public string GetUin() { return IsLogined() ? GuestId : string.Empty; }
    public string GetNickname() { return IsLogined() ? GuestName : string.Empty; }
    public void SwitchAccount() { Logout(); }
    public void EnterAppBBS() { Record("EnterAppBBS"); }
    public void CheckUpdate(int nFlag) { Record("CheckUpdate " + nFlag); }
    public void GoURL(string url) { Record("GoURL " + url); }
    public void RateApp() { Record("RateApp"); }

    public void Quit()
    {
        Record("Quit");
        Application.Quit();
    }

    public void Stat(int sdkType, string content) { Record("Stat " + sdkType + " " + content); }

    public void Share(string content, string imagePath)
    {
        Record("Share " + content + " " + imagePath);
        Answer("kNdCPDidResultNotification", "type=1001&result=1");
    }

    public void InviteAll(string msg)
    {
        Record("InviteAll " + msg);
        Answer("kNdCPDidResultNotification", "type=1002&result=1");
    }

    public void SubscribeNotify(string url, string channels) { Record("SubscribeNotify " + url + " " + channels); }
    public bool IsInstallFB(string url) { return false; }

    /// <summary>The store here has no localized prices to give, so nothing comes back.</summary>
    public void LoadAppShop(string itemIds) { Record("LoadAppShop " + itemIds); }

    public string GetPushToken() { return string.Empty; }

    /// <summary>Reached through MobileAndroidSDK.Call("SetIapKey", key).</summary>
    public void SetIapKey(string key) { Record("SetIapKey"); }

    /// <summary>Unpaid: the purchase is cancelled and the SDK closes the wait layer. Paid (tests only): the store receipt.</summary>
    private void Purchase(string call, string orderNo, string productId)
    {
        Record(call + " " + orderNo + " " + productId + (PurchasesSucceed ? " paid" : " unpaid"));
        if (!PurchasesSucceed) {
            Answer("kNdCPSwitchWaitLayerNotification", "open=0");
            return;
        }
        orders_++;
        Answer("kNdCPBuyResultNotification", "orderNo=" + orderNo + "&orderToken=token" + orders_ +
               "&packageName=phone.sdk&productId=" + productId + "&storeOrderNo=store" + orders_);
    }

    private static void Record(string call)
    {
        lock (Calls) Calls.Add(call);
    }

    private static void Answer(string method, string message)
    {
        SdkCallbacks.Post(() => {
            GameObject handler = GameObject.Find(HandlerObjectName);
            if (handler != null) handler.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
        });
    }
}
