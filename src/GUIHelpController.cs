using UnityEngine;

public class GUIHelpController : UIComponent 
{
	/// <summary>
	/// 处理点击打开菜单项
	/// </summary>
	public void OnClick()
	{
		End();
	}
}
