/*
 * Builds the elite story selection screen: one button per story group and a scrolling grid of
 * chapter entries for the chosen group. Init creates the buttons from EliteStoryManager's nested
 * map and registers them with the manager. It then opens the group the manager has stored as
 * selected. Each button press stores the new index, clears the grid and fills it again, and the
 * chat widget is hidden on Start and shown again by OnClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EliteSelectController : UIRootComponent
{
    const string GUI_PATH = "GUI/Transcript/EliteSelectPanel";

    public LanguageTitlesTextPair titleLabel;
    public UIScrollView rightDragPanel;

	
	public UIGrid uiStoryGrid;

    public UITable uiBtnGrid;

    public GameObject btnObj;
	
	protected List<EliteSelectItemController> eliteStoryItems_ = new List<EliteSelectItemController>();

	
	
	public static EliteSelectController Create()
	{
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));

        EliteSelectController controller = obj.GetComponent<EliteSelectController>();

	    controller.Init();

        return controller;
	}

    public override void Start()
    {
        if (UIManager.GetInstance().chatWidget_)
            UIManager.GetInstance().chatWidget_.gameObject.active = false;

        base.Start();
    }

	void Init()
	{
		titleLabel.Refresh();
        RefreshEliteStory();
	}
	
	void RefreshEliteStory()
	{
		Dictionary<int, Dictionary<int, EliteStory>> eliteStorys = new Dictionary<int, Dictionary<int, EliteStory>>();
		eliteStorys = EliteStoryManager.GetInstance().GetEliteStorys ();

	    InitBtn(eliteStorys);
	}
	
	void InitBtn(Dictionary<int, Dictionary<int, EliteStory>> eliteStorys)
	{

        // The template is active only while cloned, so each copy starts visible and the template
        // stays hidden.
        this.btnObj.active = true;

		List<EliteBtncontroller> btns = new List<EliteBtncontroller>();
		
		// Each outer key gets a button whose click calls OnStoryItem with that key.
		foreach (KeyValuePair<int, Dictionary<int,EliteStory>> kvp in eliteStorys) 
		{
            EliteBtncontroller btn = EliteBtncontroller.Create(kvp.Key, OnStoryItem, this.btnObj);
			btns.Add(btn);
			NGUIUtility.SetParent (btn.gameObject, uiBtnGrid.gameObject);
		}

        this.btnObj.active = false;

   

        this.uiBtnGrid.Reposition();

		EliteStoryManager.GetInstance().SetEliteBtnMap (btns);
		
		InitRightDataByIndex ();
	}
	
	void OnStoryItem(int index)
	{
		EliteStoryManager.GetInstance().SetSelectIndex (index);
		
		OnReset();
		
		Dictionary<int, EliteStory>  eliteStorys  = EliteStoryManager.GetInstance().GetEliteStorysByIndex (index);
		
		foreach (EliteStory story in eliteStorys.Values) 
		{
			EliteSelectItemController eliteStoryItem = EliteSelectItemController.Create(story,uiStoryGrid.gameObject);
			
			eliteStoryItems_.Add(eliteStoryItem);	
		}
		
		uiStoryGrid.Reposition ();


	}

    void OnReset()
    {
        // DestroyImmediate is required: with Destroy, childCount would not drop until the end of
        // the frame and this loop would never finish.
        while (uiStoryGrid.transform.childCount > 0)
        {
            DestroyImmediate(uiStoryGrid.transform.GetChild(0).gameObject);
        }

        StartCoroutine(DelayResetPosition());
    }

    IEnumerator DelayResetPosition()
    {
        // Waits one frame so the scroll view resets against the newly laid-out grid.
        yield return 1;

        rightDragPanel.ResetPosition();
    }


	
	void InitRightDataByIndex()
	{
		OnStoryItem (EliteStoryManager.GetInstance().GetSelectIndex());
	}

    public void OnClose()
    {
        if (UIManager.GetInstance().chatWidget_)
            UIManager.GetInstance().chatWidget_.gameObject.active = true;

        End();
    }
	
	

}
