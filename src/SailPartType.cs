/*
 * Serializable sail part record holding an id, an equip id and a texture path.
 */
using System;
using UnityEngine;

[Serializable]
public class SailPartType
{
    public int id_;
    public string equipId_;
    public string texturePath_;

	public SailPartType()
	{
	}
}
