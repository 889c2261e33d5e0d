/// <summary>
/// Holds a sign id that OpenPage passes to GUIHelpManager to open the star view lazily;
/// StarPublicController stores one in the session before a battle.
/// </summary>
public class StarPage : BaseCustomPage
{
	private int signId_;
	private bool isElite_;

	public StarPage(int signId)
	{
		signId_ = signId;
	}

	public StarPage(int signId, bool isElite)
	{
		signId_ = signId;
		isElite_ = isElite;
	}

	public void OpenPage()
	{
		GUIHelpManager.GetInstance().LazyOpenStar(signId_);
	}

	public void SetSignId(int id)
	{
		signId_ = id;
	}
}
