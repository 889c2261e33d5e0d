/// <summary>
/// 升级许可结果
/// </summary>
public enum UpgradePermitCode
{
    /// <summary>
    /// Zero means allowed; any non-zero value names the limit that blocked the upgrade.
    /// </summary>
    ok = 0,
    levelLimit = 1,
    countLimit = 2,
}
