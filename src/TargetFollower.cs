/*
 * Moves and turns its GameObject each frame toward a point fixed in the target's local space,
 * behind or in front of it, easing position and rotation by factors scaled with frame time. A null
 * target or a set stopFollow freezes it where it is.
 */
using UnityEngine;

public class TargetFollower : MonoBehaviour {
    public Transform target;
    public bool stopFollow;

    public float distance = 2f;
    public float height = -1.5f;
    public float damping = 5f;
    public bool smoothRotation = true;
    public bool followBehind = true;
    public float rotationDamping = 10f;

    public static TargetFollower Get(GameObject go){
        // The existing follower is reused, so repeated calls never add a second component.
        TargetFollower follower = go.GetComponent<TargetFollower>();
        if(null == follower){
            follower = go.AddComponent<TargetFollower>();
        }
        return follower;
    }

    void Update () {
        if(null == target){
            return;
        }

        if(stopFollow){
            return;
        }

	    Vector3 wantedPosition;
	    // TransformPoint applies the target's position, rotation and scale, so the offset turns
	    // with the target and grows with its scale; the default height -1.5 puts the point below
	    // the target's origin.
	    if (followBehind)
	        wantedPosition = target.TransformPoint(0, height, -distance);
	    else
	        wantedPosition = target.TransformPoint(0, height, distance);

 
	    // Each frame closes the fraction Time.deltaTime * damping of the remaining gap, about 5/60
	    // ≈ 0.083 at 60 fps with damping 5; Lerp clamps at 1, so a very long frame snaps to the
	    // goal.
	    transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);
 
	    if (smoothRotation){
	        Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
	        transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
	    }else{
	        // Without smoothing the object faces the target at once, with the target's up vector
	        // fixing the roll.
	        transform.LookAt (target, target.up);
        }
	}

    public void SetFollowTarget(Transform tran){
        target = tran;
    }

}
