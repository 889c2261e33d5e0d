/*
 * Draws one side of a live bet row from the match JSON. Refresh picks the "attack" or "defend"
 * object by the type string, fills icon, level and name, and decides which buttons and reward
 * widgets show from isOver, hasBet and the side's isWin and betWin. Awake and the start of Refresh
 * hide every button and the reward block, so each branch only switches on what it needs.
 */
using UnityEngine;
using MiniJson;

public class LiveListItemView : MonoBehaviour {
    //Lv.244
    public UILabel levelLabel;
    public UILabel nameLabel;
    //头像icon
    public UISprite icon;
    //头像框
    public UISprite iconBg;
    //icon右上角胜利的标志
    public UISprite iconWin;
    public GameObject rewardObj;
    //2000k(奖励)文本
    public UILabel reward1Label;
    //金币-图标(奖励)
    public UISprite reward1Icon;
    public UILabel reward2Label;
    public UISprite reward2Icon;
    
    //竞猜
    public LanguageBudoTextPair betTxt;
    //暂无竞猜
    public LanguageBudoTextPair notBetTxt;
    //已竞猜
    public LanguageBudoTextPair hasBetTxt;
    //奖励
    public LanguageBudoTextPair rewardTxt;
    public LanguageBudoTextPair hasBetFailedTxt;
    
    //竞猜按钮
    public GameObject betBtnObj;
    //暂无按钮
    public GameObject notBetBtnObj;
    //已竞猜按钮
    public GameObject hasBetBtnObj;
    //奖励按钮
    public GameObject rewarBtnObj;
    
    //战斗胜负标志，结束后就显示
    public UILabel statueLabel;
    
    private static string LEVEL_FORMAT = "{0}{1}";

    public virtual void Awake()
    {
        betTxt.Refresh();
        notBetTxt.Refresh();
        hasBetTxt.Refresh();
        rewardTxt.Refresh();
        hasBetFailedTxt.Refresh();

        rewardObj.SetActive(false);
        
        betBtnObj.SetActive(false);
        hasBetBtnObj.SetActive(false);
        rewarBtnObj.SetActive(false);
        notBetBtnObj.SetActive(false);
    }

    public virtual void Refresh(MiniJson.JsonValue jsonData, string type)
    {
        betTxt.Refresh();
        notBetTxt.Refresh();
        hasBetTxt.Refresh();
        rewardTxt.Refresh();
        hasBetFailedTxt.Refresh();
        
        rewardObj.SetActive(false);
        
        betBtnObj.SetActive(false);
        hasBetBtnObj.SetActive(false);
        rewarBtnObj.SetActive(false);

        hasBetFailedTxt.Refresh();    
        hasBetFailedTxt.Active(false);
       
        notBetBtnObj.SetActive(false);

        //是否已经结束战斗
        bool gameOver = false;
        gameOver = jsonData.Get("isOver").GetBoolean();
        //玩家是否已经竞猜
        bool hasBet = false;
        hasBet = jsonData.Get("hasBet").GetBoolean();

        MiniJson.JsonValue teamInfoJson;
        // Any type other than "attack" reads the defender.
        if (type == "attack")
        {
            teamInfoJson = jsonData.Get("attack");
        }
        else
        {
            teamInfoJson = jsonData.Get("defend");
        }
        //设置头像
        NGUIUtility.SetPlayerIcon(icon.transform, teamInfoJson.Get("icon").GetInt(), false);

        levelLabel.text = teamInfoJson.Get("level").GetInt().ToString();

        //获取战斗结果
        bool isWin = false;
        isWin = teamInfoJson.Get("isWin").GetInt() > 0 ? true : false;

        //战斗未结束
        if (!gameOver)
        {
            nameLabel.text = teamInfoJson.Get("name").GetString();
            nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(teamInfoJson.Get("nobility").GetInt());
            //未竞猜
            if (!hasBet)
            {
                //隐藏竞猜按钮
                betBtnObj.SetActive(false);
                hasBetBtnObj.SetActive(false);
            }
            else
            {
                //显示地已经竞猜的按钮
                betBtnObj.SetActive(false);
                
                bool betWin = false;
                //判定是否该阵营已经竞猜
                betWin = teamInfoJson.Get("betWin").GetBoolean();
                if (betWin)
                {
                    hasBetBtnObj.SetActive(true);
                }
                else
                {
                    hasBetBtnObj.SetActive(false);
                }
            }
            
            rewarBtnObj.SetActive(false);
            rewardObj.SetActive(false);
        }
        else
        {
            bool betWin = false;
            betWin = teamInfoJson.Get("betWin").GetBoolean();

            //设置名字
            if (isWin)
            {
                nameLabel.text = teamInfoJson.Get("name").GetString();
                statueLabel.text = LanguageManager.GetInstance().GetText("dialog_win_label");
            }
            else
            {
                nameLabel.text = teamInfoJson.Get("name").GetString();
                statueLabel.text = LanguageManager.GetInstance().GetText("dialog_lose_label");
            }

            nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(teamInfoJson.Get("nobility").GetInt());

            notBetBtnObj.SetActive(false);
            betBtnObj.SetActive(false);
            hasBetBtnObj.SetActive(false);

            // Side bet on and lost: only the failed text shows, and the method stops. No bet at
            // all: nothing more shows. Otherwise it goes on to rewards. For example, after a bet
            // on a losing attacker, the attacker side stops here and the defender side continues.
            if (hasBet)
            {
                //竞猜了该阵营
                if (betWin)
                {
                    if (!isWin)
                    {
                        hasBetFailedTxt.Active(true);
                        return;
                    }
                }
                else
                {
                    hasBetFailedTxt.Active(false);
                }
            }
            else
            {
                hasBetFailedTxt.Active(false);
                return;
            }

            //奖励为空则不显示
            if (teamInfoJson.Get("rewardInfo") == null || teamInfoJson.Get("rewardInfo").IsNull())
            {
				return;
			}
            // Init gets the whole side object, which carries the rewardInfo key.
            RewardInfo rewardInfo = new RewardInfo();
            rewardInfo.Init(teamInfoJson);
            //奖励不为空
            if (rewardInfo.HasExtraItems())
            {
                rewardObj.SetActive(true);
                
                //第1个奖励
                int f = 0;
                foreach (KnapsackItem item in rewardInfo.GetItems())
                {
                    if (f == 0)
                    {
                        reward1Label.text = CurrencyUtility.CutDownNum(item.GetNum()).ToString();
                        //奖励图标
                        string iconPath = KnapsackManager.GetInstance().GetIcon(item.GetItemType());
                        NGUIUtility.SetSprite(iconPath, reward1Icon.transform, true);
                    }

                    if (f == 1)
                    {
                        reward2Label.text = CurrencyUtility.CutDownNum(item.GetNum()).ToString();
                        //奖励图标
                        string iconPath = KnapsackManager.GetInstance().GetIcon(item.GetItemType());
                        NGUIUtility.SetSprite(iconPath, reward2Icon.transform, true);
                    }
                    f++;
                }
            }
            rewarBtnObj.SetActive(true);
        }
    }
}
