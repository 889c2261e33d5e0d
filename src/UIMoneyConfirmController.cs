/*
 * Confirms spending money, with an option to stop asking for a given key. Create first asks
 * SessionManager whether the key still needs a prompt. If not, it skips the dialog: it shows a tip
 * when money is positive and unaffordable, otherwise calls confirmFun with null, and returns null.
 * Otherwise it loads the prefab and Init fills in the texts. OnChoose toggles the checkbox, and
 * OnConfirm stores the current time under the key when the box is ticked, checks funds again and
 * closes the dialog; OnCancel closes it after its callback.
 */
using UnityEngine;

public class UIMoneyConfirmController : UIMaskComponent
{
    //资源文件路径
    private const string GUI_PATH = "GUI/UIMoneyConfirmPanel";

    private const string CHOICE_NORMAL = "choice_normal";
    private const string CHOICE_SELECTED = "choice_selected";

    public Transform titleTrans;
    public Transform enterTrans;
    public Transform cancelTrans;
    public GameObject moneyNotifyObj;
    public Transform choiceTrans;
    public Transform choiceContentTrans;
    public Transform contentTrans;
    protected SystemDelegate.GoDelegate confirmFun_;
    protected SystemDelegate.GoDelegate cancelFun_;
    protected string key_;
    private bool isChoose_ = false;
    protected int money_ = 0;

    //创建

    public static UIMoneyConfirmController Create(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content)
    {
        // A money of 0 skips both affordability checks.
        return Create(key, confirmFun, cancelFun, content, 0);
    }

    public static UIMoneyConfirmController Create(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content, int money)
    {
        if (!SessionManager.GetInstance().IsMoneyNotify(key))
        {

       


            if (money > 0 && !PlayerInfo.GetInstance().IsMoneyEnough(money))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            }
            else if (confirmFun != null)
            {
                confirmFun(null);
            }


            // Callers get null in this branch, and the confirm callback, if run, gets a null
            // GameObject.
            return null;
        }


        GameObject gui = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        UIMoneyConfirmController controller = gui.GetComponent<UIMoneyConfirmController>();
        controller.Init(key, confirmFun, cancelFun, content, money);

        return controller;
    }

    public void Init(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content, int money)
    {
        confirmFun_ = confirmFun;
        cancelFun_ = cancelFun;
        key_ = key;
        money_ = money;

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);

        isChoose_ = false;
        // Create only reaches Init when the key needs a prompt, but a direct Init call for another
        // key hides the checkbox row.
        if (!SessionManager.GetInstance().IsMoneyNotify(key_))
        {
            NGUITools.SetActive(moneyNotifyObj, false);

        }
        else
        {
            // The notice text takes LIMIT_MONEY_NOTIFY_HOUR as its {0}.
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_money_consume_notify"), SessionManager.LIMIT_MONEY_NOTIFY_HOUR), choiceContentTrans);

        }
        NGUIUtility.SetLabelText(content, contentTrans);

    }

    public void OnChoose()
    {

        if (isChoose_)
        {
            isChoose_ = false;
            NGUIUtility.SetSprite(CHOICE_NORMAL, choiceTrans);
        }
        else
        {
            isChoose_ = true;
            NGUIUtility.SetSprite(CHOICE_SELECTED, choiceTrans);
        }

    }

    public void OnConfirm()
    {
        if (isChoose_)
        {
            // The time for key_ is saved before the funds check, so it is stored even when the
            // purchase is refused.
            SessionManager.GetInstance().SetMoneyNotifyTime(key_, GameManager.GetInstance().GetCurrentTime());
            SessionManager.GetInstance().Save();
        }
        // When funds are short only the tip is shown, and the dialog closes in both cases.
        if (money_ > 0 && !PlayerInfo.GetInstance().IsMoneyEnough(money_))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
        }
        else if (confirmFun_ != null)
        {
            confirmFun_(this.gameObject);
        }
        EndWithMask();
    }

    public void OnCancel()
    {
        if (cancelFun_ != null)
        {
            cancelFun_(this.gameObject);
        }
        EndWithMask();
    }
}
