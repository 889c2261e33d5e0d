/*
 * Keeps one BallData per energy ball, keyed by the id given to Load, and shows each ball by adding
 * a child instance of one of the state prefabs (normal, selected or full) under that ball's
 * GameObject. SetData picks the prefab: full when the ball has nonzero exp at the artifact's
 * current level, otherwise selected for the current ball and normal for the others. OnFuMo plays
 * the effects after a step: a transient effect or a switch to full when the level is unchanged, or
 * a delayed upgrade sequence through AddAffect when the level changed. ArtifactController polls
 * isAnim_ and isUpgrade_ to gate input and buttons. The loops read ballDatas_[1] to
 * ballDatas_[Count], so Load must register ids 1..n.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtifactBallController : MonoBehaviour
{
    private const int FULL_EXP = 90;

    private const string SPACE = " ";

    /// <summary>
    /// Set by OnFuMo to reject overlapping calls; cleared by DestroyAffect or at the end of
    /// AddAffect.
    /// </summary>
    private bool isAnim_;
    /// <summary>
    /// True from a level-changing OnFuMo until AddAffect finishes; exposed through GetIsUpGrade.
    /// </summary>
    private bool isUpgrade_;

    /// <summary>
    /// Level seen at the last SetData or AddAffect; OnFuMo compares it with info.GetLevel() to
    /// detect a level-up.
    /// </summary>
    private int curArtLevel_ = 1;
    private int curSelectBall = 1;
    /// <summary>
    /// Normal animation speed, restored by AddAffect after the upgrade sequence has run at
    /// animSpeed.
    /// </summary>
    private float animSpeed_ = 1;

    public GameObject normal;
    public GameObject full;
    public GameObject affect;
    public GameObject selected;

    public GameObject fumoAffect;

    public GameObject sparks;

    public GameObject name;
    public UILabel ballNameTxt;

    private GameObject selectBallObj_;

    public TouchHandler selectBall;

    public AudioClip audioClip;

    private GameObject affectObj_;

    /// <summary>
    /// Keyed by ball id; the 1-based loops require the keys to be contiguous from 1.
    /// </summary>
    private Dictionary<int, BallData> ballDatas_ = new Dictionary<int, BallData>();
    /// <summary>
    /// Collects the upgrade effect instances from UpGradeAffect so DestrotUpGradeAffect can destroy
    /// them.
    /// </summary>
    private List<GameObject> affects_ = new List<GameObject>();

    public float waitTime;

    public float animSpeed;
    private ArtifactLevelConfig curArtifactLevel_;

    /// <summary>
    /// A null ball is ignored. curSelectBall is set before SetData so the ball whose id equals
    /// ballId gets the selected prefab; loading an existing id replaces its entry.
    /// </summary>
    public void Load(GameObject ball, ArtifactInfo info, int id, int ballId)
    {
        if (ball == null)
        {
            return;
        }
        curSelectBall = ballId;
        BallData data = new BallData();
        data.id = id;
        data.curBallTrans = ball;
        SetData(id, data, info);
        ballDatas_[id] = data;
        ShowBall(data);
    }

    private void ShowBall(BallData data)
    {
        // Instantiates the chosen state prefab under the ball; any earlier curBallObj must already
        // have been destroyed, as Selected and RefreshBall do.
        data.curBallObj = NGUITools.AddChild(data.curBallTrans, data.state);
    }

    /// <summary>
    /// Chooses data.state from the selection and the ball's exp, and records the artifact level in
    /// curArtLevel_ for OnFuMo's level-change test.
    /// </summary>
    private void SetData(int curID, ArtifactBallController.BallData data, ArtifactInfo info)
    {
        if (curID == curSelectBall)
        {
            if (IsExpFull(info, curID))
            {
                data.state = full;
            }
            else
            {
                data.state = selected;
            }
        }
        else
        {
            if (IsExpFull(info, curID))
            {
                data.state = full;
            }
            else
            {
                data.state = normal;
            }
            
        }
        curArtLevel_ = info.GetLevel();
    }

    /// <summary>
    /// Returns true whenever the ball's exp at the current level is nonzero (0 gives false). It
    /// also caches the level config in curArtifactLevel_ as a side effect.
    /// </summary>
    public bool IsExpFull(ArtifactInfo info, int id)
    {
        curArtifactLevel_ = ArtifactManager.GetInstance().GetArtifactLevelConfig(info, id);
        if (info.GetExpByBallId(id, info.GetLevel()) == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// curSelectBall changes even when the ball is full; a full ball keeps its full prefab.
    /// </summary>
    public void Selected(int ballId)
    {
        curSelectBall = ballId;
        BallData data = ballDatas_[curSelectBall];
        if (data.state == full)
        {
            return;
        }
        Destroy(data.curBallObj);
        data.state = selected;
        data.curBallObj = NGUITools.AddChild(data.curBallTrans, selected);
    }

    /// <summary>
    /// Swaps the current ball back to the normal prefab unless it is full; data.state and
    /// curSelectBall keep their values.
    /// </summary>
    public void UnSelect()
    {
        BallData data = ballDatas_[curSelectBall];
        if (data.state == full)
        {
            return;
        }
        Destroy(data.curBallObj);
        data.curBallObj = NGUITools.AddChild(data.curBallTrans, normal);
    }

    /// <summary>
    /// Plays effects for a step result; info must already carry the new level and exp, so a level
    /// different from curArtLevel_ means an upgrade.
    /// </summary>
    public void OnFuMo(ArtifactInfo info, int ballId)
    {
        if (isAnim_)
        {
            return;
        }
        isAnim_ = true;
        BallData data = ballDatas_[curSelectBall];
        if (curArtLevel_ == info.GetLevel())
        {
            if (IsExpFull(info, curSelectBall))
            {
                // The current ball has just filled: show the full effect and prefab, then move the
                // selection to the next ball chosen by the caller.
                fullAffect(data);
                Selected(ballId);
            }
            else
            {
                affectObj_ = NGUITools.AddChild(data.curBallTrans, fumoAffect);
            }
            // Clears isAnim_ at once and removes affectObj_ one second later.
            StartCoroutine(DestroyAffect(info));
        }
        else
        {
            // Level changed: mark the current ball full, speed the ball animations up, play the
            // sound, and let AddAffect finish after waitTime.
            isUpgrade_ = true;
            fullAffect(data);
            ReSetBallSpeed(animSpeed);
            curSelectBall = ballId;
            AudioManager.GetInstance().PlaySound(audioClip);
            StartCoroutine(AddAffect(info));
        }
    }

    private IEnumerator AddAffect(ArtifactInfo info)
    {
        // curArtLevel_ still holds the old level here, so the branch below runs for the upgrade
        // started in OnFuMo and then records the new level.
        yield return new WaitForSeconds(waitTime);
        if (curArtLevel_ != info.GetLevel())
        {
            BJDebug.Log(curArtLevel_ + "");
            UpGradeAffect();
            sparks.SetActive(true);
            // Rebuilds every ball for the new level; the exp values of the new level decide which
            // balls show full.
            RefreshBall(info, curSelectBall);
            ReSetBallSpeed(animSpeed_);
            curArtLevel_ = info.GetLevel();
        }
        isAnim_ = false;
        isUpgrade_ = false;
        if (affects_ != null)
        {
            StartCoroutine(DestrotUpGradeAffect());
        }
    }

    private IEnumerator DestroyAffect(ArtifactInfo info)
    {
        isAnim_ = false;
        yield return new WaitForSeconds(1f);
        // Destroys whichever object affectObj_ refers to when the second has passed.
        Destroy(affectObj_);
    }

    /// <summary>
    /// After waitTime, destroys each collected upgrade effect and hides the sparks.
    /// </summary>
    private IEnumerator DestrotUpGradeAffect()
    {
        yield return new WaitForSeconds(waitTime);
        foreach (GameObject upAffectObj in affects_)
        {
            Destroy(upAffectObj);
            sparks.SetActive(false);
        }
    }

    /// <summary>
    /// Reactivates hidden balls with an evenly staggered animation phase, then rebuilds each ball's
    /// state prefab. Example: 7 balls and a 3.5 s "energyball" clip give x = 0.5, so ball 3 starts
    /// at 1.0 s.
    /// </summary>
    public void RefreshBall(ArtifactInfo info, int ballId)
    {
        for (int i = 1; i < ballDatas_.Count + 1; i++)
        {
            BallData data = ballDatas_[i];
            if (!data.curBallTrans.active)
            {
                data.curBallTrans.SetActive(true);
                float x = data.curBallTrans.animation["energyball"].length / ballDatas_.Count;
                data.curBallTrans.animation["energyball"].time = (i - 1) * x;
            }
            // Set on each pass so SetData shows ballId as the selected ball.
            curSelectBall = ballId;
            SetData(i, data, info);
            Destroy(data.curBallObj);
            ballDatas_[i] = data;
            ShowBall(data);
        }
    }

    public bool IsAnim()
    {
        return isAnim_;
    }

    public bool GetIsUpGrade()
    {
        return isUpgrade_;
    }

    /// <summary>
    /// Hides, rather than destroys, the ball objects that have a shown prefab; RefreshBall
    /// reactivates them.
    /// </summary>
    public void DestroyAllBall()
    {
        for (int i = 1; i < ballDatas_.Count + 1; i++)
        {
            BallData data = ballDatas_[i];
            if (data.curBallObj == null)
            {
                continue;
            }
            data.curBallTrans.SetActive(false);
        }
    }



    private void Update()
    {

    }

    /// <summary>
    /// Spawns the affect effect into affectObj_ and replaces the ball's prefab with the full one.
    /// </summary>
    private void fullAffect(BallData data)
    {
        affectObj_ = NGUITools.AddChild(data.curBallTrans, affect);
        Destroy(data.curBallObj);
        data.state = full;
        data.curBallObj = NGUITools.AddChild(data.curBallTrans, full);
    }

    private void UpGradeAffect()
    {
        for (int i = 1; i < ballDatas_.Count + 1; i++)
        {
            BallData data = ballDatas_[i];
            data.upAffectObj = NGUITools.AddChild(data.curBallTrans, affect);
            affects_.Add(data.upAffectObj);
        }
    }

    private void ReSetBallSpeed(float speed)
    {
        for (int i = 1; i < ballDatas_.Count + 1; i++)
        {
            BallData data = ballDatas_[i];
            data.curBallTrans.animation["energyball"].speed = speed;
        }
    }

    /// <summary>
    /// curBallTrans is the animated ball object, state is the chosen prefab, and curBallObj is that
    /// prefab's live instance.
    /// </summary>
    private class BallData
    {
        public int id;
        public string name;

        public GameObject curBallTrans;
        public GameObject state;

        public GameObject curBallObj;
        public GameObject nameObj;
        public GameObject upAffectObj;
    }
}
