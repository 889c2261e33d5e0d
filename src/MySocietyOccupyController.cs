/*
 * Shows a panel listing the occupy strongholds of the player's society. Create instantiates the
 * panel prefab and sets the title. NextFrame sends a STORY_OCCUPY_MY_SOCIETY request, and
 * LoadSuccess passes the returned "occupyInfo" array to ResetSort. ResetSort keys the entries by
 * chapter id and rebuilds the map in four priority bands. CreateItems then clones one row per
 * entry into the grid and repositions it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MySocietyOccupyController : UIComponent
{
    private const string GUI_PATH = "Society/MySocietyOccupyPanel";
    /// <summary>
    /// Keyed by chapter id. After ResetSort it holds a new dictionary that is only ever added to,
    /// band by band, so its enumeration follows that priority order in practice.
    /// </summary>
    private Dictionary<int, StoryOccupyInfo> mySocietyOccupyMap_ = new Dictionary<int, StoryOccupyInfo>();
    public UILabel titleLabel;
    public UIGrid grid;
    public GameObject occupyStoryItem;

    public static MySocietyOccupyController Create()
    {
        GameObject controllerObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH) as GameObject) as GameObject;
        MySocietyOccupyController controller = controllerObj.GetComponent<MySocietyOccupyController>();
        controller.Init();
        return controller;
    }

    void Init()
    {
        titleLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_society_occupy_name.ToString());
    }

    public override void NextFrame()
    {
        SocketNetCommand mySocietyCommand = new SocketNetCommand(this, NetProtocol.STORY_OCCUPY_MY_SOCIETY, new SystemDelegate.NetDelegate(LoadSuccess), new SystemDelegate.NetDelegate(LoadFail));
        SocketManager.GetInstance().Send(mySocietyCommand);
    }

    public void LoadSuccess(MiniJson.JsonValue jsonData)
    {
        // A missing "occupyInfo" leaves the panel empty, with no rows and no no-data panel.
        if (jsonData.Get("occupyInfo").IsNull())
        {
            return;
        }
        MiniJson.JsonValue infoJson = jsonData.Get("occupyInfo");
        ResetSort(infoJson);
    }

    public void LoadFail(MiniJson.JsonValue jsonData)
    {
    }

    private void ResetSort(MiniJson.JsonValue jsonData)
    {
        // An empty array adds the no-data panel; the loop then runs zero times, and CreateItems
        // still runs.
        if (jsonData != null && jsonData.GetLength() <= 0)
        {
            AddNoDataPanel();
        }
        for (int i = 0; i < jsonData.GetLength(); i++)
        {

            StoryOccupyInfo socOccInfo = new StoryOccupyInfo();
            socOccInfo.Load(jsonData.Get(i));
            // When two entries share a chapter id, the later one replaces the earlier one.
            mySocietyOccupyMap_[socOccInfo.chapterId_] = socOccInfo;
        }

        //重新排序
        Dictionary<int, StoryOccupyInfo> tempDict = new Dictionary<int, StoryOccupyInfo>();
        tempDict.Clear();

        //首先加入我已经占领的据点
        List<int> keyList = new List<int>();
        foreach (KeyValuePair<int, StoryOccupyInfo> item in mySocietyOccupyMap_)
        {
            if (item.Value.isMyOccupy_)
            {
                tempDict.Add(item.Key, item.Value);
                keyList.Add(item.Key);
            }
        }
        // Each band is removed from the source before the next band is scanned, so no entry is
        // added to tempDict twice, which would make Dictionary.Add throw.
        foreach (int key in keyList)
        {
            mySocietyOccupyMap_.Remove(key);
        }
        keyList.Clear();

        //然后加入自己公会占领的据点
        foreach (KeyValuePair<int, StoryOccupyInfo> item in mySocietyOccupyMap_)
        {
            // Second band: entries not fully occupied, with members of another society, whose
            // occupy end time is still ahead.
            if (!item.Value.isFullyOccupy_ && item.Value.hasOtherSocietyMember_)
            {
                // Remaining time is the end time minus the current time. With an end of 1000 and a
                // current time of 900, 100 remains and the entry stays in this band; at a current
                // time of 1000 the result is 0, so the entry falls through to a later band.
                long lastTime = item.Value.occupyEndTime_ - GameManager.GetInstance().GetCurrentTime();
                if (lastTime > 0)
                {
                    tempDict.Add(item.Key, item.Value);
                    keyList.Add(item.Key);
                }
            }
        }
        foreach (int key in keyList)
        {
            mySocietyOccupyMap_.Remove(key);
        }
        keyList.Clear();

        //然后是我还没占领的据点.
        foreach (KeyValuePair<int, StoryOccupyInfo> item in mySocietyOccupyMap_)
        {
            // Third band: entries that can be occupied and are not fully occupied, whose
            // occupyTime_ is still ahead of the current time.
            if (item.Value.isCanOccupy_ && !item.Value.isFullyOccupy_)
            {
                long lastTime = item.Value.occupyTime_ - GameManager.GetInstance().GetCurrentTime();
                if (lastTime > 0)
                {
                    tempDict.Add(item.Key, item.Value);
                    keyList.Add(item.Key);
                }
            }
        }
        foreach (int key in keyList)
        {
            mySocietyOccupyMap_.Remove(key);
        }
        keyList.Clear();
        //最后是不可占领的据点.
        foreach (KeyValuePair<int, StoryOccupyInfo> item in mySocietyOccupyMap_)
        {
            tempDict.Add(item.Key, item.Value);
        }
        mySocietyOccupyMap_.Clear();
        mySocietyOccupyMap_ = tempDict;
        CreateItems();
    }

    private void CreateItems()
    {
        // The row template is shown only while cloning and hidden again afterwards; Reposition
        // lays out the new children.
        NGUITools.SetActive(occupyStoryItem.gameObject, true);
        foreach (KeyValuePair<int, StoryOccupyInfo> item in mySocietyOccupyMap_)
        {
            OccupySocietyItemController controller = OccupySocietyItemController.Create(occupyStoryItem);
            NGUIUtility.SetParent(controller.gameObject, grid.gameObject);
            controller.RefreshInfo(item.Value);
        }
        NGUITools.SetActive(occupyStoryItem.gameObject, false);
        grid.Reposition();
    }

    public void OnClose()
    {
        this.End();
    }
}
