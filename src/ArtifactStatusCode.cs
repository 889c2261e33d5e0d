/// <summary>
/// Status codes (sc) of the artifact unlock and level-up requests (26001, 26000) that
/// ArtifactController turns into tips. No caller pins the numbers; the server uses these.
/// </summary>
public enum ArtifactStatusCode
{
    UNLOCK_ARTIFACT_FAIL = 4001,
    UPGRADE_ARTIFACT_MAX = 4002,
    UPGRADE_ARTIFACT_EXP_FULL = 4003,
    UPGRADE_ARTIFACT_LOCK = 4004,
    UPGRADE_ARTIFACT_UNLOCK = 4005,
    KNAP_SACK_NUM = 4006,
}
