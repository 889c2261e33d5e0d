/*
 * Counts a UILabel linearly from a start value to start plus an increment over changeTime seconds.
 * A Play or PlayCoin call sets the start, the increment and the start time, and raises isPlaying_.
 * Update then redraws the label every frame until the elapsed time passes changeTime. At that
 * point OnEndPlaying writes the final value, resets the colours and runs any callback. Numbers are
 * either comma-grouped or zero-padded to fixedBit digits, and shown behind an optional prefix.
 */
using UnityEngine;
using System;

public class NumberAnimEffect : MonoBehaviour {

	public UILabel targetLabel;
	public float changeTime = 1.0f;
	// 固定位数
	public int fixedBit;
	public string prefix = string.Empty;
	public bool isChangeColor;
	/// <summary>
	/// The colour restored at the end when isTurnBackColor_ is set. The four-argument Play
	/// overwrites it with the label's current colour.
	/// </summary>
	private Color preColor_ = new Color(220f / 255, 210f / 255, 196f / 255, 1);
	// 都带逗号
	public bool isCommaNum;

	static string CURRENCY_FORMAT = "{0:N0}";


	private int startNum_;
	private int addNum_;

	private float startTime_;

	private bool isPlaying_;

	private bool isPlayCoin_;
	
	private int totalCoin_;

	// 结束时是否将Color变回preColor
	private bool isTurnBackColor_;

	private SystemDelegate.VoidDelegate callback_;

	static Color whiteColor = new Color(220f / 255, 210f / 255, 196f / 255, 1);
	static Color greenColor = new Color(142f / 255, 197f / 255, 98f / 255, 1);

	public virtual void Play(int startNum, int add)
	{
		startNum_ = startNum;
		addNum_ = add;
		startTime_ = Time.time;
		targetLabel.text = prefix + GetNumStr(startNum_);
		if (isChangeColor)
		{
			targetLabel.color = greenColor;
		}
		isPlaying_ = true;
	}

	/// <summary>
	/// Unlike the two-argument Play, this one also records the label's current colour, the
	/// turn-back flag and the callback. The two-argument Play leaves whatever an earlier call
	/// stored.
	/// </summary>
	public virtual void Play(int startNum, int add, bool isTurnBackColor, SystemDelegate.VoidDelegate callback = null)
	{
		callback_ = callback;
		preColor_ = targetLabel.color;
		isTurnBackColor_ = isTurnBackColor;
		startNum_ = startNum;
		addNum_ = add;
		startTime_ = Time.time;
		targetLabel.text = prefix + GetNumStr(startNum_);
		if (isChangeColor)
		{
			targetLabel.color = greenColor;
		}
		isPlaying_ = true;
	}

	// 播放金币飞行生成
	public virtual void PlayCoin(int startNum, int add, bool isPlayCoin, bool withPrefix = true)
	{
		isPlayCoin_ = isPlayCoin;
		// Coin values are scaled by (player level + FishCoinParam) * FishCoinRate. The total is
		// scaled from startNum + add in one step, so truncation can make it differ from the scaled
		// start plus the scaled increment. For example, level 1, param 0 and rate 0.5 with 1 and 1
		// give a total of 1 but parts of 0 and 0.
		totalCoin_ = (int)((startNum + add) * (1.0f * (PlayerInfo.GetInstance().GetLevel() + GlobalConfigManager.FishCoinParam)) * GlobalConfigManager.FishCoinRate);
		prefix = withPrefix ? LanguageManager.GetInstance().GetText("dialog_fish_coin_count") : string.Empty;
		startNum_ = (int)(startNum * (1.0f * (PlayerInfo.GetInstance().GetLevel() + GlobalConfigManager.FishCoinParam)) * GlobalConfigManager.FishCoinRate);
		addNum_ = (int)(add * (1.0f * (PlayerInfo.GetInstance().GetLevel() + GlobalConfigManager.FishCoinParam)) * GlobalConfigManager.FishCoinRate);
		startTime_ = Time.time;
		targetLabel.text = prefix + GetNumStr(startNum_);
		if (isChangeColor)
		{
			targetLabel.color = greenColor;
		}
		isPlaying_ = true;
	}

	public void Update()
	{
		if (!isPlaying_)
		{
			return;
		}
		UpdateEffect();
	}

	protected void UpdateEffect()
	{
		// 经过的时间
		float totalTime = Time.time - startTime_;
		// Linear interpolation, truncated toward zero. For example, start 100, add 50, changeTime
		// 1 and 0.5 s elapsed give 125. On the frame that passes changeTime the value goes past
		// the end, but OnEndPlaying overwrites it in the same call.
		int value = (int)(startNum_ + addNum_ * 1.0f * totalTime / changeTime); 
		targetLabel.text = prefix + GetNumStr(value);
		// 结束
		if (totalTime > changeTime)
		{
			OnEndPlaying();
		}
	}

	protected virtual void OnEndPlaying()
	{
		isPlaying_ = false;
		// 显示结尾值
		if (isPlayCoin_)
		{
			// Coin mode shows the separately scaled total rather than the start plus the
			// increment.
			targetLabel.text = prefix + GetNumStr(totalCoin_);
		}
		else
		{
			targetLabel.text = prefix + GetNumStr(startNum_ + addNum_);
		}
		// When both flags are set, the restored preColor_ wins because it is applied last.
		if (isChangeColor)
		{
			targetLabel.color = whiteColor;
		}
		// 变会原来的颜色
		if (isTurnBackColor_)
		{
			targetLabel.color = preColor_;
		}
		if (callback_ != null)
		{
			callback_();
		}
	}

	protected string GetNumStr(int value)
	{
		// 带逗号
		if (isCommaNum)
		{
			return GetCommaNum(value);
		}
		string s = value.ToString();
		int realBit = s.Length;
		for (int i = 0; i < (fixedBit - realBit); i++)
		{
			// 补0
			s = "0" + s;
		}
		return s;
	}


	protected string GetCommaNum(int val)
	{
		// N0 groups thousands with no decimals, using the current culture. For example, 1234567
		// becomes "1,234,567", and then "1.234.567" for pt or es on the R2 platform.
		string str = string.Format(CURRENCY_FORMAT, val);
		// 逗号「,」。葡萄牙语和西班牙语用分隔符 ‘.’ ，法语用空格
		string tempLanguage = LanguageManager.GetInstance().GetLanguage();
		if (GamePlatform.GetInstance().IsR2GamePlatform())
		{
			if (tempLanguage == "pt" || tempLanguage == "es") 
			{
				str = str.Replace(',', '.');
			}
			else if (tempLanguage == "fr") 
			{
				str = str.Replace(',', ' ');
			}
		}
		
		return str;
	}

	public bool GetIsPlay()
	{
		return isPlaying_;
	}
}
