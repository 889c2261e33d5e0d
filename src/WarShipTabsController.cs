/*
 * Hosts three ship panels (ship, build and disassembly), each created on its first open and reused
 * after that. Opening a tab hides all panels and marks the chosen tab's sprite. It then starts a
 * coroutine that clears, refreshes and fills the shared ship grid. One frame later the coroutine
 * resets the scroll view and slides the grid toward the ship position stored in WarShipManager.
 * currentTab makes a repeated open of the same tab return at once, and the build and disassembly
 * tabs refuse to open when their checks fail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WarShipTabsController : UIRootComponent
{
    public const string GUI_PATH = "GUI/WarShip/WarShipTabsPanel";

    private WarShipBasicTab warShip_;
    private WarShipBasicTab buildShip_;
	private WarShipBasicTab disassemblyShip_;

    /// <summary>
    /// Holds the enum's default value until a tab opens, and any open request equal to it returns
    /// at once.
    /// </summary>
    private WarShipTab currentTab;

    public UIGrid shipGrid;
    public GameObject preShipItem;

	public UIScrollView scrollView;
    private int moveNum_ = 1;
    /// <summary>
    /// Null until the first move; after that it keeps the grid's starting x, so every move is
    /// measured from the same origin.
    /// </summary>
    private float? gridStartX_;

    public UISprite warShipSP;
    public UISprite buildSP;
    public UISprite disassemblySP;

    public LanguageTitlesTextPair warShipLB;
    public LanguageTitlesTextPair buildLB;
    public LanguageTitlesTextPair disassemblyLB;

    public static WarShipTabsController Create(int index = 1)
    {
        GameObject template = Resources.Load(GUI_PATH) as GameObject;
        GameObject go = Instantiate(template) as GameObject;
        WarShipTabsController controller = go.GetComponent<WarShipTabsController>();

        // index is cast straight to WarShipTab, and any value without a matching case opens the
        // ship tab.
        controller.OpenTab((WarShipTab)index);
        return controller;
    }

    public void Start()
    {
        warShipLB.Refresh();
        buildLB.Refresh();
        disassemblyLB.Refresh();
    }

    public void OpenTab(WarShipTab tabType)
    {
        switch (tabType)
        {
            case WarShipTab.WarShip:
                OnWarShip();
                break;
            case WarShipTab.Build:
                OnBuildShip();
                break;
			case WarShipTab.Disassembly:
				OnDisassemblyShip();
                break;
            default:
                OnWarShip();
                break;
        }
    }

    public void OnWarShip()
    {
        if(this.currentTab == WarShipTab.WarShip){return;}
        this.currentTab = WarShipTab.WarShip;

        CloseAll();

        NGUIUtility.SafeSetSprite(warShipSP, NGUIUtility.SELECT_SPRITE_NAME);
        NGUIUtility.SafeSetSprite(buildSP, NGUIUtility.NORMAL_SPRITE_NAME);
        NGUIUtility.SafeSetSprite(disassemblySP, NGUIUtility.NORMAL_SPRITE_NAME);
        if(warShip_ == null)
        {
            warShip_ = WarshipController.Create(this.gameObject);
        }

        // All three panels share shipGrid, and each Create call fills it again.
        StartCoroutine(Create(warShip_));
    }

    public IEnumerator Create(WarShipBasicTab tab)
    {
        tab.Clear();
        tab.Refresh();

        tab.CreateWarShip(this.shipGrid, preShipItem);

        // Waits one frame before resetting the scroll view and moving the grid.
        yield return 1;
        scrollView.ResetPosition();
        MoveToCurrentReward();
    }

    public void OnBuildShip()
    {
        if(this.currentTab == WarShipTab.Build){return;}
        // currentTab is set before the ship check, so after a refused open, another click on the
        // build tab returns at once until a different tab opens.
        this.currentTab = WarShipTab.Build;

        if(!WarShipManager.GetInstance().IsHasWarShip())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
            return;
        }

        CloseAll();

        NGUIUtility.SafeSetSprite(warShipSP, NGUIUtility.NORMAL_SPRITE_NAME);
        NGUIUtility.SafeSetSprite(buildSP, NGUIUtility.SELECT_SPRITE_NAME);
        NGUIUtility.SafeSetSprite(disassemblySP, NGUIUtility.NORMAL_SPRITE_NAME);
        if(buildShip_ == null)
        {
            buildShip_ = WarshipBuildController1.Create(this.gameObject);
        }

        StartCoroutine(Create(buildShip_));
    }
	
	/// <summary>
	/// Uses the same rule as WarShipTabController: a level above 1, or level 1 with a step of 0 or
	/// more.
	/// </summary>
	public bool IsInheritance(){
		foreach(WarShipInfo info in WarShipManager.GetInstance().GetWarShipInfo()){
			if(info.GetLevel() > 1){
				return true;
			}
			else if(info.GetLevel() == 1 && info.GetStep() >= 0){
				return true;
			}
		}
		return false;
	}

	public void OnDisassemblyShip()
    {
		if(this.currentTab == WarShipTab.Disassembly){return;}
        // As with the build tab, currentTab changes even when the open is refused below.
        this.currentTab = WarShipTab.Disassembly;
		
		if(!IsInheritance()){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_undecomposition.ToString()));
			return;
		}

        CloseAll();

        NGUIUtility.SafeSetSprite(warShipSP, NGUIUtility.NORMAL_SPRITE_NAME);
        NGUIUtility.SafeSetSprite(buildSP, NGUIUtility.NORMAL_SPRITE_NAME);
        NGUIUtility.SafeSetSprite(disassemblySP, NGUIUtility.SELECT_SPRITE_NAME);
		if(disassemblyShip_ == null)
        {
            disassemblyShip_ = WarShipDisassemblyController.Create(this.gameObject);
        }

        StartCoroutine(Create(disassemblyShip_));
    }

    private void CloseAll()
    {
        if(warShip_ != null)
        {
            warShip_.gameObject.SetActive(false);
        }
        if(buildShip_ != null)
        {
            buildShip_.gameObject.SetActive(false);
        }
		if(disassemblyShip_ != null)
        {
            disassemblyShip_.gameObject.SetActive(false);
        }
    }

	public void OnClose()
    {
        End();
    }
	
	public void MoveToCurrentReward()
    {
        
		// The position is whatever was last passed to SetMoveNum, for example by the disassembly
		// panel's CreateWarShip.
		moveNum_ = WarShipManager.GetInstance().GetMoveNum();
		if(gridStartX_ == null)
		{
			gridStartX_ = shipGrid.transform.localPosition.x;
		}
		// Positions 1 to 4 leave the grid in place. From 5 upward the grid shifts left by one
		// cellWidth for each position past 4: position 7 with a cellWidth of 100 moves it 300 to
		// the left over 0.5 seconds.
		if(moveNum_  >=5)
		{
			float moveStep = shipGrid.cellWidth * (moveNum_-4);
			// The target sets y and z to 0 rather than keeping the grid's current values.
			IHOTweenComponent tween = Holoville.HOTween.HOTween.To(shipGrid.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(gridStartX_.Value - moveStep, 0, 0)));
			tween.Play();
		}
        
    }


    

}
