/*
 * Describes one tier of a pay event. Init reads the tier's target thresholds and reward from a
 * JSON node, and takes the event type and activity id from the owning PayEventCell. The thresholds
 * end up either as a single start value or as an inclusive low/up range, which JudgeState tests
 * and GetName turns into localized title text. Callers set state_ through SetState and the claim
 * count through SetRewardedCount, and IsShowBtnReward combines that state with the cell's display
 * flag. Init must run before the other members, because cell_ is only assigned there.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class PayEvent
{
	private PayEventCell cell_;

	/// <summary>
	/// Stays at -1 until Init assigns the index.
	/// </summary>
	private int id_ = -1;
	private PayEventType type_;
	//启动这个【礼包】的目标值，如充值到某数目，消耗到某数目, GetEventType() == PayEventType.Specify 时，这个值保存的是具体目标数值 
	private int targetValue_;
	//如earn中的消耗区间，target中的等级区间， GetEventType() == PayEventType.Specify 时，这个值保存的是小值，upTargetValue_保存的则是大值
	private int lowTargetValue_;
	//如earn中的消耗区间，target中的等级区间， GetEventType() == PayEventType.Specify 时，这个值保存的是大值
	private int upTargetValue_;
	//目标值列表
	private List<int> targetValueList_ = new List<int>();
	//奖励信息
	private RewardInfo reward_;
	//该礼包的状态
	private PayEventState state_;
	private bool IsRange_;
	private int rewardedCount_ = 0;
	//子类型
	private int subType_;

	private static string DESC_FORMAT = "{0}";
	private static string DESC_FORMAT_SINGLE = "{0}-{1}";
	//装备购买的名称
	private static string DIALOG_EQUIP_PAY_NAME = "dialog_equip_{0}_pay_name";

	/// <summary>
	/// 通过jason格式，创建PayEvent
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void Init(PayEventCell cell, JsonValue jsonData, int index)
	{
		cell_ = cell;
		type_ = cell_.GetEventType();
		id_ = index;

		// A negative index logs and returns early, so the thresholds, reward and state keep their
		// default values.
		if(id_ < 0)
		{
			BJDebug.Log("Error ID PayEvent Create faile!");
			return;
		}
		//可选属性
		subType_ = (int)jsonData.Get("type").GetInt();
		string value = jsonData.Get("targetValue").GetString();
		if(type_ == PayEventType.Specify || type_ == PayEventType.SinglePay)
			GlobalConfigManager.GetListValuesByRod(jsonData , targetValueList_ , "targetValue" , null);
		else
			GlobalConfigManager.GetListValues(jsonData , targetValueList_ , "targetValue" , null);

		// With one configured value, Specify stores it as a range whose low equals its up (300
		// becomes 300..300), while other types keep it as a plain start value. With two or more
		// values, the first two become low and up; an empty list throws at the index access.
		if(targetValueList_.Count == 1) {
			lowTargetValue_ = targetValueList_[0];
			//这里仅仅是为了以后管理代码方便才用两个变量保存(特定值就属于指定区间的一种情况)
			if(cell_.GetEventType() == PayEventType.Specify)
			{
				upTargetValue_ = lowTargetValue_;
				IsRange_ = true;
			}
			else
			{
				targetValue_ = lowTargetValue_;
				IsRange_ = false;
			}
		}
		else
		{
			lowTargetValue_ = targetValueList_[0];
			upTargetValue_ = targetValueList_[1];
			IsRange_ = true;
		}
		// The list is only a parsing buffer, so it is emptied once the thresholds have been copied
		// out.
		targetValueList_.Clear();
		reward_ = new RewardInfo();
		//奖励数量
		reward_.Init(jsonData);
		//额外赠送的alliance钻石处理
		if(!jsonData.Get("moneyRatio").IsNull())
		{
			float ratio = jsonData.Get("moneyRatio").GetFloat();
			if(ratio > 0f)
			{
				// The ratio is multiplied by 1000 and truncated, so a ratio of 0.05 adds 50
				// ActivityMoney; a ratio of zero or less adds nothing.
				KnapsackItem item = KnapsackItem.Create( KnapsackType.ActivityMoney, (int)(ratio * 1000) );
				BJDebug.Log("add it now " + item.GetNum() );
				reward_.GetItems().Add( item );
			}
		}
		//额外赠送的 银币
		if(!jsonData.Get("coinRatio").IsNull())
		{
			float ratio = jsonData.Get("coinRatio").GetFloat();
			if(ratio > 0f)
			{
				// Unlike moneyRatio, the coin ratio is used without scaling and only truncated, so
				// 2.7 adds 2 coins.
				KnapsackItem item = KnapsackItem.Create( KnapsackType.Coin, (int)ratio );
				BJDebug.Log("add it now " + item.GetNum() );
				reward_.GetItems().Add( item );
			}
		}
		state_ = PayEventState.None;
	}
	public int GetID()
	{
		return id_;
	}
	/// <summary>
	/// 该礼包是指定区域的还是启动值
	/// </summary>
	public bool IsRange()
	{
		return IsRange_;
	}
	/// <summary>
	/// 活动名称的描述
	/// </summary>
	public string GetName()
	{
		string desc = "";
		//无子类型的活动
		if(subType_ == 0)
		{
			if(!IsRange_)
				desc = string.Format(DESC_FORMAT , targetValue_);
			else if(lowTargetValue_ != upTargetValue_)
			{
				//如果是限时商城活动
				if(cell_.GetPayActivityId() == 33)
				{
					string descFormat = LanguageManager.GetInstance().GetText("dialog_desc_format_33_single");
					desc = string.Format(descFormat, Get33ItemTitleName(lowTargetValue_),Get33ItemTitleName(upTargetValue_));
				}
				else
				{
					desc = string.Format(DESC_FORMAT_SINGLE , lowTargetValue_ , upTargetValue_);
				}
			}
			else
			{
				if(cell_.GetPayActivityId() == 33)
				{
					desc = string.Format(DESC_FORMAT , Get33ItemTitleName(upTargetValue_));
				}
				else
				{
					desc = string.Format(DESC_FORMAT , upTargetValue_);
				}
			}
			string text = LanguageManager.GetInstance().GetText(string.Format("dialog_pay_evnet_littletitle_{0}_noitify" , cell_.GetPayActivityId()));
			return string.Format(text , desc);
		}
		else
			desc = LanguageManager.GetInstance().GetText(string.Format("dialog_pay_evnet_littletitle_{0}_{1}"
                                                          , cell_.GetPayActivityId() , GetEventSubType()));
		return desc;
	}
	/// <summary>
	/// 该档位是否显示钻石标记
	/// </summary>
	public bool IsDiamondShow()
	{
		return cell_.IsDiamondShow();
	}
	/// <summary>
	/// 设置钻石精灵 资源名字
	/// </summary>
	public void SetDiamondSpriteName(UISprite spt)
	{
		cell_.SetDiamondSpriteName(spt);
	}
	/// <summary>
	/// 底板右侧的奖励按钮是否显示
	/// </summary>
	public bool IsShowBtnReward()
	{
		// True only when the cell allows the button and this tier's state is Finish.
		return cell_.IsCanShowBtnReward() && state_ == PayEventState.Finish ? true : false;
	}
	/// <summary>
	/// 获取启动这个礼包的目标值参数
	/// </summary>
	public int GetTargetValue()
	{
		return targetValue_;
	}
	public void SetTargetValue(int targetValue)
	{
		targetValue_ = targetValue;
	}
	/// <summary>
	/// 获取类型
	/// </summary>
	public PayEventType GetEventType()
	{
		return type_;
	}
	/// <summary>
	/// 获取子类型
	/// </summary>
	public int GetEventSubType()
	{
		return subType_;
	}
	/// <summary>
	/// 获取区间启动的参数，这个参数是偏下限  GetEventType() == PayEventType.Specify, 配置的是指定值
	/// </summary>
	public int GetLowTargetValue()
	{
		return lowTargetValue_;
	}
	/// <summary>
	/// 获取区间启动的参数，这个参数是偏上限  GetEventType() == PayEventType.Specify, 配置的是指定值
	/// </summary>
	public int GetUpTargetValue()
	{
		return upTargetValue_;
	}
	/// <summary>
	/// 获取奖励信息
	/// </summary>
	public RewardInfo GetReward()
	{
		return reward_;
	}
	/// <summary>
	/// 返回领取次数
	/// </summary>
	/// <returns>The rewarded count.</returns>
	public int GetRewardedCount()
	{
		return rewardedCount_;
	}
	/// <summary>
	/// 设置领取次数，此方法只能在内部调用  或者 创建的时候
	/// </summary>
	/// <param name="count">Count.</param>
	public void SetRewardedCount(int count)
	{
		rewardedCount_ = count;
	}
	/// <summary>
	/// 设置该活动的当前状态
	/// </summary>
	/// <param name="state">State.</param>
	public void SetState(PayEventState state)
	{
		state_ = state;
	}
	/// <summary>
	/// 获取该活动的当前状态
	/// </summary>
	/// <returns>The state.</returns>
	public PayEventState GetState()
	{
		return state_;
	}
	/// <summary>
	/// 判断该礼包是否可以开启 value 参数为当前相应的属性，比如充值量/消耗量/拥有某装备数量
	/// </summary>
	public bool JudgeState(int value)
	{
		// Both bounds are inclusive: with a range of 100..500, the values 100 and 500 pass and 501
		// fails.
		return (value <= upTargetValue_ && value >= lowTargetValue_) ? true : false;
	}
	
	public string Get33ItemTitleName(int index)
	{
		string name = string.Empty;
		name = LanguageManager.GetInstance().GetText(string.Format(DIALOG_EQUIP_PAY_NAME , index));
		// When the lookup returns empty text, the bare index is shown instead, so index 7 appears
		// as "7".
		if(name == string.Empty)
		{
			return index.ToString();
		}
		return name;
	}
}
