/*
 * Drives the sailor tab. Create instantiates the panel prefab and stores a state-change callback.
 * RefreshUI shows one sailor through the detail controller and picks the go or lock button from
 * story progress. An infinite scroller lists the current ship's sailors plus one trailing recruit
 * slot. Items report selection through OnSelectItem and ask for a reload through ReloadSailors
 * after a fire succeeds. story_, set in RefreshUI, is what OnTranscript and OnTransLock later act
 * on.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class SailorListController : TabItemController
{
	/// <summary>
	/// 水手數據物件
	/// </summary>
	public GameObject dataObj;
	public GameObject noDataObj;
	public Transform noDataDescTrans;
	
	public delegate void SailorChgDelegate();
	
	public SailorDetailController sailorDetailController;
	
	/// <summary>
	/// 默認最大的數據欄位數
	/// </summary>
	public int screenItemCount = 4;
	
	/// <summary>
	/// 新任水手名稱前綴資源路徑
	/// </summary>
	private static string GUI_PATH = "GUI/Sailor/SailorListPanel";
	
	/// <summary>
	/// 當前item控制物件
	/// </summary>
	private SailorListItemController currentItem_ = null;
	
	private SailorInfo sailorInfo_;
	private SailorListController.SailorChgDelegate stateChgDelegate_;
	
	private SocketNetCommand loadCommand_;
	private SailorTabController sailorTabController_;
	private float listPosX_;
	public GameObject goButton;
	public GameObject lockBtnObj;
	
	/** Member variate delcaration section for infinite scroller begin **/
	public UIInfiniteScroller scroller;
	public int itemWidth_ = 150;
	public int limitItemCount1_;
	public int limitItemCount2_;
	private Bounds bound_;
	private int limitMax_;
	private Vector2 max_;
	private Vector3 offset_;
	private bool isOpen = false;
	
	private bool isActive_ = false;
	
	/** Member variate delcaration section for infinite scroller end **/
	
	
	/// <summary>
	/// 构造方法
	/// </summary>
	/// <param name='stateChgDelegate'>
	/// 状态改变的回调函数
	/// </param>
	public static SailorListController Create( SailorListController.SailorChgDelegate stateChgDelegate )
	{
		// The loaded prefab's root must carry a SailorListController, since that component is
		// taken and initialized.
		GameObject obj = Object.Instantiate( Resources.Load( GUI_PATH ) ) as GameObject;
		SailorListController listCtrl = obj.GetComponent<SailorListController>();
		listCtrl.Init( stateChgDelegate );
		
		return listCtrl;
	}
	
	
	/// <summary>
	/// 初始化方法
	/// </summary>
	/// <param name='stateChgDelegate'>
	/// 状态改变的回調函數
	/// </param>
	private void Init( SailorListController.SailorChgDelegate stateChgDelegate )
	{
		stateChgDelegate_ = stateChgDelegate;
	}
	
	
	/// <summary>
	/// 更新列表數據與狀態
	/// </summary>
	public void RefreshUI( SailorInfo info )
	{
		sailorInfo_ = null;
		
		sailorInfo_ = info;
		
		// A null sailor shows the no-data panel and hides both buttons, while story_ and
		// initSailor_ keep their earlier values.
		if( null == sailorInfo_ )
		{
			NGUITools.SetActive( dataObj, false );
			NGUITools.SetActive( noDataObj, true );
			NGUITools.SetActive( goButton, false ); //No sailor, no go button.
			NGUITools.SetActive( lockBtnObj, false );
			
			NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "dialog_no_data_info" ), noDataDescTrans );
			
			return;
		}
		sailorDetailController.Init(info);

		NGUITools.SetActive( dataObj, true );
		NGUITools.SetActive( noDataObj, false );
		
		initSailor_ = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID());
		story_ = TranscriptManager.GetInstance().GetStory( initSailor_.GetStoryId() );

		// A sailor without a story, or whose story the player has reached, counts as finished;
		// player story 12 against sailor story 15 gives false, so the lock button shows.
		bool isFinish = ( null == story_ || PlayerInfo.GetInstance().GetStoryId() >= story_.GetStoryId() );
		
		NGUITools.SetActive( goButton, isFinish );
		// From here on exactly one of the two buttons is active.
		NGUITools.SetActive( lockBtnObj, !isFinish );
	}
	
	Story story_;
	SailorInfo initSailor_;


    public override void ActiveTab()
    {
			NGUITools.SetActive( this.gameObject, true);
            // Clears the shown sailor before the base activation runs.
            sailorInfo_ = null;
            base.ActiveTab();
    }

    public override void Unactive()
    {
        isActive_ = false;
    }
    public override void InActiveTab()
    {
			base.InActiveTab();
			NGUITools.SetActive( this.gameObject, false);
    }
	


	List<SailorInfo> sailorList_;
	private void RefreshSailors()
	{
		sailorList_ = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		
		// Each slot asks for its data by index. total is the sailor count plus one, so with 3
		// sailors indices 0 to 2 show sailors and index 3 shows the recruit slot.
		scroller.onAddItemEventHandler = delegate( GameObject go, int index )
		{
			// Indexes at or past the current total are left untouched.
			if ( index >= scroller.total )
			{
				return;
			}
			
			scroller.total = sailorList_.Count + 1;
			
			var com = go.GetComponent<SailorListItemController>();
			// Init first resets the slot to the no-data state, because the scroller hands the same
			// item objects to different indexes.
			com.Init();
			com.SetCallback( OnSelectItem );
			com.SetRefreshCallback( ReloadSailors );
			
			if ( index < sailorList_.Count )
			{
				com.SetSailor( sailorList_[ index ] );
				com.SetHasData();
			}
			else
			{
				com.SetNoData();
			}
			
			return;
        };
		
		// Drag-delete is handled as a no-op.
		scroller.onDragDelItemEventHandler = delegate( GameObject go, int index )
        {
            return;
        };
        
        scroller.Reposition();
	}
	
	public void OnSelectItem( SailorListItemController item )
	{
		currentItem_ = item;
		
		// 檢查添加水手按鈕是否被激發
		if ( currentItem_.IsNoData() )
		{
			// Choosing the recruit slot opens the bar tab panel and ends this panel.
			UITabsComponent.Create( "GUI/Sailor/BarTabPanel");
			End();
		}
	}
	
	/// <summary>
	/// 重新获取水手资料并刷新界面
	/// </summary>
	public void ReloadSailors()
	{
		// 重新获取水手资料
		sailorList_ = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		
		BJDebug.Log( "sailorList_" + sailorList_.Count );
		
		// Keeps the extra recruit slot when the count changes; firing one of 4 sailors gives 3 + 1
		// = 4.
		scroller.total = sailorList_.Count + 1;
		scroller.Reposition( false );
	}
	
	public void OnTranscript()
	{
		if ( null == story_ )
		{
			// Without a story the sailor is tied to no chapter, so the general Transcript page
			// opens.
			NavigatorManager.GetInstance().OpenPage( ( int )NavigatorManager.Page.Transcript );
			
			return;
		}
		
		int storyId = PlayerInfo.GetInstance().GetStoryId();
        if ( storyId < story_.GetStoryId() )
        {
            // The player has not reached this story yet, so a tip names the chapter to clear and
            // nothing opens.
            WeakTipController.Create( string.Format( LanguageManager.GetInstance().GetText( "transcript_no_pass_yet" ), LanguageManager.GetInstance().GetText( GlobalConfig.GetChapterName( story_.GetChapterId() ) ) ) );
            return;
        }
        // Star info for the chapter is requested first. The story view is created only in its
        // callback, with a delegate that leads back to the sailor training page.
        TranscriptManager.GetInstance().BegStarInfo( this, story_.GetChapterId(), delegate()
        {
            StoryController.Create(
            	story_, 
            	TranscriptManager.GetInstance().GetOpenPageDelegate( SessionManager.Page.SailorTrainningPage, story_ )
            );
        } );
	}
	
	public void OnTransLock()
	{
		// Reached from the lock button, which RefreshUI activates only when story_ is non-null and
		// not yet passed.
		WeakTipController.Create( string.Format( LanguageManager.GetInstance().GetText( "transcript_no_pass_yet" ), LanguageManager.GetInstance().GetText( GlobalConfig.GetChapterName( story_.GetChapterId() ) ) ) );
	}
	
}
