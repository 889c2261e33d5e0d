/*
 * Runs the child actions one after another, each Execute finishing before the next starts. Only
 * the first child gets OnPanelStart.
 */
using UnityEngine;
using System.Collections;

public class UISequenceAniAction : UIAniAction {


	public UIAniAction[] players = new UIAniAction[] {};

	public override void OnPanelStart() {
		players[0].OnPanelStart();
	}

	public override IEnumerator ExecuteImpl() {
		foreach(UIAniAction player in players) {
			yield return StartCoroutine(player.Execute());
		}
	}

}
