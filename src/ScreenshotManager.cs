/*
 * Captures textures for sharing through coroutines on one persistent instance: either a sailor
 * icon rendered by a temporary SailorShareController, or a full-screen grab read at the end of a
 * frame. Each result is copied into a new RGB24 Texture2D and handed to a TextureCallbackFun. The
 * caller then owns that texture, while temporary render textures are released here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenshotManager : MonoBehaviour {

   public UIAtlas iconAtlas;
    private static ScreenshotManager instance_ = null;
    public ScreenshotManager()
    {
    }

    public void Awake()
    {
        // The object survives scene loads; a second Awake only logs an error and then replaces the
        // stored instance, so the latest object wins.
        DontDestroyOnLoad(gameObject);
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    public static ScreenshotManager GetInstance()
    {
        return instance_;
    }

   

    public void GetIconTex(SailorInfo sailorInfo, TextureCallbackFun callback)
    {
        StartCoroutine(TakeSailorIconShot(sailorInfo, callback));
    }

      IEnumerator TakeSailorIconShot(SailorInfo sailorInfo, TextureCallbackFun callback)
    {
        SailorShareController sailorShareHandler = SailorShareController.Create(sailorInfo);
        // Yielding a plain value waits one frame, which gives the new controller time to render
        // before its texture is read.
        yield return 1;

        RenderTexture renderTex = sailorShareHandler.GetRenderTexture();
        
        Texture2D resultTex = RenderTexToTexture2D(renderTex);
        callback.Call(resultTex);

        // Released only after the pixels are copied into resultTex, so the texture passed to the
        // callback stays valid.
        RenderTexture.ReleaseTemporary(renderTex);

        Destroy(sailorShareHandler.gameObject);
    }


    public void TakeScreenshot(TextureCallbackFun callback)
    {
        
        BJDebug.Log("take screenshot");
        StartCoroutine(TakeAndroidShot(callback));
    }

    IEnumerator TakeAndroidShot(TextureCallbackFun callback)
    {
        // ReadPixels copies from the screen here, so it waits until the frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
        tex.Apply();

        callback.Call(tex);
    }


    IEnumerator TakeAppleShot(TextureCallbackFun callback)
    {

        yield return 1;

        // Composites in order: the deck or 3D camera renders into render3dTex, which is blitted
        // into renderTex, and then the UI camera draws over it; each camera's target is reset to
        // null afterwards so it renders to the screen again.
        RenderTexture renderTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
        RenderTexture render3dTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
         RenderTexture.active = render3dTex;

        if (HTSceneManager.GetInstance().IsInDeckSubScene())
        {
            UIManager.GetInstance().cameraDeck.camera.targetTexture = render3dTex;
            UIManager.GetInstance().cameraDeck.camera.Render();
            UIManager.GetInstance().cameraDeck.camera.targetTexture = null;
        }
        else
        {
            UIManager.GetInstance().camera3D.camera.targetTexture = render3dTex;
            UIManager.GetInstance().camera3D.camera.Render();
            UIManager.GetInstance().camera3D.camera.targetTexture = null;
        }
         
        Graphics.Blit(render3dTex, renderTex);

        UIManager.GetInstance().camera2D.camera.targetTexture = renderTex;
        UIManager.GetInstance().camera2D.camera.Render();
        UIManager.GetInstance().camera2D.camera.targetTexture = null;
        RenderTexture.active = null;

        Texture2D resulTex = RenderTexToTexture2D(renderTex);
        RenderTexture.ReleaseTemporary(renderTex);
        RenderTexture.ReleaseTemporary(render3dTex);

        callback.Call(resulTex);
    }


    Texture2D RenderTexToTexture2D(RenderTexture renderTex)
    {
        // ReadPixels reads from the active render texture, so it is set first and cleared
        // afterwards.
        RenderTexture.active = renderTex;
        Texture2D resulTex = new Texture2D(renderTex.width, renderTex.height, TextureFormat.RGB24, false);
        resulTex.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        resulTex.Apply();
        RenderTexture.active = null;
        return resulTex;
    }
}
