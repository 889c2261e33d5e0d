/// <summary>
/// Tab index of the social tab panel that FriendTabPage reopens after a friend request is viewed:
/// the inbox with the requests.
/// </summary>
public enum FriendTabApplyType
{
    MAIN_APPLY = 2,
}
