/*
 * Test runner that on Start turns on debug logging, loads a battle JSON from the BattleTest
 * folder, prepares the ship manager and battle context, and starts the battle through the assigned
 * bridge.
 */
using UnityEngine;

public class TestMagellanEditor : MonoBehaviour {
    public const string BaseFolder = "BattleTest/";
    public const string ConfigPath = "BattleConfig";

    public bool isNoRoot;
    public TBMagellanBridge manager;
    public string battleJsonName = "TestFireSkills";

    private void Start() {
        BJDebug.EnableDebug = true;

        // Start runs once, so the folder prefix is added only once.
        battleJsonName = BaseFolder + battleJsonName;
        TestPlayer();
    }

    void TestPlayer() {
        MiniJson.JsonValue battleJson = HTUtility.ReadJsonFromFile(battleJsonName);
        BJDebug.Log(battleJsonName);
        // Battle data sits under "root"; context setup happens before StartBattle.
        battleJson = battleJson.Get("root");

        WarShipManager.GetInstance().Init();
        TBBattleContext.GetInstance().Create(battleJson);
        manager.StartBattle(battleJson);
    }
}
