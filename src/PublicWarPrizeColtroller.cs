/*
 * Shows the result panel after a battle: which buttons are available, up to four reward lines for
 * coin, fame gained, fame lost and experience, extra item rewards on a win, and a win or lose
 * sound. Create loads the panel prefab and calls Init, which runs the base setup, stores the
 * result and reward, and then builds the GUI.
 */
using UnityEngine;

public class PublicWarPrizeColtroller : WarPrizeBaseController {
	const string				GUI_PATH = "GUI/Warfare/PublicWarPrizePanel";
	const int					MAX_LABEL = 4;
	const string				LABEL_FORMAT = "{0}:";
	const string				LABEL_NAME = "Label";
	const string				VALUE_NAME = "Value";
	
	/// <summary>
	/// Fixed label slots that are filled in order; each slot needs children named Label and Value.
	/// </summary>
	public GameObject[]			contentObjs = new GameObject[MAX_LABEL];
	
	int							currentLabelIndex_ = 0;
	bool						isWin_ = false;
	RewardInfo					reward_ = null;
	
	/// <summary>
	/// isQuickBattle is always false for panels made here.
	/// </summary>
	public static PublicWarPrizeColtroller Create( bool isWin, RewardInfo reward = null ) {
		GameObject instance = (GameObject)Instantiate( Resources.Load( GUI_PATH ) );
		PublicWarPrizeColtroller ctrler = instance.GetComponent< PublicWarPrizeColtroller >();
		ctrler.Init( isWin, false, reward );
		return ctrler;
	}
	
	public void Init( bool isWin, bool isQuickBattle, RewardInfo reward ) {
		Init( isWin, isQuickBattle );
		isWin_ = isWin;
		reward_ = reward;
		InitGUI();
	}
	
	protected override void Init(bool isWin, bool isQuickBattle){
		base.Init (isWin, isQuickBattle);
	}
	 
	void InitGUI() {
		
		// Replay and close are shown, while again and next are hidden.
		NGUITools.SetActive( replayObj, true );
		NGUITools.SetActive( closeObj, true );
		NGUITools.SetActive( againObj, false );
		NGUITools.SetActive( nextObj, false );
		
		bool hasPrize = false;
		int labelIndex = -1;
		// Each positive amount takes the next free slot, in the order coin, fame, fame lost,
		// experience. A reward with only fame and experience therefore fills slots 0 and 1, and
		// amounts of zero or less add nothing.
		if ( reward_ != null ) {
			Debug.Log ("reward  GetCoin:" + reward_.GetCoin ());
			// 依序显示 手动布局没有Grid自动布局直接挂接
			if ( reward_.GetCoin() > 0 ) {
				labelIndex ++;
				AddLabel( LanguageManager.GetInstance().GetText( "dialog_label_get_coin" )
						, reward_.GetCoin(), ColorsFactory.GetInstance().warPrizeColorCoin );
				hasPrize = true;
			}
			
			if ( reward_.GetFame() > 0 ) {
				labelIndex ++;
				AddLabel( LanguageManager.GetInstance().GetText( "dialog_label_get_fame" )
						, reward_.GetFame(), ColorsFactory.GetInstance().warPrizeColorFame );
				hasPrize = true;
			}
			
			if ( reward_.GetCostFame() > 0 ) {
				labelIndex ++;
				AddLabel( LanguageManager.GetInstance().GetText( "dialog_label_reduce_fame" )
						, reward_.GetCostFame(), ColorsFactory.GetInstance().warPrizeColorFame );
				hasPrize = true;
			}
			
			if ( reward_.GetExp() > 0 ) {
				labelIndex ++;
				AddLabel( LanguageManager.GetInstance().GetText( "dialog_label_get_exp" )
						, reward_.GetExp(), ColorsFactory.GetInstance().warPrizeColorExp );
				hasPrize = true;
			}
		}
		
		if ( isWin_ ) {
			
			// Extra items are added only on a win, and the grid is repositioned once after all of
			// them are added.
			if ( reward_ != null && reward_.HasExtraItems() ) {
				foreach ( KnapsackItem extra in reward_.GetItems() ) {
					AddReward( extra );
				} // end foreach
				
				uiGrid.Reposition();
			}
			AudioManager.GetInstance().PlaySound( AudioManager.SoundType.Win );
		} else {
			AudioManager.GetInstance().PlaySound( AudioManager.SoundType.Lose );
		}
	} // end InitGUI
	
	/// <summary>
	/// currentLabelIndex_ is not reset anywhere, so the slots fill once per panel, and past
	/// MAX_LABEL a call only logs. The label text gets a trailing colon, so Coin becomes Coin:, and
	/// the value takes the given color.
	/// </summary>
	void AddLabel( string label, int val, Color color ) {
		if ( currentLabelIndex_ >= MAX_LABEL ) {
			BJDebug.Log( "[WarPrizeController] out of range label slot" );
			return;
		}
		
		Transform labelTrans = contentObjs[ currentLabelIndex_ ].transform.FindChild( LABEL_NAME );
		Transform valTrans = contentObjs[ currentLabelIndex_ ].transform.FindChild( VALUE_NAME );
		
		NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, label ), labelTrans );
		NGUIUtility.SetLabelText( val.ToString(), valTrans );
		NGUIUtility.SetLabelColor( color, valTrans );
		
		currentLabelIndex_ ++;
	}
}
