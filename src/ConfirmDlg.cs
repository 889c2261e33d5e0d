/*
 * Builds modal dialogs from prefabs in Resources: an info dialog with only a close button, a
 * confirm dialog with confirm and close buttons, HTML-text versions of both, and a pet card dialog
 * that adds card counts. Each static factory instantiates the prefab and takes its ConfirmDlg
 * component. It then wires the callbacks and fills the text, in that order. Both buttons route to
 * OnCloseDlg, which invokes the callback matching the clicked button and then ends the dialog. The
 * mask flag is stored per dialog; the card factory leaves it at its default of true.
 */
using UnityEngine;

public class ConfirmDlg : UIMaskComponent
{
	private const string CONFIRM_PATH = "GUI/ConfirmDlg";
	private const string INFO_PATH = "GUI/InfoDlg";
	private const string PET_CARD_PREFAB_PATH = "GUI/PetCardConfirm";
	public LanguageBasicTextPair title;	public LanguageBasicTextPair close;	public LanguageBasicTextPair confirm;
	public    GameObject confirmBtn;	public    GameObject closeBtn;
	public UILabel content;
	//pet card message 
	public UILabel normalCardLabel;	public UILabel advancedCardLabel;	public UILabel cardTitleLabel;	public GameObject cardObj;	public GameObject normalCard;	public GameObject advancedCard;	
	public BJLabel htmlObject;
	/// <summary>
	/// Callbacks are kept until a button is clicked; either one may be null, in which case the
	/// click only closes the dialog.
	/// </summary>
	private UIEventListener.VoidDelegate confirmFun_;	private UIEventListener.VoidDelegate closeFun_;	private bool isOpenMask_ = true;
	//#region factory methods
	public       static       ConfirmDlg       CreateInfo(UIEventListener.VoidDelegate closeFun,string text,       bool isMask = true){
		// Resources.Load returns an Object, so the instantiated clone is cast to GameObject before
		// the component lookup.
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(INFO_PATH)));		ConfirmDlg result = newObj.GetComponent<ConfirmDlg>();		result.InitInfo(closeFun);
		result.InitText(text);		result.isOpenMask_ = isMask;		return  result;	}
	public       static       ConfirmDlg       CreateConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun,string text,       bool isMask = true){
//1	get the resource	using Resource.Load to get the whole confirm dialog	
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(CONFIRM_PATH)));
		ConfirmDlg result = newObj.GetComponent<ConfirmDlg>();//2	extract the component
		result.InitConfirm(confirmFun, closeFun);
		result.InitText(text);
		result.isOpenMask_ = isMask;		return  result;	}
	public       static       ConfirmDlg       CreateHtmlInfo(UIEventListener.VoidDelegate closeFun,string text,       bool isMask = true){
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(INFO_PATH)));		ConfirmDlg result = newObj.GetComponent<ConfirmDlg>();		result.InitInfo(closeFun);
		result.InitHtmlText(text);		result.isOpenMask_ = isMask;		return  result;	}
	public       static       ConfirmDlg       CreateHtmlConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun,string text,       bool isMask = true){
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(CONFIRM_PATH)));		ConfirmDlg result = newObj.GetComponent<ConfirmDlg>();		result.InitConfirm(confirmFun, closeFun);
		result.InitHtmlText(text);		result.isOpenMask_ = isMask;		return  result;	}
	public       static       ConfirmDlg       CreateAboutCard(UIEventListener.VoidDelegate confirmFun, int normalCardCount, int advancedCardCount, string langKey){
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(PET_CARD_PREFAB_PATH)));		ConfirmDlg result = newObj.GetComponent<ConfirmDlg>();
		// The card block is set up before InitCardCount runs, so the counts can hide it again when
		// both are zero.
		result.InitWithCardAbout();
		// A null close callback means the close button just dismisses the dialog.
		result.InitConfirm(confirmFun, null);
		result.InitCardCount(normalCardCount, advancedCardCount);
		result.InitText(LanguageManager.GetInstance().GetText(langKey));		return  result;	}
	public override void Start(){
		base.Start();
	}
	
	//init pet card
	public void InitWithCardAbout(){
		NGUIUtility.SafeSetLabelText(cardTitleLabel, LanguageManager.GetInstance().GetText("pet_train_return"));
		NGUITools.SetActive(cardObj, true);
	}
	
	public void InitCardCount(int normal, int advanced)
	{
		BJDebug.Log("normal is " + normal);
		BJDebug.Log("advanced is " + advanced);
		
		// With no cards of either kind the whole card block is hidden and the message is moved to
		// the local origin to take its place; counts of 0 and 0 hide it, while 0 and 2 show only
		// the advanced card, labelled 2.
		if (normal <= 0 && advanced <= 0)
		{
			NGUITools.SetActive(cardObj, false);
			content.transform.localPosition = Vector3.zero;
			return;
		}
		
		NGUITools.SetActive(normalCard, (normal > 0));
		NGUITools.SetActive(advancedCard, (advanced > 0));
		NGUIUtility.SafeSetLabelText(normalCardLabel, normal.ToString());
		NGUIUtility.SafeSetLabelText(advancedCardLabel, advanced.ToString());
		
	}

	//#endregion
	//private functions--inner logic functions and helpers
	private void InitInfo(UIEventListener.VoidDelegate closeFun)
	{
		closeFun_ = closeFun;
		// Assigning onClick replaces any earlier click handler on the button rather than adding
		// another one.
		UIEventListener.Get(closeBtn).onClick = OnCloseDlg;
		title.Refresh();
		close.Refresh();
	}	
	
	private void InitConfirm(UIEventListener.VoidDelegate confirmFun, 
	                         UIEventListener.VoidDelegate closeFun)
	{
		// Reuses the info setup so the close button and the title are wired the same way, then
		// adds the confirm button.
		InitInfo(closeFun);
		confirmFun_ = confirmFun;
		confirm.Refresh();
		UIEventListener.Get(confirmBtn).onClick = OnCloseDlg;
		}
	
	private void InitText(string text)
	{
		content.gameObject.SetActive(true);
		// Only one of the plain label and the HTML label is active at a time, so the dialog shows
		// whichever one was filled last.
		htmlObject.gameObject.SetActive(false);
		content.text = text;
	}
	
	
	//use html script as information string
	private void InitHtmlText(string text)
	{
		content.gameObject.SetActive(false);
		htmlObject.gameObject.SetActive(true);
		htmlObject.text = text;
	}

	private void OnCloseDlg(GameObject go)
	{
		// The clicked button decides which callback runs; End is called in every case, so the
		// dialog closes even when no callback is set.
		if (confirmFun_ != null && go == confirmBtn)
		{
			confirmFun_(go);
		}
		else if (closeFun_ != null && go == closeBtn)
		{
			closeFun_(go);
		}
		End();
	}
	
}
