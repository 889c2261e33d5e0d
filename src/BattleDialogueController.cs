/*
 * Creates a panel that shows one talk line of the battle's Story, with the player on the left or
 * the story's last enemy on the right. The index parity and the story's IsIFirst choose which side
 * speaks. Update confirms the panel on its own after a fixed time. OnConfirm moves the story's
 * talk counter forward, calls the delegate and ends the panel.
 */
using UnityEngine;

public class BattleDialogueController : UIRootComponent {

	public GameObject leftOffset;
    public UISprite  leftIconSprite_;
	public UILabel   leftLbinfo_;
	public UILabel   leftLbName_;
	public GameObject rightOffset;
    public UISprite   rightIconSprite_;
	public UILabel    rightLbinfo_;
	public UILabel    rightLbName_;

    private long times_;
    
	
	private static string GUI_PATH = "WarFare/BattleDialoguePanel";
    
    /// <summary>
    /// Instantiates the panel prefab and fills it in with Init right away.
    /// </summary>
    public static BattleDialogueController Create(BattleParams battleParams, int index, SystemDelegate.VoidDelegate voidDelegate, bool isMask = true)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        BattleDialogueController controller = obj.GetComponent<BattleDialogueController>();
        controller.Init(battleParams, index, voidDelegate);
        return controller;
    }
    
    public override void Start() // 覆盖了父类的Start函数
    {
		base.Start(); // 调用父类的Start
    }
	
	private Story story_;
	public SystemDelegate.VoidDelegate voidDelegate_;
    public void Init(BattleParams battleParams, int index, SystemDelegate.VoidDelegate voidDelegate)
    {
		leftOffset.SetActive(false);
	    rightOffset.SetActive(false);
		// Records the start time that Update measures the auto-confirm delay from.
		times_ = GameManager.GetInstance().GetCurrentTime();
        voidDelegate_ = voidDelegate;
		story_ = battleParams.GetStory();
		// An even index with IsIFirst true shows the player on the left; an odd index shows the
		// enemy on the right. IsIFirst false swaps them, so index 0 shows the enemy on the right.
		if (index % 2 == 0)
		{
			if (story_.IsIFirst())
			{
				leftOffset.SetActive(true);
		        leftLbName_.text = PlayerInfo.GetInstance().GetUserName();
		        // Colours the player's name by nobility level; levels out of range fall back to
		        // the first colour.
		        leftLbName_.color = ColorsFactory.GetInstance().GetNobilityColor(PlayerInfo.GetInstance().GetNobilityLevel());
		        leftIconSprite_.spriteName = GlobalConfig.GetPhotoNameById(PlayerInfo.GetInstance().GetIcon());
				leftLbinfo_.text = story_.GetTalksValue(index);
			}
			else
			{
				rightOffset.SetActive(true);
		        rightLbName_.text = story_.GetLastEnemy().GetLocalName();
		        // Indexes the quality colours directly by star, so with the default six colours
		        // the star must be between 0 and 5.
		        rightLbName_.color = ColorsFactory.GetInstance().sailorQualityColors[story_.GetLastEnemy().GetStar()];
		        rightIconSprite_.spriteName = story_.GetLastEnemy().GetIconImage();
				rightLbinfo_.text = story_.GetTalksValue(index);
			}
		}
		else
		{
			if (story_.IsIFirst())
			{
				rightOffset.SetActive(true);
		        rightLbName_.text = story_.GetLastEnemy().GetLocalName();
		        rightLbName_.color = ColorsFactory.GetInstance().sailorQualityColors[story_.GetLastEnemy().GetStar()];
		        rightIconSprite_.spriteName = story_.GetLastEnemy().GetIconImage();
				rightLbinfo_.text = story_.GetTalksValue(index);
			}
			else
			{
				leftOffset.SetActive(true);
		        leftLbName_.text = PlayerInfo.GetInstance().GetUserName();
		        leftLbName_.color = ColorsFactory.GetInstance().GetNobilityColor(PlayerInfo.GetInstance().GetNobilityLevel());
		        leftIconSprite_.spriteName = GlobalConfig.GetPhotoNameById(PlayerInfo.GetInstance().GetIcon());
				leftLbinfo_.text = story_.GetTalksValue(index);
			}
		}
		
    }
	public void Update()
	{
		// Confirms the panel once 3 units of GameManager time have passed since Init.
		if (GameManager.GetInstance().GetCurrentTime() - times_ >= 3)
		{
			OnConfirm();
		}
	}
    public void OnConfirm()
    {
		// Increments the story's talk count before the delegate runs, so the callback sees the new
		// count.
		story_.SetInTalkNum(story_.GetInTalkNum() + 1);
		if (voidDelegate_ != null)
		{
		  voidDelegate_();
		}
	    End();
    }
}
