/*
 * Builds one row of a level reward list from a LevelRewardInfo, shows its level and reward items,
 * and lets the player claim it. Create instantiates the row prefab under a parent and calls Init,
 * which fills the row and then calls Refresh to pick which of three buttons is visible.
 * RequestReward sends the level to the server. On success the reward is credited, the shared
 * LevelRewardInfo is set to End and the row is refreshed, so other code holding the same object
 * sees the claimed state.
 */
using UnityEngine;
using MiniJson;

public class LevelRewardListItemController : MonoBehaviour
{
    static string GUI_PATH = "GUI/Task/LevelRewardListItem";
    static int MAX_SIZE = 4;

    public static LevelRewardListItemController Create(LevelRewardInfo reward, GameObject parent)
    {
        GameObject prefabObj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(prefabObj, parent);
        prefabObj.transform.localPosition = NGUIUtility.GetRefineVec(prefabObj.transform.localPosition, Vector3Flag.z, -1);
        LevelRewardListItemController item = prefabObj.GetComponent<LevelRewardListItemController>();
        item.Init(reward);
        return item;
    }

    public GameObject preTaskRewardItem;
    public Transform dayLabelTrans;
    public GameObject[] rewardObj = new GameObject[MAX_SIZE];
    public GameObject buttonObj;
    public GameObject buttonObj2;
    public GameObject buttonObj3;
    public Transform buttonLabelTrans;
    public Transform button02LabelTrans;
    public Transform button03LabelTrans;

    private LevelRewardInfo reward_;
    private int currentIndex_;

    private void Init(LevelRewardInfo reward)
    {
        reward_ = reward;
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_level_reward_gift"), reward_.GetLevel()), dayLabelTrans);
        // The template item is switched on while the helper builds reward items into rewardObj
        // from it, then hidden again so only the built items show.
        preTaskRewardItem.SetActive(true);
        GUIHelpManager.GetInstance().CreateRewardsWithPrefab(preTaskRewardItem,
                                                           reward_.GetRewardInfo(),
                                                           rewardObj, false);
        preTaskRewardItem.SetActive(false);

        Refresh();
    }

    private void Refresh()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), buttonLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), button02LabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_got_reward"), button03LabelTrans);

        // Finish shows the claim button, End shows only the claimed marker, and any other state
        // (None) shows the second button.
        if (reward_.IsFinish())
        {
            NGUITools.SetActive(buttonObj, true);
            NGUITools.SetActive(buttonObj2, false);
            buttonObj3.SetActive(false);
        }
        else if (reward_.IsEnd())
        {
            NGUITools.SetActive(buttonObj, false);
            NGUITools.SetActive(buttonObj2, false);
            buttonObj3.SetActive(true);
        }
        else
        {
            NGUITools.SetActive(buttonObj, false);
            NGUITools.SetActive(buttonObj2, true);
            buttonObj3.SetActive(false);
        }
    }

    private void RequestReward(GameObject go)
    {
        // The level number is the only field sent, and the success and fail handlers are bound to
        // this row.
        SocketNetCommand request = new SocketNetCommand(this, NetProtocol.ON_RECIEVE_LEVEL_REWARD, OnReceiveRewardSuccess, OnReceiveRewardFail);
        request.AddField("level", reward_.GetLevel());

        SocketManager.GetInstance().Send(request);
    }

    private void OnReceiveRewardSuccess(JsonValue jsonData)
    {
        RewardInfo reward = NetUtility.ProcessCurrency(jsonData, true);
        PlayerInfo.GetInstance().ReceiveRewardForTreasure(reward);
        reward_.SetEndState();
        Refresh();
        RedTipManager.GetInstance().ResetLevelGiftRed();
    }

    private void OnReceiveRewardFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);

        // Only the already-received status shows a tip; any other failure code leaves the row
        // unchanged.
        if (statusCode == NetStatusCode.LEVEL_REWARD_HAS_RECEIVED)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("level_reward_has_received"));
        }
    }

    public LevelRewardInfo GetItem()
    {
        return reward_;
    }

    /// <summary>
    /// Detaching first removes the row from its parent at once, since Destroy takes effect later in
    /// the frame.
    /// </summary>
    public void End()
    {
        this.transform.parent = null;
        Destroy(this.gameObject);
    }
}
