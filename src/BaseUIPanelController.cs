/*
 * Drives the main in-game HUD: it fills localized button titles, registers on-screen positions
 * with NavigatorManager for guide steps, and opens feature panels from button handlers, many of
 * which first check player level or whether a cabin function is open. A list of VarDetect entries,
 * polled every frame in Update, pairs a bool query with a UI update, which covers the promotion,
 * seven-day, discount and Halloween slots, the left buttons and the shine effects. Those slots
 * share btnObjs, which ShowBtnObj repacks into consecutive positions whenever one is shown or
 * hidden. Switching between deck and ship-inside runs a coroutine behind a loading mask, guarded
 * by the scene manager's loading flag. The nav bar's open or closed state is tweened with HOTween,
 * and the mini chat rebuilds itself on a repeating 5-second coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using MiniJson;

/// <summary>
/// Start registers the panel with UIManager.AddUnClosePanel, and most state here (isClose_,
/// isShowShine_, isExtended_, btnObjs layout) is shared between the tween callbacks, the VarDetect
/// callbacks and the button handlers.
/// </summary>
public class BaseUIPanelController : UIComponent
{
    /// <summary>
    /// Holds targets whose world positions NextFrame registers with NavigatorManager under the
    /// sailor-tab, cabin-build, armament-tab and bar-buy command keys.
    /// </summary>
    [System.Serializable]
    public class GuidePosObj
    {
        public Transform updateTrans;
        public Transform useBoosTrans;
        public Transform trainTrans;
        public Transform trainBtnTrans;
        public Transform createBtnTrans;
        public Transform stepTabTrans;
        public Transform barMoneyBuyTrans;
    }

    /// <summary>
    /// NextFrame registers these transforms' positions with NavigatorManager; nullTrans is reused
    /// for both the dialog-close and close-main-task commands.
    /// </summary>
    public Transform navTrans;
    public Transform userInfoTrans;
    public Transform taskTrans;
    public Transform skillTrans;
    public Transform sailorTrans;
    public Transform arenaTrans;
    public Transform transcriptTrans;
    public Transform friendTrans;
    public Transform vipTrans;
    public Transform nullTrans;
    public Transform mainTaskTrans;

    public GuidePosObj guidePosObj;

    public GameObject boxInfoGameObject;
    public GameObject xOrderGameObject;
    public GameObject yOrderGameObject;
    public GameObject compassObj;
    public GameObject cheatButtonObj;
    /// <summary>
    /// Only AddCurrency plays this, and only for MoneyType.Coin packs; it may be left unassigned,
    /// which AddCurrency checks.
    /// </summary>
    public CurrencyAnimEffect coinAnimEffect;
    public GameObject preShineAnimSprite;
    public GameObject mainTaskButtonObj;
    public GameObject mainTaskLogObj;
    public GameObject mainTaskStartObj;
    public GameObject mainTaskFinishObj;
    public GameObject shopButtonObj;
    public GameObject shopEffectObj;
    public GameObject moneyToCoinButtonObj;
    public GameObject payEventButtonObj;
    public GameObject payEventIcon;
    public GameObject payEventIconSprite;
    public AnimationClip payEventAnimation;
    public GameObject logIcon;
    public GameObject noticeButtonObj;
    /// <summary>
    /// NextFrame sets every alpha to 0 before calling NavOpen, so NavOpen fades them in; NavClose
    /// fades them back to 0.
    /// </summary>
    public UIWidget[] iconWidgets;
	/// <summary>
	/// Most of these labels get localized text in Start; divine, endless, arena and society are
	/// filled in NextFrame, and battle is rewritten each time EnterDeck or EnterShip runs.
	/// </summary>
	[System.Serializable]
	public class BtnTitle
	{
		public UILabel battle;
		public UILabel friend;
		public UILabel gift;
		public UILabel help;
		public UILabel map;
		public UILabel money;
		public UILabel option;
		public UILabel rob;
		public UILabel shop;
		public UILabel skills;
		public UILabel task;
		public UILabel firstPay;
		public UILabel sevenDay;
        public UILabel log;
		public UILabel payEvent;
		public UILabel dailyTask;
		public UILabel helpTips;
		public UILabel mainTask;
        public UILabel wondful;
        public UILabel sailor;
        public UILabel chat;
        public UILabel divine;
        public UILabel endless;
        public UILabel arena;
        public UILabel society;
        public UILabel friend_d;
        public UILabel discount;
        public UILabel reward;
        public UILabel halloween;
        public UILabel pet;
        public UILabel navigation;
        public UILabel navigationInside;
	}


    public GameObject armamentExtendObj;
    public AnimationClip extendAnimation;
    public AnimationClip shrinkAnimation;
    /// <summary>
    /// extendSprite shows the spriteName of upBtnSprite when extended and of downBtnSprite when
    /// collapsed; the other two sprites only supply those names.
    /// </summary>
    public UISprite extendSprite;
    public UISprite upBtnSprite;
    public UISprite downBtnSprite;
    public BtnTitle btnTitle;

    public GameObject chatObject;
    public UITable chatTable;
    public UIScrollView chatDragPanel;
    public GameObject LeftBtnOffsetObj;
    public GameObject contentObj;
    public Transform promotionTrans;

    public GameObject divineObj;
    public GameObject societyObj;
    public GameObject endlessObj;

    public GameObject nTagLogObj;
    public GameObject nTagSailorObj;
    public GameObject nTagSkillObj;
    public GameObject nTagStoryObj;

    public GameObject robObj;
    public GameObject nTagFriendObj;

    public GameObject nTagNavigationObjD;
    public GameObject nTagNavigationObjS;

    public GameObject inviteButtonObj;
    public Transform inviteButtonLabel;
    /// <summary>
    /// Each slot is addressed by one of the index constants below; ShowBtnObj places only the
    /// active slots, packed in index order.
    /// </summary>
    public GameObject[] btnObjs = new GameObject[6];
    public GameObject allRewardRedtipObj;
    private const string LABEL_NAME = "Label";
    private const string ICON_NAME = "Icon";
    /// <summary>
    /// Gives chat items fixed-width six-digit names, for example 100000 then 099999, so their names
    /// compare in the same order as their numbers.
    /// </summary>
    private const string CHAT_CONTENT_NAME_FORMAT = "{0:000000}";
    private const string CHAPTER_FORMAT = "{0}-{1}";
    /// <summary>
    /// NGUI colour markup that wraps the rob level tip; the trailing [-] ends the colour.
    /// </summary>
    private const string COLOR_FORMAT = "[8cc763]{0}[-]";
    private List<ChatContentListItemController> chatData_ = new List<ChatContentListItemController>();
    /// <summary>
    /// Indices into btnObjs; the layout order in ShowBtnObj follows these numbers.
    /// </summary>
    private const int giftBtn = 0;
    private const int dailyTaskBtn = 1;
    private const int rewardBtn = 2;
    private const int firstPayBtn = 3;
    private const int promotionBtn = 4;
    private const int sevenDayBtn = 5;
    private const int discountBtn = 6;
    private const int helloween = 7;
    /// <summary>
    /// Set only by NavOpenCallback when the open tween finishes and cleared at once by NavClose;
    /// DetectTask and DetectFriendMsg return false while it is false.
    /// </summary>
    private bool isShowShine_ = false;
    /// <summary>
    /// Starts true so the first NavOpen call runs; NavOpen and NavClose each return early when the
    /// bar is already in their target state.
    /// </summary>
    private bool isClose_ = true;
    /// <summary>
    /// Whether the armament info box is expanded; it defaults to false, so Start normally takes the
    /// collapsed branch.
    /// </summary>
    private bool isExtended_;
    /// <summary>
    /// Filled once in Start; Update polls every entry each frame in the order they were added.
    /// </summary>
    private List<VarDetect> varDetects_ = new List<VarDetect>();
    public GameObject gamecenterObj;
    public GameObject gamecenterLogin;
    public GameObject petBtn;
    /// <summary>
    /// Created by EnterDeck or EnterShip and ended by the matching load coroutine once the new
    /// models exist; the coroutines null-check it first.
    /// </summary>
    private LoadingMaskLayerController waitLayer_;

    // Use this for initialization
	public override void Start ()
    {
		base.Start();
        // Registers this panel with UIManager as one that stays open.
        UIManager.GetInstance().AddUnClosePanel(gameObject);
        // The Game Center button is hidden by default, shown only on that channel, and given its
        // sprite and collider state from the current login.
        NGUITools.SetActive(gamecenterObj, false);
        if (GamePlatform.GetInstance().IsSytaLiaChanel())
        {
            NGUITools.SetActive(gamecenterObj, true);
            DoShowGamecenter(MobileSDK.IsLoginedGameCenter());
        }

        // Every slot is activated first and then gift and first-pay are hidden, so ShowBtnObj lays
        // out exactly the remaining slots; DisplayGiftButton and DisplayFirstPayButton can bring
        // those two back later.
        for(int i = 0; i < btnObjs.Length; ++i)
        {
            btnObjs[i].SetActive(true);
        }
        btnObjs[giftBtn].SetActive(false);
        btnObjs[firstPayBtn].SetActive(false);
        ShowBtnObj();

        // The battle label names the scene the button leads to: inside the ship it shows the deck
        // title, matching what EnterShip and EnterDeck write later.
        if (HTSceneManager.GetInstance().IsShipInside())
        {
            btnTitle.battle.text = LanguageManager.GetInstance().GetText("basic_panel_deck_title");
        }
        else
        {
            btnTitle.battle.text = LanguageManager.GetInstance().GetText("basic_panel_ship_title");
        }
        btnTitle.friend_d.text        = LanguageManager.GetInstance().GetText("basic_panel_friend_title");
		btnTitle.friend.text          = LanguageManager.GetInstance().GetText("basic_panel_friend_title");
		btnTitle.gift.text            = LanguageManager.GetInstance().GetText("basic_panel_gift_title");
		btnTitle.help.text            = LanguageManager.GetInstance().GetText("basic_panel_help_title");
		btnTitle.map.text             = LanguageManager.GetInstance().GetText("basic_panel_map_title");
		btnTitle.money.text           = LanguageManager.GetInstance().GetText("basic_panel_money_title");
		btnTitle.option.text          = LanguageManager.GetInstance().GetText("basic_panel_option_title");
		btnTitle.rob.text             = LanguageManager.GetInstance().GetText("basic_panel_rob_title");
		btnTitle.shop.text            = LanguageManager.GetInstance().GetText("basic_panel_shop_title");
		btnTitle.skills.text          = LanguageManager.GetInstance().GetText("basic_panel_skills_title");
		btnTitle.task.text            = LanguageManager.GetInstance().GetText("basic_panel_task_title");
		btnTitle.firstPay.text        = LanguageManager.GetInstance().GetText("key_gift_title_1st_pay_gift_reparation");
        btnTitle.payEvent.text        = LanguageManager.GetInstance().GetText("dialog_label_pay_event");
		btnTitle.helpTips.text        = LanguageManager.GetInstance().GetText("basic_panel_tips_title");
		btnTitle.dailyTask.text       = LanguageManager.GetInstance().GetText("basic_panel_dailytask_title");
		btnTitle.mainTask.text        = LanguageManager.GetInstance().GetText("basic_panel_maintask_title");
        btnTitle.wondful.text         = LanguageManager.GetInstance().GetText("basic_panel_wondful_title");
        btnTitle.sailor.text          = LanguageManager.GetInstance().GetText("basic_panel_sailor_title");
        btnTitle.chat.text            = LanguageManager.GetInstance().GetText("basic_panel_chat_title");
        btnTitle.sevenDay.text        = LanguageManager.GetInstance().GetText("dailog_seven_day");
        btnTitle.reward.text          = LanguageManager.GetInstance().GetText("basic_panel_reward_title");
        btnTitle.halloween.text       = LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_name.ToString());
        btnTitle.pet.text             = LanguageManager.GetInstance().GetText("pet_tab_pet_name");
        btnTitle.navigation.text      = LanguageManager.GetInstance().GetText("dialog_navigation_name");
        btnTitle.navigationInside.text = LanguageManager.GetInstance().GetText("dialog_navigation_name");

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("promotion_title"), promotionTrans);
        // The cheat button is visible only in develop mode; OnCheat checks the same flag again.
        NGUITools.SetActive(cheatButtonObj, SystemConstant.DEVELOP_MODE);
        // Arena starts hidden and is shown again just below when cabin function 2002 is open or
        // GlobalConfigManager.isFunctionShow is set.
        arenaTrans.gameObject.SetActive(false);
        btnTitle.log.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_society_log_page.ToString());
        btnTitle.discount.text = LanguageManager.GetInstance().GetText("dialog_diacount_promotion_title");

        // The pet button appears only when the session's cut version is at least VERSION_CODE_29.
        if(SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_29)
        {
            NGUITools.SetActive(petBtn, true);
        }
        else
        {
            NGUITools.SetActive(petBtn, false);
        }

        if(CabinManager.GetInstance().IsOpenFunction(2002) || GlobalConfigManager.isFunctionShow)
        {
            ShowArenaObj();
        }
        else
        {
            HideArenaObj();
        }
        // Rob is shown from BaseLevelOfPillage upward, the same level OnRob enforces, or whenever
        // isFunctionShow is set.
        if (PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.BaseLevelOfPillage || GlobalConfigManager.isFunctionShow)
        {
            ShowRobObj();
        }
        else
        {
            HideRobObj();
        }

        // Each VarDetect pairs a bool query with a callback taking a bool; Update drives all of
        // them through VarDetect.Update every frame.
        VarDetect taskDetect = new VarDetect(DetectTask, DoShowTask);
        varDetects_.Add(taskDetect);
        VarDetect locateDetect = new VarDetect(DetectFriendMsg, DoShowFriendMsg);
        varDetects_.Add(locateDetect);
        VarDetect wonfulDetect = new VarDetect(DetectWondful, DoShowWondful);
        varDetects_.Add(wonfulDetect);
        VarDetect promotionDetect = new VarDetect(DetectPromotion, DoShowPromotion);
        varDetects_.Add(promotionDetect);
        VarDetect sevenDayDetect = new VarDetect(DetectSevenDay, DoShowSevenDay);
        varDetects_.Add(sevenDayDetect);
        VarDetect payEventDetect = new VarDetect(DetectPayEvent, DoShowPayEvent);
        varDetects_.Add(payEventDetect);
        VarDetect showLetfBtnDetect = new VarDetect(DetectShowLeftBtn, DoShowShowLeftBtn);
        varDetects_.Add(showLetfBtnDetect);
        VarDetect discountDetect = new VarDetect(DetectDiscount, DoShowDiscount);
        varDetects_.Add(discountDetect);
        // The Game Center detector is added only on the same channel that made gamecenterObj
        // visible above.
        if (GamePlatform.GetInstance().IsSytaLiaChanel())
        {
            VarDetect gamecenterDetect = new VarDetect(MobileSDK.IsLoginedGameCenter, DoShowGamecenter);
            varDetects_.Add(gamecenterDetect);
        }
        VarDetect halloweenDetect = new VarDetect(DetectHalloween, DoShowHalloween);
        varDetects_.Add(halloweenDetect);
        // Brings the arrow sprite and the box info in line with isExtended_, the same way
        // DelayRefresh and OnExtendInfo do after a toggle.
        if (isExtended_)
        {
            extendSprite.spriteName = upBtnSprite.spriteName;
        }
        else
        {
            extendSprite.spriteName = downBtnSprite.spriteName;
            BJDebug.Log("extendSprite.spriteName:" + extendSprite.spriteName);
            NGUITools.SetActive(boxInfoGameObject, false);
        }

        // The first-pay promotion is considered only for players with no VIP score who have never
        // bought anything, and only on the two platforms checked below.
        if (PlayerInfo.GetInstance().GetVipScore() <= 0 && !RoleManager.GetInstance().GetBought())
        {
            // 启动首充优惠
            if (GamePlatform.GetInstance().IsSytaLiaPlatform() || GamePlatform.GetInstance().IsGalroTraPlatform())
            {
                // SetPromotion(true) is what DetectPromotion reads, so the promotion slot appears
                // on the next Update; it is skipped if goods id 1001 was already bought.
                if (GlobalConfigManager.GetPromotionLevel(PlayerInfo.GetInstance().GetLevel()) && !PlayerInfo.GetInstance().IsBoughtGoodId(1001))
                {
                    PlayerInfo.GetInstance().SetPromotion(true);
                }
            }
        }
        // Starts the chat refresh loop, which keeps rescheduling itself.
        ChatRefresh();
    }
    /// <summary>
    /// The flag is inverted: passing true hides LeftBtnOffsetObj.
    /// </summary>
    public void SetLeftBtnActive(bool value)
    {
        LeftBtnOffsetObj.SetActive(!value);
    }
    /// <summary>
    /// Returns true while a guide is running, which makes DoShowShowLeftBtn hide the left buttons.
    /// </summary>
    public bool DetectShowLeftBtn()
    {
        return GuideManager.GetInstance().IsWorking();
    }
    public void DoShowShowLeftBtn(bool value)
    {
        LeftBtnOffsetObj.SetActive(!value);
    }
    /// <summary>
    /// Registers guide positions from the transforms' world positions at the moment this runs, then
    /// finishes the panel setup that Start left.
    /// </summary>
    public override void NextFrame()
    {
        NavigatorManager.GetInstance().AddPos(NavigatorManager.BASE_COMMAND_EXTEND, navTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.PAGE_USER_INFO, userInfoTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.PAGE_TASK, taskTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.SKILL_TAB, skillTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.PAGE_ARENA, arenaTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.PAGE_TRANSCRIPT, transcriptTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.PAGE_SAILOR, sailorTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.DIALOG_COMMAND_CLOSE, nullTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.BASE_COMMAND_CLOSE_MAIN_TASK, nullTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.BASE_COMMAND_OPEN_MAIN_TASK, mainTaskTrans.position);


        // Targets inside other panels' layouts, held in guidePosObj.
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_SAILOR_TAB_UPGRADE, guidePosObj.updateTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_SAILOR_TAB_UPGRADE_SMALL_BOOK, guidePosObj.useBoosTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_SAILOR_TAB_TRAIN, guidePosObj.trainTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_SAILOR_TAB_TRAIN_SAILOR, guidePosObj.trainBtnTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_FIRST_MILITARY_BUILD_FIRST, guidePosObj.createBtnTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_ARMAMENT_ADVANCED_TAB, guidePosObj.stepTabTrans.position);
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_BAR_BUY_FIRST_SAILOR, guidePosObj.barMoneyBuyTrans.position);

        // These four titles are set here rather than in Start.
        btnTitle.divine.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_divine_title.ToString());
        btnTitle.endless.text = LanguageManager.GetInstance().GetText("endless_sea_title");
        btnTitle.arena.text = LanguageManager.GetInstance().GetText("basic_panel_battle_title");
        btnTitle.society.text = LanguageManager.GetInstance().GetText("basic_panel_society_title");

        // Inside the ship the xOrder group is used and the cabin guide positions are registered;
        // elsewhere the yOrder group is shown instead.
        if (HTSceneManager.GetInstance().IsShipInside())
        {
            xOrderGameObject.SetActive(true);
            yOrderGameObject.SetActive(false);
            AddPosForGuide();
        }
        else
        {
            xOrderGameObject.SetActive(false);
            yOrderGameObject.SetActive(true);
        }
        // Collapses the bar (X scale 0, icons transparent) so that NavOpen animates from fully
        // closed.
        for (int i = 0; i < iconWidgets.Length; ++i)
        {
            iconWidgets[i].alpha = 0;
        }
        xOrderGameObject.transform.localScale = new Vector3(0, 1, 1);
        NavOpen();

        ShowChat();

        //初始化邀请按钮
        if (SessionManager.GetInstance().IsOpenSocial() && GamePlatform.GetInstance().IsSytaLiaPlatform())
        {
            NGUITools.SetActive(inviteButtonObj, true);
        }
        else
        {
            NGUITools.SetActive(inviteButtonObj, false);
        }

        //国际化邀请按钮
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_invite_friends"), inviteButtonLabel);

        // Starts a loop that checks the gift count every 900 seconds.
        StartCoroutine(ShowMaxGift());
    }

    /// <summary>
    /// Registers the screen positions of five cabins as guide targets, once per GameManager flag.
    /// Each cabin's world position from CabinManager is converted with ToNGUIPoint. The
    /// GetNewCabinIndex pairs (0,0), (1,0), (1,1), (1,2) and (2,0) map to the first casual, first,
    /// second and third business, and first military select commands.
    /// </summary>
    private void AddPosForGuide()
    {
        if(GameManager.GetInstance().IsAddCabinPos())
        {
            return;
        }

        // The flag lives in GameManager, so it is set before registering and later calls from
        // NextFrame or LoadShipInsideModel return at once.
        GameManager.GetInstance().SetIsAddCabinPos(true);

        Vector3 vt = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetNewCabinIndex(0, 0));
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_FIRST_CASUAL_SELECT, UIManager.GetInstance().ToNGUIPoint(vt));

        vt = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetNewCabinIndex(1, 0));
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_FIRST_BUSINESS_SELECT, UIManager.GetInstance().ToNGUIPoint(vt));

        vt = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetNewCabinIndex(1, 1));
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_SECOND_BUSINESS_SELECT, UIManager.GetInstance().ToNGUIPoint(vt));

        vt = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetNewCabinIndex(1, 2));
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_THIRD_BUSINESS_SELECT, UIManager.GetInstance().ToNGUIPoint(vt));

        vt = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetNewCabinIndex(2, 0));
        NavigatorManager.GetInstance().AddPos(NavigatorManager.COMMAND_CABIN_FIRST_MILITARY_SELECT, UIManager.GetInstance().ToNGUIPoint(vt));

    }

    public void Update()
    {
        // Polls every detector once per frame.
        foreach (VarDetect varDeteco in varDetects_)
        {
            varDeteco.Update();
        }
    }

    /// <summary>
    /// Opens the discount dialog at most once per session flag: it needs IsShowDiscountPackage, an
    /// open discount and a discount_promotion notify, and then it clears the flag.
    /// </summary>
    public void ShowDiscountPromotion()
    {
        if (SessionManager.GetInstance().IsShowDiscountPackage()
            && DetectDiscount()
            && SessionManager.GetInstance().IsPromotionNotify("discount_promotion"))
        {
            OnDisCount(btnObjs[discountBtn]);
            SessionManager.GetInstance().SetIsShowDiscountPackage(false);
        }
    }

    /// <summary>
    /// Only coin packs animate, from startNum_ by addNum_; every other currency type is ignored
    /// here.
    /// </summary>
    public void AddCurrency(CurrencyPack numberPack)
    {
        switch (numberPack.currencyType_)
        {
            case MoneyType.Coin:
                if (null != coinAnimEffect)
                {
                    coinAnimEffect.Play(numberPack.startNum_, numberPack.addNum_);
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Toggles between ship-inside and deck; it is ignored while a sub-scene load is in progress.
    /// </summary>
    public void OnExtend()
    {
        if (HTSceneManager.GetInstance().IsLoadingSubScene())
        {
            return;
        }

        if (HTSceneManager.GetInstance().IsShipInside())
        {
            EnterDeck();
        }
        else
        {
            EnterShip();
        }

    }

    /// <summary>
    /// Sets the sub-scene first, releases cabin and sailor models, then yields a frame before
    /// unloading unused assets, another before GC, and another before building deck and sailor
    /// models. Each yield return 2 only suspends until the next frame; Unity does not read the
    /// integer as a count. The loading flag is cleared last, so the scene-switch methods accept
    /// input again only after the mask has ended.
    /// </summary>
    IEnumerator LoadDeckModel()
    {
        HTSceneManager.GetInstance().SetSubScene(SubScene.ShipDeck);
        CabinManager.GetInstance().ReleaseModel();
        SailorManager.GetInstance().ReleaseModel();
        yield return 2;
        Resources.UnloadUnusedAssets();
        yield return 2;
        System.GC.Collect();
        yield return 2;
        DeckManager.GetInstance().CreateModel();
        SailorManager.GetInstance().CreateModel();
        RedTipManager.GetInstance().Clear();
        UIManager.GetInstance().Init3DCamera();

        if (null != waitLayer_)
        {
            waitLayer_.End();
        }
        HTSceneManager.GetInstance().SetLoadingSubScene(false);
    }

    /// <summary>
    /// Mirrors LoadDeckModel but releases deck and sailor models and builds the cabins. After the
    /// 3D camera is re-initialized it waits one more frame before loading red tips and guide
    /// positions.
    /// </summary>
    IEnumerator LoadShipInsideModel()
    {
        HTSceneManager.GetInstance().SetSubScene(SubScene.ShipInside);
        DeckManager.GetInstance().ReleaseModel();
        SailorManager.GetInstance().ReleaseModel();
        yield return 2;
        Resources.UnloadUnusedAssets();
        yield return 2;
        System.GC.Collect();
        yield return 2;
        CabinManager.GetInstance().CreateModel();
        UIManager.GetInstance().Init3DCamera();
        yield return 2;
        RedTipManager.GetInstance().LoadShipInside();
        // Must follow CabinManager.CreateModel, because AddPosForGuide reads the cabin positions.
        AddPosForGuide();
        if (GuideManager.GetInstance().IsWorking())
        {
            // A running guide has its wait cleared once the ship interior is ready.
            GuideManager.GetInstance().ClearWaite();
        }
        if (null != waitLayer_)
        {
            waitLayer_.End();
        }
        HTSceneManager.GetInstance().SetLoadingSubScene(false);
        // Sailor models are built after the loading flag is cleared, so a new scene switch can be
        // requested in the same frame.
        SailorManager.GetInstance().CreateModel();

    }

    /// <summary>
    /// The loading flag is set before the coroutine starts, so repeated taps return at the guard.
    /// The mask becomes the top layer until LoadDeckModel ends it, and the battle label switches to
    /// the ship title because the button now leads back inside.
    /// </summary>
    public void EnterDeck()
    {
        Debug.Log("EnterDeck---------------------------");
        if (HTSceneManager.GetInstance().IsLoadingSubScene())
        {
            return;
        }

        HTSceneManager.GetInstance().SetLoadingSubScene(true);
        waitLayer_ = LoadingMaskLayerController.Create();
        UIManager.GetInstance().CreateTopLayer(waitLayer_.transform);
        btnTitle.battle.text = LanguageManager.GetInstance().GetText("basic_panel_ship_title");
        xOrderGameObject.SetActive(false);
        yOrderGameObject.SetActive(true);
        StartCoroutine(LoadDeckModel());
    }

    /// <summary>
    /// Mirror of EnterDeck: it shows xOrder, hides yOrder, writes the deck title and runs
    /// LoadShipInsideModel.
    /// </summary>
    public void EnterShip()
    {
        Debug.Log("EnterShip---------------------------");
        if (HTSceneManager.GetInstance().IsLoadingSubScene())
        {
            return;
        }

        HTSceneManager.GetInstance().SetLoadingSubScene(true);
        waitLayer_ = LoadingMaskLayerController.Create();
        UIManager.GetInstance().CreateTopLayer(waitLayer_.transform);
        btnTitle.battle.text = LanguageManager.GetInstance().GetText("basic_panel_deck_title");
        xOrderGameObject.SetActive(true);
        yOrderGameObject.SetActive(false);
        StartCoroutine(LoadShipInsideModel());
    }

    /// <summary>
    /// 直接换岛屿才调用
    /// </summary>
    public void OnShipInsideScene()
    {
        // Switches to the ship interior only when not already there; input masking is released in
        // both cases.
        if (!HTSceneManager.GetInstance().IsShipInside())
        {
           EnterShip();
        }
        UIManager.GetInstance().SetIsMaskInput(false);
    }

    public void ChatRefresh()
    {
        // Each call starts a new ChatRefreshCallback coroutine, which in turn ends by calling this
        // again.
        this.StartCoroutine(ChatRefreshCallback());
    }


    /// <summary>
    /// Rebuilds the mini chat only when ChatManager reports new chat. Old items are ended and the
    /// list cleared, then one item is created per entry of GetMiniChatData with a descending name:
    /// three chats become 100000, 099999 and 099998. It waits 5 seconds, repositions the table
    /// again if it rebuilt, and schedules the next round.
    /// </summary>
    public IEnumerator ChatRefreshCallback()
    {
        bool shouldRefresh = ChatManager.GetInstance().HasNewChat();
        if (shouldRefresh)
        {
            // Remove.
            foreach (ChatContentListItemController item in chatData_)
            {
                item.End();
            }
            chatData_.Clear();

            // Add.
            List<ChatInfo> newChats = ChatManager.GetInstance().GetMiniChatData();
            // Counting down from 100000 keeps every name six digits wide for the
            // CHAT_CONTENT_NAME_FORMAT pattern.
            int index = 100000;
            foreach (ChatInfo chat in newChats)
            {
                chatData_.Add(ChatContentListItemController.Create(chat, string.Format(CHAT_CONTENT_NAME_FORMAT, index), chatTable.gameObject));
                --index;
            }
            // Asks UITable to lay out the new items.
            chatTable.repositionNow = true;
        }

        // Sets the polling interval; the reposition after the wait runs only in rounds that
        // rebuilt the items.
        yield return new WaitForSeconds(5.0f);
        if (shouldRefresh)
            chatTable.Reposition();
        ChatRefresh();
    }
    
    public void ShowChat()
    {
        NGUITools.SetActive(chatObject, true);
    }

    public void HideChat()
    {
        NGUITools.SetActive(chatObject, false);
    }

    /// <summary>
    /// 关闭导航栏
    /// </summary>
    public void NavClose()
    {
        // Returns at once when already closed, which is the case before the first NavOpen.
        if(isClose_)
        {
            return;
        }
        isClose_ = true;
        // Clearing this at once makes DetectTask and DetectFriendMsg return false while the bar
        // closes.
        isShowShine_ = false;


        // Shrinks xOrder's X scale to 0 over 0.6 s with EaseInBack and fades each icon widget's
        // alpha to 0 over the same time.
        TweenParms parms = new TweenParms();
        parms.Prop("localScale", new Vector3(0, 1, 1));
        parms.Ease(EaseType.EaseInBack);
        HOTween.To(xOrderGameObject.transform, 0.6f, parms).Play();
        for(int i = 0; i < iconWidgets.Length; ++i)
        {
            Color c = iconWidgets[i].color;
            c.a = 0;
            parms = new TweenParms();
            parms.Prop("color", c);
            parms.Ease(EaseType.Linear);
            HOTween.To(iconWidgets[i], 0.6f, parms).Play();
        }
        // DelayShow waits the same 0.6 s as the tweens before activating contentObj.
        StartCoroutine(DelayShow());
    }

    public IEnumerator DelayShow()
    {
        // The wait matches the nav tween length.
        yield return new WaitForSeconds(0.6f);
        NGUITools.SetActive(contentObj.gameObject, true);
    }

    /// <summary>
    /// 打开导航栏
    /// </summary>
    public void NavOpen()
    {
        // Returns at once when already open; the first call succeeds because isClose_ starts true.
        if(!isClose_)
        {
            return;
        }
        isClose_ = false;
        TweenParms parms = new TweenParms();
        parms.Prop("localScale", new Vector3(1, 1, 1));
        parms.Ease(EaseType.EaseOutBack);
        // isShowShine_ is set only when this scale tween completes, so the shine detectors start
        // only after the bar is fully open.
        parms.OnComplete(NavOpenCallback);
        HOTween.To(xOrderGameObject.transform, 0.6f, parms).Play();

        for(int i = 0; i < iconWidgets.Length; ++i)
        {
            Color c = iconWidgets[i].color;
            c.a = 1;
            parms = new TweenParms();
            parms.Prop("color", c);
            parms.Ease(EaseType.Linear);
            HOTween.To(iconWidgets[i], 0.6f, parms).Play();
        }
    }


    /// <summary>
    /// 抖动导航栏
    /// </summary>
    void NavOpenCallback()
    {
        // Lets DetectTask and DetectFriendMsg report true from now on.
        isShowShine_ = true;
    }

    public void OnMoneyToCoin()
    {
        MoneyToCoinController.Create();
    }
    public void OnBuyPP()
    {
        // Refuses when current power plus MaxPhysicalPower would exceed MaxPhysical; for example
        // 90 + 30 > 100 shows the tip and opens nothing.
        if (PlayerInfo.GetInstance().GetPhysicalPower() + GlobalConfigManager.MaxPhysicalPower > GlobalConfigManager.MaxPhysical)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_buy_pp_than_max"));
            return;
        }
        GUIHelpManager.GetInstance().ShowBuyPhysicalPower();
    }

    public void OnCheat()
    {
        // Loads and instantiates the cheat panel prefab only in develop mode.
        if (SystemConstant.DEVELOP_MODE)
        {
            Instantiate(Resources.Load("GUI/CheatPanel"));
        }
    }

    public void OnLog()
    {
        // Like the other CanTouch-guarded handlers, it does nothing while GameManager blocks
        // touches; it opens the HELP_TAB page and plays the task sound.
        if (!GameManager.GetInstance().CanTouch())
        {
            return;
        }
        NavigatorManager.GetInstance().OpenPage(NavigatorManager.HELP_TAB);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageTask);
    }


    public void OnNotice()    
    {   
    }

    public void OnTempOp()
    {
    }

    public void OnEnterSkills()
    {
        if(!GameManager.GetInstance().CanTouch())
        {
            return;
        }
        NavigatorManager.GetInstance().OpenPage(NavigatorManager.SKILL_TAB);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
    }
    public void OnEnterArena()
    {
        // The level check runs before the built check, and both tips name the function through the
        // config's functionLocalName_; the same cabin id 2002 controls the arena button in Start.
        CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(2002);
        string curCabinName = LanguageManager.GetInstance().GetText(config.functionLocalName_);
        if (PlayerInfo.GetInstance().GetLevel() < config.level_)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), config.level_, curCabinName));
            return;
        }
 
        if (!CabinManager.GetInstance().IsOpenFunction(2002))
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"), curCabinName));
            return;
        }
        ArenaController.Create();
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageArena);

    }
    /// <summary>
    /// target is ignored.
    /// </summary>
    public void OnUserInfo(GameObject target)
    {
        UserInfoController.Create();
    }

    public void OnStory()
    {
        MapController.Create();
    }

    public void OnHelp()
    {
        if (!GameManager.GetInstance().CanTouch())
        {
            return;
        }
        HelpController.Create();
    }

    public void OnFriend()
    {
        if (!GameManager.GetInstance().CanTouch())
        {
            return;
        }
        UITabsComponent.Create("GUI/Friend/MySocialTabPanel");

    }

    public void OnOption()
    {
        if (!GameManager.GetInstance().CanTouch())
        {
            return;
        }
        VelneViaOptionController.Create();
    }

    public void OnSailor()
    {
        if (!GameManager.GetInstance().CanTouch())
        {
            return;
        }

        // Blocks the sailor tab when the current ship has no sailors.
        if (PlayerInfo.GetInstance().GetCurShip().GetSailorCount() == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_no_sailor_hire"));
            return;
        }
        SailorTabController.Create();
    }

    public void OnChat()
    {
        // The chat dialog calls CloseCheatInput back, which repositions the mini chat table;
        // DelayShow also reactivates contentObj after 0.6 s.
        ChatController chat = ChatController.Create();
        chat.SetCallBack(CloseCheatInput);
        StartCoroutine(DelayShow());

    }

    private void CloseCheatInput()
    {
        chatTable.Reposition();
    }

    public void OnRob()
    {
        // Uses the same level threshold as Start's rob check; the tip's formatted text is wrapped
        // in COLOR_FORMAT.
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfPillage)
       {
           WeakTipController.Create(string.Format(COLOR_FORMAT, string.Format(LanguageManager.GetInstance().GetText("dialog_rob_no_enough_level"), GlobalConfigManager.BaseLevelOfPillage)));
           return;
       }
       RobTabController.Create();
    }
    public void OnGift()
    {
        GiftController.Create();
    }

    public void OnShop()
    {
        ShopController.Create();
    }

    public void OnVipGift()
    {
        VIPRewardController.Create();
    }

    public void OnDailyTask()
    {
        DailyTaskController.Create();
    }

    public void OnMainTask()
    {
        MainTaskController.Create();
    }

    public void OnFirstPay()
    {
        FirstPayController.Create();
    }

    public void OnPayEvent()
    {
    }

    public void OnWonAct()
    {
        UITabsComponent.Create("GUI/WonderfulActivityPanel");
    }

    public void OnAllRewardPackage()
    {
        UITabsComponent.Create("GUI/AllRewardPackage/AllRewardPackagePanel");
    }

    public void OnExtendInfo()
    {
        // Chooses the clip from the current state before flipping it, plays it by name on
        // armamentExtendObj's legacy Animation, and lets DelayRefresh swap the arrow sprite once
        // the clip ends. The box info is switched at once to the new state.
        AnimationClip animationClip;
		if (isExtended_)
		{
            animationClip = shrinkAnimation;
		}
		else
		{
            animationClip = extendAnimation;
        }
        armamentExtendObj.animation.Play(animationClip.name);
        isExtended_ = !isExtended_;
        StartCoroutine(DelayRefresh(animationClip));

        NGUITools.SetActive(boxInfoGameObject, isExtended_);
    }


    public void OnDivine()
    {
        // Same level-then-built checks as OnEnterArena, against cabin id 2012.
        CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(2012);
        string curCabinName = LanguageManager.GetInstance().GetText(config.functionLocalName_);
        if (PlayerInfo.GetInstance().GetLevel() < config.level_)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), config.level_, curCabinName));
            return;
        }

        if (!CabinManager.GetInstance().IsOpenFunction(2012))
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"), curCabinName));
            return;
        }

        DivineController.Create();
    }

    public void OnEndless()
    {
        // Same checks again, against cabin id 2009.
        CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(2009);
        string curCabinName = LanguageManager.GetInstance().GetText(config.functionLocalName_);
        if (PlayerInfo.GetInstance().GetLevel() < config.level_)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), config.level_, curCabinName));
            return;
        }

        if (!CabinManager.GetInstance().IsOpenFunction(2009))
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"), curCabinName));
            return;
        }

        EndlessSeaController.Create();
    }

    public void OnSociety()
    {
        SocietyController.Create();
    }

    public void OnHidePlayerInfo()
    {
        // Only collapses; it does nothing when the box is already closed.
        if (isExtended_)
        {
            armamentExtendObj.animation.Play(shrinkAnimation.name);
            isExtended_ = false;
            StartCoroutine(DelayRefresh(shrinkAnimation));
            NGUITools.SetActive(boxInfoGameObject, false);
        }
    }


    /// <summary>
    /// Reads isExtended_ after the clip length, so toggling twice during one animation leaves the
    /// sprite matching the latest state.
    /// </summary>
    public IEnumerator DelayRefresh(AnimationClip animationClip)
    {
        yield return new WaitForSeconds(animationClip.length);
        if (isExtended_)
        {
            extendSprite.spriteName = upBtnSprite.spriteName;
        }
        else
        {
            extendSprite.spriteName = downBtnSprite.spriteName;
        }
    }

    public void OnPlayerDetail(GameObject target)
    {
    }

    public void OnCoinDetail(GameObject target)
    {
        // The localized template receives capacity then current coin; UnEscapeJavascriptString
        // turns escape sequences in the text into real characters before the light tip is shown at
        // the tapped object.
        string labelString = string.Format(LanguageManager.GetInstance().GetText("light_tip_coin_detail"), PlayerInfo.GetInstance().GetCoinCapacity(), PlayerInfo.GetInstance().GetCoin());
        LightTipController.Create(MiniJson.JsonUtility.UnEscapeJavascriptString(labelString), 20, target.transform.position);
    }

    public void OnMoneyDetail(GameObject target)
    {
        string labelString = string.Format(LanguageManager.GetInstance().GetText("light_tip_money_detail"), PlayerInfo.GetInstance().GetMoney());
        LightTipController.Create(MiniJson.JsonUtility.UnEscapeJavascriptString(labelString), 16, target.transform.position);
    }

    public void OnFameDetail(GameObject target)
    {
        // Fame comes from the society info rather than PlayerInfo.
        int curFame = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyFame();
        string labelString = string.Format(LanguageManager.GetInstance().GetText("light_tip_fame_detail"), curFame);
        LightTipController.Create(MiniJson.JsonUtility.UnEscapeJavascriptString(labelString), 20, target.transform.position);
    }

    public void OnWorkerDetail(GameObject target)
    {
        // The template receives builder count then building count.
        string labelString = string.Format(LanguageManager.GetInstance().GetText("light_tip_worker_detail"), PlayerInfo.GetInstance().GetBuilderNum(), PlayerInfo.GetInstance().GetBuildingCount());
        LightTipController.Create(MiniJson.JsonUtility.UnEscapeJavascriptString(labelString), 16, target.transform.position);
    }

    public void OnShieldDetail(GameObject target)
    {
        // Integer division by 60: a difference of 150 gives 2, while anything under 60, including
        // an already expired shield, gives 0 and shows the not-defended tip.
        long shieldTime = (PlayerInfo.GetInstance().GetShiledTime() - GameManager.GetInstance().GetCurrentTime()) / 60;
        if (shieldTime > 0)
        {
            LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_defend_detail"), shieldTime),
                18,
                target.transform.position);
        }
        else
        {
            LightTipController.Create(LanguageManager.GetInstance().GetText("light_tip_not_defend_detail"),
                18,
                target.transform.position);
        }
    }

    /// <summary>
    /// target is ignored; ShowDiscountPromotion also calls this to open the dialog.
    /// </summary>
    public void OnDisCount(GameObject target)
    {
        DiscountPromotionController.Create();
    }

    public void DisplayGiftButton()
    {
        // Showing or hiding a slot always ends with ShowBtnObj so the remaining slots close ranks.
        btnObjs[giftBtn].SetActive(true);
        ShowBtnObj();
    }

    public void HideGiftButton()
    {
        btnObjs[giftBtn].SetActive(false);
        ShowBtnObj();
    }

    public void DisplayDailyTaskButton()
    {
        // With the daily task button shown, the pay-event and notice buttons move to topPos4 and
        // topPos3; HideDailyTaskButton moves each back one slot.
        payEventButtonObj.transform.localPosition = SpritePosConfig.topPos4;
        noticeButtonObj.transform.localPosition = SpritePosConfig.topPos3;
    }

    public void HideDailyTaskButton()
    {
        payEventButtonObj.transform.localPosition = SpritePosConfig.topPos3;
        noticeButtonObj.transform.localPosition = SpritePosConfig.topPos2;
    }

    void DisplayFirstPayButton()
    {
        btnObjs[firstPayBtn].SetActive(true);
        ShowBtnObj();
    }

    public void DisplayMainTaskButton()
    {
        NGUITools.SetActive(mainTaskButtonObj, true);
    }

    public void HideMainTaskButton()
    {
        NGUITools.SetActive(mainTaskButtonObj, false);
    }

    public void DisplayMainTaskUnStartState()
    {
        // Unstarted and started states are handled identically: all three markers are hidden, and
        // the finish marker returns only at level 15 or below.
        NGUITools.SetActive(mainTaskLogObj, false);
        NGUITools.SetActive(mainTaskStartObj, false);
        NGUITools.SetActive(mainTaskFinishObj, false);
        if(PlayerInfo.GetInstance().GetLevel() <= 15)
        {
            NGUITools.SetActive(mainTaskFinishObj, true);
        }
    }

    public void DisplayMainTaskStartState()
    {
        NGUITools.SetActive(mainTaskLogObj, false);
        NGUITools.SetActive(mainTaskStartObj, false);
        NGUITools.SetActive(mainTaskFinishObj, false);
        if (PlayerInfo.GetInstance().GetLevel() <= 15)
        {
            NGUITools.SetActive(mainTaskFinishObj, true);
        }
    }

    public void DisplayMainTaskFinishState()
    {
        // Shows the log and finish markers and hides the start marker.
        NGUITools.SetActive(mainTaskLogObj, true);
        NGUITools.SetActive(mainTaskStartObj, false);
        NGUITools.SetActive(mainTaskFinishObj, true);
    }

    public void HideFirstPayButton()
    {
        btnObjs[firstPayBtn].SetActive(false);
        ShowBtnObj();
    }

    /// <summary>
    /// Walks btnObjs in index order and gives each active slot the next entry of
    /// SpritePosConfig.pos. If slots 1, 2 and 4 are active they get pos[0], pos[1] and pos[2];
    /// inactive slots keep their old position. activeSelf reads each slot's own flag, whatever its
    /// parents' state.
    /// </summary>
    private void ShowBtnObj()
    {
        int allBtnNum = 0;
        for (int i = 0; i < btnObjs.Length; ++i)
        {
            if (btnObjs[i].activeSelf)
            {
                btnObjs[i].transform.localPosition = SpritePosConfig.pos[allBtnNum];
                allBtnNum++;
            }
        }
    }

    /// <summary>
    /// True when an activity is open or the session has a discount.
    /// </summary>
    private bool DetectPayEvent()
    {
        return SessionManager.GetInstance().IsOpenActivity() || SessionManager.GetInstance().HasDiscount();
    }
    private void DoShowPayEvent(bool newState)
    {
        if (newState)
        {
            NGUITools.SetActive(payEventIcon.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(payEventIcon.gameObject, false);
        }
    }

    private bool DetectWondful()
    {
        return SessionManager.GetInstance().HasNewActivity();
    }

    /// <summary>
    /// A new activity loops payEventAnimation on the icon sprite; otherwise the animation is
    /// stopped only if it is playing.
    /// </summary>
    private void DoShowWondful(bool newState)
    {
        if (newState)
        {
            payEventIconSprite.animation[payEventAnimation.name].wrapMode = WrapMode.Loop;
            payEventIconSprite.animation.Play(payEventAnimation.name);
        }
        else if (payEventIconSprite.animation.isPlaying)
        {
            payEventIconSprite.animation.Stop();
        }
    }

    bool DetectTask()
    {
        // Needs the nav bar fully open as well as a task reward to show.
        return isShowShine_ && TaskManager.GetInstance().IsShowReward();
    }

    /// <summary>
    /// Adds a shine prefab under taskTrans named "shine"; the false branch finds that child by the
    /// same name and destroys it, so the name links the two branches.
    /// </summary>
    void DoShowTask(bool newState)
    {
        if (newState)
        {
            GameObject preObj = HTUtility.BuildPrefab(preShineAnimSprite, taskTrans);
            preObj.name = "shine";
        }
        else
        {
            Transform shineTrans = taskTrans.FindChild("shine");
            if (null != shineTrans)
            {
                Destroy(shineTrans.gameObject);
            }
        }
    }

    bool DetectFriendMsg()
    {
        // True only with the bar fully open and a new friend message or request.
        return isShowShine_ && (FriendManager.GetInstance().HasNewMsg() || FriendManager.GetInstance().HasNewRequest());
    }


    void DoShowFriendMsg(bool newState)
    {
    }

    bool DetectVip()
    {
        // Asks PlayerInfo whether the player's current VIP level has a reward.
        return PlayerInfo.GetInstance().HasVipReward(PlayerInfo.GetInstance().GetVipLevel());

    }
    /// <summary>
    /// Same shine add and remove by child name as DoShowTask, but under vipTrans.
    /// </summary>
    void DoShowVip(bool newState)
    {
        if (newState)
        {
            GameObject preObj = HTUtility.BuildPrefab(preShineAnimSprite, vipTrans);
            preObj.name = "shine";
        }
        else
        {
            Transform shineTrans = vipTrans.FindChild("shine");
            if (null != shineTrans)
            {
                Destroy(shineTrans.gameObject);
            }
        }
    }

    public void DisplayNTagLogObj()
    {
        NGUITools.SetActive(nTagLogObj, true);
    }

    public void HideNTagLogObj()
    {
        NGUITools.SetActive(nTagLogObj, false);
    }

    void DoShowAchieve(bool state)
    {
        NGUITools.SetActive(logIcon.gameObject, state);
    }


    bool DetectPromotion()
    {
        // Reads the flag that Start may set for the first-pay promotion.
        return PlayerInfo.GetInstance().GetPromotion();
    }

    /// <summary>
    /// Toggles the promotion slot and repacks the slot layout.
    /// </summary>
    void DoShowPromotion(bool newState)
    {
        if (newState)
        {
            btnObjs[promotionBtn].SetActive(true);
        }
        else
        {
            btnObjs[promotionBtn].SetActive(false);
        }
        ShowBtnObj();
    }

    public void OnPromotion(GameObject go)
    {
        NewPromotionController.Create();
    }

    public void ShowArenaObj()
    {
        NGUITools.SetActive(arenaTrans.gameObject, true);
    }

    public void HideArenaObj()
    {
        NGUITools.SetActive(arenaTrans.gameObject, false);
    }

    public void ShowEndlessObj()
    {
        NGUITools.SetActive(endlessObj.gameObject, true);
    }

    public void HideEndlessObj()
    {
        NGUITools.SetActive(endlessObj.gameObject, false);
    }

    public void ShowDivineObj()
    {
        NGUITools.SetActive(divineObj.gameObject, true);
    }

    public void HideDivineObj()
    {
        NGUITools.SetActive(divineObj.gameObject, false);
    }

    public void ShowRobObj()
    {
        NGUITools.SetActive(robObj.gameObject, true);
    }

    public void HideRobObj()
    {
        NGUITools.SetActive(robObj.gameObject, false);
    }


    /// <summary>
    /// Toggles the seven-day slot from IsOpenSevenDay and repacks the layout.
    /// </summary>
    void DoShowSevenDay(bool newState)
    {
        if (newState)
        {
            btnObjs[sevenDayBtn].SetActive(true);
        }
        else
        {
            btnObjs[sevenDayBtn].SetActive(false);
        }
        ShowBtnObj();
    }

    bool DetectSevenDay()
    {
        return PlayerInfo.GetInstance().IsOpenSevenDay();
    }

    void DoShowSailor(bool newState)
    {
        if (newState)
        {
            NGUITools.SetActive(nTagSailorObj, true);
        }
        else
        {
            NGUITools.SetActive(nTagSailorObj, false);
        }
    }

    public void OnInvite()
    {
        SocialManager.GetInstance().InviteFriends();
    }

    #region 七天大礼包
    public void OnSevenDay()
    {
        SevenDayTopUpController.Create();
    }
    #endregion

    public void OnHalloween()
    {
        // Halloween opens only at the required level, and the tip states that level.
        if (!HalloweenManager.GetInstance().IsOpenLevel())
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_open_level.ToString()), GlobalConfigManager.halloweenOpenLevel));
            return;
        }
        HalloweenPumpkinController.Create();
    }

    void DoShowSkillTab(bool newState)
    {
        if (newState)
        {
            NGUITools.SetActive(nTagSkillObj, true);
        }
        else
        {
            NGUITools.SetActive(nTagSkillObj, false);
        }
    }

    void DoShowFriendTab(bool newState)
    {
        if (newState)
        {
            NGUITools.SetActive(nTagFriendObj, true);
        }
        else
        {
            NGUITools.SetActive(nTagFriendObj, false);
        }
    }

    private bool DetectDiscount()
    {
        // True only when PlayerInfo has the discount open and the platform is not the GameView
        // platform.
        bool state = false;
        if (PlayerInfo.GetInstance().IsOpenDiscount() && !GamePlatform.GetInstance().IsGameViewPlatform())
        {
            state = true;
        }
        return state;
    }

    void DoShowDiscount(bool state)
    {
        // Toggles the discount slot through NGUITools and repacks the layout.
        if (state)
        {
            NGUITools.SetActive(btnObjs[discountBtn], true);
        }
        else
        {
            NGUITools.SetActive(btnObjs[discountBtn], false);
        }
        ShowBtnObj();
    }

    void DoShowAllReward(bool state)
    {
        if (state)
        {
            NGUITools.SetActive(allRewardRedtipObj, true);
        }
        else
        {
            NGUITools.SetActive(allRewardRedtipObj, false);
        }
    }

    public void ShowShopEffect()
    {
        NGUITools.SetActive(shopEffectObj.gameObject, true);
    }

    public void HideShopEffect()
    {
        NGUITools.SetActive(shopEffectObj.gameObject, false);
    }

    public void ShowStoryEffect()
    {
        NGUITools.SetActive(nTagStoryObj, true);
    }

    public void HideStoryEffect()
    {
        NGUITools.SetActive(nTagStoryObj, false);
    }

    public void OpenGameCenter()
    {
        // A player who explicitly signed out before is logged in with the reconnect mode, anyone
        // else with the normal connect mode; the achievements view is opened in both cases.
        if (SessionManager.GetInstance().IsExplicitSignOutGameCenter())
            MobileSDK.LoginGameCenter(MobileSDK.GAME_CENTER_LOGIN_RECONNECT); // 重连
        else
            MobileSDK.LoginGameCenter(MobileSDK.GAME_CENTER_LOGIN_CONNECT);

        MobileSDK.OpenGameCenter(AccountType.GameCenterAchievements, null);
    }

    public void DoShowGamecenter(bool state)
    {
        // Logged in: the "android_game_login_no" sprite with the collider enabled; logged out: the
        // "android_game_login" sprite with the collider disabled.
        if (state)
        {
            NGUIUtility.SetSprite("android_game_login_no", gamecenterLogin.transform);
            HTUtility.EnableCollider(gamecenterLogin.transform);
        }
        else
        {
            NGUIUtility.SetSprite("android_game_login", gamecenterLogin.transform);
            HTUtility.DisEnableCollider(gamecenterLogin.transform);
        }
    }

    bool DetectHalloween()
    {
        return HalloweenManager.GetInstance().IsHalloweenInTime();
    }

    /// <summary>
    /// Toggles the Halloween slot, index 7, from IsHalloweenInTime and repacks the layout.
    /// </summary>
    void DoShowHalloween(bool state)
    {
        NGUITools.SetActive(btnObjs[helloween], state);
        ShowBtnObj();
    }

    IEnumerator ShowMaxGift()
    {
        // Every 900 seconds, if more than 80 gifts are held, a top tip is shown; the coroutine
        // then starts a fresh copy of itself.
        yield return new WaitForSeconds(900);
        if (GiftManager.GetInstance().GetGiftCount() > 80)
        {
            TopTipController.Create(LanguageManager.GetInstance().GetText("dialog_gift_than_100_auto_get"));
        }
        StartCoroutine(ShowMaxGift());
    }

    public void OnPet()
    {
        // The pet panel opens only at OpenPetLevel or above.
        if(PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.OpenPetLevel)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_open_pet_level_enough"), GlobalConfigManager.OpenPetLevel));
            return;
        }
        PetPanel.Create(1);
    }

    /// <summary>
    /// 海图引导
    /// </summary>
    public void OnNavigation()
    {
        NavigationController.Create();
    }

    /// <summary>
    /// Sets the two navigation tags, one for each navigation button, to the same state.
    /// </summary>
    public void DoShowNavigationRed(bool state)
    {
        NGUITools.SetActive(nTagNavigationObjS.gameObject, state);
        NGUITools.SetActive(nTagNavigationObjD.gameObject, state);
    }
}
