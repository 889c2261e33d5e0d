/*
 * Spawns prefabs as children of this transform on a countdown: while isTriggle_ is true and fewer
 * than genTimes_ rounds have run, each expiry of generatCD_ seconds builds 1 to genCount_ copies,
 * either of prefab or of a random entry in prefabs.
 */
using UnityEngine;

public class BJPrefabGenerator : MonoBehaviour {

    public GameObject prefab;
    public GameObject[] prefabs;

    public bool isRandom_ = false;

    public float generatCD_ = 1.0f;

    public int genCount_ = 1;
    public int genTimes_ = 1;
    private int curGenTimes_ = 0;

    public bool isTriggle_ = true;

    private float cd_;

    void Awake()
    {
        cd_ = generatCD_;
    }

	// Update is called once per frame
	void Update () {

        if (isTriggle_ == false)
        {
            return;
        }

        if (genTimes_ <= curGenTimes_)
        {
            return;
        }

        // Random.Range with ints excludes the upper bound, so this gives 1 to genCount_, and 1 when
        // genCount_ is 1 or less.
        int times = Random.Range(1, genCount_ + 1);

		cd_ -= Time.deltaTime;
		if(cd_ < 0)
		{
			// The overshoot below zero is dropped, so the real gap between rounds is slightly
			// longer than generatCD_.
			cd_ = generatCD_;

            for (int i = 0; i < times; ++i)
            {

                if (false == isRandom_)
                {

                    HTUtility.BuildPrefab(prefab, transform);
                }
                else
                {

                    HTUtility.BuildPrefab(prefabs[Random.Range(0, prefabs.Length)], transform);
     
                }

            }

            ++curGenTimes_;
		}
	}




    /// <summary>
    /// With cd_ at 0, the next Update with a positive deltaTime fires a round at once.
    /// </summary>
    public void Reset()
    {
        curGenTimes_ = 0;
        cd_ = 0;
    }
}
