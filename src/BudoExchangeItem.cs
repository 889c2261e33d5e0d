/*
 * One priced row in the exchange grid. Create clones a template under the controller's grid, and
 * Init fills in the name, the discounted price and the reward preview. ExchangeBtnActive then
 * chooses between the exchange button, an already-owned label and a not-enough-coin label.
 * OnExchange repeats the affordability and ownership checks before sending the request, and either
 * reply hands control back to the controller's PostExchange before this row is re-evaluated.
 */
using UnityEngine;


public class BudoExchangeItem : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel valueLabel;
    public GameObject iconObj;

    public LanguageBudoTextPair exchangeLabel;
    public GameObject exchangeButtonObj;

    public LanguageBudoTextPair noScoreLabel;
    public LanguageBudoTextPair alreadyOwnLabel;

    public GameObject discountObj;
    public UILabel lbDisCountLabel;

    public GameObject storyItem;

    private BudoExchangeConfig budoExchangeConfig_;
    private BudoExchangeController budoExchangeController_;

    private SocketNetCommand loadCommand_;

    public static BudoExchangeItem Create(GameObject preObj, BudoExchangeConfig budoExchangeConfig, BudoExchangeController budoExhangeController)
    {
        GameObject obj = Object.Instantiate(preObj) as GameObject;
        NGUIUtility.SetParent(obj, budoExhangeController.GetExchangeTableObj());
        Vector3 vec = obj.transform.localPosition;
        // Only the local z is changed; x and y keep the template's values until the controller
        // repositions the grid after all rows are created.
        vec.z = -1;
        obj.transform.localPosition = vec;
        BudoExchangeItem item = obj.GetComponent<BudoExchangeItem>();
        item.Init(budoExchangeConfig, budoExhangeController);
        return item;
    }

    /// <summary>
    /// Renders the name followed by the count inside an NGUI colour tag; a count of 5 gives "Name
    /// [34e23c]x5[-]".
    /// </summary>
    private static string NAME_FORMATE = "{0} [34e23c]x{1}[-]";
    private void Init(BudoExchangeConfig budoExchangeConfig, BudoExchangeController budoExhangeController)
    {
        budoExchangeConfig_ = budoExchangeConfig;
        budoExchangeController_ =  budoExhangeController;
        exchangeLabel.Refresh();

        // Fragments take a localized name key from GlobalConfig, built from the item type and
        // data; other items use GUIHelpManager's generic knapsack name.
        if (FragmentManager.GetInstance().IsFragment(budoExchangeConfig_.item))
        {
            nameLabel.text = string.Format(NAME_FORMATE, LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)budoExchangeConfig_.item.GetItemType(), budoExchangeConfig_.item.GetData())), budoExchangeConfig_.item.GetNum());
        }
        else
        {
            nameLabel.text = string.Format(NAME_FORMATE, GUIHelpManager.GetInstance().CreateKnapsackItemName(budoExchangeConfig_.item), budoExchangeConfig_.item.GetNum());
        }

        // The shown price is the config score after SessionManager's discount for argument 6. The
        // same call is repeated in ExchangeBtnActive and OnExchange, so all three agree.
        int score = SessionManager.GetInstance().GetDiscountResult(6, budoExchangeConfig_.score);
        valueLabel.text = score.ToString();
        ExchangeBtnActive();

        storyItem.gameObject.active = true;
        storyItem.GetComponent<StoryRewardController>().Init(budoExchangeConfig_.item);
    }

    public void ExchangeBtnActive()
    {
        int score = SessionManager.GetInstance().GetDiscountResult(6, budoExchangeConfig_.score);
        // Ownership of a suit ship is checked before price, so an owned ship shows the
        // already-owned label even when the player can afford it.
        if(budoExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(budoExchangeConfig_.item.GetSuitShipId()))
        {
            exchangeButtonObj.SetActive(false);
            alreadyOwnLabel.label.gameObject.SetActive(true);
            alreadyOwnLabel.Refresh();
        }
        else if (score <= PlayerInfo.GetInstance().GetPirateCoin())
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

    private void RefreshDisCountObj()
    {
        int discount = SessionManager.GetInstance().GetDiscount(6);

        string format = LanguageManager.GetInstance().GetText("dialog_discount_ribbon_intro");
        // A discount below 100 shows the ribbon with the value divided by ten, so 80 is formatted
        // as "8"; a discount of 100 or more hides the ribbon.
        if (discount < 100)
        {
            discountObj.SetActive(true);
            lbDisCountLabel.text = string.Format(format, (discount / 10.0f).ToString());

        }
        else
        {
            discountObj.SetActive(false);
        }
    }

    public void OnExchange(GameObject go)
    {
        int score = SessionManager.GetInstance().GetDiscountResult(6, budoExchangeConfig_.score);
        if (!PlayerInfo.GetInstance().IsEnoughPirateCoin(score))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
            return;
        }

        if (budoExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(budoExchangeConfig_.item.GetSuitShipId()))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_knapsack_already_have"));
            return;
        }

        // The request sends the item's type, data and count, not a config index.
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_BUDO_EXCHANGE, new CSharpCallbackFun(OnExchangeSuccess), new CSharpCallbackFun(OnExchangeFail));
        loadCommand_.AddField<string>("gpId", PlayerInfo.GetInstance().GetUserId());
        loadCommand_.AddField<int>("knapsackType", (int)budoExchangeConfig_.item.GetItemType());
        loadCommand_.AddField<string>("data", budoExchangeConfig_.item.GetData());
        loadCommand_.AddField<int>("num", budoExchangeConfig_.item.GetNum());
        SocketManager.GetInstance().Send(loadCommand_);
    }

    private void PostExchange()
    {
        budoExchangeController_.PostExchange();
        ExchangeBtnActive();
    }

    private void OnExchangeSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        PostExchange();        
        //任务统计-竞武场兑换
        RecipeTaskManager.GetInstance().UpdateTaskAdd(12, 1);
    }


    /// <summary>
    /// A failed exchange also refreshes, so the coin label and buttons reflect the balance after
    /// the attempt.
    /// </summary>
    private void OnExchangeFail(MiniJson.JsonValue json)
    {
        PostExchange();
    }

    public void End()
    {
        // Detaching first takes the row out of the grid at once. Object.Destroy only takes effect
        // at the end of the frame, so a Reposition in between would otherwise still lay the row
        // out.
        transform.parent = null;
        Object.Destroy(this.gameObject);
    }
}
