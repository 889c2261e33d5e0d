/*
 * Swaps the target renderer's material while pressed, then restores the material recorded in
 * Start.
 */
using UnityEngine;

public class UI3DButton : MonoBehaviour 
{
	public Renderer targetRenderer;
	public Material pressedMat;
	public Material originMat;
	
	private void Start()
	{
		// The material present at Start replaces any originMat set in the inspector.
		originMat = targetRenderer.material;
	}
	
	private void OnPress(bool isPressed)
	{
		if(enabled){
			targetRenderer.material = isPressed ? pressedMat : originMat;
		}
	}
}
