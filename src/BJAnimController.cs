/*
 * Keeps one legacy Animation clip replaying at a set speed: Update restarts it whenever it stops,
 * until count reaches times, or without end when times is -1; IsFinish is true only once that
 * limit is reached and the clip is idle.
 */
using UnityEngine;

public class BJAnimController : MonoBehaviour
{
    public string animationName;

    public float speed = 1.0f;

    public int times = -1;

    /// <summary>
    /// Starts at 1 and rises on each restart, so times 3 allows two restarts.
    /// </summary>
    int count = 1;

	// Use this for initialization
	void Start () {
        if ((null == animationName) || (string.Empty == animationName))
            animationName = animation.clip.name;
	}

    public static BJAnimController Get(GameObject go)
    {
        BJAnimController ctr = go.GetComponent<BJAnimController>();
        if (null == ctr)
        {
            ctr = go.AddComponent<BJAnimController>();
        }
        return ctr;
    }
	
	// Update is called once per frame
	void Update () {
        if (times != -1)
        {
            if (count >= times)
            {
                return;
            }
        }
        if (!animation.IsPlaying(animationName))
        {
            ++count;
            animation.Rewind(animationName);
            animation[animationName].speed = speed;
            animation.Play(animationName);
        }
	}

    public bool IsFinish()
    {
        return !(animation.IsPlaying(animationName) || (times == -1) || (count < times));
    }
}
