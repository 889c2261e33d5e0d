/*
 * Base GameObject callback; the default Call does nothing.
 */
using UnityEngine;

public class GameObjectCallbackFun
{
    public virtual void Call(GameObject go)
    {

    }
}
