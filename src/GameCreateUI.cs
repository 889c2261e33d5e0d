/*
 * Runs the create-character screen: the player picks a gender portrait, gets a random name for
 * that gender, and confirms to send a profile-creation request. The flags isAnim_ and isEnter_
 * block a second gender switch while its animation plays and a second submit while a request is
 * pending. A successful create, or a "user not found" failure followed by a login reply saying the
 * user exists, goes through OnProfileBuild. OnProfileBuild loads the player data, sends
 * role-creation stats and moves login to the plot state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;

public class GameCreateUI : UIComponent {
    #region constant

    private const int BoyId = 1;

    private const int grilId = 2;

    private const int MAX_LENGHT = 12;

    private readonly float setScale = 1.2f;

    private const string TOGIRL = "toGirl";

    private const string TOBOY = "toBoy";

    private const string PHOTOFORMAT = "{0}_s";

    private const string STAND = "stand";

    private const string HAPPY = "happy";

    #endregion

    private PlayerGender currentGender_ = PlayerGender.boy;

    private int selectPhotoID_ = 1;

    #region ugio widget

    public Transform playButtonTrans;

    public UIInput nameUIInput;

    public Transform diceTrans;

    public Transform boyTrans;

    public Transform girlTrans;

    public Transform selectTrans;

    public Transform currentTrans;

    public Animator selectPhotoAnim;

    #endregion

    private bool isEnter_;

    private bool isAnim_;




    #region this is when initial

    /// <summary>
    /// Start makes the panel non-closable, clears the submit latch, loops the boy's stand animation
    /// and fills in a random name.
    /// </summary>
    public override void Start()
    {
        base.Start();

        UIManager.GetInstance().AddUnClosePanel(gameObject);
        
        isEnter_ = false;

        boyTrans.animation[STAND].wrapMode = WrapMode.PingPong;
        boyTrans.animation.Play(STAND);
        SetInputName();
    }


    public void OnSelectPhoto()
    {
        // Coroutines run up to their first yield during StartCoroutine, so isAnim_ is already true
        // when this method returns; further clicks are dropped for 2.5 s when switching to the boy
        // and about 2.83 s when switching to the girl.
        if( isAnim_ )
        {
            return;
        }

        switch( currentGender_ )
        {
            case PlayerGender.boy:
                selectPhotoAnim.SetTrigger(TOGIRL);
                currentGender_ = PlayerGender.girl;
                StartCoroutine(ToGirl());
                break;
            case PlayerGender.girl:
                selectPhotoAnim.SetTrigger(TOBOY);
                currentGender_ = PlayerGender.boy;
                StartCoroutine(ToBoy());
                break;
        }

        ChangeCurrentPhoto();
        // The photo id is the integer value of the new gender enum, and the same id is later sent
        // as both icon and sex.
        SetPhotoID( (int) currentGender_ );
        // A fresh name is drawn for the newly chosen gender, replacing anything typed.
        SetInputName();
    }

    public IEnumerator ToBoy()
    {
        // The other character's animation is stopped first; after a 0.5 s pause the happy clip
        // plays for 2 s, then the lock clears and the stand clip loops.
        girlTrans.animation.Stop();
       
        isAnim_ = true;
        yield return new WaitForSeconds(0.5f);
        boyTrans.animation.Play(HAPPY);
        yield return new WaitForSeconds(2);
        isAnim_ = false;
        boyTrans.animation[STAND].wrapMode = WrapMode.PingPong;
        boyTrans.animation.Play(STAND);
    }

    public IEnumerator ToGirl()
    {
        // Same sequence as ToBoy for the girl, but the happy clip is given 2.333 s before stand
        // resumes.
        boyTrans.animation.Stop();
        isAnim_ = true;
        yield return new WaitForSeconds(0.5f);
        girlTrans.animation.Play(HAPPY);
        yield return new WaitForSeconds(2.333f);
        isAnim_ = false;
        girlTrans.animation[STAND].wrapMode = WrapMode.PingPong;
        girlTrans.animation.Play(STAND);
    }




    private bool isInit_;

    public override void OnResume()
    {
        // isInit_ makes the box-open sound play only on the first resume, 0.5 s after it.
        if (!isInit_)
        {
            isInit_ = true;
            StartCoroutine(OpenHeadBox());
        }
    }

    public IEnumerator OpenHeadBox()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.OpenBox);
    }

    #endregion


    #region this is util
    public void SetInputName()
    {
		nameUIInput.label.text = GenName();
		// Resets the label to an opaque grey, (152, 146, 136) on a 0-255 scale.
		nameUIInput.label.color = new Color(152f/255, 146f/255, 136f/255, 1f);
    }

	private Vector3 headBoxOriginPos;

    public void OnRandomName(GameObject clickObject)
    {
        nameUIInput.label.text = GenName();
        // Any running tween on the label is killed and only its alpha is forced to 1, so the
        // colour stays the same but becomes fully opaque.
        Holoville.HOTween.HOTween.Kill(nameUIInput.label);
        Color nextColor = nameUIInput.label.color;
        nextColor.a = 1;
        nameUIInput.label.color = nextColor;
    }

    public void OnTouchInput(GameObject clickObject)
    {
        BJDebug.Log("OnTouchInput");
        // Stops label tweens and goes back to the default grey when the field is touched.
        Holoville.HOTween.HOTween.Kill(nameUIInput.label);
        nameUIInput.label.color = new Color(152f/255, 146f/255, 136f/255, 1f);
    }


	private Vector3 localScale_;

    public void OnConfirm()
    {
        if (isEnter_)
        {
            return;
        }

        // A label still showing the localized placeholder, or one whose escaped text is null or
        // empty, is rejected with the same tip and the latch stays clear.
        if (LanguageManager.GetInstance().GetText("dialog_label_input_name").Equals(nameUIInput.label.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_name_notify"));
            return;
        }
        if (string.IsNullOrEmpty( GetEscapeName(nameUIInput.label.text) ))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_name_notify"));
            return;
        }

        isEnter_ = true;
        ConfirmCallback();
    }


    private bool CheckTextLength()
    {
        string name = nameUIInput.label.text;
        // Valid lengths are 2 to 12 inclusive, as measured by HTUtility.GetNameLength, so a 1-unit
        // or a 13-unit name returns false.
        int nameLen = HTUtility.GetNameLength(name);
        BJDebug.Log("name size is " + nameLen);
        if (nameLen > MAX_LENGHT)
        {
            return false;
        }
        if (nameLen < 2)
        {
            return false;
        }
        return true;
    }

    private void ConfirmCallback()
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_PROFILE_CREATED, OnProfileCreated, FailCallback);
        // The escaped name is sent, matching the check in OnConfirm; the icon and sex fields both
        // carry selectPhotoID_, and shipDef is always 1.
        command.AddField("name", GetEscapeName(nameUIInput.label.text));
        command.UnAddGID();
        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
        command.AddField("areaId" , SessionManager.GetInstance().GetCurrentServerId() );
        command.AddField("icon", selectPhotoID_);
        command.AddField("sex", selectPhotoID_);
        command.AddField("shipDef", 1);
        SocketManager.GetInstance().Send(command);
    }

    public void FailCallback(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        BJDebug.Log("status code is " + statusCode);
        // Each known status code gets its own tip; UserNotFound instead sends a login request. The
        // latch is cleared after any failure, so the player can submit again.
        if (statusCode == (int)NetCode.NameExist)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_userExisted"));
        }
        else if (statusCode == (int)NetCode.NameRisk)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_player_name_exist_risk_notify"));
        }
        else if (statusCode == (int)NetCode.NameLengthIllegal)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_name_length_check"));
        }
        else if (statusCode == (int)NetCode.UserNotFound)
        {
            CheckUserExist();
        }
        isEnter_ = false;
    }


    private void CheckUserExist()
    {
        // The login request asks about the same login id and area and has no failure handler.
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_LOGIN, LoginOver);
        command.UnAddGID();
        command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("areaId" , SessionManager.GetInstance().GetCurrentServerId() );
        command.AddField("isUpdateMac", 1);
        SocketManager.GetInstance().Send(command);
    }

    private void LoginOver(MiniJson.JsonValue jsonData)
    {
        int isExisted = jsonData.Get("exist").GetInt();
        // Only an "exist" value of 1 continues into OnProfileBuild; any other value leaves the
        // screen as it is.
        if (isExisted == 1)
        {
            OnProfileBuild(jsonData);
        }
    }
    #endregion


    #region this is event callbacks

    public void OnProfileCreated(MiniJson.JsonValue jsonData)
    { 
		// Broadcasts stat event 3 and records the creation time before the shared build step, and
		// starts friend loading after it; a profile restored through LoginOver skips all three.
		EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 3);
        SessionManager.GetInstance().SetCreateTime(GameManager.GetInstance().GetCurrentTime());
        OnProfileBuild(jsonData);
        InviteFbFriend();
    }

  

    private void InviteFbFriend()
    {
        StartCoroutine( SocialManager.GetInstance().GetFbFriends());
    }


    public void OnProfileBuild(MiniJson.JsonValue jsonData)
    {

        // Order matters: the sub-scene is set and the session saved before LoadBasicData reads the
        // reply, and the role stat below reads the user id after that data is loaded.
        HTSceneManager.GetInstance().SetSubScene( SubScene.ShipDeck);
        SessionManager.GetInstance().Save();
        SignInInitManager.GetInstance().LoadBasicData(jsonData);
        SendCreateRoleToServer();

        // The Adjust stat is sent only on the R2 game platform and only when metadata "1" is not
        // empty.
        if (GamePlatform.GetInstance().IsR2GamePlatform() && R2SDK.GetInstance().GetMetaData("1") != string.Empty)
        {
            MobileSDK.Stat(AccountType.Adjust, R2SDK.GetInstance().GetMetaData("1"));
        }
        SessionManager.GetInstance().LoginStatHandler();

        StateCreateRole();

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.CloseBox);

        // The name field is cleared before login moves to the plot state.
        nameUIInput.label.text = string.Empty;
      
        OnProfileCreatedCallback();
    }

    private void StateCreateRole()
    {
        MiniJson.JsonValue jsonObject = MiniJson.JsonValue.Object();
        jsonObject.Add("loginId", SessionManager.GetInstance().GetLoginId()  );
        // The role stat pairs the login id with the last area id as serverId and the player's user
        // id as roleId.
        jsonObject.Add ("serverId", SessionManager.GetInstance().GetLastAreaId());
        jsonObject.Add("roleId" , PlayerInfo.GetInstance().GetUserId() );
        MobileSDK.Stat(AccountType.StatCreateRole , MiniJson.JsonUtility.ToString(jsonObject));
    }

    private void SendCreateRoleToServer()
    {
        SocketNetCommand command = new SocketNetCommand(this , NetProtocol.ON_GALROTRA_CREATE_ROLE , SendCreateRoleToServerSuccess);
        // A non-blocking request that skips global handling, sent to the slb host instead of the
        // game server.
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.UnAddGID();
        command.AddField("uid" , SessionManager.GetInstance().GetLoginId() );
        command.AddField( "areaId" , SessionManager.GetInstance().GetLastAreaId()  );
        SocketManager.GetInstance().Send(command);
    }

    private void SendCreateRoleToServerSuccess(MiniJson.JsonValue jsonData)
    {
        
    }

    public void OnProfileCreatedCallback()
    {
        LoginManager.GetInstance().UpdateState(LoginState.GoToPlot);
    }


   

    #endregion

    private void GuideBattle()
    {
        GameModule.LoginedLoad();
        // The first attacker entry is filled with the player's name and icon, and the first
        // defender entry with a localized story name; the scene name comes from id 1.
        MiniJson.JsonValue battleConfig = HTUtility.LoadJsonSetting("Guide_Battle_Config");
        BJDebug.Log(MiniJson.JsonUtility.ToString(battleConfig) + " is nullllllllllllllllllllllllllllllll");
        MiniJson.JsonValue attackUserInfo = battleConfig.Get("attackUserInfos").Get(0);
        attackUserInfo.Add("name", PlayerInfo.GetInstance().GetUserName());
        attackUserInfo.Add("icon", PlayerInfo.GetInstance().GetIcon());
        MiniJson.JsonValue defendUserInfo = battleConfig.Get("defendUserInfos").Get(0);
        defendUserInfo.Add("name", LanguageManager.GetInstance().GetText("story_125_name"));
        string sceneName = BattleSceneFactory.GetSceneName(1);
        BattleScene battleScene = new BattleScene(battleConfig, sceneName);
        HTSceneManager.GetInstance().LoadScene(battleScene);
    }

    public void SetPhotoID( int selectPhotoID )
    {
        
        string textureName = GlobalConfig.GetPhotoNameById(selectPhotoID);
        selectPhotoID_ = selectPhotoID;
        // The chosen id is also written to PlayerInfo as the icon.
        PlayerInfo.GetInstance().SetIcon(selectPhotoID_);
    }

	



    public int GetPhotoId()
    {
        return selectPhotoID_;
    }
    
    private string GenName()
    {
        // The boolean asks the language manager for a boy name when true and a girl name
        // otherwise.
        string name = LanguageManager.GetInstance().GetRandomName(currentGender_ == PlayerGender.boy);
        return name;
    }

    private string GetEscapeName(string name)
    {
        return HTUtility.EscapeSpecialString(name);
    }

    private void ChangeCurrentPhoto()
    {
        // The current portrait uses the gender name plus "_s", for example "boy_s", while the
        // selector shows the other gender's plain sprite, here "girl".
        NGUIUtility.SetSprite(string.Format(PHOTOFORMAT, currentGender_.ToString()), currentTrans);
        if (currentGender_ == PlayerGender.boy)
        {
            NGUIUtility.SetSprite(PlayerGender.girl.ToString(), selectTrans);
        }
        else
        {
            NGUIUtility.SetSprite(PlayerGender.boy.ToString(), selectTrans);
        }
    }
}
