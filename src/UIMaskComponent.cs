using UnityEngine;
/*! \brief 界面管理器控制的界面基类，带遮罩
 * 
 */
public class UIMaskComponent : UIComponent
{
}
