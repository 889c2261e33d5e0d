/*
 * Tab panel that lists the members returned by the society audit request, one row each. Create
 * instantiates the panel from Resources and sends the request at once. The reply's members array
 * is appended to datas_, and RefreshList then rebuilds a row for each entry not marked disposed.
 * Each row receives DelItem as a callback, which lays the grid out again and toggles the no-data
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocietyAuditController : TabItemController
{
    const string GUI_PATH = "Society/SocietyAuditPanel";

    public GameObject preObj;
    public UIGrid uiGrid;

    bool isNoApply;
    List<SocietyAuditInfo> datas_ = new List<SocietyAuditInfo>();
    List<SocietyJoinItemListController> items_ = new List<SocietyJoinItemListController>();
    public static SocietyAuditController Create()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        SocietyAuditController ctrl = go.GetComponent<SocietyAuditController>();
        ctrl.Init();
        return ctrl;
    }

    public void Init()
    {
        OnRequset();
    }

    public void OnRequset()
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_AUDIT, OnRequsetSuccess);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(cmd);
    }


    public void OnRequsetSuccess(MiniJson.JsonValue jsondata)
    {
        LoadJson(jsondata.Get("members"));
    }
    /// <summary>
    /// Fills the list with twelve copies of one fixed local entry, without any network request.
    /// </summary>
    public void TestJson()
    {
        MiniJson.JsonValue jsonArray = MiniJson.JsonValue.Array();
        MiniJson.JsonValue jsonObj = MiniJson.JsonValue.Object();
        jsonObj.Add("level", 1);
        jsonObj.Add("fame", 100);
        jsonObj.Add("name", "路飞海峡");
        jsonObj.Add("vipLevel", 5);
        jsonObj.Add("icon", 1);
        for (int i = 0; i < 12; i++)
        {
            jsonArray.Add(jsonObj);
        }
        LoadJson(jsonArray);
    }

    public void LoadJson(MiniJson.JsonValue jsonData)
    {
        // Entries are appended without clearing datas_, so each reply adds to the existing data
        // before the rows are rebuilt.
        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            SocietyAuditInfo info = new SocietyAuditInfo();
            info.Load(jsonData.Get(i));
            datas_.Add(info);
        }
        RefreshList();
    }

    public override void NextFrame()
    {
        base.NextFrame();
    }

    public void RefreshList()
    {
        // All existing rows are ended first, so rebuilding does not duplicate them.
        foreach (SocietyJoinItemListController ctrl in items_)
        {
            ctrl.End();
        }
        items_.Clear();

        // The template is active only while rows are created from it, then it is hidden again so
        // it does not show as a row itself.
        NGUITools.SetActive(preObj.gameObject, true);
        foreach (SocietyAuditInfo info in datas_)
        {
            if (!info.GetIsDisposed())
            {
                SocietyJoinItemListController item = SocietyJoinItemListController.Create(preObj, info, DelItem);
                items_.Add(item);
                NGUIUtility.SetParent(item.gameObject, uiGrid.gameObject);
            }
        }
        NGUITools.SetActive(preObj.gameObject, false);
        uiGrid.Reposition();
        if (items_.Count == 0)
        {
            isNoApply = true;
            AddNoDataPanel();
        }
        else
        {
            isNoApply = false;
            RemoveNoDataPanel();
        }
    }

    public void DelItem()
    {
        uiGrid.Reposition();
        // A single remaining child under the grid counts as an empty list.
        if (uiGrid.transform.childCount == 1)
        {
            isNoApply = true;
            AddNoDataPanel();
        }
        else 
        {
            isNoApply = false;
            RemoveNoDataPanel();
        }
    }
}
