using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {
#if UNITY_EDITOR || ((UNITY_IOS || UNITY_ANDROID) && !(UNITY_4_0 || UNITY_4_1 || UNITY_4_2)) || UNITY_STANDALONE || UNITY_BLACKBERRY
	private ParticleSystem[] systems;
#endif
	
#if UNITY_EDITOR || ((UNITY_IOS || UNITY_ANDROID) && !(UNITY_4_0 || UNITY_4_1 || UNITY_4_2)) || UNITY_STANDALONE || UNITY_BLACKBERRY
	void Awake()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems)
		{
			ps.enableEmission = false;
		}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
		yield return null;
		foreach (var ps in systems)
		{
			ps.enableEmission = true;
			ps.Play();
		}
	}
#endif
}
