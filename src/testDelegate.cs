/*
 * On Start, hands OnClickHandler to a new TestParam, which only stores it in a field and never
 * invokes it.
 */
using UnityEngine;

public class testDelegate : MonoBehaviour
{
	
	public void Start ()
	{
		new TestParam().Init(OnClickHandler);
	}

	public void Update()
	{
		;
	}


	private void OnClickHandler(GameObject go)
	{
		BJDebug.Log("hahha");
	}

	public class TestParam
	{
		private UIEventListener.VoidDelegate click_;

		
		public void Init(UIEventListener.VoidDelegate click)
		{
			click_ = click;
		}
	}
}
