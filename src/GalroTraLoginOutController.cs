/*
 * Shows a two-button confirm dialog, used either to confirm leaving the game or to announce an app
 * update. Create wires confirm to run the stored callback and then close. CreateForUpdate chooses
 * the content and button handlers from its code: 0 offers an update that can be dismissed, and 1
 * asks for the newest version, where confirm opens the app rating and cancel quits.
 */
using UnityEngine;
using MiniJson;


public class GalroTraLoginOutController : UIComponent{
    private const string GUI_PATH = "GUI/Login/GalroTraLoginOut";
    public GameObject confirmBtn;
    public GameObject cancleBtn;
    public Transform confirmTrans;
    public Transform cancleTrans;
    public Transform contentTrans;
    public Transform titleTrans;
    public SystemDelegate.VoidDelegate callback_;
    /// <summary>
    /// Update mode passed to CreateForUpdate. Only 0 and 1 change the content text or the buttons.
    /// </summary>
    private int code_;

    public static GalroTraLoginOutController Create(SystemDelegate.VoidDelegate callback){
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));

        GalroTraLoginOutController controller = go.GetComponent<GalroTraLoginOutController>();
        controller.Init(callback);
        
        return controller;
    }
    public static GalroTraLoginOutController CreateForUpdate(int code){
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));

        GalroTraLoginOutController controller = go.GetComponent<GalroTraLoginOutController>();
        controller.InitForUpdate(code);
        return controller;
    }

    /// <summary>
    /// Sets the title and button captions that both modes share. Each init method sets its own
    /// content text.
    /// </summary>
    private void InitData(){
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_confirm"), confirmTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), cancleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
    }
    private void Init(SystemDelegate.VoidDelegate callback){
        callback_ = callback;
        InitData();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_login_out_game"), contentTrans);
		UIEventListener.Get(confirmBtn).onClick = OnConfirm;
        UIEventListener.Get(cancleBtn).onClick = OnCancle;
    }
    /// <summary>
    /// For a code other than 0 or 1, only the shared captions are set. The content label and button
    /// handlers stay as the prefab has them.
    /// </summary>
    private void InitForUpdate(int code){
        code_ = code;
        InitData();
        if(code_ == 0){
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_has_new_version"), contentTrans);
            UIEventListener.Get(confirmBtn).onClick = OnConfirmUpdate;
            UIEventListener.Get(cancleBtn).onClick = OnCancle;
        }else if(code_ == 1){
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_update_newest"), contentTrans);
            UIEventListener.Get(confirmBtn).onClick = OnConfirmUpdateNewest;
            UIEventListener.Get(cancleBtn).onClick = OnCancleUpdateNewest;
        }
    }
    /// <summary>
    /// The callback runs before End. A null callback just closes the dialog.
    /// </summary>
    private void OnConfirm(GameObject go){
        if(callback_ != null){
            callback_();
        }
        End();
    }
	
    private void OnCancle(GameObject go){
        End();
    }
    
    /// <summary>
    /// Does not close the dialog, unlike OnConfirmUpdate, so the prompt stays up after rating.
    /// </summary>
    private void OnConfirmUpdateNewest(GameObject go){
        MobileSDK.RateApp();
    }
    
    private void OnCancleUpdateNewest(GameObject go){
        MobileSDK.Quit();
    }
    
    private void OnConfirmUpdate(GameObject go){
		MobileSDK.RateApp();
		End();
    }
}
