using UnityEngine;

public class TrailSmoke : MonoBehaviour {
    public GameObject trailObject;//被控制的tarilSmoke
	// Use this for initialization
	void Start () {
        // Hidden at start; TargetDir turns it on when called by message.
        trailObject.SetActive(false);//进来的时候被关闭掉
	}
	
    private void TargetDir(bool isDefend)
    {
        trailObject.SetActive(true);
    }
}
