/*
 * Shows the recommended-player panel, with a friend count header and a table of
 * FriendRecommendItem rows. Create loads the prefab and calls Init. Init either requests
 * recommendations from the server or, when JSON is passed in, builds rows directly from it. Each
 * response is kept in dataJson_, so SaveDataJsonCache can store it in FriendManager together with
 * the rows' button states.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class FriendRecommendPanel : UIRootComponent {
	
	private const string UI_PATH = "GUI/Friend/FriendRecommendPanel";
	
	public Transform title_;

	public UILabel changeBatchBtnLab;
	public UILabel friendNumLab;
	
	public GameObject memberObj ;

	public UIScrollView scrollView;
	public UITable contentsTable;

    /// <summary>
    /// Label, current count and maximum. For example, 12 friends out of a maximum of 30 render as
    /// the label followed by ": 12/30".
    /// </summary>
    private static string COUNT_LABEL_FORMAT = "{0}: {1}/{2}";
	
	private JsonValue dataJson_;
	private List<FriendRecommendItem> memberList_ = new List<FriendRecommendItem>();
	
	public void SaveDataJsonCache()
	{
		JsonValue addBtnState = JsonValue.Array();
		foreach(var item in memberList_) {
			addBtnState.Add(item.GetAddBtnState());
		}
		// Button states are appended in row order, so RequestFriendSuccess can pair them back to
		// members by index.
		dataJson_.Add("addBtnState", addBtnState);
		FriendManager.GetInstance().RecommendData = dataJson_;
	}

    public static FriendRecommendPanel Create(JsonValue dataJson = null)
	{
		GameObject obj = Instantiate(Resources.Load(UI_PATH)) as GameObject;
		FriendRecommendPanel panel = obj.GetComponent<FriendRecommendPanel>();
        panel.Init(dataJson);
		return panel;
	}
	
    private void Init(JsonValue dataJson = null)
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_recommend_title"),title_);
		
		changeBatchBtnLab.text = LanguageManager.GetInstance().GetText ("friend_recommend_change_batch");
		int count = FriendManager.GetInstance().GetData().Count;
		friendNumLab.text = string.Format(COUNT_LABEL_FORMAT,
		                                  LanguageManager.GetInstance().GetText("friend_number_title"),
		                                  count,
		                                  PlayerInfo.GetInstance().GetMaxFriendCount());


        if (dataJson == null) {
			RequestPersonData();
        } else {
            RequestFriendSuccess(dataJson);
        }
	}
	
	
	private void RequestPersonData()
	{
		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_FRIEND_RECOMMEND,RequestFriendSuccess, OnRequestFail);
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(command);
	}

	private void RequestFriendSuccess(JsonValue json)
	{
		dataJson_ = json;
		JsonValue addBtnState = json.Get("addBtnState");
		JsonValue memberArray = json.Get("members");
		for (int i = 0; i < memberArray.GetLength(); i++)
		{
			FriendRecommendItem itemContr;
			// Existing rows are reused by index and only missing ones are instantiated, so a new
			// batch overwrites earlier rows in place.
			if(memberList_.Count > i)
			{
				itemContr = memberList_[i] as FriendRecommendItem;
			}
			else
			{
				itemContr = FriendRecommendItem.Create(memberObj,contentsTable.gameObject);
				memberList_.Add(itemContr);
			}
			// When the JSON carries no button states, every row falls back to showing the add
			// button.
			if (addBtnState.IsNull()) {
				itemContr.Init(memberArray.Get(i));
			} else {
                itemContr.Init(memberArray.Get(i), addBtnState.Get(i));
			}
		}
		contentsTable.Reposition();
		scrollView.ResetPosition();
	}
	
	public void ChangeBatch()
	{
		// The IDs of the rows now shown go to the server as preGpIds, alongside the player's own
		// ID.
		JsonValue preGpIds = JsonValue.Array();
		foreach (FriendRecommendItem item in memberList_)
		{
			preGpIds.Add(item.GetUserId());
		}
		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_FRIEND_RECOMMEND,OnRequestSuccess, OnRequestFail);
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		command.AddField("preGpIds", preGpIds);
		
		SocketManager.GetInstance().Send(command);
	}

	
	private void OnRequestSuccess(JsonValue json)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText("friend_refresh_success"));
		RequestFriendSuccess(json);
	}
	
	private void OnRequestFail(JsonValue json)
	{
	}
	public void OnConfirm()
	{
		EndWithMask();
	}
}
