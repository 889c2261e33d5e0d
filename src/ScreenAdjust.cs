// Screen scaling: the UI is laid out for a standard size; GetScale gives screen pixels per UI unit.
using UnityEngine;

public class ScreenAdjust : MonoBehaviour
{
	public float standardWidth = 960f;
	public float standardHeight = 640f;

	private static ScreenAdjust instance_;

	void Awake()
	{
		instance_ = this;
	}

	public static ScreenAdjust GetInstance()
	{
		return instance_;
	}

	// The UI height in use: the standard height, or more on a screen narrower than the standard aspect, so the width fits.
	public float GetCurStdHeight()
	{
		if (Screen.width <= 0 || Screen.height <= 0) return standardHeight;
		float height = standardWidth * Screen.height / Screen.width;
		return Mathf.Max(standardHeight, height);
	}

	public float GetScale()
	{
		return Screen.height / GetCurStdHeight();
	}
}
