/*
 * Wraps C# delegates as CallbackFun, TextureCallbackFun and GameObjectCallbackFun objects, so a
 * plain method can receive a JSON reply, a texture or a GameObject when the caller invokes Call.
 */
using UnityEngine;

/// <summary>
/// 请求回调函数对象
/// </summary>
public class CSharpCallbackFun : CallbackFun {
    private SystemDelegate.NetDelegate netDelegate_;
    public CSharpCallbackFun(SystemDelegate.NetDelegate netDelegate) {
        netDelegate_ = netDelegate;
    }
    public override void Call(MiniJson.JsonValue json) {
        // A null delegate makes Call a no-op, so a wrapper built without a handler can still be
        // called.
        if (netDelegate_ != null) {
            netDelegate_(json);
        }
    }
}

public class CSharpTextureCallbackFun : TextureCallbackFun {
    private SystemDelegate.TexDelegate texDelegate_;
    public CSharpTextureCallbackFun(SystemDelegate.TexDelegate texDelegate) {
        texDelegate_ = texDelegate;
    }
    public override void Call(Texture2D tex) {
        if (texDelegate_ != null) {
            texDelegate_(tex);
        }
    }
}

public class CSharpGameObjectCallbackFun : GameObjectCallbackFun {
    private SystemDelegate.GoDelegate goDelegate_;
    public CSharpGameObjectCallbackFun(SystemDelegate.GoDelegate goDelegate) {
        goDelegate_ = goDelegate;
    }
    public override void Call(GameObject go) {
        if (goDelegate_ != null) {
            goDelegate_(go);
        }
    }
}
