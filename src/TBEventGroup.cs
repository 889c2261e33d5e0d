/*
 * Buckets battle events by event type and keeps insertion order inside each bucket. FlushEvents
 * replays selected buckets into a TBLogicBattle in a fixed order, and Clear empties every bucket
 * so the group can be reused.
 */
using System.Collections.Generic;
/// <summary>
/// 战斗事件组，被技能、被动、buf、角色使用，用来缓存一系列的战斗事件
/// </summary>
public class TBEventGroup
{
    private Dictionary<TBEventType, List<TBLogicEvent>> eventMap_
        = new Dictionary<TBEventType, List<TBLogicEvent>>();

    public TBEventGroup()
    {
    }

    // 添加到事件组中
    public void AddEvent(TBLogicEvent logicEvent)
    {
        List<TBLogicEvent> curList;
        if (eventMap_.ContainsKey(logicEvent.GetType())) {
            curList = eventMap_[logicEvent.GetType()];
        } else {
            curList = new List<TBLogicEvent>();
            eventMap_[logicEvent.GetType()] = curList;
        }
        curList.Add(logicEvent);
    }

    public List<TBLogicEvent> GetEvent(TBEventType eventType)
    {
        if (!eventMap_.ContainsKey(eventType))
            return null;
        return eventMap_[eventType];
        
    }

    /// <summary>
    /// The first skill event added is taken as the cast; the cast assumes every skill-typed event
    /// is a TBSkillEvent.
    /// </summary>
    public TBSkillEvent GetCastEvent()
    {
        if (eventMap_.ContainsKey(TBEventType.skill)) {
            return (TBSkillEvent)eventMap_[TBEventType.skill][0];
        }
        return null;
    }

    /// <summary>
    /// Sends buffPlay, skill, buffUnmount, buffMount, postDefend and die events in that order.
    /// Events of other types stay stored but are not sent here, and nothing is removed, so flushing
    /// twice sends the same events twice.
    /// </summary>
    public void FlushEvents(TBLogicBattle battle)
    {
        //只刷新需要刷新的事件
        //buffer
        FlushEventsByType(battle, TBEventType.buffPlay);
        FlushEventsByType(battle, TBEventType.skill);
        //buffer
        FlushEventsByType(battle, TBEventType.buffUnmount);
        FlushEventsByType(battle, TBEventType.buffMount);
        FlushEventsByType(battle, TBEventType.postDefend);
        FlushEventsByType(battle, TBEventType.die);
    }

    private void FlushEventsByType( TBLogicBattle battle, TBEventType tbType)
    {
        if (!eventMap_.ContainsKey(tbType))
            return;
        List<TBLogicEvent> list = eventMap_[tbType];
        foreach (var item in list) {
            battle.SendEvent(item);
        }
    }

    public void Clear()
    {
        eventMap_.Clear();
    }
}
