/*
 * Drives a cabin slot that is waiting, under construction or just completed, through a three-value
 * state_ machine. While the cabin is building, Update counts down to the build end time; once that
 * time passes, SetState(finished) runs BuildFinished. BuildFinished either completes the cabin
 * locally during the guide or sends a change-state request and starts a 10-second timer. The
 * server reply, the failure handler or that timer can each put the cabin back into building with a
 * new end time, so Update reaches finished again and resends. In friend peep mode, selecting the
 * cabin requests a help speed-up instead of opening a panel, and the reply updates the end time
 * and the help flags.
 */
using System;
using UnityEngine;
using MiniJson;

public class EmptyCabinBehavior : CabinBehavior
{
	public enum EmptyCabinState
	{
		wait,
		building,
		finished
	}

	private const short CABIN_CHANGE_STATE = 21103;
	private const short REQ_HELP_SPEED = 22904;

	/// <summary>
	/// Starts at wait and changes only through SetState; only building makes Update do any work.
	/// </summary>
	private EmptyCabinState state_;
    /// <summary>
    /// Countdown label created by InitName; it stays null until then, which UpdateTime checks
    /// before writing to it.
    /// </summary>
    private GameObject timeLabel_;

	void Awake()
	{
		state_ = EmptyCabinState.wait;
        timeLabel_ = null;
	}

	/// <summary>
	/// Only building is handled; the &lt;= test also fires on the exact end second, and after the
	/// switch to finished Update does nothing until something sets building again.
	/// </summary>
	void Update()
	{
        switch (state_) {
            case EmptyCabinState.building :
                UpdateTime();

                if (GetInformationSource().GetBuildEndTime() <= GameManager.GetInstance().GetCurrentTime()) {
                    SetState(EmptyCabinState.finished);
                }
                break;
        }
    }

    private void UpdateTime() {
        if (null == timeLabel_) {
            BJDebug.Log("empty cabin not building");
            return;
        }

        // Remaining seconds, clamped at zero below: an end time of 1000 and a current time of 1065
        // give -65, shown as 00:00:00, while 3725 remaining seconds show as 01:02:05.
        long time = GetInformationSource().GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime();
        if (time <= 0) {
            time = 0;
            // Once the countdown has run out and the info reports raw state 4, the info is moved
            // to working and the cabin manager refreshes the cabin.
            if (4 == cabinInfo_.GetState()) {
                cabinInfo_.SetState(CabinState.working);
                CabinManager.GetInstance().RefreshCabin(cabinInfo_);
            }
        }
        NGUIUtility.SetLabelText(TimeSpan.FromSeconds(time).ToString(), timeLabel_.transform);
    }
    
    public override void InitName()
    {
        SetName(GetInformationSource().GetNameText(), cabinInfo_.GetLevel().ToString(), ColorsFactory.GetInstance().invalideColor);
        // The label sits above the cabin with empty text until the next UpdateTime fills it.
        timeLabel_ = TipController.Create(gameObject, new Vector3(0.5f, 2, 0), string.Empty, 2.5f);
    }

	public override void SetInformationSource(CabinInfo info)
	{
		base.SetInformationSource(info);
		// Maps the server cabin state onto state_: reset gives wait, and building and upgrading
		// both give building; any other value logs an error and leaves state_ as it was.
		switch((CabinState)(GetInformationSource().GetState()))
		{
			case CabinState.reset :
				SetState(EmptyCabinState.wait);
				break;
			case CabinState.building :
			case CabinState.upgrading :
				SetState(EmptyCabinState.building);
				break;
			default :
				BJDebug.LogError("wrong empty state");
				break;
		}
	}

    public void Select() {
        if (FriendManager.GetInstance().IsFriendPeepMode()) {
            // Help is requested only when all three flags are true; otherwise the tip comes from
            // the first false flag in the order below, so at most one tip is shown.
            if (cabinInfo_.GetCanHelpSpeed() && cabinInfo_.GetHasTimeHelpSpeed() && cabinInfo_.GetCanBeHelp()) {
                OnHelpSpeed();
            } else {

                if (!cabinInfo_.GetCanHelpSpeed()) {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_helped_for_cur_building_state"));
                } else if (!cabinInfo_.GetCanBeHelp()) {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_max_of_been_speeded"));
                } else if (!cabinInfo_.GetHasTimeHelpSpeed()) {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_max_daily_help_count"));
                }
            }
        } else {
            switch (state_) 
            {
                case EmptyCabinState.finished:
                case EmptyCabinState.building :
                    // The panel depends on the cabin kind, but the sound plays even when none of
                    // the three kinds matches; waiting cabins ignore selection.
                    if (cabinInfo_.IsBusinessCabin()) {
                        BusinessCabinController.Create(this);
                    } else if (cabinInfo_.IsMilitaryCabin()) {
                        MilitaryCabinController.Create(this);
                    } else if (cabinInfo_.IsBigBusinessCabin()) {
                        BigBusinessCabinController.Create(this);
                    }
                    AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
                    break;
                case EmptyCabinState.wait :
                    break;
                default :
                    break;
            }
        }
    }

	public void BuildFinished()
	{
		// Returns before any request in peep mode, yet SetState still records finished after this
		// call returns.
		if (FriendManager.GetInstance().IsFriendPeepMode())
		{
			return;
		}

		// During the guide, a raw state of 2 on one of the three panel kinds is completed locally
		// without any server request.
		if (GuideManager.GetInstance().IsWorking() && 2 == cabinInfo_.GetState())
		{
			if(cabinInfo_.IsBusinessCabin() || cabinInfo_.IsMilitaryCabin() || cabinInfo_.IsBigBusinessCabin())
			{
				OnGuideBuild();
				return;
			}            
		}

		SocketNetCommand command = new SocketNetCommand(
			CABIN_CHANGE_STATE,
			OnBuildFinished,
			OnBuildFinishFail);
		command.AddField("index", GetInformationSource().GetIndex());
		SocketManager.GetInstance().Send(command);
		// Started after each send; DelayBuilding explains how it makes the request repeat.
		StartCoroutine(DelayBuilding());
	}

	private System.Collections.IEnumerator DelayBuilding()
	{
		// If state_ is still finished 10 seconds after the send, it goes back to building with the
		// end time moved 2 seconds later; the old end time is already past, so Update usually
		// finds it elapsed at once and resends: end 1000, now 1010, new end 1002 <= 1010.
		yield return new WaitForSeconds(10);
		if (state_ == EmptyCabinState.finished)
		{
			SetState(EmptyCabinState.building);
			cabinInfo_.SetBuildEndTime(cabinInfo_.GetBuildEndTime() + 2);	
		}
	}

	private void OnGuideBuild()
	{
		CabinManager.GetInstance().BuildFinished(GetInformationSource());
		PlayerManager.GetInstance().CalCoinCapacity();
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.BuildFinish);
	}

	private void OnBuildFinished(JsonValue json)
	{
		int changeState = json.Get("state").GetInt();
		// A returned state of 3 completes the cabin; after the common completion steps, level-1
		// cabins at two configured indexes also prepare the armament or arena guide.
		if (3 == changeState)
		{
			cabinInfo_.Refresh(json);
			CabinManager.GetInstance().BuildFinished(GetInformationSource());
			PlayerManager.GetInstance().CalCoinCapacity();
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.BuildFinish);
			if (GlobalConfig.GetNewCabinIndex(1, 2) == json.Get("index").GetInt()
				&& 1 == json.Get("level").GetInt())
			{
				GuideManager.GetInstance().PrepareArmamentGuide();
			}

            if (GlobalConfig.GetNewCabinIndex(1, 1) == json.Get("index").GetInt()
                && 1 == json.Get("level").GetInt()) {
                GuideManager.GetInstance().PrepareArenaGuide();
            }
		}
		else
		{
			// Any other state puts the cabin back into building with the server's end time, stored
			// on the cabin found by the server's index in the current ship, so the countdown
			// restarts from that time.
			SetState(EmptyCabinState.building);
			int index = json.Get("index").GetInt();
			int time = json.Get("buildEndTime").GetInt();
			CabinInfo info = PlayerInfo.GetInstance().GetCurShip().GetCabin(index);
			info.SetBuildEndTime(time);
		}
	}

	private void OnBuildFinishFail(JsonValue json)
	{
		BJDebug.Log("build finished fail ");
		SetState(EmptyCabinState.building);
		// Sets the end time 2 seconds from now, so Update reaches finished again and resends after
		// about 2 seconds.
		cabinInfo_.SetBuildEndTime((int)(GameManager.GetInstance().GetCurrentTime() + 2));
	}

	private void SetState(EmptyCabinState state)
	{
		// Repeated calls with the current state are ignored, so BuildFinished runs only on a
		// transition into finished.
		if (state_ == state) 
		{
			return;
		}
		switch(state)
		{
			case EmptyCabinState.building :
				break;
			case EmptyCabinState.finished :
				// Runs before state_ is assigned, so during BuildFinished state_ still holds the
				// previous state.
				BuildFinished();
				break;
			default :
				break;
		}
		state_ = state;
	}


    private void OnHelpSpeed() {
         // The request carries the cabin index and the social id of the friend whose ship is being
         // viewed.
         SocketNetCommand command = new SocketNetCommand(this,
            REQ_HELP_SPEED,
            HelpSpeedSuccess,
            HelpSpeedFail);
         command.AddField("index", cabinInfo_.GetIndex());
         command.AddField("fGpId", FriendManager.GetInstance().GetFriendSocialId());
         SocketManager.GetInstance().Send(command);
    }

    private void HelpSpeedSuccess(JsonValue JsonData) {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_help_success"));
        // Applies the currency, the returned end time and the help flags, then refreshes the label
        // at once so the shortened countdown shows without waiting for Update.
        NetUtility.ProcessCurrency(JsonData, true);
        cabinInfo_.SetBuildEndTime(JsonData.Get("buildEndTime").GetLong());
        cabinInfo_.SetCanHelpSpeed(JsonData.Get("canHelpSpeed").GetInt() > 0);
        cabinInfo_.SetHasTimeHelpSpeed(JsonData.Get("hasTimeHelpSpeed").GetInt() > 0);
        cabinInfo_.SetCanBeHelp(JsonData.Get("canBeHelp").GetInt() > 0);
        UpdateTime();
        CheckHelp();
    }
    private void HelpSpeedFail(JsonValue JsonData) {
        // Each listed status code shows its own localized tip; any other code shows nothing.
        int iStatus = NetUtility.GetStatusCode(JsonData);
        if (iStatus == 8306) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_cabin_can_not_be_speed"));
        }

        if (iStatus == 8307)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_max_of_been_speeded"));
        }

        if (iStatus == 8308) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_is_not_friend"));
        }

        if (iStatus == 8309) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_helped_for_cur_building_state"));
        }

        if (iStatus == 8310) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_max_daily_help_count"));
        }
    }
}
