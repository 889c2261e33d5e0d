/// <summary>
/// Opens a story chapter's transcript through GUIHelpManager, passing the elite flag, and
/// afterwards shows the inquire-friend controller when an AbilityInfo was given.
/// </summary>
public class StoryPage : BaseCustomPage
{
    private int chapterId_;
    private AbilityInfo inquireFriend_;
    /// <summary>
    /// Only the three-argument constructor sets this; the other constructors open chapters as
    /// non-elite.
    /// </summary>
    private bool isElite_ = false;  

    public StoryPage(int chapterId): base()
    {
        chapterId_ = chapterId;
        inquireFriend_ = null;
    }

    public StoryPage(int chapterId, AbilityInfo inquireFriend)
    {
        chapterId_ = chapterId;
        inquireFriend_ = inquireFriend;
    }

    public StoryPage(int chapterId, AbilityInfo inquireFriend, bool isElite)
    {
        chapterId_ = chapterId;
        inquireFriend_ = inquireFriend;
        isElite_ = isElite;
    }

    public void OpenPage()
    {
        GUIHelpManager.GetInstance().LazyOpenTranscript(chapterId_, isElite_, FinishOpenPage);
    }

    public void FinishOpenPage()
    {
        //询问好友页面跳转到第一次战斗页面后弹出
        if (inquireFriend_ != null)
            InquireFriendController.Create(inquireFriend_);
    }

    /// <summary>
    /// Changes which chapter a later OpenPage call opens.
    /// </summary>
    public void SetChapterId(int id)
    {
        chapterId_ = id;
    }
}
