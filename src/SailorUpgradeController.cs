/*
 * Lets the player feed exp books to one chosen sailor. Init labels the panel and preselects a book
 * type, which fixes SelectType_ and the exp per book. RefreshUI shows the sailor's military value
 * and exp bar. Each upgrade button sets useNum_ and passes UpgradeCondition. It then either opens
 * a money confirmation, when no book of the chosen type is held, or sends the request straight
 * away. Both requests end in OnUpgradeSuccess, which adds the returned exp, redraws and reports
 * whether the level rose.
 */
using System.Collections.Generic;
using UnityEngine;

public class SailorUpgradeController : TabItemController
{
	#region Constants

	private static string GUI_PATH = "GUI/Sailor/SailorUpgradePanel";
	private const string NUM_FORMAT = "x{0}";
	private static string MONEY_NOTIFY_KEY = "SailorUpgrade";
	private static string LABEL_FORMAT = "{0}:";
	static int SMALL_BOOK = 1;
	static int LARGE_BOOK = 3;

	#endregion
	#region Delegates

	/// <summary>
	/// Receives true only when the sailor's level went up during the upgrade.
	/// </summary>
	public delegate void SailorChgDelegate(bool isLevelUp);

	#endregion
	#region Instance  Variables

	public GameObject dataObj;
	public GameObject noDataObj;

	public Transform militaryLabelTrans;
	public Transform militaryTrans;

	public Transform expTrans;
	public UISlider expProgress;

	public Transform smallBookTrans;
	public Transform largeBookTrans;

	public Transform smallBookNumTrans;
	public Transform largeBookNumTrans;

	public UILabel book1BtnLabel;
	public UILabel book3BtnLabel;

	public UISprite book1Select;
	public UISprite book3Select;

	public WidgetsSequence book1Sequence;
	public WidgetsSequence book3Sequence;

	/// <summary>
	/// Books used per request, 1 or 5. The request builders read it later, including MoneyUpgrade,
	/// which runs from the confirmation dialog.
	/// </summary>
	private int useNum_ = 1;
	
	private SocketNetCommand loadCommand_ = null;
	protected List<SailorUpgradeListItemController> sailorItems_ = new List<SailorUpgradeListItemController>();
	private SailorInfo sailorInfo_ = null;
	private KnapsackType SelectType_;
	/// <summary>
	/// Exp that one book of the selected type gives. SelectBook1 and SelectBook3 set it.
	/// </summary>
	private int curBookExp_;

	private SailorChgDelegate stateChgDelegate_;

	#endregion
	#region Static Methods

	public static SailorUpgradeController Create(SailorUpgradeController.SailorChgDelegate stateChgDelegate)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SailorUpgradeController controller = gameObject.GetComponent<SailorUpgradeController>();
		controller.Init(stateChgDelegate);
		
		return controller;
	}

	#endregion

	private void Init(SailorChgDelegate stateChgDelegate) {
		stateChgDelegate_ = stateChgDelegate;

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_exp_small_book"), smallBookTrans);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_exp_large_book"), largeBookTrans);
		
		book1BtnLabel.text = LanguageManager.GetInstance().GetText("dialog_upgrade_1_time");
		book3BtnLabel.text = LanguageManager.GetInstance().GetText("dialog_upgrade_5_time");
		
		book1Sequence.Refresh();
		book3Sequence.Refresh();
		
		// Small books win when both kinds are held. With neither, small books are still chosen, so
		// a type is always set.
		if (PlayerInfo.GetInstance().GetSmallExpBook() > 0)
		{
			SelectBook1();
		}
		else if (PlayerInfo.GetInstance().GetLargeExpBook() > 0)
		{
			SelectBook3();
		}
		else
		{
			SelectBook1();
		}
		
		RefreshBooks();
	}

	public override void ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);

		base.ActiveTab();
	}
	
	public override void NextFrame()
	{
		base.NextFrame();
	}
	
	public override void InActiveTab()
	{
		base.InActiveTab();
		
		NGUITools.SetActive(gameObject, false);
	}

	private void ClearSailors() {
		foreach (SailorUpgradeListItemController item in sailorItems_) {
			item.End();
		}
		sailorItems_.Clear();
	}

	public void RefreshUI(SailorInfo sailorInfo) {
		sailorInfo_ = sailorInfo;
		ReSelectSailor();
	}

	//event
	public void OnUpgradeA()
	{
		useNum_ = 1;

		// Order matters here. A failed condition has already shown its own tip. A true result from
		// CheckConfirmUseMoney means a dialog has taken over the request.
		if(!UpgradeCondition(useNum_))return;

		if(CheckConfirmUseMoney(useNum_))return;

		Upgrade();
	}

	//event
	public void OnUpgradeC()
	{
		useNum_ = 5;

		if(!UpgradeCondition(useNum_))return;
		
		if(CheckConfirmUseMoney(useNum_))return;
		
		Upgrade();
	}

	private bool UpgradeCondition(int useNum)
	{
		if (sailorInfo_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
			return false;
		}
		
		if (sailorInfo_.IsMaxLevel()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_upgrade_sailor_max_level"));
			return false;
		}

		// The whole batch is checked. For example, five uses of a book worth 100 exp test 500.
		int addExp = useNum * curBookExp_;
		// A true result from IsSailorUpgrade blocks the upgrade and shows the
		// not-enough-player-level tip.
		if(SailorManager.GetInstance().IsSailorUpgrade(sailorInfo_, addExp)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_player_level"));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns true only when none of the selected book type is in stock. In that case it opens a
	/// confirmation priced at the per-book money cost times useNum. With books in stock it returns
	/// false.
	/// </summary>
	private bool CheckConfirmUseMoney(int useNum)
	{
		int money = 0;
		if(SelectType_ == KnapsackType.ExpBook1)
		{
			money = GlobalConfigManager.FirstBookTypeMoneyNum * useNum;
			if(PlayerInfo.GetInstance().GetSmallExpBook() <= 0)
			{
				MoneyUpgradeConfirm(money);
				return true;
			}
		}
		else if(SelectType_ == KnapsackType.ExpBook3)
		{
			money = GlobalConfigManager.ThirdBookTypeMoneyNum * useNum;
			if(PlayerInfo.GetInstance().GetLargeExpBook() <= 0)
			{
				MoneyUpgradeConfirm(money);
				return true;
			}
		}

		return false;
	}

	private void MoneyUpgradeConfirm(int money)
	{
		// The shown text uses SessionManager's discount result for the price, while the raw money
		// value is passed to the dialog. Confirming calls MoneyUpgrade.
		UIComponent confirm = UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, MoneyUpgrade, null, string.Format(LanguageManager.GetInstance().GetText("dialog_upgrade_sailor_no_book_notify"),SessionManager.GetInstance().GetDiscountResult(2,money)), money); 
	}
	
	private void MoneyUpgrade(GameObject go)
	{
		// Sends the same fields as Upgrade plus useMoney set to 1.
		loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_UPGRADE_SAILOR, OnUpgradeSuccess);
		
		MiniJson.JsonValue jsonValue = new MiniJson.JsonValue();

		jsonValue.Add("id", sailorInfo_.GetID());
		jsonValue.Add("type", (int)SelectType_);
		jsonValue.Add("useMoney",1);
		jsonValue.Add("count",useNum_);

		loadCommand_.SetField(jsonValue);
		SocketManager.GetInstance().Send(loadCommand_);
	}

	private void Upgrade()
	{
		loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_UPGRADE_SAILOR, OnUpgradeSuccess, OnUpgradeFailed);
		
		MiniJson.JsonValue jsonValue = new MiniJson.JsonValue();
		
		jsonValue.Add("id", sailorInfo_.GetID());
		jsonValue.Add("type", (int)SelectType_);
		jsonValue.Add("count",useNum_);
		
		loadCommand_.SetField(jsonValue);
		SocketManager.GetInstance().Send(loadCommand_);
	}

	private void OnUpgradeSuccess(MiniJson.JsonValue jsonData)
	{
		// The level is read before and after AddExp so the delegate can report whether this exp
		// raised it.
		int sailorExp = jsonData.Get("addSailorExp").GetInt();

		int oldLvel = sailorInfo_.GetLevel();
		sailorInfo_.AddExp(sailorExp);
		int newLvel = sailorInfo_.GetLevel();

		ReSelectSailor();

		string text = string.Format(LanguageManager.GetInstance().GetText("dialog_upgrade_sailor_add_exp_notify"), sailorExp);
		WeakTipManager.GetInstance().AddTipMessage(text);

		// RefreshBooks runs after ProcessCurrency, so the book counts are read from PlayerInfo
		// once the response has been applied.
		NetUtility.ProcessCurrency (jsonData, true);

		RefreshBooks();
		stateChgDelegate_(newLvel - oldLvel > 0 ? true : false);
	}

	/// <summary>
	/// Only the sailor-level status code produces a tip. Any other failure code is ignored here.
	/// </summary>
	private void OnUpgradeFailed(MiniJson.JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		
		if (code == NetStatusCode.SAILOR_LEVEL_NOT_EQUAL_PLAYER) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_player_level"));
			return;
		}
	}

	public void ReSelectSailor() {
		// With no sailor, the data panel is hidden and the labels and bar are cleared.
		if (sailorInfo_ == null) {
			NGUITools.SetActive(dataObj, false);
			NGUITools.SetActive(noDataObj, true);
			
			NGUIUtility.SetLabelText(string.Empty, militaryTrans);
			NGUIUtility.SetLabelText(string.Empty, expTrans);
			expProgress.sliderValue = 0.0f;
			return;
		}
		
		NGUITools.SetActive(dataObj, true);
		NGUITools.SetActive(noDataObj, false);

		SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID());

		// A next-exp threshold of zero or less is treated as the top: the bar is full and the
		// label reads exp/Max.
		if(sailorInfo_.GetNextExp() <= 0) {
			expProgress.sliderValue = 1.0f;
		}
		else {
			// The bar shows progress within the current level. For example, exp 150 between
			// thresholds 100 and 300 gives (150 - 100) / (300 - 100) = 0.25.
			expProgress.sliderValue = 1.0f * (sailorInfo_.GetExp() - sailorInfo_.GetPrevExp()) / (1.0f * (sailorInfo_.GetNextExp() - sailorInfo_.GetPrevExp()));
		}

		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("sailor_attribute_ability")), militaryLabelTrans);
		NGUIUtility.SetLabelText(sailorInfo_.GetMilitary().ToString(), militaryTrans);

		if(sailorInfo_.GetNextExp() > 0)
		{
		NGUIUtility.SetLabelText(sailorInfo_.GetExp() + "/" + sailorInfo_.GetNextExp(), expTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(sailorInfo_.GetExp() + "/Max" , expTrans);
		}
	}

	private void RefreshBooks()
	{
		NGUIUtility.SetLabelText(string.Format(NUM_FORMAT,PlayerInfo.GetInstance().GetSmallExpBook().ToString()), smallBookNumTrans);
		NGUIUtility.SetLabelText(string.Format(NUM_FORMAT,PlayerInfo.GetInstance().GetLargeExpBook().ToString()), largeBookNumTrans);
	}

	/// <summary>
	/// Swaps the two highlight sprite names and switches the type and exp to the first book kind.
	/// SelectBook3 mirrors this for the third kind.
	/// </summary>
	public void SelectBook1()
	{
		book1Select.spriteName = "y3";
		book3Select.spriteName = "y1";
		SelectType_ = KnapsackType.ExpBook1;
		curBookExp_ = GlobalConfigManager.FirstBookTypeExp;
	}

	public void SelectBook3()
	{
		book1Select.spriteName = "y1";
		book3Select.spriteName = "y3";
		SelectType_ = KnapsackType.ExpBook3;
		curBookExp_ = GlobalConfigManager.ThirdBookTypeExp;
	}

}
