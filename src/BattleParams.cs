/*
 * Holds the settings for one battle, built from the server battle JSON and its source type, plus a
 * story, elite story, star config, boss id and round count that callers attach later. The
 * constructor reads the win flag and marks replay-style source types as videos. The query methods
 * classify the battle by source type. GetRoundCount(type) picks between the short and skip turn
 * constants from GlobalConfigManager by comparing current progress with the player's record.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleParams {
    public BattleSourceType battleSourceType_;
    public bool isVideo_;
    public bool isFirstField_ = true;
    /// <summary>
    /// When set, GVGWarPrizeController swaps the winning and losing sides.
    /// </summary>
    public bool isRevert_;
    public MiniJson.JsonValue leaderJson_;
    public MiniJson.JsonValue battleData_;
    public bool isWin_;
    public bool isEliteStory_;
    public bool isLastAttackWin_;
    public bool isLastGame_;
    Story story_;
    EliteStory eliteStory_;
    string bossId_ = string.Empty;
    StarConfig star_; //当前关卡信息
    int turnTotalCount_;

    public BattleParams(BattleSourceType battleSourceType ,MiniJson.JsonValue battleDataJson) {
        battleSourceType_ = battleSourceType;
        battleData_ = battleDataJson;
        // Any positive "isWin" counts as a win. For example, 1 gives true, while 0 or -1 gives
        // false.
        isWin_ = (battleData_.Get("isWin").GetInt() > 0) ? true : false;
        // Every source type not listed here leaves isVideo_ at false.
        switch(battleSourceType_) {
            case BattleSourceType.guide: 
            case BattleSourceType.occupyVideo:
            case BattleSourceType.budoMyGameLog:
            case BattleSourceType.gvgLog: {
                isVideo_ = true;
            } break;
        }
    }

    #region story
    public void SetStory(Story story) {
        story_ = story;
    }

    /// <summary>
    /// Only this overload sets isEliteStory_, and the plain overload never clears it. IsEliteStory,
    /// IsInPureStory and GetRoundCount depend on that flag.
    /// </summary>
    public void SetStory(EliteStory eliteStroy) {
        eliteStory_ = eliteStroy;
        isEliteStory_ = true;
    }

    public Story GetStory() {
        return story_;
    }

    public EliteStory GetEliteStory() {
        return eliteStory_;
    }

    public BattleSourceType GetBattleType() {
        return battleSourceType_;
    }

    /// <summary>
    /// The elite story is checked first, so when both stories are set its chapter is returned. The
    /// method returns -1 when neither story is set.
    /// </summary>
    public int GetChapterId() {
        if (eliteStory_ != null)
            return eliteStory_.GetChapterId();
        if (story_ != null)
            return story_.GetChapterId();
        return -1;
    }
    #endregion
    #region star
    public void SetStar(StarConfig star){
        star_ = star;
    }
    public StarConfig GetStar(){
        return star_;
    }
    #endregion
    #region battle round info
    /// <summary>
    /// Resets the per-battle flags before the next battle. The win flag, the stories, the boss id
    /// and the round count are left untouched.
    /// </summary>
    public void NewBattle() {
        isFirstField_ = true;
        isLastAttackWin_ = false;
        isLastAttackWin_ = false;
    }
    #endregion

    #region story data
    public bool IsInStory() {
        return battleSourceType_ == BattleSourceType.story;
    }

    public  bool IsInGVG(){
		return battleSourceType_ ==BattleSourceType.gvgLog;
	}

    public bool IsBoss() {
        // Returns true only when bossId_ is neither null nor empty; it starts empty.
        return !string.IsNullOrEmpty(bossId_);
    }

    public void SetBoss(string bossId) {
        bossId_ = bossId;
    }

    public string GetBoss() {
        return bossId_;
    }

    /// <summary>
    /// These two methods split story battles by isEliteStory_, so they give the right answer only
    /// after SetStory has been called with the matching type.
    /// </summary>
    public bool IsInPureStory() {
        return battleSourceType_ == BattleSourceType.story && !isEliteStory_;
    }

    public bool IsEliteStory() {
        return battleSourceType_ == BattleSourceType.story && isEliteStory_;
    }

    public bool IsGuide() {
        return battleSourceType_ == BattleSourceType.guide;
    }

    public bool IsTreasure() {
        return battleSourceType_ == BattleSourceType.treasure;
    }
    #endregion

    #region other
    public bool IsShowLeaderInfo() {
        return battleSourceType_ == BattleSourceType.story || battleSourceType_ == BattleSourceType.occupy || battleSourceType_ == BattleSourceType.occupyVideo;
    }

    public bool IsOccupy() {
        return ((battleSourceType_ == BattleSourceType.occupy) ||(battleSourceType_ == BattleSourceType.occupyVideo));
    }

    public bool IsInStar() {
        return battleSourceType_ == BattleSourceType.star;
    }

    public bool IsShowFameInfo() {
        return battleSourceType_ == BattleSourceType.arena;
    }

    public bool IsInEndlessSea() {
        return battleSourceType_ == BattleSourceType.endSea;
    }

    /// <summary>
    /// Stores a value unrelated to the GetRoundCount(type) overload, which works out its result on
    /// each call and ignores this field.
    /// </summary>
    public void SetRoundCount(int val) {
        turnTotalCount_ = val;
    }

    public int GetRoundCount() {
        return turnTotalCount_;
    }

    /// <summary>
    /// Uses the argument rather than battleSourceType_. Story battles need the matching story
    /// object to be set, or the call throws a null reference. For example, story id 5 against a
    /// player story id of 8 gives TurnsOfBattleAtShort, while 8 or higher gives TurnsOfBattleSkip.
    /// Unlisted types, such as guide or gvgLog, return 0.
    /// </summary>
    public int GetRoundCount(BattleSourceType battleSourceType) {
		BJDebug.Log("battleSourceType-----------------:"+battleSourceType.ToString());
        int roundCount = 0;
        switch (battleSourceType) {
            case BattleSourceType.story: {
                if (isEliteStory_) {
                    if (eliteStory_.GetChapterId() < PlayerInfo.GetInstance().GetEliteChapterId()) {
                        roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                    } else {
                        roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                    }
                } else {
                    if (story_.GetStoryId() < PlayerInfo.GetInstance().GetStoryId()) {
                        roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                    } else {
                        roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                    }
                }
            }
            break;
            case BattleSourceType.rob: 
			    {
				roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
				break;
			    }
            case BattleSourceType.arena:
			case BattleSourceType.friend:
            case BattleSourceType.treasure:
            case BattleSourceType.occupy:
			case BattleSourceType.budoChallenge:
			 {
				roundCount = GlobalConfigManager.TurnsOfBattleSkip;
				break;
			}
            case BattleSourceType.star: 
			{
				roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
				break;
			}
			
		// A floor below the recorded floor, for example 3 against 10, gives the short count. The
		// current floor or a higher one gives the skip count.
		case BattleSourceType.endSea :{
				BJDebug.Log("endSea----------------------------------------endSea");
				if(EndlessSeaManager.GetInstance().GetCurFloor() < EndlessSeaManager.GetInstance().GetMyRecordNum())
				{
					roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
				}
				else
				{
					roundCount = GlobalConfigManager.TurnsOfBattleSkip;
				}
				break;
			}
            default:
                break;
        }
        return roundCount;
    }

    #endregion
}
