/*
 * Drives the friend list panel: it fills fixed labels, fetches the friend list through
 * FriendFetchHelper, and binds FriendManager's data to an infinite scroller whose rows call back
 * here to delete a friend or open a popup. Create instantiates the prefab and runs Init. Awake
 * registers NextFrame with the sibling TabItemController, and NextFrame reruns Init and then loads
 * friends. friendCount_ is shared state: RefreshCountLabel and RefreshList set it, and
 * RefreshDataPanel reads it to swap between the count header and a no-data panel. Adding a friend
 * by id goes out as a socket command whose replies come back to AddFriendSuccess or AddFriendFail.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class FriendController : MonoBehaviour
{
		public Transform countLabelTrans;
		public UIGrid uiGrid;
		public UIInfiniteScroller scroller;
		public Transform gpIdLabelTrans;
		public Transform gpIdTrans;
		public UIInput gpIdUIInput;
		public Transform addLabelTrans;
		public Transform recommendTrans;
		public GameObject countObj_;
		public GameObject velneviaInvite;
		public GameObject garvofenInvite;

		public GameObject inviteButtonObj;
		public Transform inviteButtonLabel;
		
		public Transform friendshipPointValueTrans;
		public Transform friendshipStoreTrans;

		public GameObject helpDialogObj;
		public GameObject communionDialogObj;
		public UISprite helpBG;
		public UISprite communionBG;

		private static string GUI_PATH = "GUI/Friend/FriendPanel";
		private static string COUNT_LABEL_FORMAT = "{0}: {1}/{2}";
		private static string LABEL_FORMAT = "{0}:";

		/// <summary>
		/// Cached friend total. RefreshDataPanel decides on this value alone, so it must be updated
		/// before that call.
		/// </summary>
		private int friendCount_ = 0;

		/// <summary>
		/// Null whenever no empty-state panel is shown. AddNoDataPanel and RemoveNoDataPanel keep
		/// at most one alive.
		/// </summary>
		private NoDataController noDataController_;

		private TabItemController root_;

		private Camera camera_;

		public static FriendController Create ()
		{	
				GameObject obj = (GameObject)Instantiate (Resources.Load (GUI_PATH));
				FriendController comp = obj.GetComponent<FriendController> ();
				// Init runs here and again from NextFrame, so it must stay safe to repeat.
				comp.Init ();
				return comp;
		}

		public void Awake ()
		{
				root_ = gameObject.GetComponent<TabItemController> ();
				// The instance id is passed as the listener key, so each panel instance registers
				// its own NextFrame handler.
				root_.AddEventListener("NextFrame",NextFrame,GetInstanceID().ToString());
		}

		private void Init ()
		{
				NGUIUtility.SetLabelText (string.Empty, countLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("dialog_label_your_player_id")), gpIdLabelTrans);
				NGUIUtility.SetLabelText (PlayerInfo.GetInstance ().GetUserId ().ToString (), gpIdTrans);
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_add_friend"), addLabelTrans);
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_friend_recommend_title"), recommendTrans);
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText (LanguageTitlesKey.dialog_store_title.ToString ()), friendshipStoreTrans);
			
				garvofenInvite.active = false;
				velneviaInvite.active = true;
				// The invite button appears only when the session is OpenSocial and the
				// IsSytaLiaPlatform check passes. Its label is set either way.
				if (SessionManager.GetInstance().IsOpenSocial() && GamePlatform.GetInstance().IsSytaLiaPlatform()) {
					NGUITools.SetActive (inviteButtonObj, true);
				} else {
					NGUITools.SetActive (inviteButtonObj, false);
				}
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_label_invite_friends"), inviteButtonLabel);

				// JustPos reads this camera's pixel size to clamp popups.
				camera_ = UIManager.GetInstance ().GetUICamera ().camera;
				RefreshFriendshipPoint ();
				ResetGpIdInput ();
		}

		public void NextFrame (GameObject gameObj)
		{
			// Init resets the labels and the id input before the fetch, so a reopened tab starts
			// from the hint text.
			Init ();
			LoadFriends();
		}

		public void RefreshFriendshipPoint ()
		{
			NGUIUtility.SetLabelText (PlayerInfo.GetInstance ().GetFriendshipPoint ().ToString (), friendshipPointValueTrans);
		}

		public void LoadFriends ()
		{
				// RefreshList runs only once FriendManager holds data, either from the reply or
				// from a DATA_IS_NEW status. Any other failure leaves the list untouched.
				FriendFetchHelper.LoadFriends (this, RefreshList);
		}

		public void RefreshList ()
		{

				List<FriendInfo> infoList = FriendManager.GetInstance ().GetData ();
				int count = infoList.Count;
				friendCount_ = count;
				scroller.total = count;
				// The handler closes over this call's list and count. Indexes at or past that
				// count are ignored until RefreshList runs again and binds a new snapshot.
				scroller.onAddItemEventHandler = delegate(GameObject go,int index) {
						if (index >= count) {
								return;
						}
						FriendListItemController item = go.GetComponent<FriendListItemController> ();
						item.Init (infoList [index], OnDeleteItem, OnPopupItem);
				};
				scroller.onDragDelItemEventHandler = delegate(GameObject go,int index) {
										
				};
				scroller.Reposition ();

				// RefreshCountLabel re-reads the count from FriendManager before RefreshDataPanel
				// uses it. For example, zero friends shows the no-data panel and hides the count
				// header.
				RefreshCountLabel ();
				RefreshDataPanel ();
		}

		public void OnDeleteItem (FriendListItemController item)
		{
				// The friend is dropped from FriendManager, and the scroller total shrinks by one
				// without a full rebind. RefreshCountLabel must run before RefreshDataPanel so the
				// empty check sees the new count.
				FriendManager.GetInstance ().Remove (item.GetData());
				scroller.total--;
				scroller.Reposition (false);

				item.End ();

				RefreshCountLabel ();
				uiGrid.Reposition ();
				
				RefreshDataPanel ();
		}

		public void OnPopupItem (Transform touchTrans, bool isHelpBtn,FriendInfo friendInfo)
		{
			Vector3 pos;
			pos=new Vector3();

			// The popup keeps the touched row's y but sits at a fixed x of 460. Its y is then
			// pos.y minus clipOffset.y plus 90, so with a clip offset of -200 a row at y 0 moves
			// to 290.
			pos=touchTrans.transform.localPosition;
			pos.x=460f;

			UIPanel columnContent = scroller.transform.parent.GetComponent<UIPanel>();
			float offset = columnContent.clipOffset.y-90f;
			pos.y -= offset;
			// The help popup gets the friend and a hook that refreshes friendship points. The
			// other popup is initialised and reports back through OnFinalCallBack.
			if(isHelpBtn){
				NGUITools.SetActive(helpDialogObj.gameObject,true);
				helpDialogObj.transform.localPosition=JustPos(pos,helpBG);

				FriendItemPopupDlg item=helpDialogObj.gameObject.GetComponent<FriendItemPopupDlg>();
				item.SetFriendInfo(friendInfo);
				item.SetPPState();
				item.SetRefreshFriendshipPoint(RefreshFriendshipPoint);
			} else {
				NGUITools.SetActive(communionDialogObj.gameObject,true);
				communionDialogObj.transform.localPosition=JustPos(pos,communionBG);

				FriendItemPopupDlg item=communionDialogObj.gameObject.GetComponent<FriendItemPopupDlg>();
				item.SetFriendInfo(friendInfo);
				item.Init();
				item.SetFinalCallBack(OnFinalCallBack);
			}
			
		}

		public void OnFinalCallBack (FriendInfo info)
		{
			// Does the same bookkeeping as OnDeleteItem, but also writes the friend data back with
			// SaveJsonByData. No row object is ended here.
			FriendManager.GetInstance().Remove(info);
			FriendManager.GetInstance().SaveJsonByData();
			scroller.total--;
			scroller.Reposition (false);
			RefreshCountLabel ();
			uiGrid.Reposition ();
			RefreshDataPanel ();
		}

		public void OnFriendshipStore (GameObject target)
		{
			FriendShipStore.Create(RefreshFriendshipPoint);
		}


		/// <summary>
		/// Clamps a popup centre so its sprite stays on screen, in UI units (camera pixels divided
		/// by the UI scale). Take 1280x720 pixels at scale 1 and a 400x200 sprite at (460,-300).
		/// Since 460+200 exceeds 640, x becomes 640-200-5=435. Since -300-100-15 is below -360, y
		/// becomes -360+100+30=-230. Only the right and bottom edges are checked.
		/// </summary>
		private Vector3 JustPos(Vector3 pos,UISprite bgSprite){

			float width = bgSprite.width;
			float height = bgSprite.height;
			float posX = pos.x;
			float posY = pos.y;
			float screenWidth = (float)camera_.pixelWidth/ UIManager.GetInstance()
				.GetScale ();
			float screenHeight = (float)camera_.pixelHeight/ UIManager.GetInstance()
				.GetScale ();
			if (posX+width/2.0f > screenWidth / 2.0f) {
				posX = screenWidth / 2.0f - width / 2.0f -5.0f;
			}

			if(posY-height/2.0f -15.0f < -1.0f*screenHeight/2.0f){
				posY=-screenHeight/2.0f+height/2.0f +30.0f;
			}

			pos.x=posX;
			pos.y=posY;
			return pos;
		}

		private void RefreshDataPanel ()
		{
				if (friendCount_ == 0) {
						AddNoDataPanel ();
				} else {
						RemoveNoDataPanel ();
						countObj_.SetActive (true);
				}
		}

		public void RefreshCountLabel ()
		{
				friendCount_ = FriendManager.GetInstance ().GetData ().Count;
				NGUIUtility.SetLabelText (string.Format (COUNT_LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("dialog_label_friends"), friendCount_, PlayerInfo.GetInstance ().GetMaxFriendCount ()), countLabelTrans);
		}

		private void AddNoDataPanel ()
		{
				// Keeps a second call from stacking another no-data panel. The count header is
				// hidden only when a panel is actually created.
				if (noDataController_ != null) {
						return;
				}

				noDataController_ = NoDataController.Create (gameObject);
				countObj_.SetActive (false);
		}

		private void RemoveNoDataPanel ()
		{
				if (noDataController_ != null) {
						noDataController_.End ();
				}
				noDataController_ = null;
		}

		private void ResetGpIdInput ()
		{
				// The hint is written into the label itself, so OnAdd must compare against this
				// same localized text to tell an untouched field from real input.
				gpIdUIInput.label.text = LanguageManager.GetInstance ().GetText ("dialog_friend_add_input_notify");
				Color color = gpIdUIInput.label.color;
				color.a = 0.8f;
				gpIdUIInput.label.color = color;
		}

		public void OnTouchInput ()
		{
				// Full opacity marks the field as being edited, in contrast to the 0.8 alpha of
				// the hint text.
				Color color = gpIdUIInput.label.color;
				color.a = 1.0f;
				gpIdUIInput.label.color = color;
		}

		public void OnRecommend ()
		{
				FriendRecommendPanel.Create(null);
		}

		public void OnAdd ()
		{
				// Checks run in this order: hint text means nothing was typed, the player's own id
				// shows a tip, and an empty id is dropped silently. Only then is the id sent as
				// fGpId.
				string gpId = gpIdUIInput.label.text.Trim ();

				if (LanguageManager.GetInstance ().GetText ("dialog_friend_add_input_notify").Equals (gpId)) {
						return;
				}

				if (PlayerInfo.GetInstance ().GetUserId ().ToString ().Equals (gpId)) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_friend_add_cant_add_self_notify"));
						return;
				}

				if (string.IsNullOrEmpty (gpId)) {
						return;
				}

				SocketNetCommand command = new SocketNetCommand (this, NetProtocol.ON_ADD_FRIEND, AddFriendSuccess, AddFriendFail);
				command.AddField ("fGpId", gpId);
				SocketManager.GetInstance ().Send (command);
		}

		void AddFriendSuccess (JsonValue jsonData)
		{
				// The tip reads the label text when the reply arrives, before ResetGpIdInput
				// restores the hint.
				WeakTipController.Create (string.Format (LanguageManager.GetInstance ().GetText ("dialog_friend_add_notify"), gpIdUIInput.label.text));
				ResetGpIdInput ();
		}
		
		void AddFriendFail (JsonValue jsonData)
		{
				int errorCode = NetUtility.GetStatusCode (jsonData);
				// An already-sent request is reported like a success and clears the input. The
				// other listed codes show a tip and keep the text, and any other code shows
				// nothing.
				if (errorCode == NetStatusCode.HAS_SEND_FRIEND_REQUEST) {
					AddFriendSuccess(jsonData);
				} else if (errorCode == NetStatusCode.HAS_BEEN_FRIEND) {
						WeakTipController.Create (string.Format (LanguageManager.GetInstance ().GetText ("dialog_friend_add_has_been_friend_notify"), gpIdUIInput.label.text));
				} else if (errorCode == NetStatusCode.PLAYER_ISNT_EXIST) {
						WeakTipController.Create (string.Format (LanguageManager.GetInstance ().GetText ("dialog_friend_cant_find_notify"), gpIdUIInput.label.text));
				} else if (errorCode == NetStatusCode.FRIEND_COUNT_LIMIT) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_friend_full_notify"));
				}
		}

		public void OnInvite ()
		{
				SocialManager.GetInstance ().InviteFriends ();
		}
}
