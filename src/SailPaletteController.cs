/*
 * Looks up a color container by id. It returns the first container whose id matches, or the first
 * container in the array when none does.
 */
using UnityEngine;

public class SailPaletteController : MonoBehaviour {

    public IdContainer[] colorIds;

    public IdContainer GetColorContainer(int id)
    {
        foreach (IdContainer container in colorIds)
        {
            if (container.id == id)
            {
                return container;
            }
        }
        return colorIds[0];
    }
}
