/*
 * Behaves as UVMover, adding only a public startAlpha setting.
 */
using UnityEngine;


public class UVColorMover : UVMover
{
    public float startAlpha = 0.0f;

	public override void Update ()
    {
        base.Update();
    }
}
