/// <summary>
/// Occupy battle result controller that adds no members to BattleSceneResultController.
/// </summary>
public class BattleOccupyController : BattleSceneResultController
{
}
