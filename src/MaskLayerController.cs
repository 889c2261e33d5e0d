/*
 * Full-screen mask layer that shows either a plain tinted mask or a blurred render texture with
 * its own tint. Both are scaled to fill the screen in UI units.
 */
using UnityEngine;

public class MaskLayerController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/MaskLayer";

	public Transform scaleTrans_;
	public UITexture normalMask_;      
	public UITexture blurObject_;

	public float noBlurAlpha_;
	public float blurAlpha_;

	private bool isBlur_;

	private Material maskMat_;

	public static MaskLayerController Create()
	{
		//load prefab

		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
		MaskLayerController controller = go.GetComponent<MaskLayerController> ();
		controller.Init ();
		return controller;
	}

	private void Init()
	{
		// Makes a private copy of the mask material so tint changes leave the shared material
		// alone; OnDestroy destroys the copy.
		maskMat_ = new Material(normalMask_.material);
		normalMask_.material = maskMat_;
	}

	public void Start()
	{
		isBlur_ = true;
		// Example: a 1920 by 1080 screen with UI scale 2 gives a local scale of 960 by 540.
		ScaleObject(scaleTrans_);
		Vector3 tmpAngle = transform.localEulerAngles;
		tmpAngle.x = 0;
		transform.localEulerAngles = tmpAngle;
	}

	public void ShowNormalMask()
	{	
		normalMask_.material = maskMat_;

		Color color = maskMat_.color;
		color = Color.black;
		color.a = noBlurAlpha_;
		maskMat_.color = color;
		normalMask_.gameObject.SetActive(true);

		blurObject_.gameObject.SetActive(false);
		isBlur_ = false;
	}
	
	
	public void End()
	{
		// Detaching first removes the object from its parent at once, since Destroy only takes
		// effect at the end of the frame.
		transform.parent = null;
		Destroy(gameObject);
	}

	public void OnDestroy()
	{
		DestroyImmediate(maskMat_);
	}
	
	public void ShowBlurObject()
	{
		normalMask_.material = maskMat_;
		normalMask_.gameObject.SetActive(true);
		blurObject_.gameObject.SetActive(true);
		Color color = maskMat_.color;
		color = Color.black;
		color.a = blurAlpha_;
		maskMat_.color = color;
		ScaleObject(blurObject_.transform);
		isBlur_ = true;
	}

	public void SetMaskPosZ(float val)
	{
		Vector3 tmppos = normalMask_.transform.localPosition;
		// Subtracts this object's own local z, so this object's z plus the mask's z equals val.
		tmppos.z = val - transform.localPosition.z;
		normalMask_.transform.localPosition = tmppos;
	}

	public void ScaleObject(Transform trans)
	{
		float scale = UIManager.GetInstance().GetScale();
		BJDebug.Log("scale is "+scale);
		trans.localScale = new Vector3(Screen.width/scale, Screen.height/scale, 1);
	}
		
	/// <summary>
	/// Sets the render texture that the blur object shows.
	/// </summary>
	public void SetTexture(RenderTexture renderTexture)
	{
		blurObject_.mainTexture = renderTexture;
	}
}
