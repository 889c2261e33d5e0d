/*
 * Builds the map screen for one story chapter and fills it once the server replies with that
 * chapter's star data. Create instantiates the prefab and calls LoadStar, which sets the chapter
 * id, draws the map sprite and title, and sends the star-list request. On success, LoadStarSuccess
 * stores the star info and total, then Init sets each story's state from the player's progress,
 * spawns a node for every unlocked story, and adds the elite node. RefreshUI and OnResume keep the
 * star count and treasure effect current, and the OnSelect handlers open a StoryController for a
 * clicked or fixed story.
 */
using System.Collections.Generic;

using UnityEngine;

using MiniJson;

public class MapStoryController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Transcript/MapStoryController";

    private const string STAR_PATH = "GUI/Transcript/StoryStar/SailorStar{0}";
	
	private const string OCCUPY_NODE_SPRITE = "ghzl";
    private const string ANIM_GET = "treasure_get";
    private const string ANIM_NORMAL = "treasure_normal";

    private const int FIRST_STORY_ID = 101;
    private const int SECOND_STORY_ID = 102;
	private const int Third_STORY_ID = 103;

    private const short COMMAND_STORY_STARLIST = 21515;

    private const string SINGLE_FORMAT = "0{0}.{1}";
    private const string DOUBLE_FORMAT = "{0}.{1}";
    private const string STAR_FORMAT = "{0}/{1}";

    public Color color;
    public GameObject mapLayer;
    public GameObject mapSprite;
    public UILabel titleLabel;
    public GameObject eliteStoryLight;
    public GameObject treasureEffect;
	public BaseSocietyOccupyNode occupyNode;
    public GameObject societyInfoObj;
    public Transform treasureNum;
    public Transform treasureBox;
    public Transform targetPoint;

    /// <summary>
    /// Template node from the caller; Init builds a copy of it under this screen, or skips that
    /// step when it is null.
    /// </summary>
    private GameObject preEliteNode_;
    private StoryTreasure treasure_;
    private int chapterId_;
    /// <summary>
    /// Chapter star total taken from the server reply's "totalStar" field and shown by RefreshUI.
    /// </summary>
    private int star_;
    private bool isLoak_;

    public static MapStoryController Create(int chapterId, GameObject preEliteNode)
    {
        GameObject controller = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        MapStoryController storyController = controller.GetComponent<MapStoryController>();
        // Init only runs later, from the server reply, so the returned controller has no story
        // nodes yet.
        storyController.LoadStar(chapterId, preEliteNode);
        return storyController;
    }

    private void LoadStar(int chapterId, GameObject preEliteNode)
    {
        // This must come first: every later lookup in this class reads chapterId_.
        SetChapterId(chapterId);
        preEliteNode_ = preEliteNode;
        Chapter chapter = TranscriptManager.GetInstance().GetChapter(chapterId_);
        NGUIUtility.AddSprite(mapSprite, chapter.GetMapAtlasPath(), chapter.GetMapSpriteName());
        string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId_));
        string format = DOUBLE_FORMAT;
        // Pads one-digit chapter numbers, e.g. index 2 shows "03.Name" while index 11 shows
        // "12.Name".
        if (chapter.GetIndex() + 1 < 10)
        {
            format = SINGLE_FORMAT;
        }
        titleLabel.text = string.Format(format, chapter.GetIndex() + 1, chapterName);
		

		// The reply goes to LoadStarSuccess and a failure to LoadStarFail, and the request carries
		// the user id and chapter id.
		SocketNetCommand cmd = new SocketNetCommand(this, COMMAND_STORY_STARLIST, LoadStarSuccess, LoadStarFail);
        cmd.AddField<string>("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField<int>("chapterId", chapterId);
        SocketManager.GetInstance().Send(cmd);
    }

    private void LoadStarSuccess(JsonValue jsonData)
    {
        // The star info must be stored before Init, because CreateNode reads each story's star
        // through TranscriptManager.
        TranscriptManager.GetInstance().SetCurStorysInfo(jsonData.Get("starInfo"));
        star_ = jsonData.Get("totalStar").GetInt();
        Init();
    }

    private void LoadStarFail(JsonValue jsonData)
    {
    }

    public void Init()
    {
        Chapter chapter = TranscriptManager.GetInstance().GetChapter(chapterId_);
        int playerChapterId = PlayerInfo.GetInstance().GetChapterId();
        int currentStoryId = PlayerInfo.GetInstance().GetStoryId();
        bool hasWin = false;
        // Any chapter earlier than the player's current one is fully cleared, whatever the story
        // ids are.
        if (chapterId_ < playerChapterId)
        {
            hasWin = true;
        }

        RefreshUI();

        List<Story> stories = TranscriptManager.GetInstance().GetStories(chapterId_);
        foreach (Story story in stories)
        {
            if (hasWin)
            {
                story.SetClearedType();
            }
            else if (story.GetStoryId() < currentStoryId)
            {
                story.SetClearedType();
            }
            else if (story.GetStoryId() == currentStoryId)
            {
                story.SetFightType();
            }
            else
            {
                story.SetLockType();
            }

            if (!story.IsLock())
            {
                CreateNode(story);
            }
        }
		
		occupyNode.StartOccupied(chapterId_);
        // Without an elite template the method returns here, after the story nodes and the occupy
        // node are already set up.
        if (preEliteNode_ == null)
        {
            BJDebug.Log("elite node is null");
            return;
        }
		//显示剧情界面的，领土中的控件
		Transform  bg = preEliteNode_.transform.Find("BgSprite");
		// This changes the sprite on the passed-in node's own BgSprite child, and then the
		// screen's node is built from that node.
		NGUIUtility.SetSprite(OCCUPY_NODE_SPRITE, bg);
        GameObject node = HTUtility.BuildPrefab(preEliteNode_, transform);
        UIButtonMessage msg = node.GetComponent<UIButtonMessage>();
        // Clicks on the built node send their messages to this controller.
        msg.target = gameObject;

        HTUtility.BuildPrefab(eliteStoryLight, node.transform);
		if (societyInfoObj != null)
		{
			//显示剧情界面的，战团之争控件
			Vector3 parentLocalPosition = node.transform.localPosition;
			// The society widget takes the node's local position, but z is set back to 0
			// afterwards.
			societyInfoObj.transform.localPosition = parentLocalPosition;
			Vector3 localPosition = societyInfoObj.transform.localPosition;
			localPosition.z = 0;
			societyInfoObj.transform.localPosition = localPosition;
		}
    }

    public void RefreshUI()
    {
        NGUIUtility.SetLabelText(star_.ToString(), treasureNum);
        // The treasure effect is shown only when IsReceiveStoryTreasure is true for this chapter.
        if (!TranscriptManager.GetInstance().IsReceiveStoryTreasure(chapterId_))
        {
            treasureEffect.SetActive(false);
        }
        else
        {
            treasureEffect.SetActive(true);
        }
    }
	
	public override void OnResume ()
	{
		base.OnResume ();
		
		occupyNode.Resume();
        // Refreshes the star count and effect when this screen comes back into view, so changes
        // made on other screens show up.
        RefreshUI();
	}

    public void OnClose()
    {
        EndWithMask();
    }

    public void OnSelectFirstNode()
    {
        GameObject go = StoryController.Create(TranscriptManager.GetInstance().GetStory(FIRST_STORY_ID), null).gameObject;
        // The StoryController is always created, but it is pushed onto the navigator only while
        // the guide is running.
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(go);
        }
    }

    public void OnSelectSecondNode()
    {
        GameObject go = StoryController.Create(TranscriptManager.GetInstance().GetStory(SECOND_STORY_ID), null).gameObject;
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(go);
        }
    }
    
    public void OnSelectThirdNode()
    {
        GameObject go = StoryController.Create(TranscriptManager.GetInstance().GetStory(Third_STORY_ID), null).gameObject;
        if(GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(go);
        }
    }

    public void OnSelectNode(GameObject levelNode)
    {
        BaseSocietyOccupyNode occupyNode = gameObject.GetComponent<BaseSocietyOccupyNode>();
        // The clicked object's name maps back to its story because CreateNode names each node with
        // GetGameObjectId.
        Story story = TranscriptManager.GetInstance().GetStoryWithGameObjectId(levelNode.name);
        StoryController storyController = StoryController.Create(story, null);
        storyController.SetIsMySocietyOccupy(occupyNode.IsOccupyAdd());
        UIManager.GetInstance().chatWidget_.gameObject.active = false;
    }

    public void OnSelectEliteNode(GameObject eliteNode)
    {
    }

    public void CreateNode(Story node)
    {
        StoryEnemy enemy = node.GetLastEnemy();
        GameObject go;
        // The prefab depends on the last enemy's star. At 4 or more, the boss prefab for the
        // story's state is used, e.g. a star-5 last enemy on a cleared story loads
        // StoryBossClearedNode. This does not depend on the story's boss flag.
        if (enemy.GetStar() >= 4)
        {
            go = (GameObject)Instantiate(Resources.Load(node.GetBossPrefab()));
        }
        else
        {
            go = (GameObject)Instantiate(Resources.Load(node.GetPrefab()));
        }
        go.name = node.GetGameObjectId();
        //有可能prefab 本身有缩放,存起来,然后设置回去
        Vector3 tComponentLocalScale = go.transform.localScale;
        go.transform.parent = mapLayer.transform;
        // Node positions come from the story's map coordinates, with z fixed at -1.
        go.transform.localPosition = new Vector3(node.GetX(), node.GetY(), -1);
        go.transform.localScale = tComponentLocalScale;

        if (TranscriptManager.GetInstance().GetIsHasStar(node.GetStoryId()))
        {
            // Only stories that have a star get a badge, and it goes under the node's "StarPoint"
            // child.
            AddStar(TranscriptManager.GetInstance().GetCurStar(node.GetStoryId()), go.transform.FindChild("StarPoint"));
        }
		
		UIButtonMessage msg = go.GetComponent<UIButtonMessage>();
		// Some node prefabs have no UIButtonMessage, so the click target is set only when one is
		// present.
		if (null != msg)
		{
        	msg.target = gameObject;
		}		
    }

    private void AddStar(int star, Transform starPoint)
    {
        // The star count picks the prefab, e.g. 3 loads "GUI/Transcript/StoryStar/SailorStar3".
        GameObject go = (GameObject)Instantiate(Resources.Load(string.Format(STAR_PATH, star)));
        NGUIUtility.SetParent(go, starPoint.gameObject);
    }

    public void SetChapterId(int val)
    {
        chapterId_ = val;
    }

    public void OnReward(GameObject go)
    {
        StoryTreasureReward.Create(chapterId_);
    }
}
