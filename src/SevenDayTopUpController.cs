/*
 * Shows the seven-day top-up event. Create instantiates the prefab and sets the button and reward
 * labels. Start registers the NGUI device with the HTML engine and picks the first day marker.
 * NextFrame requests the event state. RequestSuccess moves the highlighted day marker and stores
 * the total paid plus the first entry's target and reward. RefreshUI then writes the paid amount,
 * the HTML title and one reward item per entry into the grid.
 */
using System;
using HTMLEngine;
using HTMLEngine.NGUI;
using MiniJson;
using UnityEngine;

public class SevenDayTopUpController : UIRootComponent {
	private const string GUI_PATH = "Actives/SevenDayTopUp";
	
	private const string MONEY_FORMAT = "{0}: {1}";

	public Transform btnTrans;
	public Transform moneyTrans;
	public Transform rewardTrans;
	public Transform[] dayTrans;

	public UIGrid uiGrid;
	public GameObject preItem;

	public NGUIHTML title;
	public NGUIHTML[] html;
	
	private int targetMoney_;
	private int sumMoney_;

	private RewardInfo rewardInfo_;
	
	private Transform curDay_;
	
	private string demo2 = "<p align=center><effect amount=2><font size=24 color = #08fffc>活动期间，每天充值{0}&nbsp;<img src='HtmlAtlas/diamond' height = 25 width = 25>&nbsp;即可领取</p></br><p align=center>当日的充值礼包</font></e></p>";

	public static SevenDayTopUpController Create() {
		var prefab = Resources.Load(GUI_PATH) as GameObject;
		var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		var gui = go.GetComponent<SevenDayTopUpController>();
		gui.Init();
		return gui;
	}

	public void Init() {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_seven_day_button"), btnTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_seven_day_reward"), rewardTrans);
	}
	
	public override void Start() {
		HtEngine.RegisterDevice(new NGUIDevice());
		// RequestSuccess resets this marker's sprite before highlighting the next one, so it needs
		// a starting value.
		curDay_ = dayTrans[0];
	}
		
	public override void NextFrame() {
		string demo1 = "<p align=center><effect name= outline color=#6c2f47><font size=22 color=#ffd71f>第</font><font size=50><font color=#ffd71f>{0}</font><font size=22><font color=#ffd71f>天</font></effect></p>";
		RequestInfo();
		var lang = LanguageManager.GetInstance().GetText("dialog_seven_day_num");
		var html = string.Format(lang, 1);
	}

	private void RequestInfo() {
		// Sends command 23001 with the platform's store id, and gives only a success handler.
		var cmd = new SocketNetCommand(this, 23001, RequestSuccess);
		cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void RequestSuccess(MiniJson.JsonValue jsonData) {
		
		UnityEngine.Debug.Log(jsonData.Get("pay7DayInfo").GetLength());
		
		// The day index is 7 minus the number of entries returned. For example, 7 entries give day
		// 0 and 5 give day 2. The old marker is set to seven_2 before the new one gets seven_1.
		int dayNum = 7 - jsonData.Get("pay7DayInfo").GetLength();
		sumMoney_ = jsonData.Get("sumPayMoney").GetInt();
		
		NGUIUtility.SetSprite("seven_2", curDay_);
		curDay_ = dayTrans[dayNum];
		NGUIUtility.SetSprite("seven_1", curDay_);
		
		// The first entry is treated as the current day, and its target and reward feed RefreshUI.
		var info = jsonData.Get("pay7DayInfo").Get(0);
		targetMoney_ = info.Get("target").GetInt();
		rewardInfo_ = new RewardInfo();
		rewardInfo_.Init(info);
		RefreshUI();
	}

	private void RefreshUI() {
		NGUIUtility.SetLabelText(string.Format(MONEY_FORMAT, LanguageManager.GetInstance().GetText("dialog_seven_day_money"), sumMoney_), moneyTrans);
		
		var titleString = string.Format(LanguageManager.GetInstance().GetText("dialog_seven_day_title"), targetMoney_);
		// A target of 0 puts the localized any-amount text in the title instead of a number.
		if (targetMoney_ == 0) {
			titleString = string.Format(
				LanguageManager.GetInstance().GetText("dialog_seven_day_title"), 
				LanguageManager.GetInstance().GetText("dialog_any_money"));
		}
		// title is an NGUIHTML component, so the localized string is rendered as HTML markup.
		this.title.html = titleString;
		
		
		// Each reward item is spawned from preItem, parented under the grid and shown. The grid is
		// repositioned whether or not any items were added.
		if (rewardInfo_.HasExtraItems()) {
			foreach (var item in rewardInfo_.GetItems()) {
				var controller = StoryRewardController.CreateByPrefab(preItem, item, false);
				NGUIUtility.SetParent(controller.gameObject, uiGrid.gameObject);
				controller.gameObject.SetActive(true);
			}
		}
		uiGrid.Reposition();
	}

	public void OnClose() {
		End();
	}

	public void OnEnter() {
		ShopController.Create();
	}
}
