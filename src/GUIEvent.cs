/*
 * Per-object event table: callbacks register under an event name and a listener ID, and
 * TrigerEvent calls every callback for a name, passing the GameObject given to SetGameObject; the
 * constants are the event names used with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIEvent
{
    public delegate void FrameDelegate(GameObject go);

    public const string POST_START = "PostStart";                   // 后置初始化函数
    public const string NEXT_FRAME = "NextFrame";                   // 下一帧后执行
    public const string NEXT_SEC_FRAME = "NextSecFrame";             // 下第二帧执行
    public const string ON_RESUME = "OnResume";                     // 当返回该界面时执行
    public const string END = "End";                                // 当callback返回true的时候，也就不是即将被销毁，不是主动退出时调用
    public const string DESTROY_IMPL = "DestroyImpl";               // 当界面正式被销毁时（包括退出，异常），作相应的清理。保证游戏界面的销毁，不漏资源
    public const string ON_PRE_PAGE = "OnPrePage";
    public const string ON_NEXT_PAGE = "OnNextPage";
    public const string ACTIVE_TAB = "ActiveTab";
    public const string INACTIVE_TAB = "InActiveTab";
    public const string PRE_CHANGE_TAB = "preChangeTab";

    private GameObject go_;
    /// <summary>
    /// The outer key is the event name and the inner key the listener ID, so an ID is unique within
    /// one event but may repeat across events.
    /// </summary>
    private Dictionary<string, Dictionary<string, FrameDelegate>> eventCache_ = new Dictionary<string, Dictionary<string, FrameDelegate>>();

    public void SetGameObject(GameObject go)
    {
        go_ = go;
    }

    /// <summary>
    /// A null or empty name is ignored, and a repeated ID keeps the first callback and drops the
    /// new one.
    /// </summary>
    public void AddEventListener(string eventName, FrameDelegate func, string ID)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            return;
        }

        if (!eventCache_.ContainsKey(eventName))
        {
            eventCache_.Add(eventName, new Dictionary<string, FrameDelegate>());
        }

        if (eventCache_[eventName].ContainsKey(ID))
        {
            return;
        }

        eventCache_[eventName].Add(ID, func);
    }

    public void RemoveEventListener(string eventName, string ID)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            return;
        }

        if (eventCache_.ContainsKey(eventName) && eventCache_[eventName].ContainsKey(ID))
        {
            eventCache_[eventName].Remove(ID);
        }
    }

    public void RemoveAllListener()
    {
        eventCache_.Clear();
    }

    public void TrigerEvent(string eventName)
    {
        if (eventCache_.ContainsKey(eventName))
        {
            Dictionary<string, FrameDelegate> dic = eventCache_[eventName];

            if (dic != null)
            {
                // Callbacks are copied first, so one may add or remove listeners for this event
                // during a trigger; such changes apply from the next trigger, and removed
                // callbacks still run this time.
                FrameDelegate[] deletages = new FrameDelegate[dic.Values.Count];
                dic.Values.CopyTo(deletages, 0);

                foreach (FrameDelegate deletage in deletages)
                {
                    // go_ stays null until SetGameObject has been called.
                    deletage(go_);
                }
            }
        }
    }
}
