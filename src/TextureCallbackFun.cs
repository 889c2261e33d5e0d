/*
 * Base Texture2D callback; the default Call does nothing.
 */
using UnityEngine;

public class TextureCallbackFun
{
    public virtual void Call(Texture2D tex)
    {

    }
}
