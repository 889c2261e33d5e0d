/*
 * Battle-result panel for an endless-sea fight. Create and Init store the outcome and reward and
 * pin checkId_ to the manager's current floor. InitGUI then fills up to four stat rows and the
 * item grid, sets the buttons and plays the win or lose sound. OnNext moves the manager to its
 * next floor before starting a battle, while OnAgain retries checkId_. OnBattle blocks when no
 * relives remain, otherwise sends a battle-start request. OnStroyStartFight picks a boss or floor
 * scene and loads it.
 */
using UnityEngine;
using MiniJson;

    public class EndlessWarPrizeController : WarPrizeBaseController
    {
        private const string GUI_PATH = "GUI/EndlessSea/EndlessWarPrizePanel";
        /// <summary>
        /// Matches the four slots in contentObjs.
        /// </summary>
        private const int MAX_LABEL = 4;
        
        private const string LABEL_FORMAT = "{0}:";
        private const string LABEL_NAME = "Label";
        private const string VALUE_NAME = "Value";
        
        private bool isWin_;
        private int checkId_;
        private RewardInfo reward_;
        /// <summary>
        /// Next free stat row, advanced by AddLabel.
        /// </summary>
        private int currentLabelIndex_ = 0; // 当前使用Label
        
        public Transform rewardTitleTrans;
        public GameObject[] contentObjs = new GameObject[4];

        public static EndlessWarPrizeController Create(bool isWin, RewardInfo reward)
        {
            return Create(isWin, reward, false);
        }

        public static EndlessWarPrizeController Create(bool isWin, RewardInfo reward, bool isQuickBattle)
        {
            GameObject container = (GameObject)Instantiate(Resources.Load(GUI_PATH));
            EndlessWarPrizeController controller = container.GetComponent<EndlessWarPrizeController>();
            controller.Init(isWin, reward, isQuickBattle);
            return controller;
        }

        private void Init(bool isWin, RewardInfo reward, bool isQuickBattle)
        {
            base.Init(isWin, isQuickBattle);

            isWin_ = isWin;
            reward_ = reward;
            checkId_ = EndlessSeaManager.GetInstance().GetCurFloor();

            InitGUI();
        }
        
        private void InitGUI()
        {
            bool isReward = false;
            int labelIndex = -1;
            // Rows fill in order: coin, fame, lost fame, exp. For example, coin 100 and exp 20 use
            // rows 0 and 1 and leave rows 2 and 3 untouched.
            if (reward_.GetCoin() > 0)
            {
                labelIndex++;
                AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_coin"),reward_.GetCoin(),ColorsFactory.GetInstance().warPrizeColorCoin);
                isReward = true;
            }

            if (reward_.GetFame() > 0)
            {
                labelIndex++;
                AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_fame"), reward_.GetFame(), ColorsFactory.GetInstance().warPrizeColorFame);
                isReward = true;
            }
            
            if (reward_.GetCostFame() > 0)
            {
                labelIndex++;
                AddLabel(LanguageManager.GetInstance().GetText("dialog_label_reduce_fame"), reward_.GetCostFame(), ColorsFactory.GetInstance().warPrizeColorFame);
                isReward = true;
            }

            if (reward_.GetExp() > 0)
            {
                labelIndex++;
                AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"), reward_.GetExp(), ColorsFactory.GetInstance().warPrizeColorExp);
                isReward = true;
            }
            
            // When HasExtraItems is true, every item from GetItems goes to the grid.
            if (reward_.HasExtraItems())
            {
                foreach (KnapsackItem item in reward_.GetItems())
                {
                    AddReward(item);
                    isReward = true;
                }

                uiGrid.Reposition();
            }

            NGUITools.SetActive(replayObj.gameObject, true);
            NGUITools.SetActive(closeObj.gameObject, true);
            // Retry is shown only after a loss.
            NGUITools.SetActive(againObj.gameObject, !(isWin_));

            if (isWin_)
            {
                // Next is hidden when the fight was on the highest floor.
                NGUITools.SetActive(nextObj, !EndlessSeaManager.GetInstance().IsEndId());

                AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);

                // The title text is set only for a win that produced at least one row or item.
                if (isReward)
                {
                    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_reward_add_to_total"), rewardTitleTrans);
                }
            }
            else
            {
                nextObj.SetActive(false);

                AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
            }
        }

        public override void OnNext(GameObject go)
        {
            // The next floor comes from the manager's nextFloor_. SetCurFloor also marks a pass if
            // it is beyond the last id.
            checkId_ = EndlessSeaManager.GetInstance().GetNextSeaFloor();
            EndlessSeaManager.GetInstance().SetCurFloor(checkId_);

            OnBattle();
        }
        
        public override void OnAgain(GameObject go)
        {
            OnBattle();
        }

        /// <summary>
        /// False only for a win below the last floor. Losses and wins on the last floor return
        /// true.
        /// </summary>
        public bool IsLastBattleInEndlessSea()
        {
            bool canTriggerStory = true;
            if (isWin_ && !EndlessSeaManager.GetInstance().IsEndId())
            {
                canTriggerStory = false;
            }

            return canTriggerStory;
        }

        public int GetEndStoryId()
        {
            return TranscriptManager.GetInstance().GetEndStoryId();
        }

        public bool CanNotAgain()
        {
            // -2 is the value that blocks fighting. The manager's initial -1 does not block it.
            if (EndlessSeaManager.GetInstance().GetReliveNum() == -2)
            {
                return true;
            }

            return false;
        }

        private void OnBattle()
        {
            // This guard covers both Next and Again, since both call here.
            if (CanNotAgain())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
                return;
            }

            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnStroyStartFight, OnStoryFail);
            // 以后保留的，传出去
            JsonValue uids = JsonValue.Array();
            // gpIds is an array holding only the current player's id.
            uids.Add(PlayerInfo.GetInstance().GetUserId());
            command.AddField("gpIds", uids);
            command.AddField("battleInfo", BattleEndlessController.WrapBattleInfo(checkId_));
            SocketManager.GetInstance().Send(command);
        }

        private void OnStroyStartFight(JsonValue json)
        {
            JsonValue bj = BattleEndlessController.Wrap( json.Get("root"),checkId_);

            // get scene type
            string boss = bj.Get("defendUserInfos").Get("boss").GetString();
            // A non-empty boss name selects a boss scene. Otherwise the scene index comes from
            // checkId_'s config row, which is 0 for an unknown id.
            bool isBossBat = !string.IsNullOrEmpty(boss);
            string sceneName = (isBossBat) ? BattleSceneFactory.GetBossSceneName(boss) : BattleSceneFactory.GetSceneName(EndlessSeaManager.GetInstance().GetDataById(checkId_).GetScene());

            BattleScene battleScene = new BattleScene(bj, sceneName);
            HTSceneManager.GetInstance().LoadScene(battleScene);
        }
        
        private void OnStoryFail(JsonValue json)
        {

        }

        private void AddLabel(string label, int val,Color color)
        {
            // A fifth or later row is logged and dropped.
            if (currentLabelIndex_ >= MAX_LABEL)
            {
                BJDebug.Log("[WarPrizeController] out of range label slot");
                return;
            }

            // Each slot object must have children named "Label" and "Value".
            Transform labelTrans = contentObjs[currentLabelIndex_].transform.FindChild(LABEL_NAME);
            Transform valueTrans = contentObjs[currentLabelIndex_].transform.FindChild(VALUE_NAME);

            NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), labelTrans);
            NGUIUtility.SetLabelText(val.ToString(), valueTrans);
            NGUIUtility.SetLabelColor(color, valueTrans);

            currentLabelIndex_++;
        }
    }
