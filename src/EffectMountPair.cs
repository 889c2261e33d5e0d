/*
 * Serializable pair linking an effect mount id to its mount GameObject.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EffectMountPair
{
	public EffectMountID mountId;
	public GameObject effectMountObj;
}
