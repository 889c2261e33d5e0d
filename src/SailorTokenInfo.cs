/*
 * Holds one sailor token: its id, count, owned flag, start/finish state, and the SailorInfo that
 * supplies its name, icon and star. CompareTo orders finished tokens before the rest, then by
 * count descending, so two unfinished tokens with counts 3 and 8 give 8 first.
 * SailorTokenController sorts with its own rule based on train count, not on state_.
 */
using System;
using UnityEngine;

public class SailorTokenInfo : IComparable {
	public enum State
	{
		Start,
		Finish
	}
	/// <summary>
	/// Both titles wrap the count in an NGUI colour tag after the sailor name, for example "Name
	/// x5".
	/// </summary>
	private const string TOKEN_TITLE_FORMAT = "{0} [004d6c]x{1}[-]";
	private const string SWITCH_TOKEN_TITLE_FORMAT = "{0} [8cc763]x{1}[-]";

	private long id_;
	private int num_;
	private string desc_ = null;
	private string extraInfo_ = null;
	private bool hasSailor_;
	private State state_;
	private SailorInfo sailor_;

	/// <summary>
	/// Any object that is not a SailorTokenInfo compares as equal (0).
	/// </summary>
	public int CompareTo(object other)
	{
		if(other is SailorTokenInfo)
		{
			SailorTokenInfo token = (SailorTokenInfo)other;
			if(IsFinish() && !token.IsFinish())
			{
				return -1;
			}
			else if(!IsFinish() && token.IsFinish())
			{
				return 1;
			}
			else if(GetNum() < token.GetNum())
			{
				return 1;
			}
			else if(GetNum() == token.GetNum())
			{
				return 0;
			}
			return -1;
		}
		return 0;
	}

    /// <summary>
    /// Wraps the token as a knapsack item, with the id as string data and the current count.
    /// </summary>
    public KnapsackItem GetKnapsackItem()
    {
        KnapsackItem item = new KnapsackItem();
        item.SetData(id_.ToString());
        item.SetNum(GetNum());
        item.SetItemType(KnapsackType.SailorToken);
        return item;
    }

	public void SetStartState() { state_ = State.Start; }
	public void SetFinishState() { state_ = State.Finish; }
	public bool IsStart() { return state_ == State.Start; }
	public bool IsFinish() { return state_ == State.Finish; }
	public void SetID(long val) { id_ = val; }
	public long GetID() { return id_; }
	public void AddNum(int val) { num_ += val; }
	/// <summary>
	/// Clamps at zero, so 3 minus 5 leaves 0.
	/// </summary>
	public void DecNum(int val) { num_ = Mathf.Max(num_ - val, 0); }
	public void SetNum(int val) { num_ = val; }
	public int GetNum() { return num_; }
	/// <summary>
	/// The name, titles, icon and star all read sailor_, so SetSailor must be called before them.
	/// </summary>
	public string GetName() { return sailor_.GetLocalName(); }
	public string GetTitle() { return string.Format (TOKEN_TITLE_FORMAT, sailor_.GetLocalName(), num_);}
	public string GetListTitle() { return string.Format (SWITCH_TOKEN_TITLE_FORMAT, sailor_.GetLocalName(), num_);}
	public void SetDesc(string val) { desc_ = val; }
	public string GetDesc() { return desc_; }
	public void SetExtraInfo(string val) { extraInfo_ = val; }
	public string GetExtraInfo() { return extraInfo_; }
	public void SetHasSailor(bool val) { hasSailor_ = val; }
	public bool HasSailor() { return hasSailor_; }
	public string GetIcon() { return sailor_.GetIconImage(); }
    public int GetIconId() { return sailor_.GetIcon(); }
	public int GetStar() { return sailor_.GetStar(); }
	public void SetSailor(SailorInfo val) { sailor_ = val; }
}
