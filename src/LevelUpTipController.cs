/*
 * Shows the level-up dialog: old stats with new values counting up, the new level, an optional new
 * skill and an optional new-ship notice. Create instantiates the prefab and calls Init, which
 * fills the rows from the message data and starts the LevelUpTip coroutine. LevelUpTip scales in
 * the level label, then ShipOpenTip optionally shows the ship label before NumberUpAni plays the
 * counters. OnClose is ignored until LevelUpTip sets canTouch_. It then runs HandleSome, which may
 * change scenes by level, and unless a guide holds it, hands over to the next queued dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using MiniJson;

/// <summary>
/// Level up tip controller.
/// </summary>
public class LevelUpTipController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Message/LevelUpTipPanel";
	private const string LABEL_FORMAT = "{0}:";
	private const string LABEL_NAME = "Label";
	private const string VALUE1_NAME = "Value1";
	private const string VALUE2_NAME = "Value2";
	public GameObject itemsParObj;
	/// <summary>
	/// Five stat rows in the same order as the SetItem calls in Init and as upDataKeys_;
	/// NumberUpAni pairs them by index.
	/// </summary>
	public Transform[] itemsTrans;
	public UILabel lbLevel;
	public UILabel lbShip;

	public GameObject skillContentObj;
	public Transform skillLabelTrans;
	public Transform skillTrans;

	private int currentSkillId_;
	private JsonValue data_;
	private bool canTouch_;

	/// <summary>
	/// Keys of the new values that NumberUpAni counts up to, one per entry of itemsTrans.
	/// </summary>
	private string[] upDataKeys_ = {"hp2", "attack2", "armor2", "motion2", "pp2"};

	public static LevelUpTipController Create( MsgInfo msg )
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		LevelUpTipController meadowMsg = go.GetComponent<LevelUpTipController>();
		meadowMsg.Init( msg );

		return meadowMsg;
	}

	public void Init( MsgInfo msg )
	{
		// While a guide is running, the dialog is also pushed onto the navigator's UI stack.
		if(GuideManager.GetInstance().IsWorking())
		{
			NavigatorManager.GetInstance().PushUI(gameObject);			
		}
		
		data_ = msg.GetData();
		
		SetItem(LanguageManager.GetInstance().GetText("user_attr_hp"), data_.Get("hp1").GetInt(), data_.Get("hp2").GetInt(), itemsTrans[0]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_attack"), data_.Get("attack1").GetInt(), data_.Get("attack2").GetInt(), itemsTrans[1]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_armor"), data_.Get("armor1").GetInt(), data_.Get("armor2").GetInt(), itemsTrans[2]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_motion"), data_.Get("motion1").GetInt(), data_.Get("motion2").GetInt(), itemsTrans[3]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_physical_power"), data_.Get("pp1").GetInt(), data_.Get("pp2").GetInt(), itemsTrans[4]);

		int level = data_.Get("level").GetInt();
		string content = string.Format("{0}",level);
		// The level number is inserted into a format string taken from the language table.
		lbLevel.text = string.Format(LanguageManager.GetInstance().GetText("dialog_levelup_tip_content_prefix"),content);

		currentSkillId_ = data_.Get("newSkill").GetInt();
		// A newSkill id of zero or less hides the whole skill row; OnShowSkill makes the same
		// check.
		if( currentSkillId_ > 0 )
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_get_new_skill")), skillLabelTrans);
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(currentSkillId_), skillTrans);

		}
		else
		{
			NGUITools.SetActive(skillContentObj, false);
		}
		// Started by name, so the coroutine can also be stopped by name.
		StartCoroutine("LevelUpTip");	
	}
	IEnumerator LevelUpTip()
	{
		yield return new WaitForSeconds (1f);
		// After a one-second wait the level label tweens to unit scale in 0.2 s, and ShipOpenTip
		// runs when that finishes.
		HOTween.To (lbLevel.gameObject.transform, 0.2f, new TweenParms()
		           .Prop ("localScale", new Vector3 (1f, 1f, 1f))
		           .Ease (EaseType.Linear)
		           .OnComplete (delegate() {
						ShipOpenTip();
		})
		           );
		// Set as soon as the tween starts, not when it ends, so closing works about one second
		// after Init.
		canTouch_ = true;
	}

	void ShipOpenTip()
	{
		// With isOpenCabinGroup set, the level label fades out over 0.9 s while the ship label
		// scales in after a 1 s delay, and the counters start only when that scale finishes.
		// Otherwise the counters start at once.
		if (data_.Get ("isOpenCabinGroup").GetBoolean ()) {
			HOTween.To (lbLevel,0.9f,new TweenParms().Prop("alpha",0).Ease(EaseType.Linear));
				lbShip.text = LanguageManager.GetInstance().GetText("dialog_levelup_tip_new_ship");
				TweenParms param = new TweenParms ();
				param.Prop ("localScale", new Vector3 (1f, 1f, 1f));
				param.Ease (EaseType.Linear);
				param.OnComplete (delegate() {
					NumberUpAni();
				});
				param.Delay(1f);
				HOTween.To (lbShip.gameObject.transform, 0.2f, param);		
			} else {
				NumberUpAni ();
			}
		
		// Runs on both branches above, right after the ship or counter animation has been started.
		if( GamePlatform.GetInstance().IsR2GamePlatform())
		{
			// On the OBRANOR platform a stat event is sent only if metadata exists for the reached
			// level.
			if(R2SDK.GetInstance().GetMetaData(data_.Get("level").GetInt().ToString()) != string.Empty)
			{
				MobileSDK.Stat(AccountType.Adjust, R2SDK.GetInstance().GetMetaData(data_.Get("level").GetInt().ToString()));
			}
		}
	}

	private void NumberUpAni(){
		// The Value2 labels were set to "0" by SetItem, and each counter is played from 0 to its
		// new value.
		itemsParObj.SetActive(true);
		for (int i=0; i<itemsTrans.Length; i++) {
			Transform transItem = itemsTrans[i];
			NumberAnimEffect numAni = transItem.GetComponent<NumberAnimEffect> ();
			// Each row needs a NumberAnimEffect component, and itemsTrans must have no more
			// entries than upDataKeys_.
			numAni.Play (0, data_.Get (upDataKeys_ [i]).GetInt ());
		}	
	}
	public void OnShowSkill( GameObject target)
	{
		if( currentSkillId_ <= 0 )
		{
			return;
		}

		SkillManager.GetInstance().ShowSkill( currentSkillId_ );
	}

	public void OnClose()
	{
		// Touches before LevelUpTip has run are ignored.
		if(!canTouch_) return;
		// Scene changes run before the guide check, so they happen even when the dialog then stays
		// open.
		HandleSome();
		// While a guide runs, the dialog stays open unless the guide is at its touch-level step.
		if(GuideManager.GetInstance().IsWorking() && !GuideManager.GetInstance().IsTouchLevel())
		{
			return;
		}
		
		MessageManager.GetInstance().ShowDialogMsg();
		if(UIManager.GetInstance().GetUICount() > 2)
		{	
			this.EndWithMask();
		}
		else
		{
			this.End();
		}

	}

	private void SetItem(string label, int val1, int val2, Transform item)
	{
		// Each row must have children named Label, Value1 and Value2.
		Transform title = item.FindChild(LABEL_NAME);
		Transform value1 = item.FindChild(VALUE1_NAME);
		Transform value2 = item.FindChild(VALUE2_NAME);

		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), title);
		NGUIUtility.SetLabelText(val1.ToString(), value1);
		// Value2 starts at 0 and is counted up later by NumberUpAni.
		NGUIUtility.SetLabelText("0", value2);
	}

	/// <summary>
	/// Each handler may switch from a battle scene to the ship outside scene. Several can match at
	/// once, and each then repeats the switch and page reset.
	/// </summary>
	public void HandleSome()
	{
		HandleSendShipGuide();
		HandleMainlineGuide();
		HandleAppRate();
		HandlePromotion();
		HandleArenaGuide();

	}
	public void HandleSendShipGuide()
	{
		// Only at exactly level 4, and only from a battle scene.
		if(PlayerInfo.GetInstance().GetLevel() == 4 && HTSceneManager.GetInstance().IsBattleScene())
		{
			GameManager.GetInstance().SceneToShipOutSide();
			SessionManager.GetInstance().ResetPage();
		}
	}

	public void HandleMainlineGuide()
	{
		if(PlayerInfo.GetInstance().GetLevel() == 6 && HTSceneManager.GetInstance().IsBattleScene())
		{
			GameManager.GetInstance().SceneToShipOutSide();
			SessionManager.GetInstance().ResetPage();
		}
	}

	public void HandleAppRate()
	{
		// All four must hold: social features open, app not yet rated, the level accepted for
		// rating, and a battle scene.
		if(SessionManager.GetInstance().IsOpenSocial() 
			&& !PlayerInfo.GetInstance().IsAppRate() 
			&& GlobalConfigManager.ShouldAppRate(PlayerInfo.GetInstance().GetLevel())
			&& HTSceneManager.GetInstance().IsBattleScene())
		{
			GameManager.GetInstance().SceneToShipOutSide();
			SessionManager.GetInstance().ResetPage();
		}
	}

	public void HandlePromotion()
	{
		// Promotion only applies to players with no VIP score on the OBRANOR or GalroTra platform
		// who have not bought goods 1001.
		if(PlayerInfo.GetInstance().GetVipScore() <= 0)
		{
			if(GamePlatform.GetInstance().IsR2GamePlatform() || GamePlatform.GetInstance().IsGalroTraPlatform())
			{
				if(SessionManager.GetInstance().IsOpenSocial() 
					&& GlobalConfigManager.GetPromotionLevelInStory(PlayerInfo.GetInstance().GetLevel()) 
					&& !PlayerInfo.GetInstance().IsBoughtGoodId(1001) && HTSceneManager.GetInstance().IsBattleScene())
				{
					GameManager.GetInstance().SceneToShipOutSide();
					SessionManager.GetInstance().ResetPage();
				}
			}
		}
	}

	public void HandleArenaGuide()
	{
		int level = 0;
		// The arena guide level is read from the cabin names config reached through cabin index
		// 201. The player must be at exactly that level in a battle scene.
		int cabinNameID = CabinConfigManager.GetInstance().GetCabinNameIDByIndex(201);
		CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinNameID);
		level = config.level_;	
		if(PlayerInfo.GetInstance().GetLevel() == level && HTSceneManager.GetInstance().IsBattleScene())
		{
			// Unlike the other handlers, this one also sets the sub scene to ShipInside before
			// switching scenes.
			HTSceneManager.GetInstance().SetSubScene(SubScene.ShipInside);
			GameManager.GetInstance().SceneToShipOutSide();
			SessionManager.GetInstance().ResetPage();
		}
	}
}
