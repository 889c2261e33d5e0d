/// <summary>
/// Members after None count up from it, so Normal is 1, HighLv 2 and Rare 3.
/// </summary>
public enum PetEggType
{
	None = 0, //无效
	Normal, //普通孵化
	HighLv, //超级孵化
	Rare, //紫色以上蛋
}

public enum PetOptionPage
{
	Info,
	Train,
	StarUp,
}

// 要与服务器相同
public enum PetAttribute
{
	/// <summary>
	/// Kept in step with the server, so ATTACK is 1 through HIT at 8; never insert or reorder.
	/// </summary>
	None = 0, //无效
	ATTACK, // 攻击力
	ARMOR, // 防御力
	HP, // HP
	MOTION, // MOTION
	CRITICAL, // 会心
	TENACITY, // 韧性
	DODGE, // 回避
	HIT, // 命中
	NONE = None,
}

public enum PetPage
{
	None,
	Pet,
	Hatch,//孵化界面
}

public enum PetEffect
{
	Normal = 1,
	StarUp = 2,
	Battle = 3,
	OutSide = 4,
}

public enum PetTrainMethod
{
	GeneralTraining = 1, //普通培养
	AdvancedTraining = 2, //高级培养
}

/// <summary>
/// Lower case names start at 1, so a default zero value matches neither stand nor fly.
/// </summary>
public enum PetAnime
{
	stand = 1,
	fly = 2,
}

public enum PetTrainTimes
{
	TenTimes,
	TwentyTimes,
	FiftyTimes,
}
