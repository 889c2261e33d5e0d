/*
 * Once at start, sets the material render queue of every renderer under this object to a
 * panel-relative value, so particles draw above or below that panel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControlParticle : MonoBehaviour {

	public UIPanel panel; 
	public enum rendertype
	{
		front = 0 ,
		back = 1
	};
	public rendertype type;
	public int frontNum = 50;
	public int backNum= -50;
	void Start ()
	{
		int rendernum = 3000;
		if( panel != null)
			rendernum = panel.startingRenderQueue;
		// Front adds frontNum and back adds backNum; with no panel, 3000 + 50 gives 3050 and 3000
		// - 50 gives 2950.
		rendernum += (int)type == 0 ? frontNum :backNum;
		Renderer[] rr = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rr)
		{
			r.material.renderQueue = rendernum;
		}
	}


}
