/*
 * Lazily created singleton shared by the pay activity page and its rows. It keeps the event cells
 * from the last server load and a config map from activity id to button and currency settings. It
 * also holds the open panel and the scroll value saved when that panel closes.
 */
using System;
using System.Collections.Generic;
using MiniJson;

public class PayActiviyManager
{
	private static PayActiviyManager instance_;
	
	private PayActivityController payActiviytCtrler_ = null;
	private float panelDragfY = 0f;
	
	private static string CONFIG_PATH = "GameConfigPayEvent";
	
	private List<PayEventCell> data_ = new List<PayEventCell>();
	
	private Dictionary<int, PayActivityUI> dict_ = new Dictionary<int, PayActivityUI>();
	
	public static PayActiviyManager GetInstance()
	{
		if (instance_ == null) {
			instance_ = new PayActiviyManager();
		}			
		return instance_;
	}
	
	public void InitConfig()
	{
		JsonValue json = HTUtility.LoadJsonConfig(CONFIG_PATH).Get("root");
		// Entries with activityType above 3 are skipped, and a repeated payActivityId overwrites
		// the earlier entry.
		for (int i = 0; i < json.GetLength(); i++) {
			JsonValue item = json.Get(i);
			if (item.Get("activityType").GetInt() > 3) {
				continue ;
			}
			PayActivityUI activityUI = new PayActivityUI();
			activityUI.InitJson(item);
			dict_[item.Get("payActivityId").GetInt()] = activityUI;
		}
	}

	public PayActivityUI GetPayActivityUI(int id)
	{
		if (dict_.ContainsKey(id)) {
			return dict_[id];
		}

		// An unknown id gets a fresh, uncached instance with zero types and null strings.
		return new PayActivityUI();
	}
	
	public void Load(JsonValue jsonValue)
	{		
		data_.Clear();
		JsonValue eventListJson = jsonValue.Get("eventList");
		for (int i = 0; i < eventListJson.GetLength(); i++) {
			PayEventCell cell = new PayEventCell();
			// Types other than 0 and 1 still add a cell, loaded by neither method.
			if (eventListJson.Get(i).Get("type").GetInt() == 0) {
				cell.Load(eventListJson.Get(i));
			} else if (eventListJson.Get(i).Get("type").GetInt() == 1) {
				cell.LoadURL(eventListJson.Get(i));
			}
			data_.Add(cell);
		}
	}
	
	public void Update()
	{
		foreach(PayEventCell cell in data_)
		{
			cell.Update();
		}
	}
	
	public void SetPanel(PayActivityController panel)
	{
		this.payActiviytCtrler_ = panel;
	}
	
	public PayActivityController GetPanel()
	{
		return this.payActiviytCtrler_;
	}
	
	public void Refresh()
	{
		if (this.payActiviytCtrler_ != null) {
			this.payActiviytCtrler_.RefreshList();
		}
	}
	
	public List<PayEventCell> GetData()
	{
		// Sorts in place and returns the live list, so callers share it and see later Load and
		// OnClear calls.
		data_.Sort();
		return data_;
	}
	
	public void OnSelectCell(PayEventCell cell)
	{
		PayEventController.Create(cell);
	}
	
	public void OnCloseNoAni()
	{
		// The scroll value is saved before the panel closes so that RefreshList can restore it. A
		// panel must have been set first.
		this.panelDragfY = payActiviytCtrler_.dragPaneler.GetComponent<UIScrollBar>().scrollValue;
		this.payActiviytCtrler_.OnClose();
		this.payActiviytCtrler_ = null;
		data_.Clear();
	}

	public float GetPanelDragFy()
	{
		return this.panelDragfY;
	}

	public void OnClear()
	{
		this.panelDragfY = 0f;
		data_.Clear();
	}
}

public class PayActivityUI
{
	private int activityType_;
	private int jumpBtnType_;
	private string showCurrencyName_;
	private string topCurrencyName_;
	
	private string jumpPage_;
	
	public PayActivityUI()
	{
		
	}
	
	public void InitJson(JsonValue json)
	{
		activityType_ = json.Get("activityType").GetInt();
		jumpBtnType_ = json.Get("jumpBtnType").GetInt();
		showCurrencyName_ = json.Get ("currencyName").GetString();
		topCurrencyName_ = json.Get ("topCurrencyName").GetString();
		jumpPage_ = json.Get("jumpPage").GetString();
	}
	
	public int GetActivityType()
	{
		return activityType_;
	}
	
	public int GetJumpBtnType()
	{
		return jumpBtnType_;
	}
	
	public string GetCurrencyName()
	{
		return showCurrencyName_;
	}

	public string GetTopCurrencyName()
	{
		return topCurrencyName_;
	}
	
	public PayAcitivityUIJumpKey GetPage()
	{
		// Enum.Parse throws when jumpPage_ is null, as on a default instance, or when it names no
		// member.
		return (PayAcitivityUIJumpKey)System.Enum.Parse(typeof(PayAcitivityUIJumpKey) ,jumpPage_);
	}
}
