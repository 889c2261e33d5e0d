// Development builds: shows an error report as a light tip in the middle of the screen.
using UnityEngine;

public static class TestLightTipController
{
	private const int FONT_SIZE = 14;

	public static void Create(string content)
	{
		LightTipController ctrl = LightTipController.Create(content, FONT_SIZE, Vector3.zero);
		ctrl.NoStartAnim();
	}
}
