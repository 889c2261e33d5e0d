/*
 * Describes one reward combination of three slot ids, where 0 is a wildcard. Init parses and sorts
 * the ids, so wildcards come first. IsEqual tests a spun combination against it, and GenRealIds
 * turns wildcards into random icons to produce a concrete combination.
 */
using System;
using UnityEngine;

public class SlotRewardConfig
{
    private const string SLOT_ID_KEY = "target";
    private const string SLOT_SCORE_KEY = "score";
    private const string SLOT_REWARD_ID_KEY = "id";
    public int slotScore;
    public int[] slotIds = new int[3];
    public int rewardId;
    public int wildCardCount = 0;

    public void Init(MiniJson.JsonValue json)
    {
        slotScore = json.Get(SLOT_SCORE_KEY).GetInt();
        wildCardCount = 0;
        // The target list must hold at most three ids, since slotIds has three entries.
        string[] slotIconsStr = json.Get(SLOT_ID_KEY).GetString().Split(",".ToCharArray());
        for (int i = 0; i < slotIconsStr.Length; i ++)
        {
            slotIds[i] = int.Parse(slotIconsStr[i]);
            if (slotIds[i] == 0)
            {
                wildCardCount++;
            }
        }
        Sort();
        rewardId = json.Get(SLOT_REWARD_ID_KEY).GetInt();
    }

    public bool IsEqual(int[] ids)
    {
        // Three wildcards never match.
        if (wildCardCount > 2)
        {
            return false;
        }
        // Ids are compared as concatenated digit strings, so ids must be in the same sorted order
        // as slotIds.
        string aimIds = ids[0] + "" + ids[1] + "" + ids[2];
        if (wildCardCount <= 0)
        {
            string curIds = slotIds[0] + "" + slotIds[1] + "" + slotIds[2];
            return curIds == aimIds;
        }
        else
        {
            // Each row of the chosen matrix gives, for each slot j, which config position to read;
            // a wildcard there takes the spun id ids[j], and otherwise the config's own id is
            // used.
            int[,] posMatrix = wildCardCount == 1 ? DirMatrix.wildcard1Pos : DirMatrix.wildcard2Pos;
            for (int i = 0; i < posMatrix.GetLength(0); i ++)
            {
                string curPosIds = "";
                for (int j = 0; j < slotIds.Length; j++)
                {
                    int pos = posMatrix[i, j];
                    if (slotIds[pos] == 0)
                    {
                        curPosIds += ids[j];
                    }
                    else
                    {
                        curPosIds += slotIds[pos];
                    }
                }
                if (curPosIds == aimIds)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public int[] GenRealIds()
    {
        int[] results = new int[slotIds.Length];
        for (int i = 0; i < slotIds.Length; i++)
        {
            results[i] = slotIds[i];
            if (slotIds[i] == 0)
            {
                results[i] = SlotManager.GetInstance().RanIcon();
            }
        }
        // Sorting keeps the result in the same order Init gives slotIds.
        Array.Sort(results);
        return results;
    }

    public bool IsWildcard()
    {
        return wildCardCount > 0;
    }

    private void Sort()
    {
        Array.Sort(slotIds);
    }
}
