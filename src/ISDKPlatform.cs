/*
 * Base for SDK platforms: every method except IsInitSDK is virtual and, unless overridden, does
 * nothing or returns a default (false for IsLogined, empty player id and name, the GalroTra
 * account type), so a subclass overrides only what its SDK supports.
 */
using UnityEngine;

public class ISDKPlatform {
	/// <summary>
	/// Starts true, so IsInitSDK reports initialized until SetInitSDK(false) is called;
	/// kNdCPInitDidFinishNotification sets it back to true.
	/// </summary>
	protected bool isInitSDK_ = true;
	
	public ISDKPlatform() {
	}
	
	public virtual bool Init() {
		return true;
	}
	
	public virtual void SetInitSDK(bool val) {
		isInitSDK_ = val;
	}
	
	/// <summary>
	/// Not virtual, so subclasses cannot change how the flag is read, only how SetInitSDK stores
	/// it.
	/// </summary>
	public bool IsInitSDK() {
		return isInitSDK_;
	}
	
    public virtual void LoginR2() {
	}

    public virtual void Login() {
	}
	
	public virtual void BindR2(string uid, string r2uid, string flag) {
	}
	
	public virtual void DebugMode() {
	}
	
	public virtual void Pause() {
	}
	public virtual void AlipayPay(string tradeNo, float price, int diamondNum, string callUrl) {
	}
	public virtual void UniPay(string cooOrderSerial, 
	                           string productId,
	                           string productName,
	                           double productPrice,
	                           double productOriginalPrice,
	                           int productCount,
	                           string payDescription) {
	}
	public virtual void Pay(string order, string itemId) {
	}
	public virtual void ThirdPay(string order, string itemId) {
	}
	public virtual void GameViewPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
	}
	public virtual void GameViewThirdPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
	}
	public virtual void PayConfirm(string itemId, double price, string extra) {
	}
	public virtual void Logout() {
	}
	public virtual void Quit() {
	}
	public virtual void SwitchAccount() {
	}
	
	public virtual bool IsLogined() {
		return false;
	}

	public virtual void EnterPlatform(string extra) {
	}
	
	public virtual void EnterAppBBS() {
	}

	public virtual void UserFeedBack() {
	}
	
	public virtual void CheckUpdate(int nFlag) {
	}
	
	public virtual string GetPlayerID() {
		return string.Empty;
	}
	
	public virtual string GetUserName() {
		return string.Empty;
	}
	
	/// <summary>
	/// Defaults to the GalroTra account type when a platform has no session of its own.
	/// </summary>
	public virtual int GetAccountType() {
		return AccountType.GalroTra;
	}

	/// <summary>
	/// true keeps the screen on with SleepTimeout.NeverSleep, false returns to the system sleep
	/// setting; GalrotraPlatform inherits this, DummySDKPlatform replaces it with an empty
	/// override.
	/// </summary>
	public virtual void EnableLockScreen(bool val) {
		if(val) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} else {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
