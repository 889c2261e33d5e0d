/*
 * Sets the render queue of materials relative to NGUI panels. When panel is set, Update rewrites
 * every material in mats each frame to that panel's startingRenderQueue plus value. Separately,
 * SetRender runs once a frame after Start and places them between atPanelBefore and atPanelAfter.
 * OnEnable only touches the single mat field.
 */
using UnityEngine;
using System.Collections;

public class RenderQueueModifier : MonoBehaviour {
	public Material mat;
	public Material[] mats;
	
	public UIPanel panel;
	public int renderqueue = 3000;
	
	public int value = -1;
	
	public UIPanel atPanelBefore;
	public UIPanel atPanelAfter;
	
	private bool isSeted = false;
	private bool canSet = false;
	
	void OnEnable()
	{
		if(mat!=null){
			mat.renderQueue = renderqueue;
		}	
	}
	
	void Start()
	{
		StartCoroutine(DelaySet());
	}
	
	IEnumerator DelaySet()
	{
		// One frame passes before canSet lets Update call SetRender.
		yield return 1;
		canSet = true;
		
	}
	void Update () {
		
		if(panel!=null){
			renderqueue = panel.startingRenderQueue+value;
			
			for(int i=0;i<mats.Length;i++)
			{
				mats[i].renderQueue = renderqueue;
			}
		}
		
		
		if(!canSet)
			return;
		if(isSeted)
			return;
		
		SetRender();
	}
	
	void SetRender()
	{
	
		if(atPanelBefore!=null && atPanelAfter!=null)
		{
			// With both panels this takes the integer midpoint, e.g. 3000 and 3010 give 3005. With
			// one panel it sits one step after or before it, and with neither the current
			// renderqueue is kept.
			renderqueue = (atPanelBefore.startingRenderQueue + atPanelAfter.startingRenderQueue)/2;
		}
		else if(atPanelBefore!=null && atPanelAfter==null)
		{
			renderqueue = atPanelBefore.startingRenderQueue+1;
		}
		else if(atPanelBefore==null && atPanelAfter!=null)
		{
			renderqueue = atPanelAfter.startingRenderQueue-1;
		}
		
		for(int i=0;i<mats.Length;i++){
			mats[i].renderQueue = renderqueue;
		}
			
		isSeted = true;
	}
}
