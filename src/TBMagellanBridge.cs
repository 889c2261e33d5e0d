/*
 * Abstract MonoBehaviour contract through which battle code reaches the active scene driver: view
 * agents, start, speed, pause, battle, reserved skill and shutdown.
 */
using UnityEngine;
using MiniJson;

public abstract class TBMagellanBridge : MonoBehaviour
{
    public abstract TBShipPerformer GetViewAgent(int id);
    public abstract void StartBattle(JsonValue json);
    public abstract float GetGlobalSpeedRate();
    public abstract bool IsPause();
    public abstract TBLogicBattle GetBattle();
    public abstract void ReserveSkill(int skillId);
    public abstract int GetReserveSkill();
    public abstract void CloseAll();
}
