/*
 * A popup that shows another player's icon, name and level and offers to add them as a friend.
 * Create instantiates the prefab and calls Init, which fills the labels and makes the panel fully
 * transparent. Start runs a coroutine that waits one frame and then fades the panel in over 0.3
 * seconds. Confirming sends an add-friend request; success, failure and closing all fade the panel
 * out and call End once the fade completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJson;
using Holoville.HOTween;
using UnityEngine;

public class InquireFriendController : UIComponent
{
    private static string GUI_PATH
    {
        get
        {
            return "GUI/Friend/InquireFriendPanel";
        }
    }

    /// <summary>
    /// The level label text is followed directly by the level number, with no separator.
    /// </summary>
    private static string LV_FORMAT = "{0}{1}";

    public Transform iconTrans;
    public UILabel lvTxt;
    public Transform nameTrans;
    public UILabel closeLabel;
    public UILabel confirmLabel;
    public UILabel introLabel;

    private AbilityInfo abilityInfo_;
    private UIPanel panel_;

    public static InquireFriendController Create(AbilityInfo abilityInfo)
    {
        GameObject res = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        InquireFriendController controller = res.GetComponent<InquireFriendController>();

        controller.Init(abilityInfo);

        return controller;
    }

    private void Init(AbilityInfo abilityInfo)
    {
        abilityInfo_ = abilityInfo;
        panel_ = gameObject.GetComponent<UIPanel>();
        // The panel starts at alpha 0 so nothing shows before the fade-in.
        panel_.alpha = 0;

        closeLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");
        confirmLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        NameIconHelper helper = NameIconHelper.GetInstance();
        helper.SetName(abilityInfo_.GetName(), abilityInfo_.GetStar(), nameTrans, false);
        helper.SetIcon(abilityInfo_.GetIcon(), iconTrans, false);

        lvTxt.text = string.Format(LV_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_level"), abilityInfo_.GetLevel());

        introLabel.text = LanguageManager.GetInstance().GetText("dialog_inquire_add_friend");
    }

    public override void Start()
    {
        base.Start();

        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        // Yielding once delays the fade by one frame.
        yield return 1;

        HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
    }

    public void OnClose()
    {
        // End runs only after the fade-out completes.
        HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
    }

    public void OnConfirm()
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_ADD_FRIEND, AddFriendSuccess, AddFriendFail);
        command.AddField("fGpId", abilityInfo_.GetUserId());

        SocketManager.GetInstance().Send(command);
    }

    private void AddFriendSuccess(JsonValue jsonData)
    {
        HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
    }

    /// <summary>
    /// HAS_SEND_FRIEND_REQUEST and any unlisted code show no tip; the panel closes in every case.
    /// </summary>
    private void AddFriendFail(JsonValue jsonData)
    {
        int status = NetUtility.GetStatusCode(jsonData);

        if (status == NetStatusCode.HAS_SEND_FRIEND_REQUEST)
        {
        }
        else if (status == NetStatusCode.HAS_BEEN_FRIEND)
        {
            WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), abilityInfo_.GetName()));
        }
        else if (status == NetStatusCode.PLAYER_ISNT_EXIST)
        {
            WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), abilityInfo_.GetName()));
        }
        else if (status == NetStatusCode.FRIEND_COUNT_LIMIT)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
        }

        HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();

    }

    public override void End()
    {
        base.End();
    }
}
