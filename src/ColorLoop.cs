/*
 * Waits one frame after Start, then has iTween fade the object's alpha to alpha over time seconds
 * and back in an endless linear ping-pong.
 */
using UnityEngine;
using System.Collections;

public class ColorLoop : MonoBehaviour
{
    public float alpha = 0.8f;
    public float time = 0.5f;

    public void Start()
    {
        StartCoroutine(StartImpl());
    }

    public IEnumerator StartImpl()
    {
        yield return 1;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", alpha, "time", time, "looptype", "pingPong", "easetype", "linear"));
    }
}
