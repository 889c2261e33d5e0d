/*
 * Requests a friend's full player data over the socket and, on success, fills the given
 * FriendPlayerInfo and switches to a FriendPeepScene. FetchFriendData sends the request keyed by
 * fGpId, and the reply arrives at one of the two callbacks. On failure a tip is shown and
 * FriendManager's friend player info is cleared.
 */
using UnityEngine;
using MiniJson;

public class FriendInfoFetchHelper
{
    private FriendPlayerInfo friendPlayerInfo_;
    private string           friendId_;

    public FriendInfoFetchHelper(FriendPlayerInfo friendPlayerInfo, string friendId)
    {
        friendId_         = friendId;
        friendPlayerInfo_ = friendPlayerInfo;
    }

    public void FetchFriendData()
    {
        SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_FRIEND_SOCIAL_PEEP, SyncAllDataSuccess, FailGetFriend);
        netCommand.AddField("fGpId", friendId_);
        SocketManager.GetInstance().Send(netCommand);
    }

    private void SyncAllDataSuccess(JsonValue json)
    {
        BJDebug.Log("jsonData:" + JsonUtility.ToString(json));
        friendPlayerInfo_.LoadBasic(json);
        friendPlayerInfo_.LoadedPostInit();
        // Sailors and cabins are each cleared on the current ship just before being loaded from
        // the reply, and PostLoad runs only after both are in place.
        friendPlayerInfo_.GetCurShip().ClearSailors();
        friendPlayerInfo_.LoadSailors(json.Get("sailors"));
        friendPlayerInfo_.GetCurShip().ClearCabin();
        friendPlayerInfo_.GetCurShip().LoadCabins(json.Get("cabins"));
        friendPlayerInfo_.PostLoad();
        friendPlayerInfo_.LoadRobHeadMsg(json.Get("pillaged"));

        FriendPeepScene scene = new FriendPeepScene();
        scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    private void FailGetFriend(JsonValue json)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_fetch_friend_error.ToString()));
        FriendManager.GetInstance().SetNullFriendPlayerInfo();
    }
}
