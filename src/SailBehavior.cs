/*
 * Gives a ship's sail its own material so a custom texture can be put on it and later undone. Init
 * or CopyMats find the sail material by name, keep it in realSailMat_ and remember its starting
 * texture. SetTexture swaps in a generated texture and hides the ornament objects, while Revert
 * restores the starting texture and shows them again. Both set things up on first use, and every
 * material held in mats_ is destroyed with the component.
 */
using UnityEngine;

public class SailBehavior : MonoBehaviour {

    public Material sailMaterial;

    Material[] mats_;
    Material realSailMat_;

    public GameObject[] originOrnaments;

    Texture originTex_;

    static string SHADER_FLAG_TEXTURE_NAME = "_FlagTex";
    static string COLOR_NAME = "_Color";
    static string NAME_SUFIX = " (Instance)";

    public void Init()
    {
        // Unity's renderer.materials returns per-renderer instances whose names end in "
        // (Instance)", which is why the search string adds that suffix.
        mats_ = transform.renderer.materials;

        for (int i = 0; i < mats_.Length; i++)
        {
            string searchStr = sailMaterial.name + NAME_SUFIX;
            if (mats_[i].name == searchStr)
            {
                // The copy keeps the instance name, so later searches with the same string still
                // find it.
                var newMat = new Material(mats_[i]);
                newMat.name = searchStr;
                mats_[i] = newMat;
                realSailMat_ = newMat;
            }
        }
        // A renderer material matching sailMaterial must exist, since realSailMat_ is read right
        // after the loop.
        originTex_ = realSailMat_.mainTexture;

        // Writing the array back is what makes the renderer use the copied material.
        transform.renderer.materials = mats_;
    }

    public void SetTexture(Texture baseTex, Texture tex)
    {
        if (realSailMat_ == null)
        {
            Init();
        }
        realSailMat_.mainTexture = tex;
        // baseTex goes into the shader's _FlagTex slot while tex becomes the main texture.
        realSailMat_.SetTexture(SHADER_FLAG_TEXTURE_NAME, baseTex);
        foreach (GameObject go in originOrnaments)
        {
            go.SetActive(false);
            BJDebug.Log("ornaments are false now ");
        }
    }

    public Texture GetTexture()
    {
        // Needs realSailMat_ to have been set by an earlier Init, CopyMats, SetTexture or Revert.
        return realSailMat_.mainTexture;
    }

    public void Revert()
    {
        if (realSailMat_ == null)
        {
            Init();
        }
        realSailMat_.mainTexture = originTex_;
        realSailMat_.SetTexture(SHADER_FLAG_TEXTURE_NAME, null);
        foreach (GameObject go in originOrnaments)
        {
            go.SetActive(true);
        }
    }

    public Material GetRealSailMat()
    {
        return realSailMat_;
    }

    public void CopyMats()
    {
        mats_ = transform.renderer.materials;
        transform.renderer.materials = mats_;
        for (int i = 0; i < mats_.Length; i++)
        {
            string searchStr = sailMaterial.name + NAME_SUFIX;
            if (mats_[i].name == searchStr)
            {
                realSailMat_ = mats_[i];
            }
        }
        if (realSailMat_ == null)
        {
            // Without a name match, the first material is treated as the sail.
            realSailMat_ = mats_[0];
        }
        originTex_ = realSailMat_.mainTexture;
    }


    public void OnDestroy()
    {
        if (mats_ == null)
        {
            return;
        }
        foreach (Material material in mats_)
        {
            // These materials are this renderer's own instances, so they are destroyed along with
            // it.
            DestroyImmediate(material);
        }
    }
}
