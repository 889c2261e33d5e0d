/*
 * Base page whose OnOpenPage does nothing until a subclass overrides it.
 */
using UnityEngine;


public class BaseSocietyTerritoryPage:MonoBehaviour{


    public virtual void OnOpenPage(GameObject go)
    {
    
    }
}
