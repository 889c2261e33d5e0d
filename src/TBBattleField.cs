/*
 * Turns the battle field slowly around its Y axis and keeps three of the IslandGroups active. Each
 * frame, Update rotates the field by waterSpeed degrees per second. Once the turn since the last
 * switch reaches 360 divided by the group count, it records the new angle and AutomaticActiveArea
 * shifts each active index down by one with wrapping, so the active window moves around the ring.
 */
using UnityEngine;

public class TBBattleField : MonoBehaviour {

	public GameObject[] IslandGroups;
    public float waterSpeed = 0.05f;
    private const int activeAreaCount_ = 3;
    /// <summary>
    /// Indices of the active groups, filled in Start from the groups that are active in the scene;
    /// slots that are not filled stay 0.
    /// </summary>
    private int[] activeAreaIdxs_ = new int[activeAreaCount_];
    private float lastChangedY_;
    private float areaAngleRatio_;
    private float halfCircle_ = 180;

	// Use this for initialization
	void Start ()
    {
        // With 6 groups a switch happens every 60 degrees, which at a waterSpeed of 0.05 takes
        // 1200 seconds. An empty array gives infinity here, so no switch ever happens.
        areaAngleRatio_ = 360f/IslandGroups.Length;
        lastChangedY_ = transform.eulerAngles.y;

        //find out the first 3 active islandgroup;
        int idx = 0;
        for (int i = 0; i < IslandGroups.Length; i++)
        {
            if (IslandGroups[i].active)
            {
                // More than activeAreaCount_ groups starting active logs an error before the
                // write.
                if (idx >= activeAreaCount_)
                {
                    Debug.LogError("activeAreaIdxs_ out of range " + idx);
                }
                activeAreaIdxs_[idx] = i;
                idx++;
            }
        }

	
	}

    public void AutomaticActiveArea()
    {
        //shift area group index;
        for (int i = 0; i < activeAreaIdxs_.Length; i++)
        {
            // Wraps below zero: with 6 groups, indices 0, 1, 2 become 5, 0, 1.
            if (activeAreaIdxs_[i] - 1 < 0)
            {
                activeAreaIdxs_[i] = activeAreaIdxs_[i] + IslandGroups.Length - 1;
            }
            else
            {
                activeAreaIdxs_[i] = activeAreaIdxs_[i] - 1;
            }
            
        }

        //update active area;
        for (int i = 0; i < IslandGroups.Length; i++)
        {
            // All groups are switched off first, then only the three tracked ones are switched on.
            IslandGroups[i].SetActive(false);
        }
        for (int i = 0; i < activeAreaIdxs_.Length; i++)
        {
            IslandGroups[activeAreaIdxs_[i]].SetActive(true);
        }
    }

    /// <summary>
    /// must be call in Update!!!
    /// </summary>
    private float AbsRotationYDistance()
    {        
        var tmpY = transform.eulerAngles.y;
        var tmpLasY = tmpY - lastChangedY_;
        // Handles eulerAngles wrapping from 0 to 360. For example, with last at 2 and the current
        // angle at 359, this gives |180 - 359 + (2 + 180)| = 3.
        if (tmpLasY > halfCircle_ && tmpLasY < 2 * halfCircle_)
        {
            // This equals 360 minus the raw difference, which is the short way round the circle.
            return Mathf.Abs(halfCircle_ - tmpY + (lastChangedY_ + halfCircle_));
        }
        return Mathf.Abs(tmpY - lastChangedY_);
    
    }

    private void MoveFieldWithUpdate()
    {
        Vector3 rotation = transform.eulerAngles;
        // Subtracting makes the angle fall, so it wraps from near 0 to near 360, which is the case
        // AbsRotationYDistance corrects.
        rotation.y -= waterSpeed * Time.deltaTime;
        transform.eulerAngles = rotation;
    }

    private bool isNeedChange()
    {
        return AbsRotationYDistance() >= areaAngleRatio_;
    }

    private void ActiveNextGroupSeaArea()
    {
        // The reference resets to the current angle, so any overshoot past areaAngleRatio_ is
        // dropped from the next interval.
        lastChangedY_ = transform.eulerAngles.y;
        AutomaticActiveArea();
    }

	// Update is called once per frame
	void Update () 
    {
        // The rotation is applied first, so the check sees this frame's angle.
        MoveFieldWithUpdate();
        if (isNeedChange())
        {
            ActiveNextGroupSeaArea();
        }       
	}
}
