/*
 * Plays one skill's view. Init stores the caster and event and resolves one target from the event
 * data's "target" id. Play loads the event's hp offset, starts the item players in the background
 * and waits on PlayImpl. PlaySkillItemPlayers runs skillPlayers in order, polls every child
 * underattack item with showPercent above 0 until all finish, then sets isFinish_ and destroys its
 * own GameObject. Underattack items draw the damage down with CutDownHp and read what remains.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class TBShipSkillPlayer : MonoBehaviour, ITBSkillPlayer
{
    public TBShipSkillItemPlayer[] skillPlayers = new TBShipSkillItemPlayer[0];

    protected TBShipPerformer cast_;

    protected List<TBShipPerformer> targetAgents_ = new List<TBShipPerformer>();

    protected List<int> targetOffsetHp_ = new List<int>();

    protected TBSkillEvent skillEvent_;

    protected bool isFinish_;

    /// <summary>
    /// Damage left to show; starts at the event's hp offset and shrinks with each non-final
    /// underattack item.
    /// </summary>
    protected int remainHpOffset_;

    private List<TBShipUnderattackItemPlayer> underattacks_ = new List<TBShipUnderattackItemPlayer>();

    public virtual void Init(TBShipPerformer cast, TBSkillEvent skillEvent)
    {
        cast_ = cast;
        skillEvent_ = skillEvent;

        InitTargets();
    }

    private void InitTargets()
    {
        SkillInfo skillinfo = skillEvent_.GetSkillInfo();
        SkillType skillType = skillinfo.GetSkillType();
        MiniJson.JsonValue data = skillEvent_.GetData();
        int targetId = data.Get("target").GetInt();
        TBShipPerformer target = TBMagellanData.GetInstance().GetBridge().GetViewAgent(targetId);
        // Each Init call appends one target, and GetTargetShip returns the first one.
        targetAgents_.Add(target);
    }

    public IEnumerator Play()
    {
        isFinish_ = false;
        remainHpOffset_ = skillEvent_.GetHpOffset();
        // Not yielded, so Play finishing follows PlayImpl only; IsFinish reports when the item
        // players are done.
        StartCoroutine(PlaySkillItemPlayers());
        yield return StartCoroutine(PlayImpl());
    }

    public void CutDownHp(int cutdown)
    {
        // Example: offset 100 and a non-final item with showPercent 0.3 cut 30, leaving 70 for the
        // final item.
        remainHpOffset_ -= cutdown;
    }

    public int GetRemainHpOffset()
    {
        return remainHpOffset_;
    }

    public bool IsFinish()
    {
        return isFinish_;
    }

    public TBShipPerformer GetCastShip()
    {
        return cast_;
    }
	
	public List<int> GetTargetHpOffset()
	{
		return targetOffsetHp_;
	}
	
	public List<TBShipPerformer> GetTargetShips()
	{
		return targetAgents_;
	}
	
    public TBShipPerformer GetTargetShip()
    {
        return targetAgents_[0];
    }
    
    public float GetSpeedRate()
    {
        return TBMagellanData.GetInstance().GetBridge().GetGlobalSpeedRate();
    }
    
    public TBSkillEvent GetSkillEvent()
    {
        return skillEvent_;
    }
    
	protected virtual IEnumerator PlayImpl()
    {
        yield return 0;
    }

    IEnumerator PlaySkillItemPlayers()
    {
        // GetComponentsInChildren without arguments skips inactive children; items with
        // showPercent 0 are left out of the wait.
        TBShipUnderattackItemPlayer[] udPlayers = gameObject.GetComponentsInChildren<TBShipUnderattackItemPlayer>();
        foreach (TBShipUnderattackItemPlayer udPlayer in udPlayers)
        {
            if (udPlayer.showPercent > 0f)
            {
                underattacks_.Add(udPlayer);
            }
        }
        
        foreach (TBShipSkillItemPlayer player in skillPlayers)
        {
            yield return StartCoroutine(player.Execute(this));
        }
        while (true)
        {
            bool isFinish = true;
            foreach (TBShipUnderattackItemPlayer player in underattacks_)
            {
                if (!player.IsFinish())
                {
                    isFinish = false;
                    break;
                }
            }
            if (isFinish)
            {
                break;
            }
            // Polls every 0.1 seconds of scaled time, not battle speed.
            yield return new WaitForSeconds(0.1f);
        }
        isFinish_ = true;
        // The player destroys itself when done, so it is used once per skill.
        Destroy(gameObject);
    }
    
    protected IEnumerator WaitForSecondsWithPause(float len)
    {
        while(len > 0)
        {
            yield return 1;
            len -= Time.deltaTime * TBMagellanData.GetInstance().GetBridge().GetGlobalSpeedRate();
        }
    }
}
