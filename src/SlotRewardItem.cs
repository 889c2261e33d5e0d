/*
 * Shows one reward combination in the reward list: icon sprites named by slot id and the score as
 * "x{score}". Selected blinks the frame with a looping alpha tween; UnSelect kills the tween and
 * hides the frame.
 */
using Holoville.HOTween;
using UnityEngine;

public class SlotRewardItem : MonoBehaviour
{
    private static string SCORE_FORMAT = "x{0}";
    private SlotRewardConfig rewardConfig_;
    public UISprite[] slotIcons;
    public UILabel scoreLabel;
    public UISprite selectFrame;    
    Tweener hotween_;
    public float sparkTime = 0.5f;

    public int sparkCount = 30;
    private int curIndex_ = 0;

    public static SlotRewardItem Create(GameObject preItem, GameObject parent, SlotRewardConfig rewardConfig)
    {
        GameObject item = (GameObject)Instantiate(preItem);
        NGUIUtility.SetParent(item, parent);
        item.transform.localPosition = NGUIUtility.GetRefineVec(item.transform.localPosition, Vector3Flag.z, -1);
        SlotRewardItem slotReward = item.GetComponent<SlotRewardItem>();
        slotReward.Init(rewardConfig);
        return slotReward;
    }

    public void Init(SlotRewardConfig rewardConfig)
    {
        rewardConfig_ = rewardConfig;

        for (int i = 0; i < rewardConfig.slotIds.Length; i++)
        {
            int slotId = rewardConfig.slotIds[i];
            slotIcons[i].spriteName = slotId.ToString();
        }
        selectFrame.alpha = 0;
        scoreLabel.text = string.Format(SCORE_FORMAT, rewardConfig_.slotScore);
    }

    public int GetRewardId()
    {
        return rewardConfig_.rewardId;
    }

    public void Selected()
    {
        selectFrame.alpha = 0;
        // Twenty yoyo loops of sparkTime each, so 0.5 seconds gives 10 seconds of blinking before
        // the tween ends.
        hotween_ = HOTween.To(selectFrame, sparkTime, new TweenParms().Prop("alpha", 1).Loops(20, LoopType.Yoyo));
        hotween_.Play();
    }

    public void UnSelect()
    {
        // Selected must have run first, or hotween_ is null and this throws.
        hotween_.Kill();
        selectFrame.alpha = 0;
    }

    /// <summary>
    /// Stores a position chosen by the caller; nothing here reads it except GetCurIndex.
    /// </summary>
    public void SetCurIndex(int index)
    {
        curIndex_ = index;
    }

    public int GetCurIndex()
    {
        return curIndex_;
    }

}
