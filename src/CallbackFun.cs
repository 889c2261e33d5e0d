/*
 * Base JSON callback; the default Call only writes a log line.
 */
using MiniJson;
using UnityEngine;

public class CallbackFun
{
    public virtual void Call(JsonValue json)
    {
        BJDebug.Log("callback fun upper");
    }
}
