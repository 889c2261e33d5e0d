/*
 * Holds one chat participant's identity and display data, plus a weight counting how often they
 * were seen. Equals compares only the gpId, and CompareTo puts higher weights first, which is how
 * chatter lists get ranked.
 */
using MiniJson;

public class ChatterInfo : System.IComparable<ChatterInfo>, System.IEquatable<ChatterInfo>
{
	private	string	gpId_;
	private	string	name_;
	private int 	level_;
	private	int		icon_;
	
	private ChatType chatType_;
	
	private	int		weight_;
	
	public ChatterInfo()
		: base()
	{
	}
	
	public string			GetGpId()
	{
		return gpId_;
	}
	
	public void				SetGpId(string val)
	{
		gpId_ = val;
	}
	
	public string			GetName()
	{
		return name_;
	}
	
	public void				SetName(string val)
	{
		name_ = val;
	}
	
	public int				GetLevel()
	{
		return level_;
	}
	
	public void				SetLevel(int val)
	{
		level_ = val;
	}
	
	public int				GetIcon()
	{
		return icon_;
	}
	
	public void				SetIcon(int val)
	{
		icon_ = val;
	}
	
	public void SetChatType(ChatType type)
	{
		chatType_ = type;
	}
	
	public ChatType GetChatType()
	{
		return chatType_;
	}
	
	public int GetWeight()
	{
		return weight_;
	}
	
	public void IncWeight()
	{
		weight_++;
	}
	
	public int CompareTo(ChatterInfo other)
	{
		// Example: for weights 5 (this) and 2 (other), the result is 2 - 5 = -3, so the heavier
		// entry sorts earlier.
		return other.GetWeight() - GetWeight();
	}
	
	public bool Equals(ChatterInfo b)
	{
		return GetGpId() == b.GetGpId();
	}
	
	/// <summary>
	/// The copy starts with weight 0, because the weight is not carried over.
	/// </summary>
	public ChatterInfo Copy()
	{
		ChatterInfo copy = new ChatterInfo();
		copy.SetGpId(gpId_);
		copy.SetName(name_);
		copy.SetLevel(level_);
		copy.SetIcon(icon_);
		copy.SetChatType(chatType_);
		return copy;
	}

}
