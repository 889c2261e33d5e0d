/*
 * Fills one reward summary row. SetRewardInfo reads the coin, diamond (Money) and pirate-coin
 * counts from a RewardInfo and passes them to SetContent, which writes the labels and refreshes
 * the widget sequence.
 */
using UnityEngine;

public class BudoMyGameRewardSeq : MonoBehaviour
{
    public string strSplit;
    
    public UILabel strContent; //竞猜成功返还;

    public UILabel lbcoin;     //1000
    public UILabel lbdiamond;
    public UILabel lbAccumul;

    public WidgetsSequence seq;

    //设置内容
    public void SetContent(string str, int coin, int diamond, int pirateCoin)
    {
        strContent.text = str;
        // Only the coin count goes through CutDownNum, and every number gets strSplit appended.
        lbcoin.text     = CurrencyUtility.CutDownNum(coin).ToString() + strSplit;
        lbdiamond.text  = diamond.ToString() + strSplit;
        lbAccumul.text  = pirateCoin.ToString() + strSplit;

        seq.Refresh();
    }
    
    public void SetRewardInfo(string str, RewardInfo info)
    {
        // A reward type missing from info counts as 0 rather than failing.
        int coin      = info.GetItem(KnapsackType.Coin) != null ? info.GetItem(KnapsackType.Coin).GetNum() : 0;
        int diamond   = info.GetItem(KnapsackType.Money) != null ? info.GetItem(KnapsackType.Money).GetNum() : 0;
        int pirateCoin= info.GetItem(KnapsackType.PirateCoin) != null ? info.GetItem(KnapsackType.PirateCoin).GetNum() : 0;

        SetContent(str, coin, diamond, pirateCoin);
    }
}
