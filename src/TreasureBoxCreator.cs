/*
 * Places treasure boxes at spawn points when the battle interface starts and locks them when the
 * battle ends. Awake subscribes Init and BattleFinished to two notification events, and OnDestroy
 * removes them. Init spawns boxes only on the first notification and only for positive battles,
 * taking treasure ids from the battle context. BattleFinished broadcasts the session and disables
 * the box colliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureBoxCreator : MonoBehaviour {

    public Transform[] firstTreaPoints;
    public Transform[] secondTreaPoints;
    public Transform[] tirTeaPoints;
    public GameObject preTreasure;

    List<string> treasureList_ = new List<string>();
    float awakeTime_;
    List<GameObject> treasureBoxes_ = new List<GameObject>();
    int initCount_ = 0;
    // Use this for initialization
    void Awake() {
        // This time is kept as one input to the random seed built in Init.
        awakeTime_ = Time.realtimeSinceStartup;
        EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", Init);
        EventNotificationCenter.GetInstance().AddListener("BATTLE_FINISH", BattleFinished);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", Init);
        EventNotificationCenter.GetInstance().RemoveListener("BATTLE_FINISH", BattleFinished);
    }

    void BattleFinished()
    {
        EventNotificationCenter.GetInstance().Broadcast("SESSION_CHANGE", TBBattleContext.GetInstance().ToSessionJson());
        foreach (GameObject box in treasureBoxes_)
        {
            // Destroyed boxes compare equal to null in Unity and are skipped.
            if (box != null)
            {
                box.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    void Init()
    {
        // The lists are emptied before the count check, so after a second notification no boxes
        // remain tracked for BattleFinished.
        treasureList_.Clear();
        treasureBoxes_.Clear();
        initCount_+=1;
        if (initCount_ > 1)
        {
            return;
        }
        if (TBBattleContext.GetInstance().IsPositiveBattle())
        {
            // C# binds * before & and & before ^, so this is ((int)now & TickCount) ^
            // ((int)awakeTime_ * enemyId). For example, 10 & 12 = 8 and 3 * 5 = 15 give seed 8 ^
            // 15 = 7.
            int seed = (int)Time.realtimeSinceStartup & System.Environment.TickCount ^ (int)awakeTime_ * TBBattleContext.GetInstance().GetEnemyId();
            UnityEngine.Random.seed = seed;
            treasureList_ = TBBattleContext.GetInstance().GetTreasures(); 

            List<Transform> firstPoints = new List<Transform>(firstTreaPoints);
            List<Transform> secondPoints = new List<Transform>(secondTreaPoints);
            List<Transform> tirPoints = new List<Transform>(tirTeaPoints);

            // Groups are used in order, first, second, then third, so at most three boxes are
            // placed, one per group.
            List<List<Transform>> allTeaPoints = new List<List<Transform>>();
            allTeaPoints.Clear();
            allTeaPoints.Add(firstPoints);
            allTeaPoints.Add(secondPoints);
            allTeaPoints.Add(tirPoints);


            int nCount = 0;
            foreach(string type in treasureList_)
            {
                if (nCount >= treasureList_.Count)
                {
                    break;
                }
                if (allTeaPoints.Count == 0)
                {
                    break;
                }
                List<Transform> points = allTeaPoints[0];
                // Random.Range with ints excludes the upper bound, so a non-empty group always
                // yields a valid index.
                Transform point = points[UnityEngine.Random.Range(0, points.Count)];
                // Removing the used group means the next treasure draws from the next group.
                allTeaPoints.Remove(points);
                
                // The box is parented under the chosen point and then given its treasure id.
                GameObject box = NGUITools.AddChild(point.gameObject, preTreasure);

                box.GetComponent<TreasureBoxBeh>().SetId(type);
                ++nCount;
                treasureBoxes_.Add(box);
            }
        }
    }
}
