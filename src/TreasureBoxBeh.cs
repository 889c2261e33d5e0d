/*
 * A selectable treasure box. Selecting it plays the click animation and sound, hides decoration
 * objects, sends an open request and starts two timers. The network callbacks only store the reply
 * in successJson_. After the click animation, DelayDestroy shows the open effect and hands any
 * reply to ProcessCurrency. After the particle duration it checks again and shows a "nothing" tip
 * if no reply arrived, then marks the command destroyed and removes the box.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class TreasureBoxBeh : MonoBehaviour {
    
    public string animClickName_;

    public float delaySurfDisappear_ = 0.6f;
    public GameObject[] disappearObjects_;
    public GameObject surfObject_;
    public GameObject openBoxEffect_;
    public GameObject treasureBox_;
    public AudioSource audioSource;

    private JsonValue successJson_;
    private bool isOver_;
    private bool isSelect_;
    private string id_;
    private SocketNetCommand command_;

    // Use this for initialization
    public void Start() {
        openBoxEffect_.SetActive(false);
    }

    public void SetId(string id) {
        id_ = id;
    }

    /// <summary>
    /// isSelect_ ignores further clicks until DelayDestroy clears it after the animation.
    /// </summary>
    public void OnClickSelect(object touchInfoObj) {
        if (isSelect_) {
            return;
        }
        isSelect_ = true;
        animation.Play(animClickName_);
        if (audioSource != null && audioSource.clip != null && TBBattleContext.GetInstance().IsSoundOn()) {
            audioSource.Play();
        }

        foreach (GameObject obj in disappearObjects_) {
            obj.SetActive(false);
        }

        // The request is sent non-blocking, so the animation and timers run while the reply is
        // pending.
        command_ = new SocketNetCommand(this, NetProtocol.ON_OPEN_TREASURE, OnResponseTreasure, OnResponseTreasureFail);
        command_.AddField("id", id_);
        command_.SetIsBlock(false);
        command_.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(command_);
        StartCoroutine(DelayDestroy());
        StartCoroutine(DelayDisappearSurf());
    }

    public void OnResponseTreasure(JsonValue json) {
        successJson_ = json;
    }

    public void OnResponseTreasureFail(JsonValue json) {
        successJson_ = null;
    }

    public IEnumerator DelayDestroy() {
        yield return new WaitForSeconds(animation[animClickName_].length);
        openBoxEffect_.SetActive(true);
        treasureBox_.SetActive(false);
        isSelect_ = false;
        // ProcessCurrency is tried at both waits so a reply arriving during the effect is still
        // handled; isOver_ lets only the first call grant rewards.
        if (successJson_ != null && !successJson_.IsNull()) {
            ProcessCurrency();
        }

        // The box waits for the open effect's particle duration before the final check and
        // destroy.
        yield return new WaitForSeconds(openBoxEffect_.particleSystem.duration);
        if (successJson_ == null || successJson_.IsNull()) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_treasure_null"));
        } else {
            ProcessCurrency();
        }

        if (command_ != null) {
            command_.SetDestroy(true);
        }

        Destroy(gameObject);
    }

    private IEnumerator DelayDisappearSurf() {
        yield return new WaitForSeconds(delaySurfDisappear_);
        surfObject_.SetActive(false);
    }

    private void ProcessCurrency() {
        if (isOver_) {
            return;
        }
        RewardInfo rewardInfo = NetUtility.ProcessCurrency(successJson_, true);
        if (!rewardInfo.HasReward()) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_treasure_null"));
        }
        isOver_ = true;
    }

    void Update() {

    }
}
