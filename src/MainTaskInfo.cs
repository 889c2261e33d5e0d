/*
 * Holds one main task read from config. Init parses its id, target value, title and content keys,
 * carbon flag, task type and rewards from one JSON entry. The title and content are stored as
 * language keys and translated on each read. OpenPage maps the task type to a navigator page and
 * runs it; the task panel's skip button uses this.
 */
using MiniJson;
using UnityEngine;

public partial class MainTaskInfo
{
	/// <summary>
	/// The values match the "taskId" field cast in Init, and several values can share one navigator
	/// page in OpenPage.
	/// </summary>
	public enum MainTaskType {
		Armament5 = 5,//强化武器
		Armament41 = 41,//合成武器
		Armament71 = 71,//洗练武器

		Carbon7 = 7, //印度碳素,
		Carbon19 = 19, //相遇碳素,
		Carbon24 = 24,//辛巴学校,
		Carbon49 = 49,//契约的海岸,
		Carbon10610 = 10610, //绝望
		Carbon10710 = 10710, //进化

		Fish9 = 9, //鱼仔,
		Store10 = 10, //商店,
		Rob13 = 13, //抢劫,
		CarpenterRoom17 = 17, //船舱,
		CarpenterRoom68 = 68, //改装船舱,
		CarpenterRoom69 = 69, //改装船舱,

		Friend22 = 22,//友情
		Friend56 = 56,//雇佣友情
		Friend57 = 57,//雇佣友情

		SynthesisCrystals26 = 26, //合成
		SynthesisCrystals28 = 28,//提升

		Bar31 = 31,//路飞酒吧,
		Bar81 = 81,//骑士团名酒用

		ShipInside32 = 32,//船内,

		Military54 = 54,//军备,
		Business55 = 55,//黑市,

		Sailor33 = 33,//伙伴培养

		Sailor50 = 50,//抛飞伙伴

		Maze44 = 44, //海贼塔,
		Metal45 = 45, //神官金属侠强化,
		Metal46 = 46, //神官金属侠装备,

		Society63 = 63, //社团商店,
		Society64 = 64, //审核社团,

		Treasure67 = 67, //航海王之路(宝物),

		TokenSwitch66 = 66, //船员令兑换,

		Budo76 = 76, //武道会,
		Casino79 = 79, //赌场,

		//小路飞
		EliteCarbon87 = 87,
		EliteCarbon10400 = 10400,//战斗
		EliteCarbon10100 = 10100,//进化
		EliteCarbon11500 = 11500,//觉醒
		
		//神器
		Artifact86 = 86,
		Artifact92 = 92,

		//神佛祭坛
		Divine82 = 82,

		//探索
		EndlessSea91 = 91,

		//海神竞技场
		Arena93 = 93,
	}

	//config
	private MainTaskType taskType_;
	private int mainTaskId_;
	private string title_;
	private int targetValue_;
	private string content_;
	
	private bool isCarbon_;
	
	private KnapsackItem item_;
	private RewardInfo reward_;
	
	public MainTaskInfo ()
	{
	}
	
	public void Init(JsonValue jsonData)
	{
		this.mainTaskId_ = jsonData.Get("id").GetInt();
		this.targetValue_ = jsonData.Get("targetValue").GetInt();
		this.title_ = jsonData.Get("title").GetString();
		this.content_ = jsonData.Get("content").GetString();
		// A task is a carbon task when its "isCount" is zero or less: an isCount of 1 gives false,
		// while 0 or -1 gives true.
		this.isCarbon_ = jsonData.Get("isCount").GetInt() > 0 ? false : true;
		// An id missing from the enum is still cast and kept, and OpenPage then finds no page for
		// it.
		this.taskType_ = (MainTaskType)jsonData.Get("taskId").GetInt();

		// The rewardInfo field is a JSON string; only its first element becomes item_, which
		// GetItem and GetNum read.
		JsonValue json = MiniJson.JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString());
		item_ = new KnapsackItem();
		item_.Init(json.Get(0));

		reward_ = new RewardInfo();
		// RewardInfo reads its own fields from the whole entry, separately from item_.
		reward_.InitWithConfig(jsonData);
	}
	
	public RewardInfo GetReward()
	{
		return reward_;
	}

	public int GetID ()
	{
		return mainTaskId_;
	}

	public int GetTargetValue()
	{
		return targetValue_;
	}

	public string GetTitle()
	{
		// title_ holds a language key, so the shown text follows the current language.
		return LanguageManager.GetInstance().GetText(title_);
	}

	public string GetContent()
	{
		return LanguageManager.GetInstance().GetText(content_);
	}

	public KnapsackItem GetItem()
	{
		return item_;
	}
	
	public int GetNum()
	{
		// Reads from item_, so Init must have run first.
		return item_.GetNum();
	}

	public bool GetIsCarbon()
	{
		return isCarbon_;
	}

	/// <summary>
	/// The task's go button: opens the navigator page where the task is done. Types with no page of
	/// their own (friends, crystals, the ship itself...) open nothing.
	/// </summary>
	public void OpenPage()
	{
		int page = 0;
		switch (taskType_)
		{
		// Military54 shares the armament page with the three armament types.
		case MainTaskType.Armament5: case MainTaskType.Armament41: case MainTaskType.Armament71: case MainTaskType.Military54:
			page = NavigatorManager.PAGE_ARMAMENT; break;
		// Both normal and elite carbon types open the transcript page.
		case MainTaskType.Carbon7: case MainTaskType.Carbon19: case MainTaskType.Carbon24: case MainTaskType.Carbon49:
		case MainTaskType.Carbon10610: case MainTaskType.Carbon10710: case MainTaskType.EliteCarbon87:
		case MainTaskType.EliteCarbon10400: case MainTaskType.EliteCarbon10100: case MainTaskType.EliteCarbon11500:
			page = NavigatorManager.PAGE_TRANSCRIPT; break;
		case MainTaskType.Fish9: page = NavigatorManager.PAGE_FISH; break;
		case MainTaskType.Store10: page = NavigatorManager.PAGE_STORE; break;
		case MainTaskType.Rob13: page = NavigatorManager.PAGE_ROB; break;
		case MainTaskType.CarpenterRoom17: case MainTaskType.CarpenterRoom68: case MainTaskType.CarpenterRoom69:
			page = NavigatorManager.PAGE_CARPENT; break;
		case MainTaskType.Bar31: case MainTaskType.Bar81: page = NavigatorManager.PAGE_BAR; break;
		// Sailor33 and Sailor50 both open the sailor page, while the two society types open the
		// sailor token page.
		case MainTaskType.Sailor33: case MainTaskType.Sailor50: page = NavigatorManager.PAGE_SAILOR; break;
		case MainTaskType.Maze44: page = NavigatorManager.PAGE_MAZE; break;
		case MainTaskType.Metal45: case MainTaskType.Metal46: page = NavigatorManager.PAGE_METALLURGY; break;
		case MainTaskType.Society63: case MainTaskType.Society64: page = NavigatorManager.PAGE_SAILOR_TOKEN; break;
		case MainTaskType.Budo76: page = NavigatorManager.PAGE_BUDO; break;
		case MainTaskType.Casino79: page = NavigatorManager.PAGE_SLOT; break;
		case MainTaskType.Artifact86: case MainTaskType.Artifact92: page = NavigatorManager.PAGE_ARTIFACT; break;
		case MainTaskType.Divine82: page = NavigatorManager.PAGE_DIVINE; break;
		case MainTaskType.EndlessSea91: page = NavigatorManager.PAGE_ENDLESSSEA; break;
		case MainTaskType.Arena93: page = NavigatorManager.PAGE_ARENA; break;
		}
		if (page != 0)
		{
			NavigatorManager.GetInstance().RunCommand(page);
		}
	}

	private bool IsOpenCabin(int cabinId)
	{
		return CabinManager.GetInstance().IsOpenCabin(cabinId);
	}
}
