/// <summary>
/// 贡潮状态
/// </summary>
public enum TributeState
{
    /// <summary>
    /// nullState is 0, the default before any state is set.
    /// </summary>
    nullState,
    noHelp, //没有可帮助的待精元
    helped, //帮助过，不能再帮助
    fetched,//已领取奖励
}
