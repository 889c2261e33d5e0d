/*
 * Draws composed sail textures offscreen with a disabled camera and caches them by a key built
 * from their inputs. Awake gives each of the four renderers its own material copy. Each
 * CreateTexture call builds a key and returns the cached texture when one exists. Otherwise it
 * sets the mesh material's base texture, pattern and color, shows either the logo or the badge
 * renderer, renders once into a new 128 by 128 RenderTexture and stores it. Colors come from
 * SailColorFactory, textures from Resources, and Clear destroys everything cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class SailRenderCamera : MonoBehaviour {

    private static int MESH_BASE_INTERVAL = 100;
    private static int COLOR_INTERVAL = 100;
    private static int LOGO_BASE_INTERVAL = 1000;

    public Renderer meshRenderer_;
    public Renderer logoRenderer_;
    public Renderer badgeRenderer_;
    public Renderer normalRenderer_;

    private Material meshMat_;
    private Material badgeMat_;
    private Material logoMat_;
    private Material normalMat_;

    static int RENDER_WIDTH = 128;
    static int RENDER_HEIGHT = 128;
    private Dictionary<string, RenderTexture> textureMap_ = new Dictionary<string, RenderTexture>();

    public void Awake()
    {
        // The camera stays off and is switched on only around each camera.Render call.
        camera.enabled = false;
        // Copying the shared materials keeps the edits below from changing the project's material
        // assets.
        meshMat_ = new Material(meshRenderer_.sharedMaterial);
        meshRenderer_.material = meshMat_;

        badgeMat_ = new Material(badgeRenderer_.sharedMaterial);
        badgeRenderer_.material = badgeMat_;

        logoMat_ = new Material(logoRenderer_.sharedMaterial);
        logoRenderer_.material = logoMat_;

        normalMat_ = new Material(normalRenderer_.sharedMaterial);
        normalRenderer_.material = normalMat_;
    }

    public void Clear()
    {
        // Cached textures are owned here, so clearing destroys them before dropping the keys.
        foreach (RenderTexture tex in textureMap_.Values)
        {
            DestroyImmediate(tex);
        }
        textureMap_.Clear();
    }

    public RenderTexture CreateNormalTexture(Texture2D tex2D, SailPartType logoPart, int logoColorId)
    {
        // Normal textures are the same render with no mesh part and mesh color 0.
        return CreateTexture(tex2D, null, 0, logoPart, logoColorId);
    }

    public RenderTexture CreateNormalTexture(Texture2D tex2D, SailPartType badgeTexPart)
    {
        return CreateTexture(tex2D, null, 0, badgeTexPart);
    }

    public RenderTexture CreateTexture(Texture2D tex2D, SailPartType meshTexPart, int meshColorId, SailPartType logoPart, int logoColorId)
    {
        // tex2D must not be null, since its name starts the cache key.
        string id = AssembleID(tex2D.name, meshTexPart, meshColorId, logoPart, logoColorId);
        BJDebug.Log("tex id is " + id);
        RenderTexture tex = null;
        // A hit returns the same RenderTexture object as before, so callers share it.
        if (textureMap_.TryGetValue(id, out tex))
        {
            BJDebug.Log("has the texture now " + id);
            return tex;
        }

        //using new method to build sail texture
        tex = BuildNewSailTex(tex2D, meshTexPart, meshColorId, logoPart, logoColorId);
        // BuildNewSailTex does not cache, so the result is stored here for later calls with the
        // same inputs.
        textureMap_[id] = tex;

        return tex;
    }


    public RenderTexture CreateTexture(Texture2D tex2D, SailPartType meshTexPart, int meshColorId, SailPartType badgeTexPart)
    {
        string id = AssembleID(tex2D.name, meshTexPart, meshColorId, badgeTexPart);
        RenderTexture badgeTex = null;
        if (textureMap_.TryGetValue(id, out badgeTex))
        {
            return badgeTex;
        }

        Texture2D badgeTexutre = null;
        if (badgeTexPart != null)
        {
            // Without a badge part, the badge renderer is given a null main texture.
            badgeTexutre = Resources.Load(badgeTexPart.texturePath_) as Texture2D;
        }

        //贴风帆图案
        Color meshCol = SailColorFactory.GetInstance().GetMeshColor(meshColorId);
        Texture2D meshTexPartImage = null;

        if (meshTexPart != null)
        {
            // Both branches show the mesh renderer and hide the normal one. They differ only in
            // tint and flag texture.
            meshRenderer_.gameObject.SetActive(true);
            normalRenderer_.gameObject.SetActive(false);
            BJDebug.Log("has mesh text part ");
            meshTexPartImage = Resources.Load(meshTexPart.texturePath_) as Texture2D;
            meshMat_.mainTexture = tex2D;
            meshMat_.color = meshCol;
            meshMat_.SetTexture("_FlagTex", meshTexPartImage);
        }
        else
        {
            BJDebug.Log("no mesh text part ");
            meshRenderer_.gameObject.SetActive(true);
            normalRenderer_.gameObject.SetActive(false);
            meshMat_.mainTexture = tex2D;
            // Without a pattern part, the mesh is tinted black and the _FlagTex slot is cleared.
            meshMat_.color = Color.black;
            meshMat_.SetTexture("_FlagTex", null);
        }

        //贴图案
        
        badgeTex = new RenderTexture(RENDER_WIDTH, RENDER_HEIGHT, 0);
        camera.enabled = true;
        // Only the badge layer is visible for this render; the logo renderer is hidden.
        logoRenderer_.gameObject.SetActive(false);
        badgeRenderer_.gameObject.SetActive(true);
        badgeMat_.mainTexture = badgeTexutre;

        // The target is set for a single Render call and then cleared, so the new texture does not
        // stay the active render target.
        RenderTexture.active = badgeTex;
        camera.targetTexture = badgeTex;
        camera.Render();
        camera.targetTexture = null;

        RenderTexture.active = null;
        camera.enabled = false;
        textureMap_[id] = badgeTex;
        return badgeTex;
    }

    /// <summary>
    /// Renders the logo variant. It sets up the mesh material the way the badge CreateTexture does,
    /// shows the logo renderer tinted with the logo color, and renders into a new texture. This
    /// method does not cache the texture, so a direct caller owns it and Clear will not destroy it.
    /// </summary>
    public RenderTexture BuildNewSailTex(Texture2D tex2D, SailPartType meshTexPart, int meshColorId, SailPartType logoPart, int logoColorId)
    {
        Color meshCol = SailColorFactory.GetInstance().GetMeshColor(meshColorId);
        // Out-of-range color ids fall back to the first color held by SailColorFactory.
        Color logoCol = SailColorFactory.GetInstance().GetLogoColor(logoColorId);
        
        Texture2D logoImage = null;
        if (logoPart != null)
        {
            logoImage = Resources.Load(logoPart.texturePath_) as Texture2D;
        }
        Texture2D meshTexPartImage = null;
        if (meshTexPart != null)
        {
            BJDebug.Log("has mesh text part ");
            meshRenderer_.gameObject.SetActive(true);
            normalRenderer_.gameObject.SetActive(false);
            meshTexPartImage = Resources.Load(meshTexPart.texturePath_) as Texture2D;
            meshMat_.mainTexture = tex2D;
            meshMat_.color = meshCol;
            meshMat_.SetTexture("_FlagTex", meshTexPartImage);
        }
        else
        {
            BJDebug.Log("has mesh text part ");
            meshRenderer_.gameObject.SetActive(true);
            normalRenderer_.gameObject.SetActive(false);
            meshMat_.mainTexture = tex2D;
            meshMat_.color = Color.black;
            meshMat_.SetTexture("_FlagTex", null);
        }

        RenderTexture logoTex = new RenderTexture(RENDER_WIDTH, RENDER_HEIGHT, 0);
        camera.enabled = true;
        logoRenderer_.gameObject.SetActive(true);
        // The logo and badge layers are shown one at a time; here the badge is hidden.
        badgeRenderer_.gameObject.SetActive(false);
        logoMat_.color = logoCol;
        logoMat_.mainTexture = logoImage;
      
        RenderTexture.active = logoTex;
        camera.targetTexture = logoTex;
        camera.Render();
        camera.targetTexture = null;

        RenderTexture.active = null;
        camera.enabled = false;
        return logoTex;
    }
   
    public string AssembleID(string prefix, SailPartType meshTexPart, int meshColorId, SailPartType badgeTexPart)
    {
        int badgeId = 0;
        int meshId = 0;
        if (badgeTexPart != null)
        {
            badgeId = badgeTexPart.id_;
        }
        if (meshTexPart != null)
        {
            meshId = meshTexPart.id_;
        }

        // Missing parts count as id 0. For example, prefix "base" with mesh 3, color 2 and no
        // badge gives "base_3_2_0".
        return prefix + "_" + meshId + "_" + meshColorId + "_" + badgeId;
    }

    public string AssembleID(string prefix, SailPartType meshTexPart, int meshColorId, SailPartType logoPart, int logoColorId)
    {
        int meshId = 0;
        int logoId = 0;
        if (meshTexPart != null)
        {
            meshId = meshTexPart.id_;
        }
        if (logoPart != null)
        {
            logoId = logoPart.id_;
        }

        // Packs the four ids into one int: mesh times 10^9, mesh color times 10^7, logo times 10^5
        // and logo color times 100. Mesh 1, color 2, logo 3 and logo color 4 give 1,020,300,400.
        // The fields stay apart only while logoColorId is below 1000 and logoId and meshColorId
        // are below 100, and the sum must fit in an int, whose maximum is about 2.1 billion.
        int id = meshId * MESH_BASE_INTERVAL * COLOR_INTERVAL * COLOR_INTERVAL * LOGO_BASE_INTERVAL;
        id += meshColorId * COLOR_INTERVAL * COLOR_INTERVAL * LOGO_BASE_INTERVAL;
        id += logoId * COLOR_INTERVAL * LOGO_BASE_INTERVAL;
        id += logoColorId * COLOR_INTERVAL;

        // The number is appended directly to the texture name with no separator.
        return prefix + id;
    }
}
