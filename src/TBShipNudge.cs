/*
 * Makes a ship drift idly around its starting position. After delayTimeToPlay, it repeatedly
 * tweens localPosition by a random x/z offset at a constant speed, then waits delayTimeToPlay
 * again. The offsets are bounded so that the ship stays within a maxX by maxZ box centred where it
 * started.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TBShipNudge : MonoBehaviour
{
    public float maxX;
    public float maxZ;
    public float speed;
    public float delayTimeToPlay;
    //私有变量
    private float canMoveMinX_;

    private float canMoveMaxX_;

    private float canMoveMinZ_;

    private float canMoveMaxZ_;


    void Start()
    {
        Init();
        StartCoroutine(ShipNudge());
    }

    void Init()
    {
        float disX = maxX/2;
        float disZ = maxZ/2;
        InitValue(disX, disZ);
        
    }

    /// <summary>
    /// The four values are the room left towards negative and positive x and z from the current
    /// target. Each starts at half the extent.
    /// </summary>
    void InitValue(float disX, float disZ)
    {
    	canMoveMinX_ = disX;
        canMoveMaxX_ = disX; 
        canMoveMinZ_ = disZ;
        canMoveMaxZ_ = disZ; 
    }
    
    IEnumerator ShipNudge()
    {

        yield return new WaitForSeconds(delayTimeToPlay);
        while (gameObject != null)
        {
            float moveToX = Random.Range(-canMoveMinX_, canMoveMaxX_);
            float moveToZ = Random.Range(-canMoveMinZ_, canMoveMaxZ_);
            float distance = Mathf.Sqrt(moveToX * moveToX + moveToZ * moveToZ);
            // The tween time is distance over speed, so every move runs at the same speed.
            float costTime = distance / speed;
            Vector3 goPos = transform.localPosition;
            goPos.x += moveToX;
            goPos.z += moveToZ;
            HOTween.To(transform, costTime, "localPosition", goPos);
            yield return new WaitForSeconds(costTime);
            // Moving by dx shrinks the room on that side and grows the opposite side. For example,
            // with maxX 4 the room is 2 each way; a move of +1.5 leaves 0.5 positive and 3.5
            // negative, keeping x within ±2 of the start.
            canMoveMaxX_ -= moveToX;
            canMoveMinX_ += moveToX;
            canMoveMaxZ_ -= moveToZ;
            canMoveMinZ_ += moveToZ;
            yield return new WaitForSeconds(delayTimeToPlay);
        }
    }

    void Update()
    {
    }
}
