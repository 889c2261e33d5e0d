/*
 * Holds one daily task's configuration parsed from JSON and sends the player to the screen where
 * the task can be done. Init reads the id, the target, two language keys and the type, and builds
 * a RewardInfo from the same JSON node. Title and content are stored as keys and translated on
 * each read. OpenPage closes all UI, then chooses a destination by task type, often only after
 * checking that a cabin is open, a level is reached or a society is joined. Finally it restores
 * the scene camera and input when fewer than two UIs remain open.
 */
using UnityEngine;
using MiniJson;

public class DailyTaskInfo{
	/// <summary>
	/// Values come from the server's "type" field. CabinCollect, ShipHeadBell and any unlisted
	/// number have no case in OpenPage, so they take its default branch.
	/// </summary>
	public enum DailyTaskType
	{
		TokenSwitch      		= 106, //换钱次数
		StrongArmament    		= 107, //锻造强化
		NewFishGame       		= 108, //钓鱼
		BuyShopInfo       		= 109, //购买商品
		SynthesisCrystals 		= 110, //合成水晶
		UpgradeArmament  		= 113, //升级装备次数

		CabinUpgrade      		= 201, //升级舱室
		CabinSpeedUp      		= 202, //舱室加速
		EmploySailor      		= 203, //雇佣船员
		FireSailor        		= 204, //解雇船员
		CabinCollect      		= 205, //舱室收取      废除
		
		SailorUpgrade     		= 301, //升级船员
		TrainSailor       		= 302, //训练船员

		CommonBattle      		= 401, //普通战
		EliteBattle       		= 402, //精英战
		ArenaBattle       		= 404, //竞技战
		PillageBattle     		= 405, //掠夺战
		TreasureBattle    		= 408, //宝藏战
		OpenTreasureBox   		= 409, //开宝箱
		
		BattleFriend      		= 502, //战友战
		SendFriendMsg     		= 503, //送出友情点

		ExchangeCoin      		= 601, //兑换金币
		
		UsePlayerIcon     		= 703, //使用角色图标
		
		ShipHeadBell      		= 802, //船头对话      废除
		SocietyUpgradeBuff 		= 803, //提升公会Buff
		StarBattle              = 804, //占星战
		EndlessSeaBattle        = 805, //无尽海
		NewMazeGame             = 806, //迷宫
		StartSlotMachine		= 807, //老虎机
		DecomposeBag 			= 808, //分解背包中的装备碎片
		
		BuyExpBookFromBar       = 810, //在酒吧购买经验书
	}
	
	private int id_;
	private int type_;
	private int targetValue_;
	private string title_;
	private string content_;
	private RewardInfo reward_;
	private DailyTaskState state_;

	private DailyTaskType taskType_;

	public void Init( JsonValue jsonData )
	{
		id_ = jsonData.Get("taskId").GetInt();
		targetValue_ = jsonData.Get("targetValue").GetInt();
		title_ = jsonData.Get("taskTarget").GetString();
		content_ = jsonData.Get("taskContent").GetString();
		
		// The cast does not check the number, so an unknown type is stored as is and handled by
		// the default branch of OpenPage.
		taskType_ = (DailyTaskType)jsonData.Get("type").GetInt();
		
		reward_ = new RewardInfo();
		// RewardInfo reads its fields from this same task node, not from a nested object.
		reward_.Init(jsonData);
	} 

	public int GetID()
	{
		return id_;
	}
	
	public int GetTargetValue()
	{
		return targetValue_;
	}

	public string GetTitle()
	{
		// Translation happens on each call, so the text follows the current language rather than
		// the one active when Init ran.
		return LanguageManager.GetInstance().GetText(title_);
	}
	
	public string GetContent()
	{
		return LanguageManager.GetInstance().GetText(content_);
	}
	
	public RewardInfo GetReward()
	{
		return reward_;
	}
	
	public void SetState( DailyTaskState value )
	{
		state_ = value;
	}
	
	public DailyTaskState GetState()
	{
		return state_;
	}
	
	public void OpenPage()
	{
		Debug.Log ("type-------------:"+taskType_);
		// Closing everything first means the GetUICount check at the end counts only what this
		// method opened.
		UIManager.GetInstance().CloseAllUI ();
		// Holds the cabin id looked up by name for IsOpenCabin. When that cabin is not open, the
		// branch creates nothing.
		int result = -1;
		switch(taskType_)
		{
			case DailyTaskType.TokenSwitch:
				result = CabinFactory.GetInstance().GetCabinId ("Bar");
				if(IsOpenCabin(result))
				{
					UITabsComponent.Create ("GUI/Sailor/BarTabPanel", 1);
				}
			break;
			
			case DailyTaskType.StrongArmament:
				result = CabinFactory.GetInstance().GetCabinId ("Smithy");
				if(IsOpenCabin(result))
				{
					ArmamentTabController.Create ();
				}
			break;
			
			case DailyTaskType.NewFishGame:
				result = CabinFactory.GetInstance().GetCabinId ("Fish");
				if(IsOpenCabin(result))
				{
					FishUIPanelController.Create ();
				}
			break;
			
			case DailyTaskType.BuyShopInfo:
				result = CabinFactory.GetInstance().GetCabinId ("Cheese");
				if(IsOpenCabin(result))
				{
					UITabsComponent.Create ("GUI/Store/StoreTabPanel");
				}
			break;
			
			case DailyTaskType.SynthesisCrystals:
				// This branch tests cabin 300 directly with IsWorking instead of a named lookup.
				// When that test fails, BusinessOrMilitaryNotBuild is called with false; the
				// cabin-200 branch passes true.
				if(PlayerInfo.GetInstance().GetCurShip().GetCabin(300).IsWorking())
				{
					CrystalTabController controller = CrystalTabController.Create(PlayerInfo.GetInstance().GetCabinData(300));
					controller.OnSparComp ();
				}
				else
				{
					CabinManager.GetInstance().BusinessOrMilitaryNotBuild(false);

				}

				break;
			
			case DailyTaskType.UpgradeArmament:
				result = CabinFactory.GetInstance().GetCabinId ("Smithy");
				if(IsOpenCabin(result))
				{
					ArmamentTabController armamentController = ArmamentTabController.Create ();
					armamentController.OnUpgrade ();
					armamentController.OnSelect();
				}
			break;
			
			case DailyTaskType.CabinUpgrade:
			case DailyTaskType.CabinSpeedUp:
			case DailyTaskType.EmploySailor:
			case DailyTaskType.FireSailor:
				// Four task types share one route through cabin 200. If the player is outside the
				// ship, they are first moved inside through the navigator command.
				if( PlayerInfo.GetInstance().GetCurShip().GetCabin(200).IsOpen() )
				{
					if( !HTSceneManager.GetInstance().IsShipInside() )
					{
						NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_ENTERSHIP);
					}
					
					CabinInfo info = PlayerInfo.GetInstance().GetCabinData( 200 );
					// The CabinBehavior is built only to pass to BusinessCabinController.Create;
					// its game object is destroyed right after.
					CabinBehavior cabinBehavior = CabinFactory.GetInstance().GetCabinBehavior( info );
					BusinessCabinController.Create( cabinBehavior );
						
					// Destroy is deferred to the end of the frame, so the controller has already
					// been created from the behaviour before the object disappears.
					GameObject.Destroy( cabinBehavior.gameObject );
				}
				else
				{
					CabinManager.GetInstance().BusinessOrMilitaryNotBuild(true);
				}
			break;
			
			case DailyTaskType.SailorUpgrade:
			case DailyTaskType.TrainSailor:
				// With no sailors on the current ship, a tip is shown instead of the sailor panel.
				if( PlayerInfo.GetInstance().GetCurShip().GetSailorCount() == 0 )
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_no_sailor_hire"));
				}
				else
				{
					SailorTabController.Create();
				}
		
			break;
			
			case DailyTaskType.CommonBattle:
			case DailyTaskType.OpenTreasureBox:
				MapController.Create ();
			break;
			
			case DailyTaskType.EliteBattle:
				// Below the elite level nothing opens and no tip is shown, unlike the pillage and
				// treasure branches.
				if(PlayerInfo.GetInstance().GetLevel()>=GlobalConfigManager.eliteStoryEnterLevel)
				{
					EliteSelectController.Create();
				}
			break;
			
			case DailyTaskType.ArenaBattle:
				result = CabinFactory.GetInstance().GetCabinId ("Arena");
				if(IsOpenCabin(result))
				{
					ArenaController.Create ();
				}
			break;
			
			case DailyTaskType.PillageBattle:
				// For example, with BaseLevelOfPillage at 20 and the player at level 19, the tip
				// is shown with 20 formatted into the message.
				if(PlayerInfo.GetInstance().GetLevel()< GlobalConfigManager.BaseLevelOfPillage )
			    {		
					WeakTipController.Create(string.Format(LanguageManager.GetInstance ().GetText("dialog_rob_no_enough_level"),GlobalConfigManager.BaseLevelOfPillage));
				}
				else
				{
					RobTabController.Create ();
				}
			break;
			
			case DailyTaskType.TreasureBattle:
				if(PlayerInfo.GetInstance().GetLevel()<GlobalConfigManager.BaseLevelOfTreasure)
				{
					WeakTipController.Create(string.Format(LanguageManager.GetInstance ().GetText("dialog_treasure_no_enough_level"),GlobalConfigManager.BaseLevelOfTreasure));
				}
				else
				{
					// The treasure panel is created on top of a newly opened map and receives that
					// map controller.
					MapController mapController = MapController.Create ();
					TreasureController.Create(mapController);
				}
			break;
			
			case DailyTaskType.BattleFriend:
			case DailyTaskType.SendFriendMsg:
				UITabsComponent.Create("GUI/Friend/MySocialTabPanel", 1);
			break;
			
			case DailyTaskType.ExchangeCoin:
				MoneyToCoinController.Create ();
			break;
			
			case DailyTaskType.UsePlayerIcon:
				IconSelectPanel.Create();
			break;
			
			case DailyTaskType.SocietyUpgradeBuff:
				if(SocietyManager.GetInstance().IsJoinSociety())
				{
					SocietyController.Create();
				}
				else
				{
					WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_join_society_first.ToString()) );
				}
			break;
			
			case DailyTaskType.StarBattle:
				result = CabinFactory.GetInstance().GetCabinId ("Divine");
				if(IsOpenCabin(result))
				{
					DivineController.Create();  
				}
			break;
			
			case DailyTaskType.EndlessSeaBattle:
				result = CabinFactory.GetInstance().GetCabinId ("EndlessSea");
				if(IsOpenCabin(result))
				{
					EndlessSeaController.Create();
				}
			break;
			
			case DailyTaskType.NewMazeGame:
				result = CabinFactory.GetInstance().GetCabinId ("Maze");
				if(IsOpenCabin(result))
				{
					// The maze panel is instantiated straight from Resources rather than through a
					// Create method.
					Object.Instantiate(Resources.Load("Maze/Prefabs/UIMazePanel"));
				}
			break;
			case DailyTaskType.StartSlotMachine:
				result = CabinFactory.GetInstance().GetCabinId ("Casino");
				if(IsOpenCabin(result))
				{
					SlotController.Create();
				}
				break;
			case DailyTaskType.DecomposeBag:
				result = CabinFactory.GetInstance().GetCabinId ("Metall");
				if(IsOpenCabin(result))
				{
					UITabsComponent.Create( "GUI/Metallurgy/MetalluryTabPanel" );
				}
				break;
			case DailyTaskType.BuyExpBookFromBar:
				result = CabinFactory.GetInstance().GetCabinId("Bar");
				if(IsOpenCabin(result))
				{
					UITabsComponent.Create("GUI/Sailor/BarTabPanel");
				}
				break;
			default:
				// Unknown types ask the base panel to handle OnShipInsideScene.
				// DontRequireReceiver suppresses the error when no component there defines that
				// method.
				UIManager.GetInstance().GetBasePanel().gameObject.SendMessage("OnShipInsideScene", null, SendMessageOptions.DontRequireReceiver);
				break;
		}
		
		// If the chosen branch opened nothing, or just one UI, the count is below two. In that
		// case the 3D camera (inside the ship) or the deck camera (outside) is enabled, and input
		// masking is lifted.
		if(UIManager.GetInstance().GetUICount() < 2)
		{
			if( HTSceneManager.GetInstance().IsShipInside() )
			{
				UIManager.GetInstance().Enable3DCamera(true);
			}
			else
			{
				UIManager.GetInstance().EnableDeckCamera(true);
			}
			
			UIManager.GetInstance().SetIsMaskInput(false);
		}
	}

	private bool IsOpenCabin( int cabinId )
	{
		return CabinManager.GetInstance().IsOpenCabin(cabinId);
	}
}
