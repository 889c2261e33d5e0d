/*
 * Scene behaviour for a business cabin that produces coins. Init builds a coin tip, and Update
 * re-checks each frame whether collection is possible, showing or hiding the tip and tinting it
 * when the player's coins are full. Start registers certain cabin indexes with RedTipManager.
 * Selecting the cabin collects, steals from a visited friend's cabin, or opens the cabin panel. A
 * collection reply resets the business start time, which closes collection again until the
 * threshold passes.
 */
using System;
using System.Collections;
using UnityEngine;

public class BusinessCabinBehavior : WorkingCabinBehavior
{
    /// <summary>
    /// Prefab built in Init as the coin tip. COIN_TIP_PATH is the floating amount that
    /// MoneyAnimation shows.
    /// </summary>
    private const string tipObjPath = "NewCabin/Tips/Tip";

    private static string COIN_TIP_PATH = "NewCabin/Tips/CoinTip";

    /// <summary>
    /// Prefab that DoShowRedTip instantiates. It later finds its clone by the name Unity gives
    /// instances, "RedTip(Clone)".
    /// </summary>
    private const string RED_TIP_PATH = "NewCabin/Tips/RedTip";

    private GameObject tipCoin_;

    private VarDetect barFreeDetect_;

    private VarDetect societyApplyDetect_;

    private VarDetect ArmamentStepDetect_;

    public override void Init(CabinInfo info)
    {
        base.Init(info);
        tipCoin_ = HTUtility.BuildPrefab(tipObjPath, transform);
        // The initial visibility follows the same rule that Update keeps applying each frame.
        if (CheckCollectingAvailable())
        {
            tipCoin_.SetActive(true);
        }
        else
        {
            tipCoin_.SetActive(false);
        }
    }

    private void Start()
    {
        if (!FriendManager.GetInstance().IsFriendPeepMode())
        {
            // The cabin index is compared with three GlobalConfig constants, and on a match this
            // object is registered with RedTipManager. Nothing is registered in friend peep mode.
            if (cabinInfo_.GetIndex() == GlobalConfig.CABIN_BAR_TYPE)
            {
                RedTipManager.GetInstance().AddCabinType(GlobalConfig.CABIN_BAR_TYPE, gameObject);
            }
            if (cabinInfo_.GetIndex() == GlobalConfig.CABIN_ARMAMENT_TYPE)
            {
                RedTipManager.GetInstance().AddCabinType(GlobalConfig.CABIN_ARMAMENT_TYPE, gameObject);
            }
            if (cabinInfo_.GetIndex() == GlobalConfig.CABIN_SOCIETY_TYPE)
            {
                RedTipManager.GetInstance().AddCabinType(GlobalConfig.CABIN_SOCIETY_TYPE, gameObject);
            }
        }
    }

    /// <summary>
    /// The order of the checks matters: peep mode first, then guide steps, then elapsed time. In
    /// peep mode a steal is possible only on a non-system friend's cabin marked steal, and the
    /// owner must be a friend when FriendOnlyStealAvailable is above 0. During the guide, select
    /// and talk steps block collection, and the collect-coin step allows it regardless of time.
    /// Otherwise more than 600 must have passed since the business start time; for example, start
    /// 1000 and now 1601 gives true, while now 1600 gives false.
    /// </summary>
    private bool CheckCollectingAvailable()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            if (FriendManager.GetInstance().IsSystemFriend())
            {
                return false;
            }
            if (!FriendManager.GetInstance().IsFriend() && GlobalConfigManager.FriendOnlyStealAvailable > 0)
            {
                return false;
            }
            if (cabinInfo_.IsSteal())
            {
                return true;
            }
            return false;
        }
        if (GuideManager.GetInstance().IsWorking())
        {
            if (GuideManager.GetInstance().IsSelectCabinAction() || GuideManager.GetInstance().IsTalkAction())
            {
                return false;
            }
            if (GuideManager.GetInstance().IsCollectCoinAction())
            {
                return true;
            }
        }
        if (cabinInfo_ == null)
        {
            BJDebug.LogError("cabin info is ");
            return false;
        }
        long elapsed = GameManager.GetInstance().GetCurrentTime() - cabinInfo_.GetBusinessStartTime();
        if (elapsed > 600)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// In peep mode a tap only steals, and only when a steal is allowed. Otherwise, a collectable
    /// cabin with full coins shows a notice and then falls into the branch that opens the panel. A
    /// collectable cabin with room collects, or during the guide plays the animation with
    /// ASSIST_COLLECT_COIN and sends no request.
    /// </summary>
    protected override void SelectImpl()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            if (CheckCollectingAvailable())
            {
                FriendSelectImpl();
            }
            return;
        }
        if (CheckCollectingAvailable() && PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
        }
        if (CheckCollectingAvailable() && !PlayerInfo.GetInstance().IsCoinFull())
        {
            if (GuideManager.GetInstance().IsWorking())
            {
                MoneyAnimation(GuideManager.ASSIST_COLLECT_COIN);
            }
            else
            {
                CollectCoin();
            }
        }
        else
        {
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
            GameObject panelObj = null;
            // The panel depends on the cabin type: bigBusiness opens BigBusinessCabinController
            // and business opens BusinessCabinController. During the guide, the panel is pushed
            // onto the navigator UI stack.
            if (cabinInfo_.GetCabinType() == CabinType.bigBusiness)
            {
                panelObj = BigBusinessCabinController.Create(this).gameObject;
            }
            else if (cabinInfo_.GetCabinType() == CabinType.business)
            {
                panelObj = BusinessCabinController.Create(this).gameObject;
            }
            if (GuideManager.GetInstance().IsWorking())
            {
                NavigatorManager.GetInstance().PushUI(panelObj);
            }
        }
    }

    private void FriendSelectImpl()
    {
        // The request names this cabin's index and the visited friend's social id; the success and
        // failure replies go to the two handlers below.
        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_STEAL, FetchTributeSuccess, FetchTributeFailed);
        socketNetCommand.AddField("cabinIndex", cabinInfo_.GetIndex());
        socketNetCommand.AddField("fGpId", FriendManager.GetInstance().GetFriendSocialId());
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    private void FetchTributeSuccess(MiniJson.JsonValue json)
    {
        // The steal flag is cleared at once, so CheckCollectingAvailable hides the tip and blocks
        // a second steal.
        cabinInfo_.SetSteal(false);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.CollectCoin);
        GameObject prefab = CabinFactory.GetInstance().GetMakeMoney();
        HTUtility.BuildPrefab(prefab, transform);
        StartCoroutine(DelayStealTip(json));
    }

    /// <summary>
    /// A negative addFriendshipPoint shows the friendship cap tip immediately. After half a second,
    /// a null addCoin shows the nothing-stolen tip; otherwise the currency in the reply is applied.
    /// </summary>
    private IEnumerator DelayStealTip(MiniJson.JsonValue collectJson)
    {
        int friendshipPoint = collectJson.Get("addFriendshipPoint").GetInt();
        if (friendshipPoint < 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_tip_get_friendshippoint_max"));
        }
        yield return new WaitForSeconds(0.5f);
        if (collectJson.Get("addCoin").IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_coin_stolen_tip.ToString()));
        }
        else
        {
            NetUtility.ProcessCurrency(collectJson, true);
        }
    }

    private void FetchTributeFailed(MiniJson.JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        // Only FRIEND_COIN_MAX gets a message; other failure codes stay silent here.
        if (statusCode == NetStatusCode.FRIEND_COIN_MAX)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_tip_friend_coin_max"));
        }
    }

    /// <summary>
    /// Runs every frame. While collection is possible, the tip uses a tinted color when the
    /// player's coins are full outside peep mode, and plain white otherwise.
    /// </summary>
    private void Update()
    {
        if (CheckCollectingAvailable())
        {
            tipCoin_.SetActive(true);
            if (PlayerInfo.GetInstance().IsCoinFull() && !FriendManager.GetInstance().IsFriendPeepMode())
            {
                tipCoin_.renderer.material.SetColor("_Color", new Color(0.7019608f, 0.08235294f, 0.08235294f));
            }
            else
            {
                tipCoin_.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f));
            }
        }
        else
        {
            tipCoin_.SetActive(false);
        }
    }

    public override void InitName()
    {
        // Sets the name and level in the business color. For Chinese, it adds a prop prefab
        // labeled with the first bonus prop's short localized name and colored by its prop type,
        // which needs GetBonuses to have at least one entry.
        SetName(GetInformationSource().GetNameText(), cabinInfo_.GetLevel().ToString(), ColorsFactory.GetInstance().businessColor);
        if (LanguageManager.GetInstance().IsChinese())
        {
            GameObject propObj = HTUtility.BuildPrefab(CabinFactory.GetInstance().GetPreCabinProp(cabinInfo_), transform);
            ObjectContainer container = propObj.GetComponent<ObjectContainer>();
            BattlePropInfo battlePropInfo = cabinInfo_.GetBonuses()[0];
            string propName = LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalShortName(battlePropInfo.GetPropType()));
            NGUIUtility.SetLabelText(propName, container.gameObjs[0].transform);
            Color porpColor = CabinFactory.GetInstance().GetPorpColor(battlePropInfo.GetPropType());
            NGUIUtility.SetWidgetColor(porpColor, container.gameObjs[0].transform);
        }
    }

    public void CollectCoin()
    {
        BJDebug.Log("collect coin ");
        // Only the cabin index is sent; OnCollectCoin takes the coin amount from the reply.
        SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_COLLECT_CABIN, OnCollectCoin);
        socketNetCommand.AddField("index", cabinInfo_.GetIndex());
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    private void OnCollectCoin(MiniJson.JsonValue collectJson)
    {
        int addCoin = collectJson.Get("addCoin").GetInt();
        NetUtility.ProcessCurrency(collectJson);
        // Resetting the start time to now makes CheckCollectingAvailable false until more than 600
        // passes again. The cast narrows the current time to int.
        cabinInfo_.SetBusinessStartTime((int)GameManager.GetInstance().GetCurrentTime());
        MoneyAnimation(addCoin);
    }

    /// <summary>
    /// Plays the collect sound, floats the coin amount over the cabin and builds the money effect.
    /// Both real collection and the guide path use it, the guide with a fixed amount.
    /// </summary>
    private void MoneyAnimation(int coin)
    {
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.CollectCoin);
        TipController.Create(COIN_TIP_PATH, gameObject, new Vector3(0f, 0f, 0f), coin.ToString(), 0f);
        GameObject prefab = CabinFactory.GetInstance().GetMakeMoney();
        HTUtility.BuildPrefab(prefab, transform);
    }

    /// <summary>
    /// Adds a red tip when newState is true and none exists, or removes the existing one when
    /// newState is false. Detaching before Destroy means a Find in the same frame no longer sees
    /// the tip, because Destroy completes only at the end of the frame.
    /// </summary>
    private void DoShowRedTip(bool newState)
    {
        Transform redTip = transform.Find("RedTip(Clone)");
        if (newState)
        {
            if (redTip == null)
            {
                HTUtility.BuildPrefab(RED_TIP_PATH, transform);
            }
        }
        else if (redTip != null)
        {
            redTip.parent = null;
            UnityEngine.Object.Destroy(redTip.gameObject);
        }
    }
}
