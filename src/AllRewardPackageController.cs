/// <summary>
/// 奖励合集界面
/// </summary>
public class AllRewardPackageController : UITabsComponent {
	private const string GUI_PATH = "GUI/AllRewardPackage/AllRewardPackagePanel";
	private const string NORMAL_SPRITE_NAME = "button_normal";
	private const string SELECT_SPRITE_NAME = "button_select";

	public UITable uiTab;

	//对应tabs的脚本节点
	public UnityEngine.GameObject signInTaskButton;
	public UnityEngine.GameObject newbieTaskButton;
	public UnityEngine.GameObject levelRewardButton;
	public UnityEngine.GameObject receivePPButton;
	public UnityEngine.GameObject foodButton;
	public UnityEngine.GameObject clickClockButton;

	//红点
	public UnityEngine.GameObject newbieRedTipObj;
	public UnityEngine.GameObject signInRedTipObj;
	public UnityEngine.GameObject levelRewardRedTipObj;
	public UnityEngine.GameObject recvPPRedTipObj;
	public UnityEngine.GameObject foodRedTipObj;
	public UnityEngine.GameObject ClickClockRedTipObj;

	/// <summary>
	/// Registers this panel with RedTipManager and then resets the reward red tips. It then sets
	/// which tab buttons are visible and re-lays out the table before the base class continues.
	/// </summary>
	public override void NextFrame() {
		RedTipManager.GetInstance().SetCurPanelObj(gameObject);
		RedTipManager.GetInstance().ResetAllRewardRed();
		SetButtonsActive();
		uiTab.Reposition();
		base.NextFrame();
	}

	//用来检测面板界面上是否有需要提示的UI并打开标记
	public void HandleAll() {
		// Each Detect method reads one flag from a manager and turns the matching red tip on or
		// off, so this refreshes all six tips from the current state.
		DetectRecvPP();
		DetectNewbieTask();
		DetectLevelReward();
		DetectSignInTask();
		DetectFood();
		DetectClickClock();
	}

	//充值积分红点
	void DetectRecvPP() {
		bool state = SessionManager.GetInstance().GetCanRecvPp();
		DoShowRecvPP(state);
	}
	void DoShowRecvPP(bool state) {
		NGUITools.SetActive(recvPPRedTipObj, state);
	}
	//新手任务
	void DetectNewbieTask() {
		bool state = TaskManager.GetInstance().IsShowNewbieReward();
		DoShowNewbieTask(state);
	}
	void DoShowNewbieTask(bool newState) {
		NGUITools.SetActive(newbieRedTipObj, newState);
	}
	//等级礼包
	void DetectLevelReward() {
		bool state = TaskManager.GetInstance().HaseLevelReward();
		DoShowLevelReward(state);
	}
	void DoShowLevelReward(bool newState) {
		NGUITools.SetActive(levelRewardRedTipObj, newState);
	}
	//签到
	void DetectSignInTask() {
		// The sign-in tip shows if either the daily or the total sign-in reward is available.
		bool state = TaskManager.GetInstance().IsShowSignInReward() || TaskManager.GetInstance().IsShowTotalSignInReward();
		DoShowSignInTask(state);
	}
	void DoShowSignInTask(bool newState) {
		NGUITools.SetActive(signInRedTipObj, newState);
	}
	//餐点
	void DetectFood() {
		bool state = SessionManager.GetInstance().GetIsDinner();
		DoShowFood(state);
	}
	void DoShowFood(bool newState) {
		NGUITools.SetActive(foodRedTipObj, newState);
	}
	//手动充电
	void DetectClickClock() {
		// The tip shows only once the bell recovery time has passed. For example, recovery at 100
		// with a current time of 150 gives -50 and shows the tip, while a result of exactly 0
		// still hides it.
		long time = PlayerInfo.GetInstance().GetBellRecoverTime() - GameManager.GetInstance().GetCurrentTime();
		bool state = time >= 0 ? false : true;
		DoShowClickClock(state);
	}
	void DoShowClickClock(bool newState) {
		NGUITools.SetActive(ClickClockRedTipObj, newState);
	}

	/// <summary>
	/// The newbie button follows HasNewbieReward. The level reward button hides when the global
	/// level-up gift flag is off or EndLevelReward returns true. The other four buttons always
	/// show.
	/// </summary>
	private void SetButtonsActive() {
		if(TaskManager.GetInstance().HasNewbieReward())
		{
			newbieTaskButton.SetActive(true);
		}
		else
		{
			newbieTaskButton.SetActive(false);
		}
		if(!GlobalConfigManager.IsNeedLevelUpGift || TaskManager.GetInstance().EndLevelReward())
		{
			levelRewardButton.SetActive(false);
		}
		else
		{
			levelRewardButton.SetActive(true);
		}
		signInTaskButton.SetActive(true);
		receivePPButton.SetActive(true);
		foodButton.SetActive(true);
		clickClockButton.SetActive(true);
	}

	/// <summary>
	/// These are the sprite names the UITabsComponent base uses for a tab's normal and selected
	/// look.
	/// </summary>
	protected override string GetNormalBtnName() {
		return NORMAL_SPRITE_NAME;
	}

	protected override string GetPressedBtnName() {
		return SELECT_SPRITE_NAME;
	}
	private void OnDestroy()
	{
		// This runs only when a panel is registered. It then unregisters it and resets the reward
		// red tips, undoing what NextFrame set up.
		if(RedTipManager.GetInstance().GetCurPanelObj() != null)
		{
			RedTipManager.GetInstance().SetCurPanelObj(null);
			RedTipManager.GetInstance().ResetAllRewardRed();
		}
	}
}
