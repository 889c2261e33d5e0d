/*
 * Scene singleton that hands out inspector-set mesh and logo colors by index. Any index outside an
 * array falls back to its first color; for example, id 7 with three logo colors returns
 * logoColors[0].
 */
using UnityEngine;

public class SailColorFactory : MonoBehaviour {

    public Color[] meshColors;
    public Color[] logoColors;

    private static SailColorFactory instance_ = null;

    private void Awake()
    {
        if (instance_)
        {
            // A second instance logs an error but still replaces the first as the returned
            // instance.
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static SailColorFactory GetInstance()
    {
        return instance_;
    }

    public Color GetLogoColor(int id) {
        if (id < 0 || id >= logoColors.Length)
        {
            return logoColors[0];
        }
        return logoColors[id];
    }

    public Color GetMeshColor(int id)
    {
        if (id < 0 || id >= meshColors.Length)
        {
            return meshColors[0];
        }
        return meshColors[id];
    }
  
}
