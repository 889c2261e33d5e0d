/*
 * Confirmation dialog built from a prefab passed to Create, which calls Init with two callbacks
 * and the message. Init unescapes the message as a JavaScript string before showing it and sets
 * the localized title and button texts. OnConfirm and OnCancel each call their callback, if one is
 * set, with this dialog's GameObject and then end the dialog.
 */
using UnityEngine;
using MiniJson;

public class UICustomConfirmController : UIMaskComponent {
    //节点
    public UILabel contentLabel;
    public bool isMaskPostClose = false;
    public UILabel titleTxt;
    public UILabel confirmTxt;
    public UILabel cancleTxt;
    protected SystemDelegate.GoDelegate confirmFun_;
    protected SystemDelegate.GoDelegate cancelFun_;

    public static UICustomConfirmController Create(GameObject prePanel, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text)
    {

        GameObject panelObject = Instantiate(prePanel) as GameObject;
        UICustomConfirmController panelController = panelObject.GetComponent<UICustomConfirmController>();
        panelController.Init( confirmFun, cancelFun, text);
        return panelController;
    }

    public void Init(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text)
    {
        confirmFun_ = confirmFun;
        cancelFun_ = cancelFun;
        contentLabel.text = MiniJson.JsonUtility.UnEscapeJavascriptString(text);

        titleTxt.text = LanguageManager.GetInstance().GetText("dialog_confirm_title");
        confirmTxt.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        cancleTxt.text = LanguageManager.GetInstance().GetText("dialog_button_close");
    }

    public void OnConfirm()
    {

        if (confirmFun_ != null)
        {
            // The callback runs before End, while the dialog still exists.
            confirmFun_(this.gameObject);
        }

        End();
    }

    public void OnCancel()
    {
        if (cancelFun_ != null)
        {
            cancelFun_(this.gameObject);
        }
       
        End();
    }
}
