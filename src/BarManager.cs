/*
 * Holds the ship bar's draw state as a scene singleton: the chosen buy type, ticket kind, count,
 * both countdowns, the token reward, the ten-draw results and their flash (light column) data.
 * Server JSON comes in through HandleTokenInfo, SetTenRewardInfo and BuyIsSailor. SetTenRewardInfo
 * must run before the lookups by sailor ID, because GetBarRewardInfoById, GetTokenNumById and
 * GetFlashInfoById only read the collections it fills. The animation-stopped flag is set from
 * outside and read by BarTokenController.OnClose to decide whether a close request is honoured.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; GetInstance returns null until a BarManager component has woken.
	/// </summary>
	private static BarManager instance_ = null;

	private BarBuyType curType_;
	private int num_;
	private long leftRemainTime_;
	private long rightRemainTime_;
	/// <summary>
	/// Ten-draw results in display order, rebuilt by each SetTenRewardInfo call and shuffled after
	/// loading.
	/// </summary>
	private List<BarRewardInfo> tenRewardData_ = new List<BarRewardInfo>();
	/// <summary>
	/// Flash entries keyed by sailor ID; a later entry with the same ID replaces the earlier one.
	/// </summary>
	private Dictionary<int, BarFlashInfo> flashData_ = new Dictionary<int, BarFlashInfo>();
	private RewardInfo curTokenInfo_;
	private KnapsackType bookType_;
	private bool isCurAniStop_ ;

	private void Awake()
	{
		// A second instance only logs an error; it still replaces the stored instance.
		if(instance_ != null){
			BJDebug.LogError ("Constructor twice!!!");
		}
		instance_ = this;
	}

	public static BarManager GetInstance()
	{
		return instance_;
	}

	public void Clear()
	{
		// Empties only the two collections; the buy settings, countdowns and token info keep their
		// values.
		tenRewardData_.Clear ();
		flashData_.Clear ();
	}

	/// <summary>
	/// 解析Token信息
	/// </summary>
	/// <param name="json">Json.</param>
	public void HandleTokenInfo(MiniJson.JsonValue json){
		// Wraps the tokenInfo node under a rewardInfo key and builds a fresh RewardInfo from it,
		// replacing any previous token info.
		MiniJson.JsonValue tokenJson = json.Get ("tokenInfo");
		MiniJson.JsonValue rewardInfo = MiniJson.JsonValue.Array ();
		rewardInfo.Add ("rewardInfo", tokenJson);

		curTokenInfo_ = new RewardInfo ();
		curTokenInfo_.Init (rewardInfo);
	}
    /// <summary>
    /// 获得当前token的reward
    /// </summary>
    /// <returns>The current token reward.</returns>
	public RewardInfo GetCurTokenInfo()
	{
		return curTokenInfo_;
	}

	/// <summary>
	/// 设置当前购买方式
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetCurBuyType(BarBuyType type){
		curType_ = type;
	}

	public BarBuyType GetCurBuyType(){
		return curType_;
	}
    /// <summary>
    /// 设置购买的种类（金币船员船票/金币船票）
    /// </summary>
    /// <param name="bookType">Book type.</param>
    public void SetBuyBookType(KnapsackType bookType)
	{
		bookType_ = bookType;
	}
    /// <summary>
    /// 获得购买的种类（金币船员票/金币船票）
    /// </summary>
    /// <returns>The buy book type.</returns>
    public KnapsackType GetBuyBookType()
	{
		return bookType_;
	}
	/// <summary>
	/// 设置购买的数量
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetBuyCount(int num){
		num_ = num;
	}

	public int GetBuyCount(){
		return num_;
	}
	/// <summary>
	/// 设置剩余时间（免费）
	/// </summary>
	/// <param name="time">Time.</param>
	public void SetLeftRemainTime(long time){
		leftRemainTime_ = time;
	}

	public long GetLeftRemainTime(){
		return leftRemainTime_;
	}
	/// <summary>
	/// 设置剩余时间（钻石）
	/// </summary>
	/// <param name="time">Time.</param>
	public void SetRightRemainTime(long time){
		rightRemainTime_ = time;
	}

	public long GetRightRemainTime(){
		return rightRemainTime_;

	}

	/// <summary>
	/// 获得十次抽奖的数据
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetTenRewardInfo(MiniJson.JsonValue json){
		//Token信息
		MiniJson.JsonValue token = json.Get ("tokenInfo");
		//船员信息
		MiniJson.JsonValue sailor = json.Get ("sailorInfo");

		// Token entries are parsed in server order, and an entry whose type equals 100300 is
		// flagged as a sailor.
		tenRewardData_.Clear ();
		for(int i = 0 ; i < token.GetLength() ; i ++){
			BarRewardInfo info = new BarRewardInfo();
			info.Init(token.Get (i));
			if(info.GetType() == 100300){
				info.SetIsSailor(true);

			}
			tenRewardData_.Add(info);
		}

		// When flashInfo is null the flash map is not touched, so entries from an earlier draw
		// remain until Clear or the next draw that carries flash data.
		if (!json.Get ("flashInfo").IsNull ()) {
			MiniJson.JsonValue flash = json.Get ("flashInfo");
			flashData_.Clear ();
			for (int i = 0; i < flash.GetLength(); i++) {
				BarFlashInfo info = new BarFlashInfo ();
				info.Init (flash.Get (i));
				// Only the first reward whose data equals this sailor ID gets the flash flag, even
				// if several entries share that ID.
				flashData_ [info.GetSailorId ()] = info;
				foreach (BarRewardInfo an in tenRewardData_) {
					if (an.GetData () == info.GetSailorId ()) {
						an.SetIsShowFlash (true);
						break;
					}
				}
			}
		}
		// Shuffling comes last so the flags set above stay with their entries.
		RandomTenReward ();
	}
    /// <summary>
    /// 随机奖励
    /// </summary>
	private void RandomTenReward()
	{
		// Fifty random pair swaps reorder the list in place; the same objects stay in it and only
		// their positions change.
		int length = tenRewardData_.Count;
		for(int n = 0; n < 50; n++){
			int randomOne = UnityEngine.Random.Range(0, length-1);
			int randomTwo = UnityEngine.Random.Range(0, length-1);
			BarRewardInfo tmp = tenRewardData_[randomOne];
			BarRewardInfo tmpTwo = tenRewardData_[randomTwo];
			tenRewardData_[randomOne] = tmpTwo;
			tenRewardData_[randomTwo] = tmp;
		}
	}

	/// <summary>
	/// 根据船员的ID和奖励的数量拿到船员Token的信息数据
	/// </summary>
	/// <returns>The bar reward info by identifier.</returns>
	/// <param name="sailorId">Sailor identifier.</param>
	/// <param name="num">Number.</param>
	public BarRewardInfo GetBarRewardInfoById(int sailorId,int num)
	{
		BarRewardInfo rewardInfo = null;
		// Linear scan that returns the first entry matching both sailor ID and amount, or null
		// when none does.
		foreach(BarRewardInfo info in tenRewardData_)
		{
			if(info.GetData() == sailorId && info.GetNum() == num)
			{
				rewardInfo = info;
				break;
			}
		}
		return rewardInfo;
	}

	/// <summary>
	/// 得到船员token的数量
	/// </summary>
	/// <returns>The token number by identifier.</returns>
	/// <param name="sailorId">Sailor identifier.</param>
	public int GetTokenNumById(int sailorId)
	{
		// Reads the exchange count from the flash map; a sailor with no flash entry yields 0.
		if (flashData_.ContainsKey (sailorId)) {
			return flashData_[sailorId].GetExchangeCount();
		}
		return 0;
	}

	/// <summary>
	/// 得到十次抽奖的奖励数据
	/// </summary>
	/// <returns>The ten reward data.</returns>
	public List<BarRewardInfo> GetTenRewardData(){
		// Returns the live list, so a caller that modifies it changes the manager's data.
		return tenRewardData_;
	}

	/// <summary>
	/// 得到光柱特效的数据
	/// </summary>
	/// <returns>The flash data.</returns>
	public Dictionary<int,BarFlashInfo> GetFlashData(){
		return flashData_;
	}

	//根据船员ID得到光柱特效数据
	public BarFlashInfo GetFlashInfoById(int sailorId){
		if (flashData_.ContainsKey (sailorId)) {
			return flashData_[sailorId];
		}
		return null;
	}

    /// <summary>
    /// 购买到船员时的处理
    /// </summary>
    /// <param name="jsonData">Json data.</param>
	public void BuyIsSailor(MiniJson.JsonValue jsonData){
		// For each sailor in sailorInfo, the sailor is recruited through SailorManager inside the
		// ship scene and otherwise added directly to the current ship. Tokens are then reloaded
		// and the sailor's skill is registered.
		if(!jsonData.Get("sailorInfo").IsNull()){
			MiniJson.JsonValue sailorToken = jsonData.Get("sailorInfo");
			for (int i = 0; i < sailorToken.GetLength(); i++) {
				SailorInfo sailorInfo = new SailorInfo ();
				sailorInfo.Init (sailorToken.Get (i));
				//TIPS:注意是在主场景 还是 船内场景
				if(HTSceneManager.GetInstance().IsShipInside())
				{
					SailorManager.GetInstance().RecruitSailor (sailorInfo);
				}
				else
				{
					PlayerInfo.GetInstance().GetCurShip().AddSailor (sailorInfo);
				}
				SailorTokenManager.GetInstance ().ReLoad ();
				SailorManager.GetInstance ().AddSailorSkill (sailorInfo);
				// The key is the current ship's sailor count followed by _sailors, so 6 sailors
				// gives 6_sailors. It is built after the add, so it reflects the new count.
				string sailorCount = PlayerInfo.GetInstance().GetCurShip().GetSailorCount()+"_sailors";
				BJDebug.LogCG("sailorCount-----::" + sailorCount);
				if(GamePlatform.GetInstance ().IsR2GamePlatform()){
					// On the R2 platform, a non-empty metadata value for that key is sent through
					// MobileSDK.Stat as an achievement ID, once per added sailor.
					if(R2SDK.GetInstance().GetMetaData(sailorCount) != string.Empty){
						MiniJson.JsonValue reporter = MiniJson.JsonValue.Object();
						reporter.Add("achievementId",R2SDK.GetInstance().GetMetaData(sailorCount));
						string value = MiniJson.JsonUtility.ToString(reporter);
						MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, value);
					}
				}
			}
		}
	}

	/// <summary>
	/// 设置当前动画状态
	/// </summary>
	/// <param name="isCurAniStop">If set to <c>true</c> is current animator stop.</param>
	public void SetIsCurAniStop(bool isCurAniStop){
		// BarTokenController.OnClose ignores close requests while this flag is false.
		isCurAniStop_ = isCurAniStop;
	}

	/// <summary>
	/// 得到当前动画状态
	/// </summary>
	/// <returns><c>true</c>, if cur animaor stop was gotten, <c>false</c> otherwise.</returns>
	public bool GetIsCurAniStop(){
		return isCurAniStop_ ;
	}

}
