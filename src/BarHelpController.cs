/*
 * Fills the help label with a fixed multi-line text once the help panel has started.
 */
using UnityEngine;

public class BarHelpController : GUIHelpController 
{
	public Transform labelATrans;

	public override void PostStart()
	{
		NGUIUtility.SetLabelText("水手基本信息\n能力属性对军事或金币生产起加成作用\n水手基本信息\n能力属性对军事或金币生产起加成作用\n水手基本信息\n能力属性对军事或金币生产起加成作用", labelATrans);
	}
}
