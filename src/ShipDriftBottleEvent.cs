/*
 * Drift bottle on the ship. Clicking it opens the friend's social tabs in peep mode, otherwise the
 * player's own. In the player's own mode, Update turns the particle on while any social notice is
 * pending. It also re-fires the "msg" trigger through a delayed coroutine. When the notices clear,
 * it fires "nomsg" once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class ShipDriftBottleEvent : MonoBehaviour {

	public Animator anim;
	public GameObject particle;

    bool isStop = false;

    private bool isFinish_ = true;

    private float waitTime_ = 2.0f;
	
	public void Start () {
	}
	
    public void OnClickEvent()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            UITabsComponent.Create("GUI/Friend/FriendSocialTabpanel");
        }
        else
        {
            UITabsComponent.Create("GUI/Friend/MySocialTabPanel");
        }
    }
    
    public void Update()
    {
        if (!FriendManager.GetInstance().IsFriendPeepMode())
        {
            bool isTip = (SessionManager.GetInstance().GetIsBeHelped() || FriendManager.GetInstance().GetTributeCount() > 0 || FriendManager.GetInstance().HasNewMsg() || FriendManager.GetInstance().HasNewRequest());
            particle.SetActive(isTip);

            if (isTip)
            {
                // isFinish_ lets only one PlayAnim run at a time. The first wait is 2 s and later
                // waits are 3 s.
                if (isFinish_)
                {
                    StartCoroutine(PlayAnim(waitTime_));
                        isFinish_ = false;
                }

                isStop = false;
            }
            else if (!isStop)
            {
                // isStop makes "nomsg" fire once per change to the no-notice state.
                anim.SetTrigger("nomsg");

                isStop = true;
            }
        }
    }

    private IEnumerator PlayAnim(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        waitTime_ = 3.0f;
        anim.SetTrigger("msg");
        isFinish_ = true;
        // Resetting isStop here means that if notices cleared during the wait, "nomsg" fires again
        // on the next frame.
        isStop = false;
    }
}
