/*
 * Drives the info bar shown while visiting another player. On Start it reads the visited player's
 * FriendPlayerInfo from FriendManager and fills coins, money, icon, level, nobility, VIP, society
 * badge, like state and armament list. It refreshes the shield countdown and free-builder count
 * every frame. Buttons send like and add-friend socket commands, move to the previous or next
 * friend with wrap-around, and switch between the deck and ship-inside sub-scenes. A switch sets
 * HTSceneManager's loading flag and shows a mask layer; both are cleared only at the end of the
 * load coroutine, so OnEnter ignores taps meanwhile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using MiniJson;

public class FriendPlayerInfoController : MonoBehaviour {

  public UILabel playerNameLabel;
  public Transform coinText;
  public Transform maxCoinText;
  public Transform reputeText;
  public Transform moneyText;
  public Transform workerText;
  public Transform levelText;
  public Transform playerImage;
  public Transform shieldTimeTrans;
  public Transform likeHandTrans;

  /// <summary>
  /// Shown once the shield has expired; otherwise SHIELD_TIME_FORMAT prints hours and minutes as
  /// two digits each.
  /// </summary>
  private static string BLANK_TIME = "00:00";
  private static string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}";

  public GameObject likeObject;
  public UILabel likeCountLabel;
  public GameObject likedObject;

  public Transform enterTrans;

  public LanguageFriendSocialTextPair peepSwitchIntroLabel;
  public LanguageBasicTextPair peepReturnLabel;

  public GameObject lastShine;
  public GameObject nextShine;
  public GameObject viewFriendObj;

  public GameObject infoObject;
  public GameObject addObject;

  public GameObject armamentExtendObj;
  public AnimationClip extendAnimation;
  public AnimationClip shrinkAnimation;
  public GameObject preArmamentItemObj;
  public UIGrid armamentGrid;

  public GameObject vipObj;
  public LanguageFriendSocialTextPair vipLabel;

  public UILabel FameLabel;

  public GameObject societyLogoBtn;
  public UITexture societyLogo;
  public GameObject kingView;

    public GameObject seeAtrObj;
    public UILabel seeAtrLab;

  private FriendPlayerInfo entity_;

  public UILabel myPlayerNameLabel;
  public LanguageFriendSocialTextPair myVipLabel;
  public Transform myPlayerImage;
  public GameObject infoBar;
  public GameObject myInfoBar;
  
  /// <summary>
  /// Tracks which armament animation plays next; false means the panel is currently shrunk.
  /// </summary>
  private bool isExtended_ = false;

  /// <summary>
  /// Mask shown during a sub-scene load and ended by the load coroutine.
  /// </summary>
  private LoadingMaskLayerController waitLayer_;

  public void Start() {
    // entity_ must be set before Show and Update, since both read it.
    entity_ = FriendManager.GetInstance().GetFriendPlayerInfo();
    Show();

    FriendPlayerInfo info = FriendManager.GetInstance().GetFriendPlayerInfo();
    
    // Exactly one of the like button and the liked marker is active.
    if(info.IsLiked()){
      likeObject.SetActive(false);
      likedObject.SetActive(true);
    }
    else{
      likeObject.SetActive(true);
      likedObject.SetActive(false);
    }
    // Friends see the info controls; anyone else sees the add button.
    if (FriendManager.GetInstance().IsFriend()) {
      infoObject.SetActive(true);
      addObject.SetActive(false);
    }
    else {
      infoObject.SetActive(false);
      addObject.SetActive(true);
    }

    likeCountLabel.text = info.GetLikeCount().ToString();
    NGUITools.SetActive(likeCountLabel.gameObject, true);
    // The system friend's like count is hidden; it is matched by comparing the user id with the
    // configured id as a string.
    if(info.GetUserId() == GlobalConfigManager.SystemFriendGpId.ToString()){
      NGUITools.SetActive(likeCountLabel.gameObject, false);
    }

    BuildArmamentListItem();

    vipLabel.Refresh(info.GetVipLevel().ToString());
    myVipLabel.Refresh(info.GetVipLevel().ToString());
    
    // The society button stays hidden unless the player has a society and its logo id maps to a
    // known badge part. Only then is the king marker set from IsKing.
    societyLogoBtn.SetActive(false);
    if (info.GetSociety() != null) {
      int logoID = info.GetSociety().GetSocietyLogoID();
      SailPartType sailPartInfo = SailFactory.GetInstance().GetBadgePart(logoID);
      
      if (sailPartInfo != null) {
        societyLogoBtn.SetActive(true);
        societyLogo.mainTexture = Resources.Load(sailPartInfo.texturePath_) as Texture;
        if (info.GetSociety().IsKing()) {
          kingView.SetActive(true);
        }
        else {
          kingView.SetActive(false);
        }
      }
    }

        seeAtrLab.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.get_attr_btn.ToString());
  }

  private void BuildArmamentListItem() {
    List<ArmamentItem> items = FriendManager.GetInstance().GetFriendPlayerInfo().GetArmamentItems();
    foreach (ArmamentItem item in items) {
      ArmamentListItemController.Create(preArmamentItemObj, item, null, armamentGrid.gameObject, false);
    }
    // Repositioned once, after all items are created, so the grid lays them out together.
    armamentGrid.Reposition();
  }

  /// <summary>
  /// -1 never equals a real count, so the first Update always writes the worker label.
  /// </summary>
  private int lastBuildingCount_ = -1;
  private int lastBuildingMaxCount_ = -1;

  public void Update() {
    // Remaining shield seconds are shown as hours and minutes; for example, 3725 seconds is 1 h 2
    // min 5 s and shows 01:02.
    if (GameManager.GetInstance().GetCurrentTime() < entity_.GetShiledTime()) {
      long span = entity_.GetShiledTime() - GameManager.GetInstance().GetCurrentTime();
      TimeSpan timeSpan = TimeSpan.FromSeconds(span);
      NGUIUtility.SetLabelText(string.Format(SHIELD_TIME_FORMAT, timeSpan.Hours, timeSpan.Minutes), shieldTimeTrans);
    }
    else {
      NGUIUtility.SetLabelText(BLANK_TIME, shieldTimeTrans);
    }

    // The worker label is rewritten only when a count changes; with 3 builders and 1 building it
    // reads 2/3.
    if (lastBuildingCount_ != entity_.GetBuildingCount() || lastBuildingMaxCount_ != entity_.GetBuilderNum()) {
      lastBuildingCount_ = entity_.GetBuildingCount();
      lastBuildingMaxCount_ = entity_.GetBuilderNum();
      NGUIUtility.SetLabelText((entity_.GetBuilderNum() - entity_.GetBuildingCount()) + "/" + entity_.GetBuilderNum(), workerText);
    }
  }

  public void Show() {
    NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(entity_.GetCoin()).ToString(), coinText);
    NGUIUtility.SetLabelText("Max:" + entity_.GetCoinCapacity(), maxCoinText);
    NGUIUtility.SetLabelText(entity_.GetMoney().ToString(), moneyText);
    NGUIUtility.SetPlayerIcon(playerImage.transform, entity_.GetIcon(), false);
    NGUIUtility.SetPlayerIcon(myPlayerImage, entity_.GetIcon(), false);

    // The enter button names the sub-scene the player is not in: the ship title on the deck, and
    // the deck title otherwise.
    if (HTSceneManager.GetInstance().GetFriendSubScene() == SubScene.ShipDeck) {
      NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_ship_title"), enterTrans);
    }
    else {
      NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_deck_title"), enterTrans);
    }

    peepSwitchIntroLabel.Refresh();
    peepReturnLabel.Refresh();

    ShowNobility();
    ShowLevelExp();

    // viewFriendObj shows only while viewing a friend and only when FriendManager holds more than
    // one entry.
    viewFriendObj.SetActive(FriendManager.GetInstance().IsFriend() && FriendManager.GetInstance().GetData().Count > 1);
  }

  public void ShowNobility() {
    NobilityInfo nobilityInfo = NobilityManager.GetInstance().Get(entity_.GetNobilityLevel());
    string[] playerInfo = new string[2];
    playerNameLabel.text = LanguageManager.GetInstance().GetText(entity_.GetUserName());
    // The fame label is tinted with the nobility level's color and shows that level's localized
    // name.
    FameLabel.text = NGUIUtility.GetTextWithColor(
      ColorsFactory.GetInstance().GetNobilityColor(nobilityInfo.GetLevel()),
        nobilityInfo.GetLocalName());

    myPlayerNameLabel.text = LanguageManager.GetInstance().GetText(entity_.GetUserName());
  }

  public void OnAdd() {
    SocketNetCommand command = new SocketNetCommand(this,
                                                    NetProtocol.ON_ADD_FRIEND,
                                                    AddFriendSuccess,
                                                    AddFriendFail);
    // Sends FriendManager's social id, not the entity's user id.
    command.AddField("fGpId", FriendManager.GetInstance().GetFriendSocialId());
    SocketManager.GetInstance().Send(command);
  }

  private void AddFriendSuccess(JsonValue jsonData) {
    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_notify"),
                                           FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName()));
  }
  
  private void AddFriendFail(JsonValue jsonData) {
    int status = NetUtility.GetStatusCode(jsonData);
    // An already-sent request counts as success and shows the same tip. The other handled statuses
    // each get their own tip, and unlisted statuses are ignored.
    if (status == NetStatusCode.HAS_SEND_FRIEND_REQUEST) {
      AddFriendSuccess(jsonData);
    } else if (status == NetStatusCode.HAS_BEEN_FRIEND) {
      WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"),
                                              FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName()));
    } else if (status == NetStatusCode.PLAYER_ISNT_EXIST) {
      WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"),
                                             FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName()));
    } else if (status == NetStatusCode.FRIEND_COUNT_LIMIT) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
    }
  }

  public void ShowLevelExp() {
    NGUIUtility.SetLabelText(entity_.GetLevel().ToString(), levelText);
  }

  public void OnSendMsg() {
    FriendSocialTabsComponent.Create("GUI/Friend/FriendSocialTabpanel");
  }

  public void OnExtend() {
    // Plays the clip opposite to the current state and flips the flag.
    if (isExtended_) {
      armamentExtendObj.animation.Play(shrinkAnimation.name);
      isExtended_ = false;
      DelayRefresh(shrinkAnimation);
    }
    else {
      armamentExtendObj.animation.Play(extendAnimation.name);
      isExtended_ = true;
      DelayRefresh(extendAnimation);
    }
  }

  public void OnLogo(GameObject target) {
    LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_peep_society_name"),
                                            FriendManager.GetInstance().GetFriendPlayerInfo().GetSociety().GetSocietyName()),
                              13, target.transform.position);
  }

  public IEnumerator DelayRefresh(AnimationClip animationClip) {
    yield return new WaitForSeconds(animationClip.length);
  }

  public void OnLast() {
    FriendPlayerInfo current = FriendManager.GetInstance().GetFriendPlayerInfo();
    // An id that is not in the list gives a negative index, and nothing happens.
    int index = FriendManager.GetInstance().GetIndex(current.GetUserId());
    if (index < 0) {
      return;
    }

    index--;
    // Stepping before the first entry wraps to the last, so index 0 becomes count - 1.
    index = (index < 0) ? FriendManager.GetInstance().GetFriendsCount() - 1: index;
    string fid = FriendManager.GetInstance().GetFriendInfoId(index);
    FriendManager.GetInstance().FetchFriendData(fid);
  }

  public void OnNext() {
    FriendPlayerInfo current = FriendManager.GetInstance().GetFriendPlayerInfo();
    int index = FriendManager.GetInstance().GetIndex(current.GetUserId());
    if (index < 0) {
      return;
    }
    
    index++;
    // Stepping past the last entry wraps to 0; with 5 friends, index 4 goes to 5 and then to 0.
    index = (index == FriendManager.GetInstance().GetFriendsCount()) ? 0 : index;
    string fid = FriendManager.GetInstance().GetFriendInfoId(index);
    FriendManager.GetInstance().FetchFriendData(fid);
  }

  public void OnSeeAtr(){
    BJDebug.Log("OnSeeAtr");
    FriendInfoController.Create();
  }

  public void OnLike() {
    FriendPlayerInfo friendPlayerInfo = FriendManager.GetInstance().GetFriendPlayerInfo();
    // The like request is sent only while not yet liked and never for the system friend.
    if (!friendPlayerInfo.IsLiked() && friendPlayerInfo.GetUserId() != GlobalConfigManager.SystemFriendGpId.ToString()) {
      SocketNetCommand command = new SocketNetCommand(this,
                                                      NetProtocol.ON_FRIEND_SOCIAL_LIKE,
                                                      OnLikeSuccess,
                                                      OnLikeFail);
      command.AddField("fGpId", friendPlayerInfo.GetUserId());
      SocketManager.GetInstance().Send(command);
    }
    
    // Separately, when social is open and IsSytaLiaPlatform holds, liking the system friend goes
    // through SocialManager instead.
    if(SessionManager.GetInstance().IsOpenSocial() && GamePlatform.GetInstance().IsSytaLiaPlatform() && friendPlayerInfo.GetUserId().Equals(GlobalConfigManager.SystemFriendGpId.ToString())){
      SocialManager.GetInstance().Like();
    }
  }

  private void OnLikeSuccess(JsonValue likeJson) {
    FriendManager.GetInstance().GetFriendPlayerInfo().SetLiked(true);
    FriendManager.GetInstance().GetFriendPlayerInfo().SetLikeCount(likeJson.Get("praiseCount").GetInt());
    // The server's praiseCount replaces the local count. The hand grows to 1.3 scale over 0.5 s,
    // and likeImpl swaps the buttons when the tween completes.
    HOTween.To(likeHandTrans.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f, 1.3f)).OnComplete(likeImpl)).Play();
  }
  
  private void OnLikeFail(JsonValue likeJson) {
    int status = NetUtility.GetStatusCode(likeJson);
    // Only status 2705 produces a tip; other failures are silent.
    if (status == 2705) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_can_not_like_system_friend"));
    }
  }
  
  private void likeImpl() {
    // Restores the hand scale so any later tween starts from normal size.
    likeHandTrans.transform.localScale = Vector3.one;
    likeObject.SetActive(false);
    likedObject.SetActive(true);
    likeCountLabel.text = FriendManager.GetInstance().GetFriendPlayerInfo().GetLikeCount().ToString();
  }

  public void OnEnter() {
    // Ignored while a sub-scene is loading, so two loads cannot overlap.
    if (HTSceneManager.GetInstance().IsLoadingSubScene()) {
      return;
    }

    if (HTSceneManager.GetInstance().GetFriendSubScene() == SubScene.ShipDeck) {
      EnterShip();
    }
    else {
      EnterDeck();
    }
  }

  public void EnterDeck() {
    // The loading flag and the mask are set before the coroutine starts and cleared at its end,
    // which keeps OnEnter blocked during the switch.
    HTSceneManager.GetInstance().SetLoadingSubScene(true);
    waitLayer_ = LoadingMaskLayerController.Create();
    UIManager.GetInstance().CreateTopLayer(waitLayer_.transform);

    // The button now names the sub-scene the player can switch back to.
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_ship_title"), enterTrans);
    StartCoroutine(LoadDeckModel());
  }
  
  public void EnterShip() {
    HTSceneManager.GetInstance().SetLoadingSubScene(true);
    waitLayer_ = LoadingMaskLayerController.Create();
    UIManager.GetInstance().CreateTopLayer(waitLayer_.transform);
    
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_deck_title"), enterTrans);
    StartCoroutine(LoadShipInsideModel());
  }

  private IEnumerator LoadDeckModel() {
    // The sub-scene is recorded first, then the ship-inside cabin and sailor models are released.
    HTSceneManager.GetInstance().SetFriendSubScene(SubScene.ShipDeck);
    CabinManager.GetInstance().ReleaseModel();
    SailorManager.GetInstance().ReleaseModel();
    // In a Unity coroutine, each yield of a plain value waits one frame. This spaces out the
    // release, asset unload and garbage collection, so the released models can be freed before the
    // new ones are built.
    yield return 2;
    Resources.UnloadUnusedAssets();
    yield return 2;
    GC.Collect();
    yield return 2;
    // Deck and sailors are built and the deck camera replaces the 3D camera; only then are the
    // loading flag and mask cleared.
    DeckManager.GetInstance().CreateFriendModel();
    SailorManager.GetInstance().CreateModel(entity_);
    UIManager.GetInstance().EnableDeckCamera(true);
    UIManager.GetInstance().Enable3DCamera(false);
    HTSceneManager.GetInstance().SetLoadingSubScene(false);
    waitLayer_.End();
  }
  
  private IEnumerator LoadShipInsideModel() {
    // Mirrors LoadDeckModel, except that only the deck model is released, input masking is turned
    // off, and sailors are created after the mask ends.
    HTSceneManager.GetInstance().SetFriendSubScene(SubScene.ShipInside);
    DeckManager.GetInstance().ReleaseModel();
    yield return 2;
    Resources.UnloadUnusedAssets();
    yield return 2;
    GC.Collect();
    yield return 2;
    CabinManager.GetInstance().CreateModel(entity_);
    UIManager.GetInstance().EnableDeckCamera(false);
    UIManager.GetInstance().Enable3DCamera(true);
    UIManager.GetInstance().SetIsMaskInput(false);
    HTSceneManager.GetInstance().SetLoadingSubScene(false);
    waitLayer_.End();
    SailorManager.GetInstance().CreateModel(entity_);
  }
}
