/*
 * Replays actualAnim from the start every time seconds unless isStop is set; WaitAnim and AnimImpl
 * schedule each other, so the timer keeps running while stopped and playing resumes on the first
 * tick after isStop clears.
 */
using UnityEngine;
using System.Collections;

public class BJHaltAnimation : MonoBehaviour {

    public AnimationClip actualAnim;

    public bool isStop = false;

    public float time = 2.0f;

	// Use this for initialization
	public void Start () 
    {
        StartCoroutine(WaitAnim());
	}

    void AnimImpl()
    {
        if (!isStop)
        {
            animation.Rewind(actualAnim.name);
            animation.Play(actualAnim.name);
        }
        StartCoroutine(WaitAnim());
    }

    IEnumerator WaitAnim()
    {
        yield return new WaitForSeconds(time);
        this.AnimImpl();
    }
}
