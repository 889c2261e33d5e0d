/*
 * Ranking panel for the endless sea. CreateRank instantiates the panel and calls Init. Init
 * localises the labels, builds the rank list from a template object and requests the top ranks
 * from the server. OnFetchRanks fills the list and the player's own rank line. OnClose notifies
 * the caller's callback and then closes with the mask.
 */
using UnityEngine;
using MiniJson;

    public class EndlessSeaRankController : UIRootComponent
    {
        private static string GUI_PATH = "GUI/EndlessSea/EndlessSeaRankPanel";
        public GameObject preItem_;
        private static int REQUEST_RANK_COUNT = 30;
        private static string RANK_KEY = "infos";
        public UILabel titleLabel_;
        public UILabel closeButtonLabel_;
        public UILabel timeLabel_;
        public UILabel myRankLbale_;

        public GameObject preRankListContainer;
        public GameObject rankListParent;
        private RankListContainer rankListContainer_;

        private SystemDelegate.GoDelegate callBack_;
        public static EndlessSeaRankController CreateRank(SystemDelegate.GoDelegate callBack)
        {
            GameObject container = (GameObject)Instantiate(Resources.Load(GUI_PATH));
            EndlessSeaRankController controller = container.GetComponent<EndlessSeaRankController>();
            controller.Init(callBack);
            return controller;
        }
        public void Init(SystemDelegate.GoDelegate callBack)
        {
            callBack_ = callBack;

            titleLabel_.text  = LanguageManager.GetInstance().GetText("endless_sea_rank_title_name");
            closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
            
            // The template is active only while the list is created from it, then hidden again.
            preRankListContainer.SetActive(true);
            rankListContainer_ = RankListContainer.Create(preRankListContainer, rankListParent, RankType.endSea);
            preRankListContainer.SetActive(false);

            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_RANK, OnFetchRanks);
            // Requests entries starting at position 0, up to REQUEST_RANK_COUNT (30).
            command.AddField("start", 0);
            command.AddField("num", REQUEST_RANK_COUNT);

            SocketManager.GetInstance().Send(command);

        }
        void OnFetchRanks(MiniJson.JsonValue json)
        {
            JsonValue ranks = json.Get(RANK_KEY);
            rankListContainer_.FetchRanks(ranks);
                    //"myRank": 1000, //如果小于0表示没有排序
            int myRecord = json.Get("myRank").GetInt();
            string myRecordString = myRecord.ToString();
            
            // With a max of 1000, a rank of 1500 shows "1000+". A negative rank is checked
            // afterwards, so it always shows the no-rank text instead.
            if (myRecord > GlobalConfigManager.EndlessSeaMaxRankCount)
            {
                myRecordString = GlobalConfigManager.EndlessSeaMaxRankCount.ToString() + "+";
            }

            if (myRecord < 0)
            {
                myRecordString = LanguageManager.GetInstance().GetText("rank_rob_no_times");
            }

            myRankLbale_.text = string.Format(LanguageManager.GetInstance().GetText("endless_sea_my_rank_name"), myRecordString);
        }

        /// <summary>
        /// Left empty, so no per-frame work is done.
        /// </summary>
        public override void NextFrame() { }

        public void OnClose()
        {
            // The callback runs before EndWithMask tears the panel down.
            if (callBack_ != null)
            {
                callBack_(this.gameObject);
            }

            EndWithMask();
        }
    }
