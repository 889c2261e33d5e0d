/*
 * Clones a pet item template under a parent and shows the icon for the owned pet's id.
 */
using UnityEngine;

public class PetItemController : MonoBehaviour
{
    public Transform iconTrans;

    public static PetItemController Create(GameObject preObj, MyPetInfo pet, GameObject parent)
    {
        GameObject item = (GameObject)MonoBehaviour.Instantiate(preObj);
        // The clone is parented before Init, so the icon is set on an already attached item.
        NGUIUtility.SetParent(item, parent);
        PetItemController controller = item.GetComponent<PetItemController>();
        controller.Init(pet);
        return controller;
    }

    public void Init(MyPetInfo pet)
    {
        NGUIUtility.SetPetIcon(iconTrans, pet.GetPetID(), false);
    }
}
