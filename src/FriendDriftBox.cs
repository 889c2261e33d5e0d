/*
 * Shows a friend's tributes in a table and tracks how many help actions remain. Create runs Init,
 * which stores the friend and the close callback. NextFrame sets the title and sends a tribute
 * request. The reply sets helpTaCount_, rebuilds the TributeInfo list and one FriendTributeItem
 * per entry, and then shows the count. Each item gets this box as its owner, so it can query
 * IsHelpTaAvailable and report HelpTaFinish, which lowers the count and redraws the label.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class FriendDriftBox : UIComponent {


		private const string GUI_PATH = "GUI/Friend/FriendDriftBox";

		public UITable uiTable;
		public LanguageFriendSocialTextPair countLabel;
		public GameObject countObj;
		public Transform titleTrans;
		
		private bool isFriend_;

		private int helpTaCount_;
		private FriendInfo friendInfo_;
		private SystemDelegate.VoidDelegate finishCallback_;
		private List<TributeInfo> itemsData_ = new List<TributeInfo> ();
		private List<FriendTributeItem> items_ = new List<FriendTributeItem> ();

		public static FriendDriftBox Create (FriendInfo friendInfo , SystemDelegate.VoidDelegate finishCallback)
		{
				GameObject obj = (GameObject)Instantiate (Resources.Load (GUI_PATH));
				FriendDriftBox comp = obj.GetComponent<FriendDriftBox> ();
				comp.Init (friendInfo, finishCallback);
				return comp;
		}
		
		private void Init (FriendInfo friendInfo, SystemDelegate.VoidDelegate finishCallback)
		{
				finishCallback_ = finishCallback;
				friendInfo_ = friendInfo;
				// Init always sets this to true, so requests carry fGpId and the count row is
				// shown.
				isFriend_ = true;
				countObj.SetActive (false);
		}
		
		public override void NextFrame ()
		{
				NGUIUtility.SetLabelText (string.Format(LanguageManager.GetInstance ().GetText ("dialog_the_drift_of_friend"),friendInfo_.GetName()), titleTrans);
				RequestTribute ();
		}

		public void RequestTribute ()
		{
				SocketNetCommand command = new SocketNetCommand (this, NetProtocol.ON_FRIEND_SOCIAL_TRIBUTE, RequestTributeSuccess);
				if (isFriend_) {
						command.AddField ("fGpId", friendInfo_.GetGpID ());
				}
				SocketManager.GetInstance ().Send (command);
		}

		public void RequestTributeSuccess (JsonValue json)
		{
				helpTaCount_=json.Get ("availHelpTaTotalCount").GetInt ();

				LoadTributeDatas (json);
				RefreshData ();
				RefreshCountLabel();
		}

		/// <summary>
		/// Loads the tribute datas.
		/// </summary>
		/// <param name="jsonData">Json data.</param>
		private void LoadTributeDatas (JsonValue jsonData)
		{
				JsonValue data = jsonData.Get ("data");
				int helpedCount = 0;
				// A null or empty data array leaves itemsData_ as it was, so the previous tributes
				// are drawn again.
				if (!data.IsNull () && data.GetLength () > 0) {
						itemsData_.Clear ();
						for (int i = 0; i < data.GetLength (); i++) {
								TributeInfo tributeInfo = new TributeInfo ();
								tributeInfo.Init (data.Get (i));
								itemsData_.Add (tributeInfo);
								if(tributeInfo.IsHelped()){
									helpedCount++;
								}
						}
				}
				// Outside friend mode, the number of helped tributes is stored on FriendManager.
				if (!isFriend_) {
						FriendManager.GetInstance ().SetTributeCount(helpedCount);
				}

				string strFBId = string.Empty;
				strFBId=jsonData.Get("facebookId").GetString();
				FriendManager.GetInstance().SetFBId(strFBId);
		}


		private void RefreshData ()
		{
				// Old item views are ended before new ones are built from itemsData_, so the table
				// never holds both sets.
				foreach (FriendTributeItem item in items_) {
						item.End ();
				}
				items_.Clear ();

				List<TributeInfo> infoList = itemsData_;
				foreach (TributeInfo info in infoList) {
						items_.Add (FriendTributeItem.Create (info, this, null));
				}

				uiTable.Reposition ();
		}


		private void RefreshCountLabel ()
		{
			if(isFriend_){
				countObj.SetActive(true);
			}else{
				countObj.SetActive(false);
			}

				countLabel.Refresh (helpTaCount_.ToString ());
		}

		public bool IsHelpTaAvailable ()
		{
				// True while at least one help remains. For example, a count of 1 allows one more
				// HelpTaFinish before this turns false.
				return helpTaCount_ > 0;
		}

		public void HelpTaFinish ()
		{
				DecHelpTaCount ();
				RefreshCountLabel ();
		}

		public void DecHelpTaCount ()
		{
				--helpTaCount_;
		}

		public GameObject GetTributesTableObj ()
		{
				return uiTable.gameObject;
		}

		public bool IsFriend ()
		{
				return isFriend_;
		}

		public string GetFGpId ()
		{
				return friendInfo_.GetGpID ();
		}

		public void OnClose ()
		{
				// The callback runs before End, while the box still exists.
				finishCallback_.Invoke ();
				End ();
		}
}
