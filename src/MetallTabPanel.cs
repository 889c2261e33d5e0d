/*
 * Drives the two-tab metallurgy screen and its hearth animations. Leaving the first tab plays the
 * rotation clip forward, leaving the second plays it in reverse. While a clip plays, isAnim_
 * blocks tab clicks and closing; when the clip ends, the selected tab's controller receives
 * FINISH_SWITCH_TAB_ANIM and that tab's standby loop starts. Opening the screen also refreshes
 * recipe progress and sets the helper key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MetallTabPanel : UITabsComponent {
    public const string FINISH_SWITCH_TAB_ANIM = "finishSwitchtTabAnim";

    public GameObject hearthObj;
    public AnimationClip elementalStandy;
    public AnimationClip elementalRun;
    public AnimationClip rotateAnim;
    public AnimationClip closeHearthStandy;
    public AnimationClip metalluryRun;
    public AnimationClip openHearthStandy;
    public AnimationClip openHearth;
    public GameObject metalluryCloseObj;
    public GameObject helpBtnObj;

    public ParticleController bigSmoke;
    public ParticleController smallSmoke;
    public WidgetHelperKey key;

    /// <summary>
    /// True from the start of a clip until its coroutine ends; OnTab and End check it.
    /// </summary>
    private bool isAnim_;
    /// <summary>
    /// Standby clip for the second tab, set through SetMetalluryStandy; without it the second tab
    /// has no standby loop.
    /// </summary>
    private AnimationClip metalluryStandy;

    public override void Start() {
        base.Start();
        RecipeTaskManager.GetInstance().OnRequest();
        WidgetHelperManager.GetInstance().SetCurKey(key.ToString());
    }

    private void RunRotate(bool isRevert) {
        // Reverse play starts at the clip's end with speed -1, so it runs back to the first frame.
        hearthObj.animation[rotateAnim.name].speed = isRevert ? -1 : 1;
        hearthObj.animation[rotateAnim.name].time = isRevert ? rotateAnim.length : 0;
        hearthObj.animation.Play(rotateAnim.name);
        isAnim_ = true;
        StartCoroutine(RunSwitchAnimImpl(rotateAnim.length));
    }

    IEnumerator RunSwitchAnimImpl(float animLength) {
        yield return new WaitForSeconds(animLength);
        // SelectTab has already switched selectTab_ to the new tab, so the new tab is the one that
        // gets the finish event.
        selectTab_.controller.TrigerEvent(FINISH_SWITCH_TAB_ANIM);
        isAnim_ = false;
        RunStandyAnim();
    }

    IEnumerator RunAnimImpl(float animLength) {
        yield return new WaitForSeconds(animLength);
        isAnim_ = false;
        RunStandyAnim();
    }

    protected override TabItemController BuildTabController(UITabItem tabItem) {
        // Other screens are disabled when a tab is built and only re-enabled in End.
        UIManager.GetInstance().EnableScreens(false);
        var go = TabItemController.Create(tabItem.preTabItemObj, this.gameObject);

        Vector3 v = go.transform.localPosition;
        v.z = -400;
        go.transform.localPosition = v;

        return go;
    }

    public override void NextFrame() {
        base.NextFrame();
        // Raises the finish event with no rotation played, so the selected tab's handler also runs
        // when the screen opens.
        selectTab_.controller.TrigerEvent(FINISH_SWITCH_TAB_ANIM);
    }

    public override void End() {
        if (isAnim_) {
            // Closing is ignored during a clip, so screens stay disabled until End is called again
            // after the animation.
            return;
        }
        UIManager.GetInstance().EnableScreens(true);
        base.End();
    }

    public void RunStandyAnim() {
        // The first tab loops the elemental standby clip; the second loops metalluryStandy only
        // when one is set.
        if (tabs[0] == selectTab_) {
            hearthObj.animation[elementalStandy.name].wrapMode = WrapMode.Loop;
            hearthObj.animation.Play(elementalStandy.name);
        }
        else if (tabs[1] == selectTab_ && metalluryStandy != null && metalluryStandy.name != null) {
            hearthObj.animation[metalluryStandy.name].wrapMode = WrapMode.Loop;
            hearthObj.animation.Play(metalluryStandy.name);
        }
    }

    public void PlayAnim(AnimationClip animClip) {
        hearthObj.animation.Play(animClip.name);
        isAnim_ = true;
        StartCoroutine(RunAnimImpl(animClip.length));
    }

    public void PlayBigSmokes() {
        bigSmoke.Play();
    }

    public void StopBigSmokes() {
        bigSmoke.StopEmit();
    }

    public void PlaySmallSmokes() {
        smallSmoke.Play();
    }

    public void StopSmallSmokes() {
        smallSmoke.Stop();
    }

    protected override void OnTab(GameObject go) {
        if (IsAnim()) {
            return;
        }
        base.OnTab(go);
    }

    public override void SelectTab(UITabItem tab) {
        if (selectTab_ == tab) {
            return;
        }
        // The rotation direction depends on the tab being left, not the one being opened.
        if (selectTab_ != null) {
            selectTab_.controller.InActiveTab();
            NGUIUtility.SetSprite(GetNormalBtnName(), selectTab_.titleBg);

            if (selectTab_ == tabs[0]) {
                RunRotate(false);
            }
            else if (selectTab_ == tabs[1]) {
                RunRotate(true);
            }
            UIEventListener.Get(closeObj).onClick = OnClose;
        }
        else {
            RunStandyAnim();
        }
        selectTab_ = tab;
        selectTab_.controller.ActiveTab();
        NGUIUtility.SetSprite(GetPressedBtnName(), selectTab_.titleBg);
    }

    public void OnHelp(GameObject go) {
        var com = WidgetHelperController.Create(WidgetHelperManager.GetInstance().GetCurKey());
    }

    public void SetMetalluryStandy(AnimationClip anim) {
        metalluryStandy = anim;
    }

    public bool IsAnim() {
        return isAnim_;
    }
}
