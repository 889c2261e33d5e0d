using UnityEngine;

/// <summary>
/// Shows one orb in normal, selected or full state, together with its effect object.
/// </summary>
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

    /// <summary>
    /// Only records which state object applies; nothing is shown or hidden here.
    /// </summary>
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
    /// Destroys the previous effect object, then points at one of the serialized effect objects; a
    /// later call destroys that object, so these fields should hold separate instances.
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
            curAffectObj_ = fullAffect;
        }
        else
        {
            curAffectObj_ = affect;
        }
        return curAffectObj_;
    }
}
