/*
 * Builds the middle battle info panel and plays full-screen flash effects. On INIT_USER_INTERFACE
 * it empties parentNode and loads the prefab chosen by the current fight id. It creates a
 * BattleSceneResultController from that prefab and gives it the top panel under battlePanel, which
 * also sets the effect panel's depth. On BATTLE_SCREEN_EFFECT it sets every effect sprite to the
 * effect's name and blinks the effect object in a coroutine.
 */
using System.Collections;
using UnityEngine;

public class BattleMidInfoCreator : MonoBehaviour
{
	private const string MIDDLE_BASE_PATH = "TBShipBattle/UI/";

	private const string PUBLIC_PREFAB_NAME = "ArenaMiddleInfo";

	private const string STORY_PREFAB_NAME = "StoryMiddleInfo";

	private const string STAR_PREFAB_NAME = "StarMiddleInfo";

	private const string TREASURE_PREFAB_NAME = "TreasureMiddleInfo";

	private const string ROB_PREFAB_NAME = "RobMiddleInfo";

	private const string OCCUPY_PREFAB_NAME = "OccupyMiddleInfo";

	private const string GVG_PREFAB_NAME = "GVGMiddleInfo";

	private const string GUIDE_PREFAB_NAME = "GuideMiddleInfo";

	private const string ELITESTORY_PREFAB_NAME = "EliteStoryMiddleInfo";

	private const string ENDLESS_PREFAB_NAME = "EndlessMiddleInfo";

	private const string HALLOWEEN_PREFAB_NAME = "HalloweenMiddleInfo";

	public UIPanel screenPanel;

	public GameObject screenEffectObj;

	public UISprite[] effectSprites;

	private bool isShining_;

	public BattleUIPanelController battlePanel;

	public GameObject parentNode;

	public void ClearDataFunc<T>(T[] t)
	{
		if (t != null)
		{
			t.Initialize();
		}
	}

	private void Awake()
	{
		NGUITools.SetActive(this.screenEffectObj, false);
		EventNotificationCenter.GetInstance().AddListener<ScreenEffect, float, float>("BATTLE_SCREEN_EFFECT", new EventNotificationCenter.Callback<ScreenEffect, float, float>(this.ShowScreenEffect));
		EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", new EventNotificationCenter.Callback(this.CreateMidInfo));
	}

	private void Start()
	{
		UIManager.GetInstance().AddUnClosePanel(gameObject, false);
	}

	private void ShowScreenEffect(ScreenEffect screenEffect, float flickerInterval, float finishTime)
	{
		// Unity's overloaded equality makes this true once the component has been destroyed, even
		// if the event still reaches this listener.
		if (this == null || gameObject == null)
		{
			return;
		}
		this.isShining_ = true;
		UISprite[] array = this.effectSprites;
		for (int i = 0; i < array.Length; i++)
		{
			UISprite uISprite = array[i];
			// The sprite name is the enum member's name, so each ScreenEffect value needs a sprite
			// with the same name.
			NGUIUtility.SafeSetSprite(uISprite, screenEffect.ToString());
		}
		this.screenPanel.alpha = 1f;
		StartCoroutine(this.ExecuteEffect(flickerInterval, finishTime));
	}

	protected IEnumerator ExecuteEffect(float flickerInterval, float finishTime)
	{
		NGUITools.SetActive(this.screenEffectObj, false);
		bool isShow = true;
		// finishTime counts blink phases rather than seconds, since it drops by 1 per phase. For
		// example, finishTime 3 with an interval of 0.5 gives show, hide and show phases of about
		// 0.5 real seconds each.
		while (finishTime > 0f)
		{
			NGUITools.SetActive(this.screenEffectObj, isShow);
			float firstTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - firstTime < flickerInterval)
			{
				// Each inner step waits 0.1 s of scaled time, so while timeScale is 0 the
				// coroutine holds at the yield. The object is hidden first and shown again once
				// time runs.
				if (Time.timeScale == 0f)
				{
					NGUITools.SetActive(this.screenEffectObj, false);
				}
				yield return new WaitForSeconds(0.1f);
				NGUITools.SetActive(this.screenEffectObj, isShow);
			}
			isShow = !isShow;
			finishTime -= 1f;
		}
		NGUITools.SetActive(this.screenEffectObj, false);
		this.isShining_ = false;
		// After the flash ends the object is left hidden, and this final yield only delays the end
		// of the coroutine by one frame.
		yield return 1;
	}

	private void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<ScreenEffect, float, float>("BATTLE_SCREEN_EFFECT", new EventNotificationCenter.Callback<ScreenEffect, float, float>(this.ShowScreenEffect));
		EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", new EventNotificationCenter.Callback(this.CreateMidInfo));
	}

	protected void CreateMidInfo()
	{
		// Earlier middle-info instances are purged so that repeated INIT_USER_INTERFACE events
		// leave only one.
		HTUtility.PurgeChildren(this.parentNode, false, true);
		BattleFightId battleFightId = TBBattleContext.GetInstance().GetBattleFightId();
		GameObject original = Resources.Load(this.GetMidInfoPrefabName(battleFightId)) as GameObject;
		BattleSceneResultController battleSceneResultController = BattleSceneResultController.Create(original, this.parentNode);
		UIPanel uIPanel = NGUIUtility.FindTopPanelInChildren(this.battlePanel.gameObject.transform);
		// A top panel must exist under battlePanel, or this line fails.
		this.screenPanel.depth = uIPanel.depth;
		battleSceneResultController.SetBattlePanel(uIPanel);
	}

	private string GetMidInfoPrefabName(BattleFightId battleId)
	{
		string text = "TBShipBattle/UI/";
		// Arena, budo, challange and play battles share the arena prefab, and so does any fight id
		// not listed here.
		switch (battleId)
		{
		case BattleFightId.story:
			text += "StoryMiddleInfo";
			break;
		case BattleFightId.eliteStory:
			text += "EliteStoryMiddleInfo";
			break;
		case BattleFightId.star:
			text += "StarMiddleInfo";
			break;
		case BattleFightId.endless:
			text += "EndlessMiddleInfo";
			break;
		case BattleFightId.treasure:
			text += "TreasureMiddleInfo";
			break;
		case BattleFightId.arena:
			text += "ArenaMiddleInfo";
			break;
		case BattleFightId.budo:
			text += "ArenaMiddleInfo";
			break;
		case BattleFightId.challange:
			text += "ArenaMiddleInfo";
			break;
		case BattleFightId.occupy:
			text += "OccupyMiddleInfo";
			break;
		case BattleFightId.rob:
			text += "RobMiddleInfo";
			break;
		case BattleFightId.play:
			text += "ArenaMiddleInfo";
			break;
		case BattleFightId.gvg:
			text += "GVGMiddleInfo";
			break;
		case BattleFightId.guide:
			text += "GuideMiddleInfo";
			break;
		case BattleFightId.halloween:
			text += "HalloweenMiddleInfo";
			break;
		default:
			text += "ArenaMiddleInfo";
			break;
		}
		return text;
	}
}
