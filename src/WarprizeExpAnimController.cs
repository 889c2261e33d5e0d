/*
 * Animates the experience bar on the result panel. Init writes the level and gain labels and sets
 * the slider to the pre-battle fraction; after one second it tweens the bar. Without a level-up,
 * the bar tweens from the old fraction to the new one. With a level-up, it fills to 1, then
 * AnimFinish resets it to 0 and tweens to the fraction within the new level. Each path calls
 * finishCallback_ once if it is set; with zero reward exp, nothing runs and no callback fires.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WarprizeExpAnimController : MonoBehaviour
{
    private const string GUI_PATH = "";

    public Transform levelTrans;
    public Transform addExpTrans;
    public Transform numTrans;
    public UISlider sliderExp;

    private SystemDelegate.VoidDelegate finishCallback_ = null;
    private const string EXP_FORMAT = "{0}%";
    public const string ADD_EXP_FORMAT = "+{0}";

    public static WarprizeExpAnimController Create(RewardInfo reward)
    {        
        GameObject original = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));

        WarprizeExpAnimController component = original.GetComponent<WarprizeExpAnimController>();
        component.Init(reward);

        return component;
    }   

    public void Init(RewardInfo reward, SystemDelegate.VoidDelegate finishCallback = null)
    {

        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("user_level_desc"), PlayerInfo.GetInstance().GetLevel()), levelTrans);
        finishCallback_ = finishCallback;

        if (reward.GetExp() > 0)
        {
            // A next-exp threshold of zero or less is treated as max level: the label shows the
            // max text and the bar is set full.
            if (PlayerInfo.GetInstance().GetNextExp() <= 0)
            {
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_max_title_text"), addExpTrans);
            }
            else
            {
                NGUIUtility.SetLabelText(string.Format(ADD_EXP_FORMAT, reward.GetExp()), addExpTrans);  
            }

            // Experience before this battle, since the player's total already includes the reward.
            int lastExp = PlayerInfo.GetInstance().GetExp() - reward.GetExp();

            Debug.Log("level:" + PlayerInfo.GetInstance().GetLevel());
            Debug.Log("lastExp:" + lastExp);
            Debug.Log("IsLevelUp:" + TBBattleContext.GetInstance().IsLevelUp());
            Debug.Log("GetNextExp:" + PlayerInfo.GetInstance().GetNextExp());
            Debug.Log("GetPrevExp:" + PlayerInfo.GetInstance().GetPrevExp());



            if(TBBattleContext.GetInstance().IsLevelUp())
            {
                PlayerConfig player = PlayerManager.GetInstance().GetPlayerConfig(PlayerInfo.GetInstance().GetLevel() - 2);
                // The fraction uses the level-2 config's needExp_ as the base and GetPrevExp as
                // the ceiling. For example, needExp_ 100, prevExp 250 and lastExp 180 give (180 -
                // 100) / (250 - 100), about 0.53.
                sliderExp.sliderValue = PlayerInfo.GetInstance().GetNextExp() <= 0 ? 1 : Convert.ToSingle(lastExp - player.needExp_) / Convert.ToSingle(PlayerInfo.GetInstance().GetPrevExp() - player.needExp_);
                StartCoroutine(AddExpFirstAnim());
                
            }
            else
            {
                // The fraction within the current level. For example, prev 100, next 300 and
                // lastExp 150 give 50 / 200 = 0.25.
                sliderExp.sliderValue = PlayerInfo.GetInstance().GetNextExp() <= 0 ? 1 : Convert.ToSingle(lastExp - PlayerInfo.GetInstance().GetPrevExp()) / Convert.ToSingle(PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp());
                StartCoroutine(AddExpAnim());
            }
            
        }
    }

    private IEnumerator AddExpFirstAnim()
    {
        yield return new WaitForSeconds(1f);
        HOTween.To(sliderExp, 0.8f, new TweenParms().Prop("sliderValue", 1).OnComplete(AnimFinish)).Play();
    }

    private IEnumerator AddExpAnim()
    {
        yield return new WaitForSeconds(1f); 
        // At max level no tween runs, but the callback below still fires. It fires just after the
        // tween starts, not when the tween ends.
        if(PlayerInfo.GetInstance().GetNextExp() > 0)
        {
            HOTween.To(sliderExp, 0.8f, new TweenParms().Prop("sliderValue", Convert.ToSingle(PlayerInfo.GetInstance().GetExp() - PlayerInfo.GetInstance().GetPrevExp()) / Convert.ToSingle(PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp()))).Play();
        }

        if (finishCallback_ != null)
        {
            finishCallback_();
        }
    }

    private void AnimFinish()
    {
        sliderExp.sliderValue = 0f;
        // Ends at the current fraction within the new level. As in AddExpAnim, the callback fires
        // as the tween begins.
        HOTween.To(sliderExp, 0.8f, new TweenParms().Prop("sliderValue", Convert.ToSingle(PlayerInfo.GetInstance().GetExp() - PlayerInfo.GetInstance().GetPrevExp()) / Convert.ToSingle(PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp()))).Play();
        if (finishCallback_ != null)
        {
            finishCallback_();
        }
    }

    /// <summary>
    /// Formats the slider value with the "p" percent format, then passes the string through
    /// GetCommaNum into numTrans.
    /// </summary>
    public void SetNum()
    {
        NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum((Convert.ToDouble(sliderExp.sliderValue)).ToString("p")), numTrans);
    }

}
