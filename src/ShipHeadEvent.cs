/*
 * Ship bell with a recovery countdown. Start reads the recovery time, shows the countdown and
 * registers this component with UIManager; in peep mode it hides the UI and stops. Update counts
 * down each frame and, once the time passes, switches to the ready state. The ready state hides
 * the timer, shows the red tip and particles and starts a damped swing. Clicking sends a roll
 * request; success stores the new recovery time and restarts the countdown.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using System;
using MiniJson;

public class ShipHeadEvent : MonoBehaviour
{
    public UILabel lbTime;
    public Material bellMaterial;
    public GameObject particleObj;
    public Transform shakeTrfs;
    public Texture orgTex;
    public Texture shineTex;

    public float swingLength;
    public float damping;
    public float startTime;
    public float minLimitRotation;

    long time_;

    bool bUpdate_;
    long remainTime_;

    bool isAni_ = false;
    float fZRotation_ ;
    float fTime_;
    int iCount_;
    // Use this for initialization
    void Start()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            lbTime.gameObject.SetActive(false);
            particleObj.SetActive(false);
            // Returning here leaves bUpdate_ false, so Update does nothing and the object is never
            // registered.
            redTipObj.SetActive(false);
            return;
        }

        time_ = PlayerInfo.GetInstance().GetBellRecoverTime();
        ChgBell(true);

        UIManager.GetInstance().shipHeadEvent_ = this;
    }

    private void OnClickEvent()
    {
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Ring);

        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            return;
        }
        else
        {
            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SHIP_HEAD_ROLL_TICK, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnLoadSuccess)), new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnLoadFail)));
            SocketManager.GetInstance().Send(command);
        }
    }

    private void OnLoadSuccess(JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        time_ = json.Get("bellRecoverTime").GetInt();
        PlayerInfo.GetInstance().SetBellRecoverTime(time_);
        
        ChgBell(true);
    }
    private void OnLoadFail(JsonValue json)
    {
        int sc = json.Get("sc").GetInt();
        switch (sc)
        {
            // On cooldown, a tip is shown and the countdown is restarted. Other status codes are
            // ignored.
            case NetStatusCode.SHIP_HEAD_ROLL_TICK_CD: // 铜钟正在寻宝，不可以滚铜钟
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
                ChgBell(true);
                break;
            default:
                break;
        }
    }
  
    void Update()
    {
        if (bUpdate_)
        {
            // Remaining time is in seconds. For example, 3725 formats as "01:02:05".
            remainTime_ = PlayerInfo.GetInstance().GetBellRecoverTime() - GameManager.GetInstance().GetCurrentTime();

            if (remainTime_ >= 0)
            {
                TimeSpan ts = TimeSpan.FromSeconds(remainTime_);
                lbTime.text = ts.ToString();
            }
            else
            {
                // ChgBell(false) clears bUpdate_, so this switch happens once.
                ChgBell(false);
            }
        }
    }

    public void ChgBell(bool active)
    {
        if (active)
        {
            bUpdate_ = true;
            lbTime.gameObject.SetActive(true);
            redTipObj.SetActive(false);
            particleObj.SetActive(false);
        }
        else
        {
            bUpdate_ = false;
            lbTime.gameObject.SetActive(false);
            redTipObj.SetActive(true);
            particleObj.SetActive(true);
            InitAni();
        }
    }

    private void InitAni()
    {
        // Returns while the countdown is active, so a pending ReAni does nothing after the bell
        // has been reset.
        if (bUpdate_)
        {
            return;
        }
        iCount_ = 0;
        // The first swing direction is chosen 50/50.
        fZRotation_ = UnityEngine.Random.Range(0, 100) < 50 ? swingLength : -swingLength;
        fTime_ = startTime;
        isAni_ = true;
        // The first half-swing, from rest to the extreme, takes half of startTime.
        HOTween.To(shakeTrfs, fTime_ / 2.0f, new TweenParms().Prop("localRotation", new Vector3(0, 0, fZRotation_), false).Ease(EaseType.EaseInOutSine).OnComplete(Ani)).Play();
    }

    private IEnumerator ReAni()
    {
        yield return new WaitForSeconds(5.0f);
        InitAni();
    }

    /// <summary>
    /// For example, with swing 30, damping 0.6 and min limit 5, the swing targets go 30, -30, 18,
    /// -10.8, 6.48, then -3.888, which is below the limit and becomes 0. Ani then stops, resets the
    /// rotation and restarts after 5 s.
    /// </summary>
    private void Ani()
    {
        if (Mathf.Abs(fZRotation_) < 1.0f)
        {
            isAni_ = false;
            shakeTrfs.localRotation = Quaternion.identity;
            StartCoroutine(ReAni());
            return;
        }
        isAni_ = true;
        fZRotation_ = -fZRotation_ ;
        if (Mathf.Abs(fZRotation_) < minLimitRotation)
        {
            fZRotation_ = 0.0f;
        }

        HOTween.To(shakeTrfs, fTime_, new TweenParms().Prop("localRotation", new Vector3(0, 0, fZRotation_), false).Ease(EaseType.EaseInOutSine).OnComplete(Ani)).Play();
        // Damping is applied after this tween starts, so it shapes the next swing. Lerp clamps t
        // to the range 0 to 1.
        fZRotation_ = Mathf.Lerp(0.0f, fZRotation_, damping);
    }

    /// <summary>
    /// Assigned in the inspector; shown and hidden by Start and ChgBell.
    /// </summary>
    public GameObject redTipObj;
}
