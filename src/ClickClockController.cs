/*
 * Shows a countdown until the bell recovers, then lets the player ring it. Awake sets the
 * localized texts and starts the countdown through ChgBell(true). While bUpdate_ is set, Update
 * recomputes the remaining time each frame and switches to the clickable state once that time goes
 * negative. OnClick sends a network request. On success the new recover time is stored and the
 * countdown restarts; on a cooldown failure a tip is shown and the countdown also restarts.
 */
using System;
using UnityEngine;

public class ClickClockController : MonoBehaviour {
    public UILabel titleLabel;
    public UILabel lbTime;
    
    public GameObject clickObj;
    public UILabel clickLabel;
    
    public GameObject notClickObj;
    public UILabel notClickLabel;
    
    /// <summary>
    /// Gates the per-frame countdown in Update; only ChgBell sets it.
    /// </summary>
    private bool bUpdate_;
    private long remainTime_;
    private long time_;

    void Awake() {
        titleLabel.text = LanguageManager.GetInstance().GetText("dialog_title_label_click_clock");
        time_ = PlayerInfo.GetInstance().GetBellRecoverTime();

        clickLabel.text = LanguageManager.GetInstance().GetText("dialog_btn_label_click_clock");
        notClickLabel.text = LanguageManager.GetInstance().GetText("dialog_btn_label_click_clock");
        
        ChgBell(true);
    }

    void Update() {
        if (bUpdate_) {
            // Read from shared player data every frame instead of from time_, so a recover time
            // stored elsewhere is picked up at once; e.g. a recover time of 1000 and a current
            // time of 940 give 60, which TimeSpan shows as 00:01:00.
            remainTime_ = PlayerInfo.GetInstance().GetBellRecoverTime() - GameManager.GetInstance().GetCurrentTime();
            // Zero still counts as waiting and shows 00:00:00; only a negative value flips to the
            // clickable state, which also stops these updates.
            if (remainTime_ >= 0) {
                TimeSpan cSpan = TimeSpan.FromSeconds(remainTime_);
                lbTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_label_remaining_time"), cSpan.ToString());
            } else {
                ChgBell(false);
            }
        }
    }

    /// <summary>
    /// true means counting down: timer label and non-clickable button shown, clickable button
    /// hidden; false is the exact reverse.
    /// </summary>
    public void ChgBell(bool active) {
        if (active) {
            bUpdate_ =  true;
            lbTime.gameObject.SetActive(true);
            clickObj.SetActive(false);
            notClickObj.SetActive(true);
        } else {
            bUpdate_ = false;
            lbTime.gameObject.SetActive(false);
            clickObj.SetActive(true);
            notClickObj.SetActive(false);
        }
    }

    public void OnClick(GameObject go) {
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Ring);
        // The sound plays at once, while the reply arrives later through one of the two callbacks;
        // nothing here waits for it.
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SHIP_HEAD_ROLL_TICK, new CSharpCallbackFun(OnLoadSuccess), new CSharpCallbackFun(OnLoadFail));
        SocketManager.GetInstance().Send(command);
    }

    private void OnLoadSuccess(MiniJson.JsonValue json) {
        NetUtility.ProcessCurrency(json, true);
        
        // Saved to PlayerInfo so Update's next recomputation counts down from the server's new
        // value; the ship-head view gets the same refresh only when the player is inside the ship.
        time_ = json.Get("bellRecoverTime").GetInt();
        PlayerInfo.GetInstance().SetBellRecoverTime(time_);
        if (HTSceneManager.GetInstance().IsShipInside()) {
            UIManager.GetInstance().shipHeadEvent_.ChgBell(true);
        }
        ChgBell(true);
        RedTipManager.GetInstance().ResetBellRecoverRed();
    }

    private void OnLoadFail(MiniJson.JsonValue json) {
        int scCode = json.Get("sc").GetInt();
        // A SUCCESS code arriving here does nothing, and any code other than the cooldown one
        // leaves the state unchanged.
        if (scCode == NetStatusCode.SUCCESS) {
        } else if (scCode == NetStatusCode.SHIP_HEAD_ROLL_TICK_CD) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
            ChgBell(true);
        }
    }
}
