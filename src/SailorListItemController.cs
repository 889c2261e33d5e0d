/*
 * Controls one slot of the sailor list. A HasData slot shows a sailor, with an expel button while
 * the sailor works, and a NoData slot shows a recruit button. The list calls SetSailor and then
 * SetHasData, or calls SetNoData. Presses go to the selection callback. The expel path sends a
 * fire request and, on success, redraws the row and calls the refresh callback so the list can
 * recount.
 */
using UnityEngine;
 
public class SailorListItemController : MonoBehaviour
{
	public enum ItemState
	{
		HasData = 0,
		NoData = 1
	}
	
	public GameObject expelBtnObj;
	public Transform expelButtonTrans;
	
	/// <summary>
	/// 數據條資訊物件
	/// </summary>
	public GameObject dataObj;
	
	/// <summary>
	/// 默認沒有數據時的物件
	/// </summary>
	public Transform noDataTrans;
	public Transform recruitLabelTrans;
	
    public GameObject perfectJobObj;
    public UILabel perfectLabel;
	
	public delegate void SailorListDelegate( SailorListItemController item );
	
	/// <summary>
	/// 新任水手前綴路徑
	/// </summary>
	private static string GUI_PATH = "GUI/Sailor/SailorListItem";
	
	/// <summary>
	/// 默認默認水手資訊數據
	/// </summary>
	protected SailorInfo sailor_;
	
	/// <summary>
	/// 當前數據欄位的狀態，若沒有數據就顯示添加水手按鈕
	/// </summary>
	protected ItemState state_;
	
	protected SocketNetCommand loadCommand_;
	protected SystemDelegate.VoidDelegate refreshCallback_;

	private SailorListDelegate callback_;
	
	public virtual void Start()
	{
	}

	/// <summary>
	/// 建立新的數據欄位實體
	/// </summary>
	/// <returns>
	/// 數據資訊欄位
	/// </returns>
	public static SailorListItemController Create( GameObject parent )
	{
		GameObject obj = Object.Instantiate( Resources.Load( GUI_PATH ) ) as GameObject;
		// Parents the new item under parent, then adjusts its local z through GetRefineVec with
		// -1.
		NGUIUtility.SetParent( obj, parent );
		
		obj.transform.localPosition = NGUIUtility.GetRefineVec( obj.transform.localPosition, Vector3Flag.z, -1);
		
		SailorListItemController com = obj.GetComponent<SailorListItemController>();
		com.Init();
		
		return com;
	}
	
	public void Init()
	{
		// Every slot starts as NoData and counts as empty until SetHasData runs.
		state_ = ItemState.NoData;
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "sailor_recruit_verb" ), recruitLabelTrans );
	}
	
	/// <summary>
	/// 水手被選中
	/// </summary>
	/// <param name="target">
	/// A <see cref="GameObject"/>
	/// </param>
	public virtual void OnSelectSailor( GameObject target )
	{
		// Selecting through this handler sends the fire request; subclasses may override it.
		OnFireSailor();
	}
	
	/// <summary>
	/// 開除水手
	/// </summary>
	protected virtual void OnFireSailor()
	{
		// Needs a sailor set by SetSailor, and the request carries only that sailor's ID.
		SocketNetCommand cmd = new SocketNetCommand( this, NetProtocol.ON_FIRE_SAILOR, OnFireSuccess, OnFireFail );
		cmd.AddField( "id", sailor_.GetID() );
		SocketManager.GetInstance().Send( cmd );
	}
	
	/// <summary>
	/// 開除水手成功
	/// </summary>
	/// <param name="json">
	/// A <see cref="JsonValue"/>
	/// </param>
	protected virtual void OnFireSuccess( MiniJson.JsonValue json )
	{
		NetUtility.ProcessCurrency( json, true );
		// Local data changes only after the server confirms; then the row is redrawn and the expel
		// button hidden.
		SailorManager.GetInstance().FireSailor( sailor_ );
		SailorUtility.Assemble( dataObj.transform, sailor_ );
		
		
		if ( null != expelBtnObj )
		{
			expelBtnObj.SetActive( false );
		}
		
		if ( refreshCallback_ != null )
		{
			// The list passes its ReloadSailors here so it can recount its slots.
			refreshCallback_();
		}
	}
	
	/// <summary>
	/// 開除水手失敗
	/// </summary>
	/// <param name="json">
	/// A <see cref="JsonValue"/>
	/// </param>
	protected void OnFireFail( MiniJson.JsonValue json )
	{
	}
	
	/// <summary>
	/// 有数据状态下
	/// </summary>
	public void SetHasData()
	{
		state_ = ItemState.HasData;
		
		// SetSailor must have been called first, since every step here reads sailor_.
		SailorUtility.Assemble( dataObj.transform, sailor_ );
		
		// 工作状态, 才显示
		if( sailor_.IsWorking() )
		{
			if( null != expelBtnObj )
			{
				expelBtnObj.SetActive( true );
			}
			
			// Text and color are applied on every call, not only on the first show.
			NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "sailor_fire_verb" ), expelButtonTrans );
			NGUIUtility.SetLabelColor( ColorsFactory.GetInstance().fireSailorColor, expelButtonTrans );
		}
		else
		{
			if( null != expelBtnObj )
			{
				expelBtnObj.SetActive( false );
			}
		}
		
		NGUITools.SetActive( dataObj, true );
		NGUITools.SetActive( noDataTrans.gameObject, false );
		
		// 可以活动包含的物体
		HTUtility.EnableCollider( dataObj.transform );

	    // The perfect-job badge and its label follow the dream-work state, and the label text is
	    // cleared when hidden.
	    if (sailor_.IsAtDreamWork()){

	        NGUITools.SetActive(perfectJobObj, true);
	        if (perfectLabel != null) {
	            perfectLabel.gameObject.SetActive(true);
	            perfectLabel.text = LanguageManager.GetInstance().GetText("dialog_perfect_label");
	        }
	    } else {
            NGUITools.SetActive(perfectJobObj, false);
            if (perfectLabel != null) {
                perfectLabel.gameObject.SetActive(false);
                perfectLabel.text = string.Empty;
            }
	    }
	}
	
	/// <summary>
	/// 無數據狀態下
	/// </summary>
	public virtual void SetNoData()
	{
		state_ = ItemState.NoData;
		// The sailor reference is dropped so an empty slot holds no earlier sailor.
		sailor_ = null;
		
		NGUITools.SetActive( dataObj, false );
		NGUITools.SetActive( noDataTrans.gameObject, true );
		HTUtility.EnableCollider( noDataTrans );
	}
	
	/// <summary>
	/// 判斷當前數據欄位狀態，是否為無數據狀態
	/// </summary>
	/// <returns>
	/// 是否無數據狀態
	/// </returns>
	public bool IsNoData()
	{
		return ItemState.NoData == state_;
	}
	
	/// <summary>
	/// 設置新的水手資訊數據
	/// </summary>
	/// <param name="sailor">
	/// 水手資訊
	/// </param>
	public void SetSailor( SailorInfo sailor )
	{
		sailor_ = sailor;
	}
	
	/// <summary>
	/// 获取水手对象
	/// </summary>
	/// <returns>
	/// The sailor.
	/// </returns>
	public SailorInfo GetSailor()
	{
		return sailor_;
	}
	
	/// <summary>
	/// 设置刷新回调函数
	/// </summary>
	/// <param name="func"></param>
	public void SetRefreshCallback( SystemDelegate.VoidDelegate func )
	{
		refreshCallback_ = func;
	}
	
	public void SetCallback( SailorListDelegate callback )
	{
		callback_ = callback;
	}
	
	/// <summary>
	/// 重寫按鈕按下狀態
	/// </summary>
	/// <param name="sender">
	/// A <see cref="GameObject"/>
	/// </param>
	public virtual void OnButtonDown( GameObject sender )
	{
		// Does nothing until SetCallback has run; the list passes OnSelectItem here.
		if ( null == callback_ )
		{
			return;
		}

		callback_( this );
	}
}
