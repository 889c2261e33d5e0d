/*
 * Concrete ship component that returns the inspector-assigned sails, cannons, failure clip and
 * Animator, recolors sails on request and stores an ID string whose content decides IsBoss.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 船的行为类
/// </summary>
public class ShipBehaviourImpl : ShipBehaviour {
    public SailBehavior[] sailObjs;
    public GameObject[] leftCannonObjs;
    public GameObject[] rightCannonObjs;
    public AnimationClip failAnimClip;
    public Animator shipAnimator;

    /// <summary>
    /// Defaults to "1" until SetShipId is called.
    /// </summary>
    private string shipId_ = 1.ToString();

    void Start()
    {
    }

    public override void ShiftTag(Texture baseTex, Texture tex)
    {
        // A null texture reverts every sail and returns; otherwise every sail gets both textures.
        if (tex == null)
        {
            foreach (SailBehavior sail in sailObjs)
            {
                sail.Revert();
            }
            return;
        }

        foreach (SailBehavior sail in sailObjs)
        {
            sail.SetTexture(baseTex, tex);
        }
    }

    public override void SetShipId(string shipId)
    {
        shipId_ = shipId;
    }

    public override string GetShipId()
    {
        return shipId_;
    }

    public override SailBehavior[] GetSailObjs()
    {
        return sailObjs;
    }

    public override GameObject[] GetLeftCannons()
    {
        return leftCannonObjs;
    }

    public override GameObject[] GetRightCannons()
    {
        return rightCannonObjs;
    }

    public override AnimationClip GetFailAnim()
    {
        return failAnimClip;
    }

    public override Animator GetAnimator()
    {
        return shipAnimator;
    }

    public override void SetAnimator(Animator shipAnimator)
    {
        this.shipAnimator = shipAnimator;
    }

    public override bool IsBoss()
    {
        // Boss status comes only from the ID text, so any ID containing "boss" counts, matched
        // case-sensitively.
        return shipId_.Contains("boss");
    }
}
