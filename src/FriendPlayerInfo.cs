/*
 * Holds a visited player's profile. LoadBasic fills the inherited UserEntity fields and the local
 * extras from one JSON object, handing pets, warship data and armament assembly to their managers.
 * Cabins and sailors go to shipInfo_. PostLoad lets shipInfo_ post-process them and then marks the
 * object ready through IsInitFinish.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;
using System.Linq;

public class FriendPlayerInfo : UserEntity
{
  private bool isInitFinish_;
  private bool isLiked_;
  private SocietyInfo society_;
  /// <summary>
  /// Armaments keyed by part id, holding at most one item per part.
  /// </summary>
  private Dictionary<int, ArmamentItem> items_ = new Dictionary<int, ArmamentItem>();
  private BattleInfo friendBattleInfo_;
  private string facebookId_ = string.Empty;
  private int warShipId_;
  private int clothId_;

  public void LoadBasic(JsonValue basicJson) {
    userId_ = NetUtility.GetGameProfileId(basicJson);
    userName_ = basicJson.Get("name").GetString();
    // Fallbacks when the key yields no value: the literal string null for email, f for gender, and
    // 2 for builderNum below.
    email_ = JsonUtility.GetString(basicJson, "email", "null");
    gender_ = JsonUtility.GetString(basicJson, "gender", "f");
    
    rank_   = basicJson.Get("arenaRank").GetInt();
    robRank_ = basicJson.Get("pillageRank").GetInt();
    
    moneyTotal_ = basicJson.Get("moneyTotal").GetInt();
    coin_   = basicJson.Get("coin").GetInt();
    money_  = basicJson.Get("money").GetInt();
    exp_    = basicJson.Get("exp").GetInt();
    physicalPower_    = basicJson.Get("pp").GetInt();
    icon_ = basicJson.Get("icon").GetInt();

    builderNum_ = JsonUtility.GetInt(basicJson, "builderNum", 2);

    SetSelectedSkills(basicJson.Get("skills"));

    vipLevel_ = basicJson.Get("vipLevel").GetInt();
    vipScore_ = basicJson.Get("vipScore").GetInt();
    nobilityLevel_ = basicJson.Get("nobilityLevel").GetInt();
    shieldTime_ = basicJson.Get("shieldTime").GetLong();
    coinCapacity_ = basicJson.Get("coinCapacity").GetInt();
    // Liked is set whenever availPraisedCount is positive.
    isLiked_ = basicJson.Get("availPraisedCount").GetInt() > 0;
    likeCount_ = basicJson.Get("praiseCount").GetInt();
    facebookId_ = basicJson.Get("facebookId").GetString();

    LoadArmaments(basicJson.Get("armaments"));
    
    // When the key is null, society_ is left unchanged, which is null on a new object, so
    // GetSociety callers must handle null.
    if (!basicJson.Get("society").IsNull()) {
      society_ = new SocietyInfo();
      society_.Init(basicJson.Get("society"));
    }

    if (!basicJson.Get("pet").IsNull()) {
      PetManager.GetInstance().LoadFriendPets(basicJson.Get("pet"));
    }

    if (!basicJson.Get("battleProp").IsNull()) {
      // battleProp holds JSON inside a string, so it is parsed again before BattleInfo reads it.
      LoadBattleInfo(JsonUtility.ToObjectFromJS(basicJson.Get("battleProp").GetString()));
    }

    WarShipManager.GetInstance().LoadFriend(basicJson);
    warShipId_ = basicJson.Get("suit").GetInt();
    clothId_ = basicJson.Get("cloth").GetInt();
    sex_ = basicJson.Get("sex").GetInt();
  }


  public void LoadArmaments(JsonValue jsonData) {
    // Null or JSON null leaves the current items untouched. items_ is not cleared in this method,
    // so a later load merges into earlier ones.
    if (jsonData == null || jsonData.IsNull()) {
      return;
    }

    for(int i=0;i<jsonData.GetLength();i++) {
      ArmamentItem item = new ArmamentItem();
      item.Init(jsonData.Get(i));
      ArmamentManager.GetInstance().Assemble(item);

      ArmamentItem existing;
      items_.TryGetValue(item.GetPartId(), out existing);
      // The first item seen for a part is stored. A later entry with the same part id
      // re-initialises and reassembles that stored object, so the last entry's data wins while the
      // first instance is kept.
      if (existing == null) {
        items_[item.GetPartId()] = item;
      }
      else {
        existing.Init(jsonData.Get(i));
        ArmamentManager.GetInstance().Assemble(existing);
      }
    }


  }

  public void LoadRobHeadMsg(JsonValue json) {
    // The rob data lives in a shared singleton and is cleared before each load, so entries from a
    // previously loaded player do not remain.
    FriendHeadRobInfo.GetInstance().Clear();
    FriendHeadRobInfo.GetInstance().LoadJson(json);
  }

  public FriendHeadRobInfo GetFriendHeadRobInfo() {
    return FriendHeadRobInfo.GetInstance();
  }

  public List<ArmamentItem> GetArmamentItems() {
    // Returns a new list, so callers may change it without touching items_; its order follows the
    // dictionary's enumeration.
    return items_.Values.ToList();
  }

  public void LoadedPostInit() {
    PlayerManager.GetInstance().InitLevel(this);
    PlayerManager.GetInstance().InitFriendVipLevel(this);    
  }

  public void LoadCabins(JsonValue cabinsJson) {
    shipInfo_.LoadCabins(cabinsJson);
  }

  public void LoadSailors(JsonValue sailorJson) {
    shipInfo_.LoadSailors(sailorJson);
  }

  public void LoadBattleInfo(JsonValue battleJson) {
    friendBattleInfo_ = new BattleInfo();
    friendBattleInfo_.Init(battleJson);
  }

  public BattleInfo GetFriendBattleInfo(){
    return friendBattleInfo_;
  }

  public void PostLoad() {
    shipInfo_.PostLoad();
    // Set only after shipInfo_ has finished PostLoad.
    isInitFinish_ = true;
  }

  public int GetCoin() {
    return coin_;
  }

  public bool IsInitFinish() {
    return isInitFinish_;
  }

  public void SetLiked(bool isLiked) {
    isLiked_ = isLiked;
  }

  public bool IsLiked() {
    return isLiked_;
  }

  public SocietyInfo GetSociety() {
    return society_;
  }
  
  public int GetSelectedClothId() {
    return clothId_;
  }

  public int GetSelectedWarShipId(){
    return warShipId_;
  }

  public void SetFriendFBID(string id) {
    facebookId_ = id;
  }

  public string GetFriendFBID() {
    return facebookId_;
  }
}
