/*
 * Runs a rename dialog for either the player or the player's society. Each Create method loads the
 * prefab and fills ResetNameData with the protocol, the current name and a callback that applies
 * the new name locally. It then calls Init, which shows either the rename card or the money cost.
 * OnConfirm checks the input and sends the request at once when a card is held, or after a money
 * confirmation when it is not. Success applies the name and closes the dialog, and failure shows a
 * tip for each known error code.
 */
using UnityEngine;
using MiniJson;

public class ResetNameController : UIMaskComponent
{
	public UILabel titleLabel;
	public UILabel enterLabel;
	public UILabel cancelLabel;
	public UIInput nameUIInput;
	public Transform moneySprite;
	public UILabel tipLabel;
	public UILabel monkeyNumLabel;
	public UILabel cardNumLabel;
	public UITable uiTable;
	public WidgetsSequence cardSequence;

	/// <summary>
	/// The defaults describe a player rename; CreateForSociety overrides the protocol, the money
	/// value and the callback.
	/// </summary>
	public class ResetNameData {
		public SystemDelegate.StringDelegate OnResetName = null;
		public string name;
		public short protocol = NetProtocol.ON_RESET_NAME;
		public KnapsackType card = KnapsackType.NameResetCard;
		public int money = GlobalConfigManager.RefreshPlayerNameMoneyNum;
	}
	private ResetNameData data_ = new ResetNameData();
	
	private static string GUI_PATH = "GUI/User/ResetNamePanel";
	
	private static string MONEY_NOTIFY_KEY = "ResetName";
	
	public static ResetNameController Create()
	{
		GameObject prefab = (GameObject)Instantiate (Resources.Load(GUI_PATH));
		ResetNameController controller = prefab.GetComponent<ResetNameController> ();
		controller.data_.OnResetName = controller.OnResetNameCallback;
		controller.data_.name = PlayerInfo.GetInstance ().GetUserName ();
		controller.Init();
		return controller;
	}

	public static ResetNameController CreateForSociety() {
		GameObject prefab = (GameObject)Instantiate (Resources.Load(GUI_PATH));
		ResetNameController controller = prefab.GetComponent<ResetNameController> ();
		// Switches to the society rename protocol and starts from the society's current name
		// instead of the player's.
		controller.data_.protocol = NetProtocol.ON_SOCIETY_RESET_NAME;
		controller.data_.money = -1;
		controller.data_.OnResetName = controller.OnResetSocietyNameCallback;
		controller.data_.name = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
		controller.Init();
		return controller;
	}

	private void Init()
	{
		titleLabel.text = LanguageManager.GetInstance().GetText("dilog_reset_name_title");
		enterLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
		cancelLabel.text = LanguageManager.GetInstance ().GetText ("dialog_button_close");
		// With a card in the knapsack, the card icon and spend text are shown; without one, the
		// money icon and the configured money amount are shown.
		if (KnapsackManager.GetInstance ().HasItem (data_.card)) {
			NGUIUtility.SetSprite (KnapsackManager.GetInstance ().GetIcon (data_.card), moneySprite, true);
			tipLabel.text = LanguageManager.GetInstance ().GetText ("diloag_label_reset_name_text");
			cardNumLabel.text = LanguageManager.GetInstance ().GetText ("dialog_label_reset_name_spend");
			cardSequence.Refresh();
		} else {
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), moneySprite, true);
			tipLabel.text = LanguageManager.GetInstance().GetText("diloag_label_reset_name_text");
			monkeyNumLabel.text = GlobalConfigManager.RefreshPlayerNameMoneyNum.ToString ();
		}
		uiTable.Reposition();
		nameUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_label_input_reset_name");
	}

	public override void Start()
	{
		base.Start();
	}

	private bool CheckTextLength() {
		string text = nameUIInput.label.text;
		int textLength = HTUtility.GetNameLength(text);

		if(textLength > 12)
		{
			return false;
		}
		if(textLength < 2)
		{
			return false;
		}
		return true;
	}

	public void OnConfirm()
	{
		// The checks run in order: same as the current name, empty, then cost. Both name checks
		// use the escaped text, which is also what the request sends.
		if(data_.name.Equals(GetEscapeName(nameUIInput.label.text))) {
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("dialog_input_diff_name_notify"));
			return;
		}
		if(string.IsNullOrEmpty(GetEscapeName(nameUIInput.label.text))) {
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("dialog_input_reset_name_notify"));
			return;
		}
		if(!KnapsackManager.GetInstance().HasItem(data_.card)) {
			// Without a card, money is checked first; with enough money, the confirm dialog gets
			// ResetNameRequest as its callback.
			if(!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.RefreshPlayerNameMoneyNum)) {
				WeakTipController.Create(LanguageManager.GetInstance ().GetText ("basic_no_enough_money"));
			} else {
				int money = GlobalConfigManager.RefreshPlayerNameMoneyNum;
			    UIMoneyConfirmController controller = UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, 
			                                                ResetNameRequest,
			                                                null,
			                                                string.Format(LanguageManager.GetInstance().GetText("dialog_name_reset_notify"), money),
			                                                money);
			}
		} else {
			// A held card skips the confirmation, and the request goes out at once.
			ResetNameRequest(gameObject);
		}
	}
	public void ResetNameRequest(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand (this, data_.protocol, ResetNameSuccess, ResetNameFail);
		cmd.AddField ("gpId", PlayerInfo.GetInstance().GetUserId ());
		cmd.AddField ("name", GetEscapeName(nameUIInput.label.text));
		// The held-card check is repeated at send time, and the card field is added only while the
		// card is still present.
		if (KnapsackManager.GetInstance ().HasItem (data_.card)) {
			cmd.AddField("card", 1);
		}
		SocketManager.GetInstance ().Send (cmd);
	}

	private void ResetNameSuccess(JsonValue jsonData) {
		// Currency in the reply is processed first. Then the callback set by Create applies the
		// name, so the local name changes only after a success reply.
		NetUtility.ProcessCurrency (jsonData, true);
		data_.OnResetName(MiniJson.JsonUtility.EscapeJavascriptString(nameUIInput.label.text));
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_reset_name_save_notify"));
		// When more than two UIs are open the dialog ends with its mask, otherwise with a plain
		// End; OnCancel uses the same rule.
		if(UIManager.GetInstance().GetUICount() > 2) {
			EndWithMask();
		} else {
			End();
		}
	}

	private void OnResetNameCallback(string name) {
		PlayerInfo.GetInstance ().SetUserName (name);
	}

	private void OnResetSocietyNameCallback(string name) {
		SocietyManager.GetInstance ().FlushNameReset (name);
	}

	private void ResetNameFail(JsonValue jsonData)
	{
		// Codes other than the six listed show no tip.
		int code = NetUtility.GetStatusCode (jsonData);
		if (code == (int)NetCode.NameExist) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_userExisted"));
		} else if(code == (int)NetCode.NameRisk) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_player_name_exist_risk_notify"));
		} else if(code == (int)NetCode.NameLengthIllegal) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_name_length_check"));
		} else if(code == (int)NetCode.SocietyNameSensitive) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("society_create_name_sensitive"));
		} else if(code == (int)NetCode.SocietyNameRepeat) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("society_create_has_used"));
		} else if(code == (int)NetCode.SocietyNameTooLong) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("society_create_name_too_long"));
		}
	}
	
	public void OnTouchInput()
	{
		nameUIInput.label.alpha = 1f;
	}
	
	public void OnCancel()
	{
		if(UIManager.GetInstance().GetUICount() > 2) {
			EndWithMask();
		} else {
			End();
		}
	}

	private string GetEscapeName(string name) {
		return HTUtility.EscapeSpecialString(name);
	}
}
