/// <summary>
/// Shared artifact constants, plus a key that packs artifact id, level and ball id into one int.
/// For example, 2, 3, 4 gives 20304, and keys stay unique while level and ball stay below 100.
/// </summary>
public static class ArtifactUtility
{
    public const int LEVELCOUNT = 100;
    public const int STEPCOUNT = 100;
    public const int ARTIFACT_BEGIN_ID = 1;
    public const int BEGIN_ARTIFACT_LEVEL = 1;
    public const int BEGIN_ARTIFACT_BALLID = 1;

    public static int GetHashId(int id, int level, int ballId)
    {
        return id * STEPCOUNT * STEPCOUNT + level * STEPCOUNT + ballId;
    }

    public static KnapsackType GetKnapsackTypeForLevel()
    {
        return KnapsackType.MagicStone;
    }

}
