/*
 * Once, in Start, copies the skybox material and fog settings set in the inspector into Unity's
 * global RenderSettings. They stay in effect until something else overwrites RenderSettings.
 */
using UnityEngine;

public class SceneSkyboxChange : MonoBehaviour {
    public Material skybox;
    public bool isFogOepn;
    public Color fogColor;
    public FogMode fogMode;
    public float fogDensity;
    public float fogStartDistance;
    public float fogEndDistance;
	
	public void Start () {
        RenderSettings.skybox = skybox;
        RenderSettings.fog = isFogOepn;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogMode = fogMode;
        // Fog density is used by the exponential fog modes, while the start and end distances
        // apply to linear fog.
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.fogStartDistance = fogStartDistance;
        RenderSettings.fogEndDistance = fogEndDistance;
	}
}
