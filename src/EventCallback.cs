using UnityEngine;
/// <summary>
/// 回调函数
/// </summary>
public class EventCallback{

    /// <summary>
    /// Default implementation does nothing. Subclasses override it.
    /// </summary>
    public virtual void Call()
    { 
    }
}
