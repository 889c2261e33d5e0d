/*
 * Drives one row of the slot-score exchange list. Create instantiates the prefab under the
 * controller's table and calls Init, which fills in the name, the discounted price and the icon,
 * then sets the button state. Pressing exchange checks the score and warship ownership locally,
 * then sends the item's type, count and data to the server. Both the success reply and the failure
 * reply refresh this row and the owning controller through PostExchange; success also processes
 * currency, skill slots and a task counter.
 */
using Holoville.HOTween;
using UnityEngine;

public class SlotExchangeItem : MonoBehaviour
{
    /// <summary>
    /// The count is wrapped in NGUI colour markup, so the label shows "Name x5" with only the "x5"
    /// part tinted.
    /// </summary>
    const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";

    public Transform nameTrans;
    public UILabel valueLabel;
    public StoryRewardController iconController;
    public LanguageSlotTextPair exchangeLabel;
    public GameObject exchangeButtonObj;
    public LanguageSlotTextPair noScoreLabel;
    public LanguageSlotTextPair alreadyOwnLabel;
    public GameObject discountObj;
    public UILabel lbDiscount;

    SlotExchangeConfig slotExchangeConfig_;
    SlotExchangeController slotExchangeController_;
    SocketNetCommand loadCommand_;


    public static SlotExchangeItem Create(GameObject preObj, SlotExchangeConfig slotExchangeConfig, SlotExchangeController slotExchangeController)
    {
        GameObject item = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(item, slotExchangeController.GetExchangeTableObj());
        item.transform.localPosition = NGUIUtility.GetRefineVec(item.transform.localPosition, Vector3Flag.z, -1);
        SlotExchangeItem slotExchangeItem = item.GetComponent<SlotExchangeItem>();
        slotExchangeItem.Init(slotExchangeConfig, slotExchangeController);
        return slotExchangeItem;
    }

    public void Init(SlotExchangeConfig slotExchangeConfig, SlotExchangeController slotExchangeController)
    {
        slotExchangeController_ = slotExchangeController;
        slotExchangeConfig_ = slotExchangeConfig;
        exchangeLabel.Refresh();
        // Fragments take their name from the language table through GlobalConfig; other items get
        // it from a knapsack helper built from the item.
        if (FragmentManager.GetInstance().IsFragment(slotExchangeConfig_.item))
        {
            NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)slotExchangeConfig_.item.GetItemType(), slotExchangeConfig_.item.GetData())), slotExchangeConfig_.item.GetNum()),
            nameTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, KnapsackItemHelper.Create(slotExchangeConfig_.item).GetName(), slotExchangeConfig_.item.GetNum()),
            nameTrans);
        }
        
        // The shown price is the configured score after the session's slot-score discount;
        // ExchangeBtnActive and OnExchange recompute it the same way, so all three agree.
        int discount = SessionManager.GetInstance().GetDiscountResult((int)CostType.COST_TYPE_SLOT_SCORE, slotExchangeConfig_.score);
        valueLabel.text = discount.ToString();
        ExchangeBtnActive();
        iconController.Init(slotExchangeConfig_.item);
    }

    /// <summary>
    /// Chooses one of three states. An owned warship or an already expanded skill slot hides the
    /// button and shows the already-own label. Otherwise the button shows only when the discounted
    /// price is at most the player's slot score; if not, the no-score label shows. This runs again
    /// after every exchange reply.
    /// </summary>
    public void ExchangeBtnActive()
    {
        int discount = SessionManager.GetInstance().GetDiscountResult((int)CostType.COST_TYPE_SLOT_SCORE, slotExchangeConfig_.score); ;

        //战舰已拥有
        if(slotExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(slotExchangeConfig_.item.GetSuitShipId()))
        {
            exchangeButtonObj.SetActive(false);
            alreadyOwnLabel.label.gameObject.SetActive(true);
            alreadyOwnLabel.Refresh();
        }
        else if(slotExchangeConfig_.item.IsSixSkillSlot() && PlayerInfo.GetInstance().IsExpandSkillSlot())
        {
            exchangeButtonObj.SetActive(false);
            alreadyOwnLabel.label.gameObject.SetActive(true);
            alreadyOwnLabel.Refresh();
        }
        else if (discount <= PlayerInfo.GetInstance().GetSlotScore())
        {
            exchangeButtonObj.SetActive(true);
            noScoreLabel.label.gameObject.SetActive(false);
        }
        else
        {
            noScoreLabel.label.gameObject.SetActive(true);
            exchangeButtonObj.SetActive(false);
            noScoreLabel.Refresh();
        }

        RefreshDisCountObj();
    }

    /// <summary>
    /// The discount is a percentage of the full price, so any value below 100 shows the ribbon; for
    /// 80, Chinese text gets 8 (80 / 10) and other languages get 20 (100 - 80).
    /// </summary>
    void RefreshDisCountObj()
    {
        int discountNum = SessionManager.GetInstance().GetDiscount((int)CostType.COST_TYPE_SLOT_SCORE);
        string formatStr = LanguageManager.GetInstance().GetText(LanguageKey.dialog_discount_ribbon_intro);
        if (discountNum < 100)
        {
            discountObj.SetActive(true);
            string finalStr;
            if (LanguageManager.GetInstance().IsChinese())
            {
                finalStr = string.Format(formatStr,(discountNum * 1f / 10).ToString());
            }
            else
            {
                finalStr = string.Format(formatStr, (100 - discountNum).ToString());
            }
            lbDiscount.text = finalStr;
        }
        else
        {
            discountObj.SetActive(false);
        }
    }

    /// <summary>
    /// Rejects the exchange locally with a short tip when the score is short or the warship is
    /// already owned, so no request is sent in those cases; otherwise the reply picks
    /// OnExchangeSuccess or OnExchangeFail.
    /// </summary>
    public void OnExchange(GameObject exchangeObj)
    {
        int discount = SessionManager.GetInstance().GetDiscountResult((int)CostType.COST_TYPE_SLOT_SCORE, slotExchangeConfig_.score); ;
        if (!PlayerInfo.GetInstance().IsSlotScoreEnough(discount))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSlotKey.slot_exchange_no_enough_score.ToString()));
            return;
        }
        if (slotExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(slotExchangeConfig_.item.GetSuitShipId()))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageKey.dialog_knapsack_already_have));
            return;
        }
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_SLOT_EXCHANGE, OnExchangeSuccess, OnExchangeFail);
        loadCommand_.AddField("type", (int)slotExchangeConfig_.item.GetItemType());
        loadCommand_.AddField("num", slotExchangeConfig_.item.GetNum());
        loadCommand_.AddField("data", slotExchangeConfig_.item.GetData());

        SocketManager.GetInstance().Send(loadCommand_);
    }

    /// <summary>
    /// Both replies use this: it notifies the controller, then re-evaluates this row's button
    /// against the current score and ownership.
    /// </summary>
    void PostExchange()
    {
        slotExchangeController_.PostExchange();
        ExchangeBtnActive();
    }

    public void OnExchangeSuccess(MiniJson.JsonValue json)
    {
        // Applies the reply's currency data before PostExchange re-checks the button.
        NetUtility.ProcessCurrency(json, true);

        // The skill-slot expansion is recorded locally, which makes ExchangeBtnActive mark this
        // row as already owned.
        if (slotExchangeConfig_.item.IsSixSkillSlot())
        {
            PlayerInfo.GetInstance().ExpandSkillSlot();
        }

        PostExchange();
        RecipeTaskManager.GetInstance().UpdateTaskAdd((int)RecipeTaskType.SlotExchangeCountMax, 1);
    }

    public void OnExchangeFail(MiniJson.JsonValue json)
    {
        // Refreshes even on failure so the row reflects the player's current state; only the
        // already-expanded skill-slot code gets a tip.
        PostExchange();
        int code = NetUtility.GetStatusCode(json);
        if (code == (int)Command.Result.SKILL_SLOT_EXPANDED)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSlotKey.slot_skill_expanded_have.ToString()));
        }
    }
}
