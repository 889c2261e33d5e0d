/*
 * Runs the slot machine screen. Init builds the reward list, readies the reel groups, labels the
 * multiplier buttons and asks the server for the free spin count. OnSpin sends the chosen
 * multiplier, and OnSpinSuccess turns the returned reward id into one number per reel and starts
 * each reel. Coroutines then wait for the reels and any reward light animation to finish before
 * BackToNormal settles the currency and the lights go back to normal. Free spins limit the player
 * to the default multiplier, and Update polls coin and score whenever no animation is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// Serializable so its fields can be set in the Inspector; time defaults to 1 and openCount to 3.
/// </summary>
[Serializable]
public class LightParam {
    public SlotLight slotLight;
    public float delayTime;
    public SlotLightType slotType;
    public float time = 1f;
    public int openCount = 3;
}

public class SlotController : UIRootComponent {
    private const string SLOT_PATH = "Slot/SlotPanel";
    private const string FREE_COLOR_FORMAT = "[ff0000]{0}";
    private const short SLOT_SPIN_PROTOCOL = 23100;
    private const short SLOT_PULL_INFO_PROTOCOL = 23103;
    [Serializable]
    public class ScalePair {
        public GameObject scaleObject;
        public UIButtonPressed imageBtn;
        public int scale;
        public UISprite scaleSprite;
        public UILabel scaleLabel;
    }
    public ScalePair[] scalePairs;
    public SlotGroupController[] slotGroups = new SlotGroupController[3];
    /// <summary>
    /// Sprite name given to the selected multiplier's sprite.
    /// </summary>
    public string pressedObjSuffix = "xiaocaozuoanniu03";
    private int slotCount_;
    private SlotInfo slotInfo_;
    private ScalePair selectScale_;
    /// <summary>
    /// Read from the default pair in Init and restored on whichever pair loses selection, so every
    /// pair shares it.
    /// </summary>
    private string originSpriteName_;
    private string pressedSpriteName_;
    private List<SlotRewardItem> slotItemList_ = new List<SlotRewardItem>();
    /// <summary>
    /// Stays -1 until the first RefreshCoinProp; Update does nothing while lastCoin_ is -1.
    /// </summary>
    private int lastScore_ = -1;
    private int lastCoin_ = -1;
    public GameObject outLineObj;
    public GameObject preRewardItem;
    public UIGrid rewardsContainer;
    public UILabel slotScoreTxt;
    public UILabel coinTxt;
    public UILabel freeLabel;
    public LanguageSlotTextPair costCoinTxt;
    public LanguageSlotTextPair slotExchangeLabel;
    public LanguageSlotTextPair slotTitleLabel;
    public LanguageSlotTextPair slotRewardLabel;
    public SlotLightController slotLightController;
    public GameObject spinHandlerObj;
    public UIScrollView rewardItemPanel;
    public int panelDepth = -400;
    public float moveTime = 0.3f;
    public AudioClip spinClip;
    public AudioClip bigRewardClip;
    public AudioClip rewardClip;
    public AudioClip noRewardClip;
    public UIMoveToItemAction moveAction;
    private SlotRewardItem selectItem_;
    public GameObject coinObj;
    public GameObject freeObj;
    private const string SCALE_FORMAT = "x{0}";
    /// <summary>
    /// Index of the pair whose scale matches DefaultSlotScale. It is the only pair allowed while
    /// free spins remain.
    /// </summary>
    private int defaultIndex_;
    public static SlotController Create() {
        GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( SLOT_PATH ) );
        SlotController controller = obj.GetComponent < SlotController > ();
        controller.Init();
        return controller;
    }

    /// <summary>
    /// Counts the reward items shown and gives each one its position, which is later used to scroll
    /// the list to it.
    /// </summary>
    private int totalCount;

    public void Init() {
        // Only the first three pairs get a scale from config, so scalePairs needs at least three
        // entries.
        for ( int i = 0; i < 3; i++ ) {
            scalePairs[i].scale = GlobalConfigManager.ScaleOfSlotMachine[i];
        }
        SlotRewardConfig[] slotRewards = SlotManager.GetInstance().GetSlotRewardConfigs();

        foreach ( SlotRewardConfig slotReward in slotRewards ) {
            // Rewards with a slotScore of zero or less get no item, and indexes count only the
            // items shown: with scores 0, 5 and 10, the two items get indexes 0 and 1.
            if ( slotReward.slotScore <= 0 ) {
                continue;
            }
            SlotRewardItem slotRewardItem = SlotRewardItem.Create( preRewardItem, rewardsContainer.gameObject, slotReward );
            slotRewardItem.SetCurIndex( totalCount );
            totalCount++;
            slotItemList_.Add( slotRewardItem );
        }
        rewardsContainer.Reposition();

        // SlotInfo is initialized before it is handed to each reel group.
        slotInfo_ = gameObject.GetComponent<SlotInfo>();
        slotInfo_.Init();
        for ( int i = 0; i < slotGroups.Length; i++ ) {
            slotGroups[i].InitGame( slotInfo_ );
        }
        foreach ( ScalePair scalePair in scalePairs ) {
            scalePair.scaleLabel.text = string.Format( SCALE_FORMAT, scalePair.scale.ToString() );
        }
        // originSpriteName_ has to be captured before SelectScalePair replaces that sprite with
        // the pressed one.
        defaultIndex_ = GetSelectPairIndex();
        originSpriteName_ = scalePairs[defaultIndex_].scaleSprite.spriteName;
        pressedSpriteName_ = pressedObjSuffix;
        SelectScalePair( scalePairs[defaultIndex_] );
        RefreshCoinProp();
        slotExchangeLabel.Refresh();
        slotTitleLabel.Refresh();
        slotRewardLabel.Refresh();
        // Until this reply arrives, slotCount_ is 0, so the coin cost is shown.
        OnPullSlotInfo();
        slotLightController.StartNormal();
    }
	
    public void OnPullSlotInfo() {
        SocketNetCommand command = new SocketNetCommand( this, SLOT_PULL_INFO_PROTOCOL, OnPullSlotInfoSuccess );
        SocketManager.GetInstance().Send( command );
    }
	
    /// <summary>
    /// Also called from OnSpinSuccess with the spin reply, so every spin refreshes the free count
    /// from its freeTimes field.
    /// </summary>
    private void OnPullSlotInfoSuccess( JsonValue json ) {
        slotCount_ = json.Get( "freeTimes" ).GetInt();
		
        BJDebug.Log( "OnPullSlotInfoSuccess" + JsonUtility.ToString( json ) );
		PlayerInfo.GetInstance().SetFreeSlotTime(slotCount_);
        BJDebug.Log( "freeTimes" + slotCount_ );
        // Clearing selectScale_ makes SelectScalePair run even if the default pair is already
        // selected, so the free label is shown again.
        if ( slotCount_ > 0 ) {
            if ( selectScale_ != null ) {
                selectScale_.imageBtn.enabled = true;
                selectScale_.scaleSprite.spriteName = originSpriteName_;
            }
            selectScale_ = null;
            SelectScalePair( scalePairs[defaultIndex_] );
        } else {
            // Uses the pair already selected; Init selects one before it sends the request.
            costCoinTxt.Refresh( ( GlobalConfigManager.CostCoinOfSlotMachine * selectScale_.scale ).ToString() );
            coinObj.SetActive( true );
            freeObj.SetActive( false );
        }
    }

    private void SelectScalePair( ScalePair scalePair ) {
        // Selecting the current pair again does nothing.
        if ( scalePair == selectScale_ ) {
            return;
        }
        if ( selectScale_ != null ) {
            selectScale_.imageBtn.enabled = true;
            selectScale_.scaleSprite.spriteName = originSpriteName_;
        }
        // Disabling the selected button keeps it from being pressed again while it is selected.
        scalePair.imageBtn.enabled = false;
        scalePair.scaleSprite.spriteName = pressedSpriteName_;
        selectScale_ = scalePair;
		
		BJDebug.Log("freeTimes---" + slotCount_);
		
        // The free text shows only when free spins remain and the default pair is chosen.
        // Otherwise the cost is the base cost times the scale, so a base of 100 at x5 shows 500.
        if ( slotCount_ > 0 && scalePair == scalePairs[defaultIndex_] ) {
			BJDebug.Log("freeTimes" + slotCount_);
            freeLabel.text =  LanguageManager.GetInstance().GetText( "dialog_slot_free_slot_coin" );
            coinObj.SetActive( false );
            freeObj.SetActive( true );
        } else {
            costCoinTxt.Refresh( ( GlobalConfigManager.CostCoinOfSlotMachine * selectScale_.scale ).ToString() );
            coinObj.SetActive( true );
            freeObj.SetActive( false );
        }
    }

    /// <summary>
    /// Returns the index of the last of the first three pairs whose scale equals DefaultSlotScale,
    /// or 0 when none match. With scales 1, 5 and 10 and a default of 5, it returns 1.
    /// </summary>
    private int GetSelectPairIndex() {
        int defaultScale = GlobalConfigManager.DefaultSlotScale;
        int i = 0;
        for ( int k = 0; k < 3; k++ ) {
            if ( defaultScale == scalePairs[k].scale ) {
                i = k;
            }
        }
        return i;
    }

    public void OnScale( GameObject scaleObject ) {
        // While free spins remain, choosing any other multiplier only shows a tip.
        if ( slotCount_ > 0 && scaleObject != scalePairs[defaultIndex_].scaleObject ) {
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "dialog_slot_free_slot_scale" ) );
            return;
        }
        // The multiplier cannot change while any reel is still spinning.
        if ( IsAnim() ) {
            return;
        }
        foreach ( ScalePair scalePair in scalePairs ) {
            if ( scaleObject == scalePair.scaleObject ) {
                SelectScalePair( scalePair );
                break;
            }
        }
    }

    public void OnClose() {
        if ( IsAnim() || slotLightController.IsRewardAniming() ) {
            return;
        }
        End();
    }

    public override void OnResume() {
        base.OnResume();
        RefreshCoinProp();
    }

    private bool IsAnim() {
        foreach ( SlotGroupController slotGroup in slotGroups ) {
            if ( slotGroup.IsAnim() ) {
                return true;
            }
        }
        return false;
    }

    public void OnExchange() {
        if ( IsAnim() || slotLightController.IsRewardAniming() ) {
            return;
        }
        SlotExchangeController controller = SlotExchangeController.Create();
    }

    public void OnSpin( GameObject spinObject ) {
        if ( IsAnim() || slotLightController.IsRewardAniming() ) {
            return;
        }
        // A spin is refused only when coins are short and no free spin remains; with a free spin
        // it is sent even if coins are short.
        int costCoin = GlobalConfigManager.CostCoinOfSlotMachine * selectScale_.scale;
        if ( !PlayerInfo.GetInstance().IsCoinEnough( costCoin ) && slotCount_ <= 0 ) {
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "basic_no_coin" ) );
            return;
        }
        AudioManager.GetInstance().PlaySound( spinClip );
        spinHandlerObj.animation.Play();
        SocketNetCommand command = new SocketNetCommand( this, SLOT_SPIN_PROTOCOL, OnSpinSuccess );
        command.AddField( "scale", selectScale_.scale );
        SocketManager.GetInstance().Send( command );
    }
	
	IEnumerator DelayComeOutPanel()
	{
		yield return 5;
		
		MoneyToCoinController controller = MoneyToCoinController.Create();
	}

    /// <summary>
    /// Updates the free count first, then turns the reward id into one number per reel.
    /// </summary>
    public void OnSpinSuccess( JsonValue json ) {
        OnPullSlotInfoSuccess( json );
        int id = json.Get( "id" ).GetInt();
        SlotRewardConfig slotRewardConfig = SlotManager.GetInstance().GetSlotRewardConfig( id );
        int[] nums = slotRewardConfig.slotIds;
        // For wildcard rewards, the server's nums are used when they are valid. Otherwise random
        // ids are generated until they match no other reward, giving up after 501 regenerations
        // and keeping the last set.
        if ( slotRewardConfig.IsWildcard() ) {
            int[] l = GetServerNums( json );
            if ( l != null ) {
                nums = l;
            } else {
                nums = slotRewardConfig.GenRealIds();
                int times = 0;
                while ( SlotManager.GetInstance().IsMatchOtherRewards( slotRewardConfig, nums ) ) {
                    if ( times ++ > 500 ) {
                        BJDebug.Log( "[error] last is " + nums[0] + " " + nums[1] + " " + nums[2] );
                        break;
                    }
                    nums = slotRewardConfig.GenRealIds();
                }
            }
        }
        // A random row of DirMatrix.combinations decides which reel group gets each number: the
        // idx-th number goes to group combinations[row, idx].
        int combination = UnityEngine.Random.Range( 0, DirMatrix.combinations.GetLength( 0 ) );
		
        int idx = 0;
        foreach ( int num in nums ) {
            int n = num;
            // A 0 in the number list is replaced by a random icon from SlotManager.
            if ( num == 0 ) {
                n = SlotManager.GetInstance().RanIcon();
            }
            int k = DirMatrix.combinations[combination, idx];
            slotGroups[k].StartGame( n );
            idx++;
        }
        // Currency is processed with false here, and with true later in BackToNormal once the
        // animation has ended.
        NetUtility.ProcessCurrency( json, false );
        slotLightController.StartSpining();
        StartCoroutine( DelaySpin( json ) );
    }

    /// <summary>
    /// Returns null, so the caller generates numbers itself, when nums is absent, when its length
    /// differs from the number of reel groups, or when any entry is 0.
    /// </summary>
    private int[] GetServerNums( JsonValue json ) {
        if ( !json.Get( "nums" ).IsNull() ) {
            JsonValue jsonNums = json.Get( "nums" );
            int[] nums = new int[jsonNums.GetLength()];
            if ( jsonNums.GetLength() != slotGroups.Length ) {
                return null;
            }
            for ( int i = 0; i < nums.Length; i++ ) {
                nums[i] = jsonNums.Get( i ).GetInt();
                if ( nums[i] == 0 ) {
                    return null;
                }
            }
            return nums;
        }
        return null;
    }
	
    public IEnumerator DelaySpin( JsonValue json ) {
        // Yielding a plain value waits one frame, so this checks once per frame until every reel
        // has stopped.
        while ( IsAnim() ) {
            yield return 3;
        }
        int addScore = 0;
        if ( !json.Get( "addScore" ).IsNull() ) {
            addScore = json.Get( "addScore" ).GetInt();
        }
        // A positive addScore takes the reward animation path. A missing or zero addScore shows
        // the no-reward tip, clears the highlighted reward item and settles at once.
        if ( addScore > 0 ) {
            StartCoroutine( DelayBackToNormal( json ) );
        } else {
            WeakTipController.Create( LanguageManager.GetInstance().GetText( LanguageSlotKey.slot_dialog_no_reward.ToString() ) );
            if ( selectItem_ != null ) {
                selectItem_.UnSelect();
            }
            BackToNormal( json );
            AudioManager.GetInstance().PlaySound( noRewardClip );
        }
    }

    public IEnumerator DelayBackToNormal( JsonValue json ) {
        int id = json.Get( "id" ).GetInt();
        SlotRewardConfig slotRewardConfig = SlotManager.GetInstance().GetSlotRewardConfig( id );
		
		int addScore = 0;
		if (!json.Get("addScore").IsNull())
		{
			addScore = json.Get("addScore").GetInt();
		}
        // A reward worth more than 15 score plays the big reward lights and sound.
        if ( slotRewardConfig != null && slotRewardConfig.slotScore > 15 ) {
            slotLightController.StartBigRewardAnim();
            AudioManager.GetInstance().PlaySound( bigRewardClip );
        } else {
            slotLightController.StartRewardAnim();
            AudioManager.GetInstance().PlaySound( rewardClip );
        }
		
        SlotRewardItem selectItem = null;
        // Finds the list item for this reward id so it can be highlighted and scrolled to.
        foreach ( SlotRewardItem rewardItem in slotItemList_ ) {
            if ( rewardItem.GetRewardId() == id ) {
                selectItem = rewardItem;
                break;
            }
        }
        MovePanel( selectItem );

        while ( slotLightController.IsRewardAniming() ) {
            yield return 3;
        }
        BackToNormal( json );
    }
	
	private void MovePanel( SlotRewardItem selectItem ) {
        // When the same item is already selected, it is unselected and selected again without
        // scrolling. Otherwise the old item is cleared, the new one is highlighted and the list
        // moves to its index.
        if ( selectItem == selectItem_ ) {
            selectItem_.UnSelect();
            selectItem_.Selected();
            return;
        }
        if ( selectItem_ != null ) {
            selectItem_.UnSelect();
        }
        selectItem.Selected();
        moveAction.MoveToIndex( selectItem.GetCurIndex() );
		
        selectItem_ = selectItem;
    }

    private void BackToNormal( JsonValue json ) {
        // Coin and score are read before ProcessCurrency runs with true, and written back after
        // the currency message, so PlayerInfo keeps the values it held on entry.
        int score = PlayerInfo.GetInstance().GetSlotScore();
        int coin = PlayerInfo.GetInstance().GetCoin();
        NetUtility.ProcessCurrency( json, true );
        // The message reports a coin total of the entry coin plus costCoin, with a change of minus
        // costCoin. With 1,000 coins and a costCoin of 500, that is 1,500 and -500.
        NetUtility.SendCurrencyMessage( new CurrencyPack( MoneyType.Coin, coin + json.Get( "costCoin" ).GetInt(), -json.Get( "costCoin" ).GetInt() ) );
        PlayerInfo.GetInstance().SetCoin( coin );
        PlayerInfo.GetInstance().SetSlotScore( score );
        RefreshCoinProp();
        slotLightController.StartNormal();
    }

    private void RefreshCoinProp() {
        slotScoreTxt.text = CurrencyUtility.GetCommaNum( PlayerInfo.GetInstance().GetSlotScore() );
        // Stores the shown values so Update can spot later changes.
        lastScore_ = ( int ) PlayerInfo.GetInstance().GetSlotScore();
        coinTxt.text = CurrencyUtility.GetCommaNum( PlayerInfo.GetInstance().GetCoin() );
        lastCoin_ = ( int ) PlayerInfo.GetInstance().GetCoin();
    }

    /// <summary>
    /// Polls PlayerInfo every frame and redraws when coin or score has changed. It never redraws
    /// during reel or reward animation, so the totals do not change mid-spin.
    /// </summary>
    public void Update() {
        if ( lastCoin_ == -1 ) {
            return;
        }
        if ( IsAnim() || slotLightController.IsRewardAniming() ) {
            return;
        }
        if ( PlayerInfo.GetInstance().GetCoin() != lastCoin_ ) {
            RefreshCoinProp();
            return;
        }
        if ( PlayerInfo.GetInstance().GetSlotScore() != lastScore_ ) {
            RefreshCoinProp();
            return;
        }
    }

}
