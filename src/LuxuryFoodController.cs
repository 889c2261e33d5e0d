/*
 * Drives a meal panel that tells the player when a meal can be taken and lets them take it. Awake
 * fills the static texts and asks the server for daily state. LoadSuccess and GetFoodSuccess both
 * store a status code plus three receive-time strings, and InitData then picks the title and which
 * of the eat and not-eat buttons shows. OnEat posts the user id, and the reply replaces the stored
 * state before the view is redrawn.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class LuxuryFoodController : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descLabel;
    public GameObject eatObj;
    public UILabel eatLabel;
    public GameObject notEatObj;
    public UILabel notEatLabel;

    /// <summary>
    /// The status and the three receive times are the only state, and each server reply overwrites
    /// all four before InitData reads them.
    /// </summary>
    private FoodStatus foodStatus_;
    private string lunchRecvTime_;
    private string dinnerRecvTime_;
    private string breakfastRecvTime_;

    void Awake()
    {
        Init();
        SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_DAILY_TASK_LOAD, LoadSuccess);
        SocketManager.GetInstance().Send(request);
    }

    private void Init()
    {
        titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
        eatLabel.text = LanguageManager.GetInstance().GetText("dialog_eat_food");
        notEatLabel.text = LanguageManager.GetInstance().GetText("dialog_eat_food");

        // Each list is indexed at 0 and 1 as the start and end of a meal window, so each needs at
        // least two entries or the indexing throws. The six values fill the description in
        // breakfast, lunch, dinner order.
        List<int> breakfastList = GlobalConfigManager.GetTimeRangeOfBreakfastList();
        List<int> lunchList = GlobalConfigManager.GetTimeRangeOfLunchList();
        List<int> dinnerList = GlobalConfigManager.GetTimeRangeOfDinnerList();
        string desc = string.Format(LanguageManager.GetInstance().GetText("dialog_luxury_food_desc"), breakfastList[0], breakfastList[1], lunchList[0], lunchList[1], dinnerList[0], dinnerList[1]);
        // The localized text is unescaped after formatting, so escape sequences in the language
        // string become real characters.
        descLabel.text = MiniJson.JsonUtility.UnEscapeJavascriptString(desc);
    }

    private void LoadSuccess(JsonValue jsonData)
    {
        foodStatus_ = (FoodStatus)jsonData.Get("dinnerStatus").GetInt();
        lunchRecvTime_ = jsonData.Get("lunchRecvTime").GetString();
        // The server key for the dinner time is supperRecvTime.
        dinnerRecvTime_ = jsonData.Get("supperRecvTime").GetString();
        breakfastRecvTime_ = jsonData.Get("breakfastRecvTime").GetString();

        InitData();
    }

    /// <summary>
    /// Only the Lunch, Dinner and Breackfast statuses can show the eat button. The Show statuses
    /// and any unknown value fall back to the general title with the not-eat button.
    /// </summary>
    private void InitData()
    {
        switch (foodStatus_)
        {
            case FoodStatus.ShowLunch:
                titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
                NGUITools.SetActive(eatObj.gameObject, false);
                NGUITools.SetActive(notEatObj.gameObject, true);

                break;
            case FoodStatus.Lunch:
                ShowLunch();

                break;
            case FoodStatus.ShowDinner:
                titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
                NGUITools.SetActive(eatObj.gameObject, false);
                NGUITools.SetActive(notEatObj.gameObject, true);

                break;
            case FoodStatus.Dinner:
                ShowDinner();

                break;
            case FoodStatus.ShowBreakfast:
                titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
                NGUITools.SetActive(eatObj.gameObject, false);
                NGUITools.SetActive(notEatObj.gameObject, true);

                break;
            case FoodStatus.Breackfast:
                ShowBreakfast();
                
                break;
            default:
                titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
                NGUITools.SetActive(eatObj.gameObject, false);
                NGUITools.SetActive(notEatObj.gameObject, true);

                break;
        }
    }

    private void ShowLunch()
    {
        // An empty receive time means this meal has not been taken, so the meal title and the eat
        // button show. A null string does not equal string.Empty, so it takes the taken branch.
        if (lunchRecvTime_ == string.Empty)
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("dialog_lunch_food");
            NGUITools.SetActive(eatObj.gameObject, true);
            NGUITools.SetActive(notEatObj.gameObject, false);
        }
        else
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
            NGUITools.SetActive(eatObj.gameObject, false);
            NGUITools.SetActive(notEatObj.gameObject, true);
        }
    }

    private void ShowDinner()
    {
        if (dinnerRecvTime_ == string.Empty)
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("dialog_dinner_food");
            NGUITools.SetActive(eatObj.gameObject, true);
            NGUITools.SetActive(notEatObj.gameObject, false);
        }
        else
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
            NGUITools.SetActive(eatObj.gameObject, false);
            NGUITools.SetActive(notEatObj.gameObject, true);
        }
    }

    private void ShowBreakfast()
    {
        if (breakfastRecvTime_ == string.Empty)
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("dialog_breakfast_food");
            NGUITools.SetActive(eatObj.gameObject, true);
            NGUITools.SetActive(notEatObj.gameObject, false);
        }
        else
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("basic_panel_food_title");
            NGUITools.SetActive(eatObj.gameObject, false);
            NGUITools.SetActive(notEatObj.gameObject, true);
        }
    }

    public void OnEat()
    {
        // Only the user id is sent; no meal is named in the request.
        SocketNetCommand request = new SocketNetCommand(this, NetProtocol.ON_GET_FOOD, GetFoodSuccess, GetFoodFail);
        request.AddField("gpId", PlayerInfo.GetInstance().GetUserId());

        SocketManager.GetInstance().Send(request);
    }

    private void GetFoodSuccess(JsonValue jsonData)
    {
        // The currency update is applied first, then the same four fields as in LoadSuccess are
        // read from this reply.
        NetUtility.ProcessCurrency(jsonData, true);
        foodStatus_ = (FoodStatus)jsonData.Get("dinnerStatus").GetInt();
        lunchRecvTime_ = jsonData.Get("lunchRecvTime").GetString();
        dinnerRecvTime_ = jsonData.Get("supperRecvTime").GetString();
        breakfastRecvTime_ = jsonData.Get("breakfastRecvTime").GetString();

        // Daily task data is refreshed only when the reply carries a dailyTaskInfo object.
        if (!jsonData.Get("dailyTaskInfo").IsNull())
        {
            DailyTaskManager.GetInstance().RefreshCurData(jsonData);
        }

        InitData();
        RedTipManager.GetInstance().ResetIsDinnerRed();
    }

    private void GetFoodFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);

        if (statusCode == NetStatusCode.NOT_IN_OPEN_TIME)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_open_time"));
        }

        // A second failure code gets its own tip; any other code shows nothing.
        if (statusCode == 8201)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_had_get_eng"));
        }
    }

    /// <summary>
    /// Shows only a tip and sends no request.
    /// </summary>
    public void OnNotEat()
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_luxury_food_time"));
    }
}
