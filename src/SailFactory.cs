/*
 * Persistent singleton that catalogs sail parts and turns part ids into rendered sail textures.
 * Awake indexes the base parts by equipId_ and takes the first one as the default. Base textures
 * are looked up by ship id and level, while mesh, logo and badge parts are found by a linear
 * search on id_. The GetSailTexture overloads resolve the parts and hand the drawing and caching
 * to the SailRenderCamera on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class SailFactory : MonoBehaviour {

    private static SailFactory instance_;
    private  SailRenderCamera sailRenderCamera;

    public SailPartType[] sailBaseParts_ = new SailPartType[1];

    private Dictionary<string, SailPartType> sailBasePartMap = new Dictionary<string, SailPartType>();

    private SailPartType defaultPart_;

    public bool isShowBaseTexs_ = true;

    public SailPartType[] sailLogoParts_ = new SailPartType[1];

    public bool isShowLogoTexs_ = true;
    public SailPartType[] sailMeshParts_ = new SailPartType[1];

    public bool isShowMeshTexs_ = true;
    public SailPartType[] sailBadgeParts_ = new SailPartType[1];

    public bool isShowBadgeTexs_ = true;

    void Awake()
    {
        // The whole GameObject survives scene loads, so the render camera component and its
        // texture cache persist with it.
        DontDestroyOnLoad(this.gameObject);
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        // A SailRenderCamera must sit on this same GameObject, because every GetSailTexture call
        // and ClearCacheTextures go through it.
        sailRenderCamera = this.gameObject.GetComponent<SailRenderCamera>();
        instance_ = this;

        foreach (SailPartType partType in sailBaseParts_)
        {
            // Parts sharing an equipId_ overwrite each other, so the last one in the array wins.
            sailBasePartMap[partType.equipId_] = partType;
        }
        // sailBaseParts_ needs at least one entry. Its first element answers every base lookup
        // that has no match.
        defaultPart_ = sailBaseParts_[0];
    }

    public static SailFactory GetInstance()
    {
        return instance_;
    }

    public SailPartType GetLogoPart(int logoId)
    {
        // Returns the first part whose id_ matches, or null when none does. The mesh and badge
        // lookups below work the same way.
        for (int i = 0;i < sailLogoParts_.Length; i++)
        {
            if (sailLogoParts_[i].id_ == logoId)
            {
                return sailLogoParts_[i];
            }
        }
        return null;
    }

    public SailPartType GetMeshPart(int meshId)
    {
        for (int i = 0; i < sailMeshParts_.Length; i++)
        {
            if (sailMeshParts_[i].id_ == meshId)
            {
                return sailMeshParts_[i];
            }
        }
        return null;
    }

    public SailPartType GetBadgePart(int badgeId)
    {
        for (int i = 0; i < sailBadgeParts_.Length; i++)
        {
            if (sailBadgeParts_[i].id_ == badgeId)
            {
                return sailBadgeParts_[i];
            }
        }
        return null;
    }

    public SailPartType[] GetMeshParts() {
        // Returns the inspector array itself, so changes the caller makes to its elements show up
        // here too.
        return sailMeshParts_;
    }

    public SailPartType[] GetLogoParts() {
        return sailLogoParts_;
    }

    public SailPartType[] GetBadgeParts()
    {
        return sailBadgeParts_;
    }

    public SailPartType GetBasePart(int shipId, int level)
    {
        // Ships below id 100 ignore level, so ship 42 at any level looks up "42", while ship 105
        // at level 3 looks up "105_3".
        string id = GetId(shipId, level);
        BJDebug.Log("id is " + id);
        if (sailBasePartMap.ContainsKey(id))
        {
            return sailBasePartMap[id];
        }
        // Unknown combinations fall back to the first base part instead of null.
        return defaultPart_;
    }


    public Texture2D GetBaseTex(int shipId, int level)
    {
        BJDebug.Log(" shipId:" + shipId);
        BJDebug.Log(" level:" + level);
        SailPartType sailPartType = GetBasePart(shipId, level);
        // The texture is loaded from Resources by the part's path. The as cast yields null if the
        // asset is missing or is not a Texture2D.
        Texture2D tex = Resources.Load(sailPartType.texturePath_) as Texture2D;
        return tex;
    }

    public RenderTexture GetSailTexture(Texture2D tex2D, int meshId, int meshColorId, int badgeId )
    {
        SailPartType badgePart = GetBadgePart(badgeId);
        SailPartType meshPart = GetMeshPart(meshId);

        // With neither a badge nor a mesh part there is nothing to draw, so no texture is made.
        // One of the two is enough.
        if (badgePart == null && meshPart == null)
        {
            return null;
        }

        return sailRenderCamera.CreateTexture(tex2D, meshPart, meshColorId, badgePart);
    }

    public RenderTexture GetSailTexture(Texture2D tex2D, int meshId, int meshColorId, int logoId, int logoColorId)
    {
        SailPartType meshTexPart = GetMeshPart(meshId);
        SailPartType logoPart = GetLogoPart(logoId);
        // Both parts are resolved first, so unknown ids arrive at the next overload as null parts.
        return GetSailTexture(tex2D, meshTexPart, meshColorId, logoPart, logoColorId);
    }

    public RenderTexture GetSailTexture(Texture2D tex2D, SailPartType meshTexPart, int meshColorId, SailPartType logoPart, int logoColorId)
    {
        // The same rule as the badge overload applies: at least one of the mesh or logo parts must
        // exist.
        if (meshTexPart == null && logoPart == null)
        {
            return null;
        }
        return sailRenderCamera.CreateTexture(tex2D, meshTexPart, meshColorId, logoPart, logoColorId);
    }

    public void ClearCacheTextures() {
        // Destroys every cached render texture, so textures handed out earlier are destroyed too.
        sailRenderCamera.Clear();
    }

    string GetId(int id, int level)
    {
        if (id < 100)
        {
            return id.ToString();
        }
        return id + "_" + level;
    }
}
