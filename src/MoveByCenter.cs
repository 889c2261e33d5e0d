/*
 * Once the delay ends, moves this object backward along its own forward axis, which Start pointed
 * at center_, so it travels away from center_; without center_ it stays still.
 */
using UnityEngine;

public class MoveByCenter : DelayBehavior {

    public Transform center_;

    public float speed_ = 10;

	void Start () {

        if (center_ == null)
        {
            BJDebug.LogWarning("null move center");
            return;
        }

        transform.LookAt(center_);
	
	}

    public override void UpdateEffect()
    {
        if (center_ == null)
        {
            return;
        }

        transform.Translate(Vector3.forward * Time.deltaTime * (-speed_));

    }
}
