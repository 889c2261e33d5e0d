/*
 * Builds a Resources path from an effect type and pet id, then loads that pet model prefab.
 */
using UnityEngine;

public class PetFactoryImpl
{
	private const string MODEL_PATH_FORMAT = "Pet/{0}/Pet_{1}_{0}";

	public static GameObject GetPrefab(PetEffect effectType, int petId)
	{	
		// With PetEffect.Normal and id 3 the path is "Pet/Normal/Pet_3_Normal", because an enum
		// argument formats as its name.
		string path = string.Format(MODEL_PATH_FORMAT, effectType, petId);		
		return Resources.Load(path) as GameObject;
	}
}
