/*
 * Shows the slot exchange screen. Init creates one exchange item per SlotExchangeConfig from
 * SlotManager and shows the current slot score. On the next frame, RefreshInfo sends a signed
 * request whose reply is loaded into SlotManager, and the trade message list is then rebuilt from
 * SlotManager's messages whether the request succeeds or fails. PostExchange refreshes the score,
 * requests the info again and reactivates every exchange button.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

//兑换处
public class SlotExchangeController : UIRootComponent {
    private const string GUI_PATH = "Slot/SlotExchangePanel";
    private const short SLOT_GET_INFO_PROTOCOL = 23102;
    public GameObject preSlotExchangeItem;
    public GameObject preSlotExchangeInfoObj;
    public LanguageSlotTextPair titleLabel;
    public LanguageBasicTextPair closeLabel;
    public UILabel scoreLabel;
    public UIGrid exchangeTable;
    public UIGrid uiTradeTable;
    private bool isRequest = false;
    private List<SlotExchangeItem> exhangeItems = new List<SlotExchangeItem>();
    private List<StoreTradeListItemController> tradeItems_ = new List<StoreTradeListItemController>();

    public static SlotExchangeController Create() {
        GameObject obj = ( GameObject ) GameObject.Instantiate( Resources.Load( GUI_PATH ) );
        SlotExchangeController controller = obj.GetComponent < SlotExchangeController > ();
        controller.Init();
        return controller;
    }
	
    public void Init() {
        SlotExchangeConfig[] items = SlotManager.GetInstance().GetSlotExchangeConfigs();
        // The template is activated while cloning so the copies start active, then hidden again so
        // the template itself is not shown.
        preSlotExchangeItem.gameObject.SetActive( true );
        foreach ( SlotExchangeConfig item in items ) {
            SlotExchangeItem exhangeItem = SlotExchangeItem.Create( preSlotExchangeItem, item, this );
            exhangeItems.Add( exhangeItem );
        }
        preSlotExchangeItem.gameObject.SetActive( false );
        exchangeTable.Reposition();
        titleLabel.Refresh();
		
		closeLabel.Refresh();
		
        scoreLabel.text = PlayerInfo.GetInstance().GetSlotScore().ToString();
    }
	
    /// <summary>
    /// Info is first requested on NextFrame, after Init has built the items.
    /// </summary>
    public override void NextFrame() {
        base.NextFrame();
        RefreshInfo();
    }

    private void RefreshInfo() {
        SocketNetCommand listCommand = new SocketNetCommand( this, SLOT_GET_INFO_PROTOCOL, RequestInfoSuccess, RequestInfoFail );
        listCommand.UseSign();
        SocketManager.GetInstance().Send( listCommand );
    }

    public void RequestInfoSuccess( JsonValue json ) {
        SlotManager.GetInstance().Load ( json );
        RefreshMsgData();
    }
	
    /// <summary>
    /// On failure, the list is still rebuilt from whatever messages SlotManager already holds.
    /// </summary>
    public void RequestInfoFail( JsonValue json ) {
        RefreshMsgData();
    }

    private void RefreshMsgData() {
        // Earlier rows are ended and the list cleared before rebuilding, so repeated refreshes
        // never duplicate rows.
        foreach ( StoreTradeListItemController item in tradeItems_ ) {
            item.End();
        }
        tradeItems_.Clear();
        List <StoreTradeInfo> infos = SlotManager.GetInstance().GetMsgs();
        preSlotExchangeInfoObj.gameObject.SetActive( true );		
        foreach ( StoreTradeInfo info in infos ) {
            tradeItems_.Add( StoreTradeListItemController.Create( preSlotExchangeInfoObj, info, uiTradeTable.gameObject ) );
        }
        preSlotExchangeInfoObj.gameObject.SetActive( false );
        uiTradeTable.Reposition();
    }
	
    public GameObject GetExchangeTableObj() {
        return exchangeTable.gameObject;
    }
	
    /// <summary>
    /// Called after an exchange; the score label is updated from PlayerInfo before the info is
    /// fetched again.
    /// </summary>
    public void PostExchange() {
        scoreLabel.text = PlayerInfo.GetInstance().GetSlotScore().ToString();
		
        RefreshInfo();
        foreach ( SlotExchangeItem item in exhangeItems ) {
            item.ExchangeBtnActive();
        }
    }

    public void OnClose() {
        EndWithMask();
    }
}
