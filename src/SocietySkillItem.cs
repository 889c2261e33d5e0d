/*
 * Draws one skill row and drives its upgrade request. Init binds a buff config and the manager's
 * state object for the same id, then fills the labels. Update compares the expiry with the current
 * time and flips between a countdown view and the learn button through SetState. A click checks
 * the coin or diamond balance chosen by Source, then sends the upgrade. A successful reply writes
 * buffId, times and duration back into the state object and redraws the row.
 */
using UnityEngine;
using System;
using MiniJson;

/// <summary>
/// 协会技能Item
/// </summary>
public class SocietySkillItem : MonoBehaviour {

	public UISprite sptSkillIcon;
	public UISlider bar;
	public UILabel lbBarText;
	public UILabel lbTitle;
	public UILabel lbCur;
	public UILabel lbCurValue;
	public UILabel lbBtn;

	public UILabel lbCoin;
	public UISprite sptCoin;

	public UILabel lbTime;

	public BoxCollider boxCollider_;
	public GameObject BtnObj;

	private SocietySkillBuffConfig info_;
	private SocietySkillInfo    skillInfo_;
	private bool isShowTime_;

	private static string BAR_FORMAT = "{0}/{1}";
	private static string PAIR_FORMAT = "{0}[92d481]+{1}%";
	private static string COIN_FORMAT = "{0}W";
	private static string TIME_FORMAT = "{0}：{1}";

	void Awake() {
		
	}

	void OnEnable() {
		boxCollider_.enabled = true;
	}

	void Update() {
		if (skillInfo_ == null) return;
		// An effect that was counting down has just expired, so the button comes back and the bar
		// switches from full to the current count.
		if(isShowTime_ && skillInfo_.Duration - GameManager.GetInstance().GetCurrentTime() <= 0) {
			isShowTime_ = false;
			SetState();
			OnRefresh ();
			return;
		}
		
		string strTime = string.Empty;
		long curTime = GameManager.GetInstance().GetCurrentTime();
		long serverTime = skillInfo_.Duration;
		long time = serverTime - curTime;
		if(time <= 0) {
			isShowTime_ = false;
			return;
		}
		else {
			// The epoch is shifted to local time and converted back to UTC, which leaves the
			// remaining seconds as a clock time; 3725 seconds shows 01:02:05. Days are dropped, so
			// 90000 seconds shows 01:00:00.
			strTime = ConvertIntDateTime(time).ToUniversalTime().ToString("HH:mm:ss");
			lbTime.text = string.Format(TIME_FORMAT, LanguageManager.GetInstance().GetText("dialog_society_effect_time"), strTime);
		}
		
		// Reaching here means time remains; the first such frame switches the row to the countdown
		// view.
		if(isShowTime_) return;
		
		isShowTime_ = true;
		SetState();
	}

	private DateTime ConvertIntDateTime(long unixtime)
	{
		System.DateTime dtDateTime = DateTime.MinValue;
		dtDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(unixtime);
		return dtDateTime;
	}

	public void Init(SocietySkillBuffConfig info) {
		info_ = info;
		SocietySkillManager sm = SocietySkillManager.GetInstance ();
		// The manager returns a new empty object when it has no entry for this id, so its zero
		// expiry makes the row start with the button shown.
		skillInfo_ = sm.GetInfoListById (info_.ID);

		lbCur.text = LanguageManager.GetInstance().GetText("dialog_society_effect_title_name");
		lbBtn.text = LanguageManager.GetInstance().GetText("dialog_society_skill_btn_study");
		sptSkillIcon.spriteName = GlobalConfig.GetSkillImageName(info_.IconId);
		OnRefresh();
		SetState ();
	}

	private void OnRefresh() {
		if (skillInfo_.Duration - GameManager.GetInstance().GetCurrentTime() > 0) {
			// While the effect is active the bar is drawn from Times alone; with Times 5 the value
			// is 5/4 = 1.25 and the label reads 5/5.
			bar.sliderValue = info_.Times * 1.0f / (info_.Times - 1);
			lbBarText.text = string.Format(BAR_FORMAT, info_.Times, info_.Times);	
		} else {
			// Otherwise the bar uses the current count; CurTime 2 with Times 5 gives 2/4 = 0.5 and
			// the label reads 2/5.
			bar.sliderValue = skillInfo_.CurTime * 1.0f / (info_.Times - 1);
			lbBarText.text = string.Format(BAR_FORMAT, skillInfo_.CurTime, info_.Times);	
		}
		lbTitle.text = LanguageManager.GetInstance().GetText(info_.Name);
		// The bracketed hex is an NGUI colour tag, so only the bonus part is tinted; Ratio is
		// divided by 10 for display.
		lbCurValue.text = string.Format(PAIR_FORMAT, info_.PropertyName, info_.Ratio / 10);

		//Currency 1:coin 2:money
		if(info_.Source == 1) {
			sptCoin.spriteName = "coin";
			lbCoin.text = CurrencyUtility.CutDownNum(info_.Currency);
		}else if(info_.Source == 2) {
			sptCoin.spriteName = "diamond";
			lbCoin.text = string.Format("{0}", info_.Currency);
		}
	}

	private void OnClick() {
		// Only Source values 1 and 2 are checked against the balance; any other value sends the
		// request with no check.
		if(info_.Source == 1) {
			if(!PlayerInfo.GetInstance().IsCoinEnough(info_.Currency)) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
				return;
			}
		}else if(info_.Source == 2) {
			if(!PlayerInfo.GetInstance().IsMoneyEnough(info_.Currency)) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}
		}

		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_SKILL_UPGRADE, new CSharpCallbackFun(OnLoadSuccess), new CSharpCallbackFun(OnLoadFail));
		command.AddField ("buffId", info_.ID);
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnLoadSuccess(JsonValue json) {
		//Currency
		NetUtility.ProcessCurrency(json, true);

		// skillInfo_ is the manager's own list entry when one existed, so these writes also reach
		// the manager; if it was a fresh object, the writes stay with this row.
		info_.ID = json.Get ("buffId").GetInt ();
		skillInfo_.ID = json.Get ("buffId").GetInt ();
		skillInfo_.CurTime = json.Get ("times").GetInt ();
		skillInfo_.Duration = json.Get ("duration").GetInt ();
		SetState ();
		OnRefresh();

	}
	
	private void OnLoadFail(JsonValue json) {
		// Only 1052 and the skill-over code produce a tip; any other code is silent.
		int sc = json.Get("sc").GetInt();
		if (sc != NetStatusCode.SUCCESS) {
			switch (sc) {
			case 1052:
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
					break;
				}
			case NetStatusCode.SOCIETY_SKILL_HAD_OVER:
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_skill_had_over"));
					break;
				}
			}
		}
	}

	//设置item的显示状态 展示时间 或者展示按钮
	private void SetState ()
	{
		if(isShowTime_) {
			BtnObj.gameObject.active = false;
			lbTime.transform.parent.gameObject.active = true;
		} else {
			BtnObj.gameObject.active = true;
			lbTime.transform.parent.gameObject.active = false;
		}
	}

	public void End() {
		// The row leaves the grid at once because Destroy only takes effect later in the frame.
		transform.parent = null;
		Destroy (gameObject);
	}
}
