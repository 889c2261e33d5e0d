/*
 * Fetches the friend list over the socket and calls back once FriendManager has data. That data is
 * either saved from the reply or, on a DATA_IS_NEW status, set from what the manager already
 * holds. Each LoadFriends call makes its own helper, so separate requests keep separate callbacks.
 */
using UnityEngine;
using MiniJson;

public class FriendFetchHelper
{
		private SystemDelegate.VoidDelegate callback_;
		
		private EventCallback fetchInfoCallback_ = new CSharpEventCallback (null);

		public static SocketNetCommand LoadFriends (MonoBehaviour mono, SystemDelegate.VoidDelegate callback)
		{
				FriendFetchHelper helper = new FriendFetchHelper ();
				return helper.Load(mono, new CSharpEventCallback(callback));
		}

		public static SocketNetCommand LoadFriends (MonoBehaviour mono, EventCallback callback)
		{
				FriendFetchHelper helper = new FriendFetchHelper ();
				return helper.Load(mono, callback);
		}

		private SocketNetCommand Load (MonoBehaviour mono, EventCallback callback)
		{
				fetchInfoCallback_ = callback;
				SocketNetCommand command = new SocketNetCommand (mono, NetProtocol.ON_LOAD_FRIENDS, LoadFriendsSuccess, LoadFriendsFail);
				// FriendManager's sign is sent along with the request, and a DATA_IS_NEW reply is
				// handled in LoadFriendsFail.
				command.AddField ("sign", FriendManager.GetInstance().GetSign ());
				SocketManager.GetInstance ().Send (command);
				return command;
		}

		public void LoadFriendsSuccess (JsonValue jsonData)
		{
				FriendManager.GetInstance().SaveJson (jsonData);

				if (fetchInfoCallback_ != null) {
						fetchInfoCallback_.Call ();
				}
		}  

		public void LoadFriendsFail (JsonValue jsonData)
		{
				int errorCode = NetUtility.GetStatusCode (jsonData);
				// Only DATA_IS_NEW still reaches the callback. Any other failure ends with no
				// callback.
				if (errorCode == NetStatusCode.DATA_IS_NEW) {
						FriendManager.GetInstance().SetData();
						if (fetchInfoCallback_ != null) {
								fetchInfoCallback_.Call ();
						}
				}
		}

		
}
