/*
 * Base component whose two CreateFromJson overloads do nothing unless overridden.
 */
using UnityEngine;

public class BaseUserInfoTransContent : MonoBehaviour {

    public virtual void CreateFromJson(AbilityInfo userAbilityInfo) { }
    public virtual void CreateFromJson(AbilityInfo userAbilityInfo, bool isSailor) { }
}
