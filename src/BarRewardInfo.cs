/*
 * Holds one draw result parsed from JSON: a type code, a data string, an amount and a KnapsackItem
 * built from them. BarManager sets the sailor and flash flags on it later.
 */
using UnityEngine;

/// <summary>
/// 船酒吧船票信息
/// </summary>
public class BarRewardInfo
{
	private int type_;
	private string data_;
	private int num_;
	private bool isShowFalsh_;
	private bool isSailor_;
	private KnapsackItem item_;
    public void Init(MiniJson.JsonValue json)
    {
		type_ = json.Get("type").GetInt();
		data_ = json.Get ("data").GetString ();
		num_ = json.Get ("num").GetInt ();
		item_ = KnapsackItem.Create ((KnapsackType)type_, num_, data_);
    }

	public int GetType(){
		return type_;
	}

	public int GetData(){
		// Parses on every call, and int.Parse throws if data is not an integer string.
		return int.Parse (data_);
	}

	public int GetNum(){
		return num_;
	}

	public void SetIsShowFlash(bool isShowFalsh){
		isShowFalsh_ = isShowFalsh;
	}

	public bool GetIsShowFlash(){
		return isShowFalsh_;
	}

	public void SetIsSailor(bool isSailor){
		isSailor_ = isSailor;
	}

	public bool GetIsSailor(){
		return isSailor_;
	}

	public KnapsackItem GetItem(){
		return item_;
	}



}
