/*
 * Declares a panel type holding sign node objects plus path and format constants, with no methods.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;

public class SignController : UIRootComponent {
	public GameObject[] signNodes_;
	private static string GUI_PATH = "Divine/SignPanel";
	private static int FIRST_SIGN_ID = 101;
	private static string SINGLE_FORMAT = "0{0}.{1}";
}
