/*
 * Caches the player's match logs in a queue, saved as one file per user id that holds a lastTime
 * and a logs array. Read fills the queue from that file only when the queue is empty. Load appends
 * server logs sorted by currentTime, trims the queue to 100 entries from the front, and rewrites
 * the file. lastTime_ keeps the highest currentTime seen, and BudoMyGamePanel sends it as its
 * request timestamp.
 */
using System;
using System.Collections.Generic;

public class BudoMyGameLogs
{
	private long  lastTime_;
	private Queue<MiniJson.JsonValue> queue_ = new Queue<MiniJson.JsonValue>();
	
	public BudoMyGameLogs ()
	{
	}

	private static string FILENAME_PREFIX = "BudoMyGameLogs_{0}";

	/// <summary>
	/// At most this many logs are kept; entries at the front of the queue are dropped first.
	/// </summary>
	private static int MAX_LOGS_NUMS = 100;

	public void Read()
	{
		// if there is data in the queue, return directly
		if (queue_.Count != 0) {
			BJDebug.Log("已经读取我的比赛日志...");
			return;
		}

		MiniJson.JsonValue jsonVal = HTUtility.ReadJsonFromFile (string.Format(FILENAME_PREFIX, PlayerInfo.GetInstance().GetUserId()));
		if (jsonVal == null || jsonVal.IsNull()) {
						BJDebug.Log("没有我的比赛日志..." + PlayerInfo.GetInstance().GetUserId());
			return;		
				}
		// lastTime_ is restored from the file so the next request's timestamp continues from the
		// saved logs.
		lastTime_ = jsonVal.Get("lastTime").GetLong();
		MiniJson.JsonValue jsonLogs = jsonVal.Get("logs");
		for(int i = 0; i < jsonLogs.GetLength(); ++i) {
			queue_.Enqueue(jsonLogs.Get(i));
		}
	}

	public void Load (MiniJson.JsonValue json)
	{
		MiniJson.JsonValue root = json.Get("logs");

		// An empty logs array returns before Save, so the file is left unchanged.
		if (root.GetLength () == 0) {
			return;		
					}
		List<MiniJson.JsonValue> tempDatas = new List<MiniJson.JsonValue> ();
		for(int i=0 ;i< root.GetLength();i++){
			// lastTime_ becomes the largest of its old value and the new currentTimes. For
			// example, an old value of 100 with new times 90 and 150 gives 150.
			lastTime_ = root.Get(i).Get("currentTime").GetLong() > lastTime_ ? root.Get(i).Get("currentTime").GetLong() : lastTime_;
			tempDatas.Add(root.Get(i));
		}
		// 按照时间 排序
		tempDatas.Sort (new Comparison<MiniJson.JsonValue> ((MiniJson.JsonValue x, MiniJson.JsonValue y) => {
			if(x.Get("currentTime").GetLong() > y.Get("currentTime").GetLong()) {
				return 1;
			} else if(x.Get("currentTime").GetLong() < y.Get("currentTime").GetLong()) {
				return -1;
			} else { 
				return 0;
			}
		}));

		foreach (var item in tempDatas) {
			queue_.Enqueue(item);		
		}

		// For example, 95 queued logs plus 10 new ones make 105, so the 5 entries at the front,
		// from earlier loads, are removed.
		int idx = UnityEngine.Mathf.Max (0, queue_.Count - MAX_LOGS_NUMS);
		for (int i=0; i<idx; i++) {
			queue_.Dequeue();		
					}

		Save ();
	}

	public long GetLastTime(){
		return lastTime_;
	}

	public Queue<MiniJson.JsonValue> GetLogQueue(){
		return queue_;
	}

	private void Save()
	{
		
		// The array is copied from the queue in dequeue order, so the file keeps the queue's
		// order.
		MiniJson.JsonValue[] jsonVals = new MiniJson.JsonValue[queue_.Count];
		queue_.CopyTo(jsonVals, 0);
		
		MiniJson.JsonValue jsonVal = MiniJson.JsonValue.Object();
		MiniJson.JsonValue jsonArr = MiniJson.JsonValue.Array();
		
		for(int i = 0; i < jsonVals.Length; ++i)
			jsonArr.Add(jsonVals[i]);
		
		jsonVal.Add("lastTime", lastTime_);
		jsonVal.Add("logs", jsonArr);
		HTUtility.WriteJsonToFile(jsonVal, string.Format(FILENAME_PREFIX, PlayerInfo.GetInstance().GetUserId()));
	}

	/// <summary>
	/// Gets the current cup count.
	/// </summary>
	/// <returns>The current cup count.</returns>
	public int GetCurCupCount (int curCup)
	{
		int nums = 0;
		foreach (var log in queue_) {
			nums = curCup == log.Get("session").GetInt () ? nums + 1 : nums;		
				}
		return nums;
	}

	/// <summary>
	/// Resets lastTime_ to 0, so the next request is sent with timestamp 0.
	/// </summary>
	public void Clear()
	{
		lastTime_ = 0;
		queue_.Clear();
	}

}
