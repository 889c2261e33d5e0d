/*
 * Tracks one ball's id and which of its serialized state objects is current, and spawns a fresh
 * copy of the normal or upgrade effect on demand. Create only records the state object; it does
 * not activate or hide anything. DoAnim keeps at most one spawned effect alive for each ball.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
    public enum BallState
    {
        Normal,
        Select,
        Full
    }
    public GameObject name;
    public GameObject affect;
    public GameObject fullAffect;
    public GameObject normalBall;
    public GameObject fullBall;
    public GameObject select;
    public AnimationClip animClip;

    private int id_;
    private GameObject curStateObj_;
    private GameObject curAffectObj_;

    public BallController()
    {

    }

    public void Create(BallController.BallState state, int ballId)
    {
        id_ = ballId;
        switch(state)
        {
            case BallController.BallState.Normal:
                curStateObj_ = normalBall;
                break;
            case BallController.BallState.Select:
                curStateObj_ = select;
                break;
            case BallController.BallState.Full:
                curStateObj_ = fullBall;
                break;
            // An unknown state leaves the previously chosen object in place.
            default:
                break;
        }
        
    }

    public int GetId()
    {
        return id_;
    }

    public void SetId(int id)
    {
        id_ = id;
    }

    public GameObject GetCurStates()
    {
        return curStateObj_;
    }

    public GameObject GetCurAffect()
    {
        return curAffectObj_;
    }

    public AnimationClip GetAnimClip()
    {
        return animClip;
    }


    /// <summary>
    /// Destroys the previous effect object, then points at a copy of one of the serialized effect objects; a
    /// later call destroys only that copy, so the serialized fields stay intact.
    /// </summary>
    public GameObject DoAnim(bool upgrade)
    {
        if (curAffectObj_ != null)
        {
            Destroy(curAffectObj_);
            curAffectObj_ = null;
        }

        

        if (upgrade)
        {
            curAffectObj_ = Instantiate(fullAffect) as GameObject;
            // The copy goes under the template's parent so it sits beside the template in the
            // hierarchy, and it is returned to the caller.
            curAffectObj_.transform.parent = fullAffect.transform.parent;
        }
        else
        {
            curAffectObj_ = Instantiate(affect) as GameObject;
            curAffectObj_.transform.parent = affect.transform.parent;
        }
        return curAffectObj_;
    }
}
