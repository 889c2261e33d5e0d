/*
 * Panel that lists the accumulated endless-sea reward and lets the player claim it. Init localises
 * the labels, empties the table and adds one reward item view per item in the manager's total
 * reward. OnGetReward sends the claim request. On success, the currencies are processed and the
 * new total from the server is stored back in the manager. The panel then calls its callback and
 * ends; OnClose does the same but ends with the mask.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

    public class EndlessSeaTotalRewardController : UIRootComponent
    {
        private static string GUI_PATH = "GUI/EndlessSea/EndlessSeaTotalRewardPanel";

        public Transform titleTrans;
        public Transform rewardTxt;
        public Transform backTxt;
        public UITable uiTable;
        private SystemDelegate.GoDelegate callBack_;
        public static EndlessSeaTotalRewardController Create( SystemDelegate.GoDelegate callBack)
        {
            GameObject container = (GameObject)Instantiate(Resources.Load(GUI_PATH));
            EndlessSeaTotalRewardController controller = container.GetComponent<EndlessSeaTotalRewardController>();
            controller.Init(callBack);
            return controller;
        }
        private void Init( SystemDelegate.GoDelegate callBack)
        {
            callBack_ = callBack;
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_get_reward"), rewardTxt);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), backTxt);
            
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_total_reward"), titleTrans);

            ResetTotalRewardItems();

            InitTotalReward();
        }

        private void InitTotalReward()
        {
            RewardInfo rewardInfo = EndlessSeaManager.GetInstance().GetTotalRewardInfo();
            List<KnapsackItem> items = rewardInfo.GetItems();

            foreach (KnapsackItem item in items)
            {
                StoryRewardController controller = StoryRewardController.Create(item);
                NGUIUtility.SetParent(controller.gameObject, uiTable.gameObject);
            }

            // Asks UITable to re-lay out its new children on its next update.
            uiTable.repositionNow = true;
        }

        private void ResetTotalRewardItems()
        {
            // DestroyImmediate removes the child at once, so childCount falls each pass. With
            // deferred Destroy, the count would not change and the loop would not end.
            for (; 0 < uiTable.transform.childCount; )
            {
                DestroyImmediate(uiTable.transform.GetChild(0).gameObject);
            }
        }

        public void OnGetReward()
        {
            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_GET_REWARD, OnGetRewardSuccess, OnGetRewardFail);
            // The claim is sent for the current player's user id.
            command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());

            SocketManager.GetInstance().Send(command);
            
        }

        private void OnGetRewardSuccess(JsonValue jsonData)
        {
            NetUtility.ProcessCurrency(jsonData, true);

            JsonValue temp = jsonData.Get("totalRewardInfo");
            JsonValue total = new JsonValue();
            // The server object is wrapped under a "rewardInfo" key before being stored for
            // GetTotalRewardInfo.
            total.Add("rewardInfo", temp);

            EndlessSeaManager.GetInstance().SetTotalRewardInfo(total);
            
            if (callBack_ != null)
            {
                callBack_(this.gameObject);
            }

            this.End();
        }

        /// <summary>
        /// Failure does nothing, so the panel stays open.
        /// </summary>
        private void OnGetRewardFail(JsonValue jsonData)
        {
            
        }

        public void OnClose()
        {
            if (callBack_ != null)
            {
                callBack_(this.gameObject);
            }

            EndWithMask();
        }
    
    }
