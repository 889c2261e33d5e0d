/*
 * Plays a randomly chosen animation on a selected sailor model, and returns the model to a looping
 * stand pose when nothing is playing. SelectNewSailor and SetSailorInfo store the model and its
 * data. OnChangeAnim then makes that model the selection, notifies target_ and raises isAnim_, so
 * the clip starts in the next Update. SailorPlayAnim takes its clip names from this object's first
 * child but plays them on the first child of the selection. For two sailor IDs it also shows or
 * hides a weapon or effect child, depending on whether the clip is walk.
 */
using UnityEngine;
using System.Collections.Generic;

public class SailorRotate : MonoBehaviour {

    public enum RotateState {
        rotate,               // 正在转动
        touching,             // 触摸中
    }

    private const string STAND_ANIM_NAME = "stand";

    /// <summary>
    /// Child paths under this transform; {0} and {1} are both filled with the sailor's icon, so an
    /// icon of 12 gives sailor_12(Clone)/effect.
    /// </summary>
    private const string LEFT_FIRE_POS = "sailor_{0}(Clone)/effect";
    private const string RIGHT_FIRE_POS = "sailor_{0}(Clone)/effects";
    private const string WEAPON_POS = "sailor_{0}(Clone)/effect/weapon/sailor_{1}_fire";

    private const long XIMENG_ID = 125;
    private const long TIZI_ID = 126;

    public float rotateSpeed = 1;
    public Vector3 up = new Vector3(0, -1, 0);
    public Vector3 left = new Vector3(0, 0, 0);
  
    public GameObject sailorObject_;
    protected GameObject selectObject_;

    public GameObject target_;
    public string clickFunctionName_;

    protected Vector2 position_;
    protected TouchPosition touch_;

    public RotateState state_ = RotateState.rotate;

    private Transform sailorModel;

    private SailorInfo sailorInfo_;
    List<string> animNames_ = new List<string>();

    private GameObject gameLeftObj_;
    private GameObject gameRightObj_;
    private GameObject gameWeaponObj_;

    /// <summary>
    /// Set by OnChangeAnim and cleared by Update after one playback, so several calls within one
    /// frame still play only one clip.
    /// </summary>
    private bool isAnim_;

    public void SelectNewSailor(GameObject sailorObject) {
        sailorObject_ = sailorObject;
    }

    public void SetSailorInfo(SailorInfo sailorInfo) {
        sailorInfo_ = sailorInfo;
    }

    public void OnChangeAnim() {
        selectObject_ = sailorObject_;
        if (target_ != null) {
            // DontRequireReceiver means no error is logged when target_ has no method named
            // clickFunctionName_.
            target_.SendMessage(clickFunctionName_, sailorObject_, SendMessageOptions.DontRequireReceiver);
        }

        isAnim_ = true;
    }

    public void Update() {
        // Walk clips loop and never stop, so this stand fallback only takes over after a clip set
        // to play once has ended.
        if (sailorModel != null && !sailorModel.animation.isPlaying) {
            sailorModel.animation[STAND_ANIM_NAME].wrapMode = WrapMode.Loop;
            sailorModel.animation.Play(STAND_ANIM_NAME, PlayMode.StopAll);
        }

        if (isAnim_) {
            SailorPlayAnim();
            state_ = RotateState.rotate;
            isAnim_ = false;
        }
    }


    public void SailorPlayAnim() {
        // Only the first child is taken; when there are no children, sailorModel keeps its
        // previous value.
        foreach (Transform t in selectObject_.transform) {
            sailorModel = t;
            break; 
        }

        animNames_.Clear();

        // The names come from this object's first child, not from sailorModel, so each name must
        // also exist on the model's Animation for the indexer below to find it.
        Animation currNode = transform.GetChild(0).animation;

        foreach (AnimationState state in currNode) {
            animNames_.Add(state.name);
        }

        // The upper bound is exclusive, so with three states the index is 0, 1 or 2; an empty list
        // leaves no valid index.
        string animName = animNames_[Random.Range(0, animNames_.Count)];

        HandleSailorAni(animName);

        if (animName == "walk") {
            sailorModel.animation[animName].wrapMode = WrapMode.Loop;
        }
        else {
            sailorModel.animation[animName].wrapMode = WrapMode.Once;
        }

        sailorModel.animation.Play(animName);
    }

    //------改变西蒙和梯子行走和非行走状态下的武器显示
    private void HandleSailorAni(string curAnimName) {

        // Other IDs are left unchanged. For XIMENG_ID the weapon path is toggled, and for TIZI_ID
        // the left effect path. Both are hidden while walking and shown for any other clip.
        if (sailorInfo_.GetID() == XIMENG_ID ||
            sailorInfo_.GetID() == TIZI_ID) {

            if (curAnimName == "walk") {
                if (sailorInfo_.GetID() == XIMENG_ID) {          //xi meng
                    Transform trans = transform.Find(string.Format(WEAPON_POS, sailorInfo_.GetIcon(), sailorInfo_.GetIcon()));
                    NGUITools.SetActive(trans.gameObject, false);
                }
                else if (sailorInfo_.GetID() == TIZI_ID) {       //ti zi
                    Transform trans = transform.Find(string.Format(LEFT_FIRE_POS, sailorInfo_.GetIcon()));
                    NGUITools.SetActive(trans.gameObject, false);
                }
            }
            else {
                if (sailorInfo_.GetID() == XIMENG_ID) {
                    Transform trans = transform.Find(string.Format(WEAPON_POS, sailorInfo_.GetIcon(), sailorInfo_.GetIcon()));
                    NGUITools.SetActive(trans.gameObject, true);
                }
                else if (sailorInfo_.GetID() == TIZI_ID) {
                    Transform trans = transform.Find(string.Format(LEFT_FIRE_POS, sailorInfo_.GetIcon()));
                    NGUITools.SetActive(trans.gameObject, true);
                }
            }
        }
    }
}
