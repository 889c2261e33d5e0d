/*
 * Shows occupation stories in groups. Create instantiates the prefab from resources, and Init
 * builds one title button per entry of GetOccupyStorys, then selects the first. Selecting a group
 * through OnOccupyItem highlights its button, destroys the previous rows, clones one row per story
 * id and requests that group's chapter range from the server. LoadSuccess then passes the reply's
 * occupyInfo entries to the rows in order.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class StoryOccupyInfoController : UIComponent
{
	private const string GUI_PATH = "Society/StoryOccupyInfoPanel";

	private List<OccupySocietyItemController> occupyStoryItems_ = new List<OccupySocietyItemController>();
    private List<EliteBtncontroller> occupyStoryTitleItems_ = new List<EliteBtncontroller>();

    public LanguageTitlesTextPair titleLabel;
    public UILabel societyOccupyLabel;
    public UIScrollView rightDragPanel;
    public UIGrid uiOccupyGrid;
    public UITable uiBtnGrid;
    public GameObject btnObj;

    public GameObject occupyStoryItem;

    public static StoryOccupyInfoController Create()
    {
        GameObject ui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH) as GameObject);
        StoryOccupyInfoController cs = ui.GetComponent<StoryOccupyInfoController>();
        cs.Init();
        return cs;
    }

    private void Init()
    {
        titleLabel.Refresh();
        societyOccupyLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_society_occupy_name.ToString());
        CreateTitleItems();

    }

    private void CreateTitleItems()
    {
        // The button template is active only while clones are made and is hidden afterwards.
        btnObj.active = true;
        Dictionary<int, List<int>> storys = EliteStoryManager.GetInstance().GetOccupyStorys();
        foreach (var data in storys)
        {
            EliteBtncontroller item = EliteBtncontroller.CreateOccupy(data.Key, OnOccupyItem, btnObj);
            occupyStoryTitleItems_.Add(item);
            NGUIUtility.SetParent(item.gameObject, uiBtnGrid.gameObject);
        }

        btnObj.active = false;
        uiBtnGrid.Reposition();


        // 初始化Item
        if (occupyStoryTitleItems_.Count > 0)
        {
            SetSelectIndex(0);
            OnOccupyItem(0);
        }
    }

    private void OnOccupyItem(int index)
    {
        SetSelectIndex(index);
        OnReset();
        List<int> storys = EliteStoryManager.GetInstance().GetOccupyStorysByIndex(index);
        NGUITools.SetActive(occupyStoryItem.gameObject, true);
        foreach (int storyId in storys)
        {
            OccupySocietyItemController item = OccupySocietyItemController.Create(occupyStoryItem);
            NGUIUtility.SetParent(item.gameObject, uiOccupyGrid.gameObject);
            item.SetIndex(index);
            item.SetCallBack(OnItemBack);
            occupyStoryItems_.Add(item);
        }
        NGUITools.SetActive(occupyStoryItem.gameObject, false);
        uiOccupyGrid.Reposition();
        
		// 发协议初始化
		int beginChapterId = 0;
		// The chapter range runs from just after the previous group's bound to this group's bound,
		// times 100. For example, if GetOccupyStorys(0) is 3 and GetOccupyStorys(1) is 6, index 1
		// requests chapters 400 to 600, and index 0 requests 100 to 300.
		if (index == 0)
		{
			beginChapterId = 100;
		}
		else
		{
			beginChapterId = (GlobalConfigManager.GetOccupyStorys(index - 1) + 1) * 100;
		}
		int endChapterId = GlobalConfigManager.GetOccupyStorys(index) * 100;

		
		SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.STORY_OCCUPY_PART_CHAPTER,
			new SystemDelegate.NetDelegate(LoadSuccess), new SystemDelegate.NetDelegate(LoadFail));

		socketNetCommand.AddField("beginChapterId", beginChapterId);
		socketNetCommand.AddField("endChapterId", endChapterId);
        
		SocketManager.GetInstance().Send(socketNetCommand);

    }

    /// <summary>
    /// A row's callback rebuilds the whole group for the index it reports.
    /// </summary>
    private void OnItemBack(int index)
    {
        OnOccupyItem(index);
    }

	public void LoadSuccess(JsonValue jsonData)
	{
		// A reply without occupyInfo is ignored. Entry i goes to the i-th row created in
		// OnOccupyItem, so the reply order is taken as the row order.
		if (jsonData.Get("occupyInfo").IsNull())
		{
			return;
		}

		JsonValue occupyJson = jsonData.Get("occupyInfo");
		for (int i = 0; i < occupyJson.GetLength(); ++i)
		{
			occupyStoryItems_[i].RefreshJson(occupyJson.Get(i));
		}
	}
	
	/// <summary>
	/// Failures are ignored, and the rows stay as created.
	/// </summary>
	public void LoadFail(JsonValue jsonData)
	{
		
	}

    private void SetSelectIndex(int index)
    {
        foreach (EliteBtncontroller item in occupyStoryTitleItems_)
        {
            item.SetNormal();
        }
        // All buttons are reset first, so only the button at index ends up selected.
        occupyStoryTitleItems_[index].SetSelect();
    }

    private void OnReset()
    {
		occupyStoryItems_.Clear();
        // DestroyImmediate makes childCount drop at once; a deferred destroy would leave the count
        // unchanged and the loop would not end.
        while (uiOccupyGrid.transform.childCount > 0)
        {
            DestroyImmediate(uiOccupyGrid.transform.GetChild(0).gameObject);
        }
        // 延迟一帧
        StartCoroutine(DelayResetPosition());
    }

    /// <summary>
    /// The scroll view is reset one frame later, after the grid's new children are laid out.
    /// </summary>
    private System.Collections.IEnumerator DelayResetPosition()
    {
        yield return 1;
        rightDragPanel.ResetPosition();
    }

    public void OnMySocietyOccupy()
    {
        // Without society membership, only a tip is shown and the panel is not opened.
        if (!SocietyManager.GetInstance().IsJoinSociety())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_join_society_first.ToString()));
            return;
        }
        MySocietyOccupyController.Create();
    }

    public void OnClose()
    {
        End();
    }
}
