/*
 * Keeps the red notification markers in step with game state. Each IsShow method asks the owning
 * managers whether something is pending. Each Reset method sends that answer by SendMessage to the
 * base panel, the current panel, the open cabin panel or the registered cabin and military
 * objects, and receivers without the method are ignored. Several IsShow methods cache their result
 * in flags that IsShowNavigationRed reads. Update repeats most resets on a timer while the
 * ShipInside scene is current.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class RedTipManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake, so GetInstance returns null until an instance has woken; a second Awake logs
	/// an error and then takes over the slot.
	/// </summary>
	private static RedTipManager			instance_ = null;
	static int UPDATE_TIEM = 5;
	/// <summary>
	/// Seconds gathered toward the next periodic refresh; it only grows while ShipInside is the
	/// current scene.
	/// </summary>
	private float sailorUpdateTime = 0f;
	// 记录当前显示的面板
	private GameObject curPanelObj_ = null;
	/// <summary>
	/// Set together with curCabinType_ by SetCabinPanelObj; the bar, society and armament resets
	/// message this panel only when curCabinType_ equals their own cabin type.
	/// </summary>
	private GameObject cabinPanelObj_ = null;
	private int curCabinType_ = -1;
	/// <summary>
	/// Keeps its last value when UpdateLogRed receives data without the achieve_recive field.
	/// </summary>
	private bool hasAchieveReward_ = false;
	/// <summary>
	/// These flags are written by their IsShow methods and by Clear, and read by
	/// IsShowNavigationRed.
	/// </summary>
	private bool isShowSailor_ = false;
	private bool isShowBar_ = false;
	private bool isShowArmament_ = false;
	private bool isShowSociety_ = false;
	// 记录当前已经加载的船舱
	private Dictionary<int, GameObject> cabinTypes_ = new Dictionary<int, GameObject>();
	// 记录当前已经加载的军舰
	private Dictionary<int, GameObject> militaryTypes_ = new Dictionary<int, GameObject>();

	void Awake()
    {
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    public static RedTipManager GetInstance()
    {
		return instance_;
    }

	public void Load() {
		// Navigation is reset last so that it reads the sailor, bar and society flags refreshed
		// just above.
		ResetSailorRed();
		ResetSkillRed();
		ResetFriendRed();
		ResetAllRewardRed();
		ResetBarTabRed();
		ResetSocietyRed();
		ResetNavigationRed();
	}

	public void LoadShipInside() {
		ResetBarTabRed ();
		ResetSocietyRed ();
		ResetArmamentRed ();
		ResetCrystalRed ();
	}

	void Update() {
		if (HTSceneManager.GetInstance().GetCurrentScene().GetName() != "ShipInside") {
			return;
		}
		sailorUpdateTime += Time.deltaTime;
		// The check is strict: with UPDATE_TIEM at 5, a total of exactly 5.0 seconds waits one
		// more frame. At 60 frames per second, the refresh runs after roughly 301 frames.
		if (sailorUpdateTime > UPDATE_TIEM) {
			ResetSailorRed();
			ResetFriendRed();
			ResetAllRewardRed();
			ResetBarTabRed();
			ResetArmamentRed();
			ResetSocietyRed();
			// Kept last for the same reason as in Load: it reads the flags that the resets above
			// have just written.
			ResetNavigationRed();
			sailorUpdateTime = 0f;
		}
	}

	public void Clear() {
		cabinTypes_.Clear ();
		militaryTypes_.Clear ();
		curPanelObj_ = null;
		cabinPanelObj_ = null;
		curCabinType_ = -1;
		isShowSailor_ = false;
		isShowBar_ = false;
		isShowArmament_ = false;
		isShowSociety_ = false;
	}

	public void AddCabinType(int cabinType, GameObject cabinObj) {
		// The first registration for a type wins, and later calls for the same type are ignored;
		// use ReplaceWorkCabin or ReplaceMilitary to swap the object.
		if (!cabinTypes_.ContainsKey (cabinType)) {
			cabinTypes_ [cabinType] = cabinObj;
		}
	}

	public void AddMilitaryType(int militaryType, GameObject cabinObj) {
		if (!militaryTypes_.ContainsKey (militaryType)) {
			militaryTypes_ [militaryType] = cabinObj;
		}
	}

	public void RePlaceCabin(int cabinType, GameObject cabinObj) {
		// Types below 300 go to the work cabin map, and types of 300 or more go to the military
		// map. For example, 120 calls ReplaceWorkCabin and 300 calls ReplaceMilitary.
		if (cabinType < 300) {
			ReplaceWorkCabin (cabinType, cabinObj);
		} else {
			ReplaceMilitary (cabinType, cabinObj);
		}
	}

	public void ReplaceWorkCabin(int cabinType, GameObject cabinObj) {
		// Only an already registered type is replaced, followed by a refresh of the ship-inside
		// markers so the new object shows the current state. An unknown type changes nothing and
		// triggers no refresh.
		if (cabinTypes_.ContainsKey (cabinType)) {
			cabinTypes_[cabinType] = cabinObj;
			LoadShipInside();
		}
	}
	
	public void ReplaceMilitary(int militaryType, GameObject cabinObj) {
		if (militaryTypes_.ContainsKey (militaryType)) {
			militaryTypes_[militaryType] = cabinObj;
			LoadShipInside();
		}
	}

	private void BasePanelSendMessage(string func, bool state) {
		// The message is sent only if a base panel exists and is active; otherwise the update is
		// dropped until the next reset.
		if (UIManager.GetInstance().GetBasePanel() != null && UIManager.GetInstance().GetBasePanel().gameObject.activeSelf) {
			UIManager.GetInstance().GetBasePanel().gameObject.SendMessage(func, state, SendMessageOptions.DontRequireReceiver);	
		}
	}

	public void SetCurPanelObj(GameObject curPanelObj) {
		curPanelObj_ = curPanelObj;
	}

	public GameObject GetCurPanelObj() {
		return curPanelObj_;
	}

	public void SetCabinPanelObj(GameObject cabinPanelObj, int cabinType) {
		cabinPanelObj_ = cabinPanelObj;
		curCabinType_ = cabinType;
	}

	public GameObject GetCabinPanelObj() {
		return cabinPanelObj_;
	}

	public bool IsShowNavigationRed() {
		// Skill state is asked fresh, but sailor, bar, armament and society state come from the
		// cached flags. Bar, armament and society count only while the Bar, Smithy or Club cabin
		// is open.
		if(IsShowSkillRed()) {
			return true;
		}
		if(isShowSailor_) {
			return true;
		}
		if(IsOpen("Bar") && isShowBar_) {
			return true;
		}
		if(IsOpen("Smithy") && isShowArmament_) {
			return true;
		}
		if(IsOpen("Club") && isShowSociety_) {
			return true;
		}
		return false;
	}

	private bool IsOpen(string cabinModelName) {
		int cabinId = CabinFactory.GetInstance().GetCabinId(cabinModelName);
		return CabinManager.GetInstance().IsOpenCabinNotWeakTip(cabinId);
	}

	public void ResetNavigationRed() {
		bool isShow = IsShowNavigationRed();
		BasePanelSendMessage("DoShowNavigationRed", isShow);
	}

	public bool IsShowSailorRed() {
		// Stops at the first sailor that can train, and an empty list gives false; the result is
		// also cached for IsShowNavigationRed.
		isShowSailor_ = false;
		List<SailorInfo> sailors = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		foreach(SailorInfo sailor in sailors) {
			if(sailor.GetIsCanTrain()) {
				isShowSailor_ = true;
				break;
			}
		}
		return isShowSailor_;
	}

	public void ResetSailorRed() {
		bool isShow = IsShowSailorRed();
		BasePanelSendMessage("DoShowSailor", isShow);
	}

	public bool IsShowSkillRed() {
		return (SailorManager.GetInstance().GetSailorNewSkillCount() > 0);
	}

	public void ResetSkillRed() {
		bool isShow = IsShowSkillRed();
		BasePanelSendMessage("DoShowSkillTab", isShow);
	}

	private bool IsShowFriendRed() {
		// The four sources are checked in order, and the first pending one returns true.
		if(SessionManager.GetInstance().GetIsBeHelped()) {
			return true;
		}
		if(FriendManager.GetInstance().GetTributeCount() > 0) {
			return true;
		}
		if(FriendManager.GetInstance().HasNewMsg()) {
			return true;
		}
		if(FriendManager.GetInstance().HasNewRequest()) {
			return true;
		}
		return false;
	}

	public void ResetFriendRed() {
		bool isShow = IsShowFriendRed();
		BasePanelSendMessage("DoShowFriendTab", isShow);
	}

	private bool IsShowAllRewardRed() {
		// Any one of the six reward checks is enough to light the all-reward marker.
		if(IsRecvPpRed()) {
			return true;
		}
		if(IsNewbieRed()) {
			return true;
		}
		if(IsSignInRed()) {
			return true;
		}
		if(IsLevelGiftRed()) {
			return true;
		}
		if(IsIsDinnerRed()) {
			return true;
		}
		if(IsBellRecoverRed()) {
			return true;
		}
		return false;
	}

	private bool IsRecvPpRed() {
		if(SessionManager.GetInstance().GetCanRecvPp()) {
			return true;
		}
		return false;
	}

	private bool IsNewbieRed() {
		if(TaskManager.GetInstance().IsShowNewbieReward()) {
			return true;
		}
		return false;
	}

	private bool IsSignInRed() {
		if(TaskManager.GetInstance().IsShowSignInReward() || TaskManager.GetInstance().IsShowTotalSignInReward()) {
			return true;
		}
		return false;
	}

	private bool IsLevelGiftRed() {
		// Needs three things: the global level-up gift switch on, level rewards not ended, and a
		// level reward present.
		if(GlobalConfigManager.IsNeedLevelUpGift  && !TaskManager.GetInstance().EndLevelReward() && TaskManager.GetInstance().HaseLevelReward()) {
			return true;
		}
		return false;
	}

	private bool IsIsDinnerRed() {
		if(SessionManager.GetInstance().GetIsDinner()) {
			return true;
		}
		return false;
	}

	private bool IsBellRecoverRed() {
		// True once the recover time lies before the current time. For example, recover 1000 and
		// now 1005 gives -5 < 0, so true; equal times give 0, so false.
		if(PlayerInfo.GetInstance().GetBellRecoverTime() - GameManager.GetInstance().GetCurrentTime() < 0) {
			return true;
		}
		return false;
	}

	public void ResetAllRewardRed() {
		bool isShow = IsShowAllRewardRed();
		BasePanelSendMessage("DoShowAllReward", isShow);
		// The combined result also goes to the current panel as HandleAll, the same message name
		// that ResetBarTabRed sends with a null argument.
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("HandleAll", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetRecvPpRed() {
		// The single-source resets below notify only the current panel and leave the base panel
		// alone.
		bool isShow = IsRecvPpRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DetectRecvPP", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetNewbieRed() {
		bool isShow = IsNewbieRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DetectNewbieTask", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetSignInRed() {
		bool isShow = IsSignInRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DetectSignInTask", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetLevelGiftRed() {
		bool isShow = IsLevelGiftRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DetectLevelReward", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetIsDinnerRed() {
		bool isShow = IsIsDinnerRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DetectFood", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetBellRecoverRed() {
		bool isShow = IsBellRecoverRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DetectClickClock", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}
	// logcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabin//

	public bool IsShowBarTabRed() {
		// Cached for IsShowNavigationRed.
		isShowBar_ = (IsShowBarRed() || IsShowTokenRed());
		return isShowBar_;
	}

	private bool IsShowBarRed() {
		return (IsShowCoinRed() || IsShowMoneyRed());
	}

	private bool IsShowCoinRed() {
		return SessionManager.GetInstance().IsBarCoinFree();
	}

	private bool IsShowMoneyRed() {
		return SessionManager.GetInstance().IsBarMoneyFree();
	}

	private bool IsShowTokenRed() {
		bool isShow = false;
		List<SailorTokenInfo> list = SailorTokenManager.GetInstance().GetTokens();
		// Tokens that have started are skipped, and the first unstarted token without a sailor
		// lights the marker; an empty list gives false.
		foreach(SailorTokenInfo pInfo in list) {
			if(pInfo.IsStart()) {
				continue;
			}
			if(!pInfo.HasSailor()) {
				isShow = true;
				break;
			}
		}
		return isShow;
	}

	public void ResetBarTabRed() {
		bool isShow = false;
		if (curPanelObj_ != null) {
			// HandleAll goes out with a null argument before the bar state is computed. The result
			// then goes to the open cabin panel if it is the bar, and to the registered bar cabin
			// object.
			curPanelObj_.gameObject.SendMessage("HandleAll", null, SendMessageOptions.DontRequireReceiver);
		}
		isShow = IsShowBarTabRed();
		if(cabinPanelObj_ != null && curCabinType_ == GlobalConfig.CABIN_BAR_TYPE) {
			cabinPanelObj_.gameObject.SendMessage("DoShowRedTip", isShow, SendMessageOptions.DontRequireReceiver);
		}
		if(cabinTypes_.ContainsKey(GlobalConfig.CABIN_BAR_TYPE)) {
			GameObject go = cabinTypes_ [GlobalConfig.CABIN_BAR_TYPE];
			// A registered entry can hold null, so it is checked before sending.
			if(go != null) {
				go.gameObject.SendMessage("DoShowRedTip", isShow, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void ResetBarRed() {
		bool isShow = IsShowBarRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DoShowBarFree", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetTokenRed() {
		bool isShow = IsShowTokenRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DoShowInviteSailor", isShow, SendMessageOptions.DontRequireReceiver);
		}
	}
	// logcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabin//

	public bool IsShowSocietyRed() {
		isShowSociety_ = SessionManager.GetInstance().HasSocietyApply();
		return isShowSociety_;
	}

	public void ResetSocietyRed() {
		// Follows the same pattern as the bar reset: the current panel gets DoShowSocietyApply,
		// then the open society cabin panel and the registered society object get DoShowRedTip.
		bool isShow = IsShowSocietyRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DoShowSocietyApply", isShow, SendMessageOptions.DontRequireReceiver);
		}
		if(cabinPanelObj_ != null && curCabinType_ == GlobalConfig.CABIN_SOCIETY_TYPE) {
			cabinPanelObj_.gameObject.SendMessage("DoShowRedTip", isShow, SendMessageOptions.DontRequireReceiver);
		}
		if(cabinTypes_.ContainsKey(GlobalConfig.CABIN_SOCIETY_TYPE)) {
			GameObject go = cabinTypes_ [GlobalConfig.CABIN_SOCIETY_TYPE];
			if(go != null) {
				go.gameObject.SendMessage("DoShowRedTip", isShow, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	// logcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabinlogcabin//

	public bool IsShowArmamentRed() {
		isShowArmament_ = ArmamentManager.GetInstance().GetIsHasStep();
		return isShowArmament_;
	}

	public void ResetArmamentRed() {
		// The current panel gets DoShowStep, and the armament cabin panel and object get
		// DoShowRedTip with the same flag.
		bool isShow = IsShowArmamentRed();
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("DoShowStep", isShow, SendMessageOptions.DontRequireReceiver);
		}
		if(cabinPanelObj_ != null && curCabinType_ == GlobalConfig.CABIN_ARMAMENT_TYPE) {
			cabinPanelObj_.gameObject.SendMessage("DoShowRedTip", isShow, SendMessageOptions.DontRequireReceiver);
		}
		if(cabinTypes_.ContainsKey(GlobalConfig.CABIN_ARMAMENT_TYPE)) {
			GameObject go = cabinTypes_ [GlobalConfig.CABIN_ARMAMENT_TYPE];
			if(go != null) {
				go.gameObject.SendMessage("DoShowRedTip", isShow, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void ResetCrystalRed() {
		// CrystalMosaic is sent with no argument to every registered military object, skipping
		// null entries; no state is computed here.
		foreach(GameObject militaryObj in militaryTypes_.Values) {
			if(militaryObj != null) {
				militaryObj.gameObject.SendMessage("CrystalMosaic", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void ResetCrystalRedByIndex(int index) {
		// index is used as a key of militaryTypes_, not as a position; an unknown key does
		// nothing.
		if(militaryTypes_.ContainsKey(index)) {
			GameObject militaryObj = militaryTypes_ [index];
			if(militaryObj != null) {
				militaryObj.gameObject.SendMessage("CrystalMosaic", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void UpdateRed(JsonValue jsonData) {
		UpdateLogRed (jsonData);
	}

	public void UpdateLogRed(JsonValue jsonData) {
		// Only a present, non-null achieve_recive updates the flag: 3 gives true and 0 gives
		// false. A null jsonData still resends the cached flag to the base and current panels.
		if(jsonData != null && !jsonData.Get("achieve_recive").IsNull()) {
			hasAchieveReward_ = (jsonData.Get ("achieve_recive").GetInt() > 0);
		}
		BasePanelSendMessage("DoShowAchieve", hasAchieveReward_);
		if (curPanelObj_ != null) {
			curPanelObj_.gameObject.SendMessage("HasAchievement", hasAchieveReward_, SendMessageOptions.DontRequireReceiver);
		}
	}

}
