/*
 * Attaches a guide step to a battle object. It listens for BATTLE_GUIDE_EVENT, and when the
 * broadcast id matches its eventId it optionally sends functionName to its target. It then reports
 * the event to BattleGuideManager and removes itself. Destroying the handler whose id is 300000
 * also starts guide 200000 and turns continuity off.
 */
using System;
using UnityEngine;

public class BattleGuideHandler : MonoBehaviour
{
	public GameObject target;

	public bool ignoreMsg_;

	public int eventId = -1;

	public string functionName = string.Empty;

	public void Awake()
	{
		// The listener is removed again in OnDestroy, which also runs when Call destroys this
		// component.
		EventNotificationCenter.GetInstance().AddListener<int>("BATTLE_GUIDE_EVENT", new EventNotificationCenter.Callback<int>(this.Call));
	}

	public void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<int>("BATTLE_GUIDE_EVENT", new EventNotificationCenter.Callback<int>(this.Call));
		Debug.Log("OnDestroy");
		if (this.eventId == 300000)
		{
			BattleGuideManager.GetInstance().CallHandlerById(200000);
			BattleGuideManager.GetInstance().SetContinuty(false);
			Debug.Log("call guide id 300000");
		}
	}

	public void Call(int id)
	{
		BJDebug.LogCG("guide event call");
		if (this.eventId != id)
		{
			return;
		}
		// With ignoreMsg_ set, no message is sent, but the manager is still notified and the
		// component is still removed.
		if (!this.ignoreMsg_)
		{
			if (string.IsNullOrEmpty(this.functionName))
			{
				return;
			}
			if (this.target == null)
			{
				// When no target is set, the message goes to this handler's own GameObject.
				this.target = gameObject;
			}
			this.target.SendMessage(this.functionName, SendMessageOptions.DontRequireReceiver);
		}
		BattleGuideManager.GetInstance().ReceiveEvent(this.eventId);
		// Only this component is destroyed, not its GameObject, so each handler fires at most
		// once.
		UnityEngine.Object.DestroyImmediate(this);
	}

	public Vector2 GetBoxSize()
	{
		BoxCollider component = gameObject.GetComponent<BoxCollider>();
		return component.size;
	}
}
