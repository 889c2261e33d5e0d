/*
 * Builds the detail panel for a business cabin. Create instantiates the panel prefab and calls
 * Init, which uses the player's level, the session's cut version and the platform to decide
 * whether the no-permission message or one of the two entry controls is visible. RefreshUI then
 * fills in the per-hour income figures, the military bonuses, the icon and the description for the
 * cabin's current level. OnExtra maps the cabin's model-object name to a navigator page and plays
 * a page sound. It then either closes this panel and opens that page, or shows an
 * under-development tip. The inherited cabinInfo_ is read throughout, once the base Init has run.
 */
using UnityEngine;

public class BusinessCabinController : WorkCabinController 
{
	/// <summary>
	/// Label and value targets for the cabin's own military bonus, its base income per hour and its
	/// unit text; the sailor and dream groups below follow the same layout for their additions.
	/// </summary>
	public Transform cabinAdditionLabelTrans;
	public Transform cabinAdditionTrans;
	public Transform speedTrans;
	public Transform unitTrans;
	public Transform sailorAdditionLabelTrans;
	public Transform sailorAdditionTrans;
	public Transform sailorSpeedTrans;
	public Transform unit2Trans;
	public Transform dreamAdditionLabelTrans;
	public Transform dreamAdditionTrans;
	public Transform dreamSpeedTrans;
	public Transform unit3Trans;

	private static string GUI_PATH = "GUI/Cabin/BusinessCabinPanel";
	/// <summary>
	/// Multiplier that ToHour applies to every displayed income rate; a raw value of 25 is shown as
	/// 150.
	/// </summary>
	private static int HOUR_MUL = 6;
	/// <summary>
	/// Loads the panel prefab from Resources, instantiates it and initialises it with the given
	/// cabin; the prefab must carry a BusinessCabinController component.
	/// </summary>
	public static BusinessCabinController Create(CabinBehavior activeCabin)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		BusinessCabinController ctrl = obj.GetComponent<BusinessCabinController>() as BusinessCabinController;
		ctrl.Init(activeCabin);
		return ctrl;
	}

	/// <summary>
	/// Message name sent during Init with the cabin name id; DontRequireReceiver means nothing
	/// fails when no component on the panel handles it.
	/// </summary>
	private static string WIDGET_HELPER_FUNCTION = "RecieveWidgetHelperKey";
	
	public override void Init(CabinBehavior activeCabin)
	{
		// The base Init runs first so that cabinInfo_ is available for the config lookup and for
		// the checks below.
		base.Init(activeCabin);
		CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinInfo_.GetCabinNameId());
		gameObject.SendMessage(WIDGET_HELPER_FUNCTION, cabinInfo_.GetCabinNameId(), SendMessageOptions.DontRequireReceiver);

		// When the player is below the configured level, the no-permission text is formatted with
		// the required level and the localized function name, and both entry controls are hidden.
		if (PlayerInfo.GetInstance().GetLevel() < config.level_) 
		{
			string cabinId = CabinFactory.GetInstance().GetModelObjectName(cabinInfo_.GetCabinNameId());
			noPermissionLabel_.text = string.Format(
				LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"),
				config.level_, LanguageManager.GetInstance().GetText(config.functionLocalName_)
				);
			// For these named cabins the message is hidden while the session's cut version is
			// below that cabin's threshold, so the panel then shows neither the message nor an
			// entry control; any cabin not listed here shows the message.
			if (cabinId == "Maze")
			{
				if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21) 
				{
					noPermissionLabel_.gameObject.SetActive(false);
				} 
				else 
				{
					noPermissionLabel_.gameObject.SetActive(true);
				}
			}
			else if(cabinId == "Metall")
			{
				if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21) 
				{
					noPermissionLabel_.gameObject.SetActive(false);
				} 
				else 
				{
					noPermissionLabel_.gameObject.SetActive(true);
				}
			}
			else if(cabinId == "Budo")
			{
				if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21) 
				{
					noPermissionLabel_.gameObject.SetActive(false);
				} 
				else 
				{
					noPermissionLabel_.gameObject.SetActive(true);
				}
			}
			else if(cabinId == "Artifact")
			{
				if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_23) 
				{
					noPermissionLabel_.gameObject.SetActive(false);
				} 
				else 
				{
					noPermissionLabel_.gameObject.SetActive(true);
				}
			}
			else if(cabinId == "Divine")
			{
				if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25) 
				{
					noPermissionLabel_.gameObject.SetActive(false);
				} 
				else 
				{
					noPermissionLabel_.gameObject.SetActive(true);
				}
			}
			else if(cabinId == "EndlessSea")
			{
				if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25) 
				{
					noPermissionLabel_.gameObject.SetActive(false);
				} 
				else 
				{
					noPermissionLabel_.gameObject.SetActive(true);
				}
			}
			else 
			{
				noPermissionLabel_.gameObject.SetActive(true);
			}

			NGUITools.SetActive(enterObj_.gameObject, false);
			NGUITools.SetActive(otherEnterObj_.gameObject, false);
		}
		else
		{
			// When the player meets the level, the message is hidden and exactly one entry control
			// is shown, chosen by platform; the alternative control also receives the cabin's
			// other-name text, while the standard path clears that label.
			NGUITools.SetActive(noPermissionLabel_.gameObject, false);
			if (GamePlatform.GetInstance().IsIxsaVikPlatform()) 
			{
				otherLabel.text = cabinInfo_.GetOtherNameText();
				NGUITools.SetActive(enterObj_.gameObject, false);
				NGUITools.SetActive(otherEnterObj_.gameObject, true);
			}
			else
			{
				otherLabel.text = string.Empty;
				NGUITools.SetActive(enterObj_.gameObject, true);
				NGUITools.SetActive(otherEnterObj_.gameObject, false);
			}
		}
		// All three rate groups use the same per-hour unit text.
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unitTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unit2Trans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unit3Trans);
	}
	
	/// <summary>
	/// Fills the level-dependent figures from CabinManager for the current level. In the business
	/// props, x is the base rate and y the sailor addition, each scaled by ToHour; from the dream
	/// props only y is shown. Both military prop queries must return at least one entry, because
	/// only element 0 is read.
	/// </summary>
	private void ShowCurrentLevel()
	{
		Vector2 props = CabinManager.GetInstance().GetBusinessProps(cabinInfo_, cabinInfo_.GetLevel());
		NGUIUtility.SetLabelText(ToHour((int)props.x).ToString(), speedTrans);
		NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, ToHour((int)props.y)), sailorSpeedTrans);

		Vector2 dreamProps = CabinManager.GetInstance().GetDreamBusinessProps(cabinInfo_, cabinInfo_.GetLevel());
		NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, ToHour((int)dreamProps.y)), dreamSpeedTrans);

		BattlePropInfo[] militaryProps = CabinManager.GetInstance().GetNormalMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
		BattlePropInfo prop = militaryProps[0];
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, prop.GetPropTypeText()), cabinAdditionLabelTrans);
		NGUIUtility.SetLabelText(prop.GetValue().ToString(), cabinAdditionTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, prop.GetPropTypeText()), sailorAdditionLabelTrans);
		NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, prop.GetAdditionalValue()), sailorAdditionTrans);

		BattlePropInfo[] dreamProps2 = CabinManager.GetInstance().GetDreamMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
		BattlePropInfo prop2 = dreamProps2[0];
		NGUIUtility.SetLabelText(prop2.GetValue().ToString(), dreamAdditionTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, prop2.GetPropTypeText()), dreamAdditionLabelTrans);
		NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, prop2.GetAdditionalValue()), dreamAdditionTrans);
	}

	public override void RefreshUI()
	{
		// The base refresh runs first, then the level figures, then the icon and description.
		base.RefreshUI();
		ShowCurrentLevel();
		ShowExtraInfo();
	}

	public Transform extraBtnTrans_;
	public Transform descLabelTrans_;
	public Transform iconTrans_;
	/// <summary>
	/// Sets the icon, then runs the stored description through the JavaScript-string unescape so
	/// that its escape sequences render as characters.
	/// </summary>
	public void ShowExtraInfo()
	{
		SetCabinIcon(iconTrans_, cabinInfo_);
		
		string descText = MiniJson.JsonUtility.UnEscapeJavascriptString(cabinInfo_.GetCabinDesc());
		NGUIUtility.SetLabelText(descText, descLabelTrans_);
	}
	
	/// <summary>
	/// Picks a sprite name for the parent's UISprite. It tries the cabin's own model object first,
	/// then the default model of its cabin type's state models. If the atlas has no sprite with
	/// that model's name, it uses the sprite named "default". It returns null when cabinInfo is
	/// null. The parent must hold a UISprite that has an atlas.
	/// </summary>
	public UISprite SetCabinIcon(Transform parent, CabinInfo cabinInfo)
	{
		if (cabinInfo == null) 
		{
			BJDebug.Log("cabinLevelModels[0].modelPath   cabinInfo is  null++++++++++++++ ");
			return null;
		}

		int cabinNameId = cabinInfo.GetCabinNameId();
		BJDebug.Log("cabinLevelModels[0].modelPath    id" + cabinNameId);
		GameObject modelObj = CabinFactory.GetInstance().GetModelObject(cabinNameId);

		if (modelObj == null) 
		{
			CabinStateObject cabinStateObject = CabinFactory.GetInstance().GetStateModels(cabinInfo.GetCabinType());
			modelObj = (GameObject)Resources.Load(cabinStateObject.default_.modelPath);
		}

		string modelName = modelObj.name;
		UISprite sprite = parent.GetComponent<UISprite>();
		UIAtlas atlas = sprite.atlas;
		UISpriteData selectData = atlas.GetSprite(modelName);
		if (selectData == null) 
		{
			modelName = "default";
			selectData = atlas.GetSprite(modelName);
		}
		
		sprite.spriteName = modelName;
		// After the name is assigned, the atlas sprite is fetched and the widget is resized to the
		// sprite's pixel size.
		sprite.GetAtlasSprite();
		sprite.MakePixelPerfect();
		return sprite;
	}

	/// <summary>
	/// Maps the model-object name to a page id, starting from -1. Version-gated cabins still play
	/// the page sound when the version is too low, but their id stays -1 and the call ends in the
	/// under-development tip. Maze also returns early with its own tip, and no sound, when the
	/// current ship has no sailors. Names not listed here play no sound and end in the same tip.
	/// </summary>
	public void OnExtra()
	{
		string cabinId = CabinFactory.GetInstance().GetModelObjectName( cabinInfo_.GetCabinNameId());

		int instanceId = -1;
		BJDebug.Log("cabinId: "+cabinId);
		
		if (cabinId == "Maze")
		{
			if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21) 
			{
				if (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0) 
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_empty_sailor.ToString()));
					return;
				}
				instanceId = NavigatorManager.PAGE_MAZE;
			} 
			else 
			{
				BJDebug.Log("[BusinessCabinController]Version to low");
			}
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
		}
		else if (cabinId == "Divine")
		{
			if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25) 
			{
				instanceId = NavigatorManager.PAGE_DIVINE;
			} 
			else 
			{
				BJDebug.Log("[BusinessCabinController]Version to low");
			}
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
		}
		else if (cabinId == "Metall")
		{
			if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21) 
			{
				instanceId = NavigatorManager.PAGE_METALLURGY;
			} 
			else 
			{
				BJDebug.Log("[BusinessCabinController]Version to low");
			}
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
		}
		else if (cabinId == "Budo")
		{
			if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21) 
			{				
				instanceId = NavigatorManager.PAGE_BUDO;
			} 
			else 
			{
				BJDebug.Log("[BusinessCabinController]Version to low");
			}
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
		}
		else if (cabinId == "Artifact")
		{
			if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23) 
			{				
				BJDebug.Log("cabinState:" + cabinInfo_.GetState());
				
				instanceId = NavigatorManager.PAGE_ARTIFACT;
			} 
			else 
			{
				BJDebug.Log("[BusinessCabinController]Version to low");
			}
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
		}
		else if (cabinId == "EndlessSea")
		{
			if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25) 
			{				
				instanceId = NavigatorManager.PAGE_ENDLESSSEA;
			} 
			else 
			{
				BJDebug.Log("[BusinessCabinController]Version to low");
			}
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
		}
		else
		{
			if (cabinId == "Bar") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageBar);
				instanceId = NavigatorManager.PAGE_BAR;
			}
			else if (cabinId == "Jail") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PagePrison);
				instanceId = NavigatorManager.PAGE_PRISON;
			}
			else if (cabinId == "Arena") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_ARENA;
			}
			else if (cabinId == "Tailor") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageTailor);
				instanceId = NavigatorManager.PAGE_SUIT;
			}
			else if (cabinId == "Club") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_SAILOR_TOKEN;
			}
			else if (cabinId == "Library") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_SAILOR_ILLUSTRATED;
			}
			else if (cabinId == "Fish") 
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_FISH;
			}
			else if (cabinId == "Smithy") // 铁匠铺
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageEquip);
				instanceId = NavigatorManager.PAGE_ARMAMENT;
			}
			else if (cabinId == "Cheese") // 奶酪屋
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_STORE;
			}
			else if (cabinId == "Casino")
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_SLOT;
			}
			else if (cabinId == "Convoy")
			{
				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
				instanceId = NavigatorManager.PAGE_CARPENT;
			}
		}

		// Only a positive page id opens a page; this panel's open and close animations are stopped
		// and it is closed with its mask before the navigator opens the target.
		if (instanceId > 0) 
		{
			CloseCloseAnim();
			CloseOpenAnim();
			EndWithMask();
			NavigatorManager.GetInstance().OpenPage(instanceId);
		}
		else 
		{
			string arg = LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
			WeakTipController.Create(arg);
		}
	}
	
	/// <summary>
	/// Scales a raw rate by HOUR_MUL for display; for example, 12 becomes 72.
	/// </summary>
	private int ToHour(int val)
	{
		return val * HOUR_MUL;
	}

	/// <summary>
	/// Label that Init fills with the required-level message.
	/// </summary>
	public UILabel noPermissionLabel_;
}
