// A panel animation: OnPanelStart sets its start state; Execute waits delayTime, then runs ExecuteImpl.
using System.Collections;
using UnityEngine;

public class UIAniAction : MonoBehaviour
{
	public float delayTime = 0f;
	public float finishTime = 0f;

	public virtual void OnPanelStart()
	{
	}

	public virtual IEnumerator ExecuteImpl()
	{
		yield break;
	}

	public IEnumerator Execute()
	{
		if (delayTime > 0f)
		{
			yield return new WaitForSeconds(delayTime);
		}
		yield return StartCoroutine(ExecuteImpl());
	}
}
