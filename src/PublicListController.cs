using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Slides the notice to the destination marker shortly after the screen opens.
/// </summary>
public class PublicListController : MonoBehaviour {
	public Transform noticeTrans;
	public Transform destPointTrans;

	// Use this for initialization
	public void Start () {
        StartCoroutine (LazyStep());
	}

    public IEnumerator LazyStep()
    {
        // Yielding a number waits one frame only, whatever its value.
        yield return 6;
        HOTween.To(noticeTrans, 0.5f, new TweenParms().Prop("position", destPointTrans.position)).Play();
       
    }


	// Update is called once per frame
	public void Update () {

	}
}
