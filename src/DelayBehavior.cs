/*
 * Waits delayTime_ seconds by counting that field down in Update, then calls the overridable
 * UpdateEffect every frame from then on, since isActive_ is never cleared.
 */
using UnityEngine;

public class DelayBehavior : MonoBehaviour {

    public float delayTime_;

    private bool isActive_;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
        if (IsActive())
        {
            UpdateEffect();
        }
        else
        {
            delayTime_ -= Time.deltaTime;

            if (delayTime_ < 0)
            {
                isActive_ = true;
            }
        }
	}


    public bool IsActive()
    {
        return isActive_;
    }

    virtual public void UpdateEffect()
    {
         
    }
}
