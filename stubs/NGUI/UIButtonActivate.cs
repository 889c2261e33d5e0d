// Stand-in for NGUI's UIButtonActivate: a click sets its target active or inactive.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick()
    {
        if (target != null) NGUITools.SetActive(target, state);
    }
}
