/*
 * Drives the info panel for a big business cabin. Create loads the panel prefab from Resources,
 * takes its BigBusinessCabinController component and calls Init with the selected cabin. Init runs
 * the base setup and then shows either a level-lock message or one of the enter buttons. It also
 * fills the three per-hour unit labels. RefreshUI runs the base refresh and then fills the
 * production and battle-bonus rows for the cabin's current level, followed by the icon and
 * description. OnExtra maps the cabin's model object name to a navigator page and opens it, or
 * shows a "still developing" tip when no page was chosen.
 */
using System;
using UnityEngine;

public class BigBusinessCabinController : WorkCabinController
{
    /// <summary>
    /// The panel has three rows: cabin addition, sailor addition and dream addition. Each row has a
    /// prop label, a value, a speed label and a per-hour unit label, and ShowCurrentLevel fills
    /// them.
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

    public Transform extraBtnTrans_;

    /// <summary>
    /// These are the targets of ShowExtraInfo: the description label and the transform whose
    /// UISprite receives the cabin icon.
    /// </summary>
    public Transform descLabelTrans_;

    public Transform iconTrans_;

    /// <summary>
    /// This label is shown only in Init's locked branch, when the player's level is below the
    /// cabin's required level. Even then, it depends on the model name and the session cut version.
    /// </summary>
    public UILabel noPermissionLabel_;

    /// <summary>
    /// Resources path of the panel prefab that Create instantiates. The prefab must carry this
    /// component, because Create calls Init on the result of GetComponent without checking it.
    /// </summary>
    private static string GUI_PATH = "GUI/Cabin/BigBusinessCabinPanel";

    /// <summary>
    /// ToHour multiplies raw business values by this before they are displayed. For example, a raw
    /// 50 is shown as 300.
    /// </summary>
    private static int HOUR_MUL = 6;

    /// <summary>
    /// Init broadcasts this message name through SendMessage with the cabin name id.
    /// DontRequireReceiver lets the call pass silently when no component on the panel has a method
    /// by that name.
    /// </summary>
    private static string WIDGET_HELPER_FUNCTION = "RecieveWidgetHelperKey";

    public static BigBusinessCabinController Create(CabinBehavior activeCabin)
    {
        Debug.Log("BigBusinessCabinController---------------------");
        // Resources.Load returns a plain Object, so the cast assumes the asset at GUI_PATH is a
        // GameObject prefab.
        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
        BigBusinessCabinController component = gameObject.GetComponent<BigBusinessCabinController>();
        // Init runs straight after instantiation, before Unity calls Start on the new panel.
        component.Init(activeCabin);
        return component;
    }

    public override void Init(CabinBehavior activeCabin)
    {
        base.Init(activeCabin);
        // The config for this cabin's name id supplies the unlock level and the localized function
        // name used in the lock message.
        CabinNamesConfig cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinInfo_.GetCabinNameId());
        gameObject.SendMessage(WIDGET_HELPER_FUNCTION, cabinInfo_.GetCabinNameId(), SendMessageOptions.DontRequireReceiver);
        // Locked branch: the message is formatted with the required level and the function name,
        // and both enter objects are hidden whatever the label's visibility ends up being.
        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_)
        {
            string modelObjectName = CabinFactory.GetInstance().GetModelObjectName(cabinInfo_.GetCabinNameId());
            noPermissionLabel_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), cabinNamesConfig.level_, LanguageManager.GetInstance().GetText(cabinNamesConfig.functionLocalName_));
            // The label stays hidden while the session cut version is below a gate. The gate is
            // GlobalConfig.VERSION_CODE_21 for Maze, Metall and Budo, VERSION_CODE_23 for
            // Artifact, and VERSION_CODE_25 for Divine and EndlessSea; any other model name always
            // shows the label. For example, a locked Divine cabin on a cut version below
            // VERSION_CODE_25 shows neither the label nor any enter button.
            if (modelObjectName == "Maze")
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
            else if (modelObjectName == "Metall")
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
            else if (modelObjectName == "Budo")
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
            else if (modelObjectName == "Artifact")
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
            else if (modelObjectName == "Divine")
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
            else if (modelObjectName == "EndlessSea")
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
            // Unlocked branch: exactly one of the two enter objects becomes active, chosen by
            // platform. otherLabel carries the cabin's alternate name text only on the IxsaVik
            // platform and is cleared elsewhere.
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
        // The same localized per-hour suffix goes to all three unit labels, whichever branch ran
        // above.
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unitTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unit2Trans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unit3Trans);
    }

    /// <summary>
    /// Reads the business and military props for the cabin's current level and writes them into the
    /// three rows, scaling speeds through ToHour. Only element 0 of each BattlePropInfo array is
    /// used, so each array needs at least one entry or the indexing throws.
    /// </summary>
    private void ShowCurrentLevel()
    {
        Vector2 businessProps = CabinManager.GetInstance().GetBusinessProps(cabinInfo_, cabinInfo_.GetLevel());
        // x feeds the cabin speed label and y the sailor speed label. For example, x = 40 displays
        // 240, and y = 5 displays 30 inside ADD_VALUE_FORMAT.
        NGUIUtility.SetLabelText(ToHour((int)businessProps.x).ToString(), speedTrans);
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.ADD_VALUE_FORMAT, ToHour((int)businessProps.y)), sailorSpeedTrans);
        // Only the y component of the dream props is displayed.
        Vector2 dreamBusinessProps = CabinManager.GetInstance().GetDreamBusinessProps(cabinInfo_, cabinInfo_.GetLevel());
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.ADD_VALUE_FORMAT, ToHour((int)dreamBusinessProps.y)), dreamSpeedTrans);
        BattlePropInfo[] normalMilitaryProps = CabinManager.GetInstance().GetNormalMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
        BattlePropInfo battlePropInfo = normalMilitaryProps[0];
        // The cabin row and the sailor row share the first normal prop's type text. The cabin row
        // shows its base value and the sailor row its additional value.
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.LABEL_FORMAT, battlePropInfo.GetPropTypeText()), cabinAdditionLabelTrans);
        NGUIUtility.SetLabelText(battlePropInfo.GetValue().ToString(), cabinAdditionTrans);
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.LABEL_FORMAT, battlePropInfo.GetPropTypeText()), sailorAdditionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.ADD_VALUE_FORMAT, battlePropInfo.GetAdditionalValue()), sailorAdditionTrans);
        BattlePropInfo[] dreamMilitaryProps = CabinManager.GetInstance().GetDreamMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
        // The dream row is filled from the first dream military prop in the same way: type text
        // plus values.
        BattlePropInfo battlePropInfo2 = dreamMilitaryProps[0];
        NGUIUtility.SetLabelText(battlePropInfo2.GetValue().ToString(), dreamAdditionTrans);
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.LABEL_FORMAT, battlePropInfo2.GetPropTypeText()), dreamAdditionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(WorkCabinController.ADD_VALUE_FORMAT, battlePropInfo2.GetAdditionalValue()), dreamAdditionTrans);
    }

    public override void RefreshUI()
    {
        // The base refresh runs before this class's rows, so anything it writes to shared widgets
        // comes first.
        base.RefreshUI();
        ShowCurrentLevel();
        ShowExtraInfo();
    }

    public void ShowExtraInfo()
    {
        SetCabinIcon(iconTrans_, cabinInfo_);
        // The stored description goes through MiniJson's JavaScript-string unescape before it
        // reaches the label.
        string text = MiniJson.JsonUtility.UnEscapeJavascriptString(cabinInfo_.GetCabinDesc());
        NGUIUtility.SetLabelText(text, descLabelTrans_);
    }

    /// <summary>
    /// Assigns a sprite for the cabin to the UISprite on parent and returns that sprite, or returns
    /// null when cabinInfo is null. The sprite name is the model object's name, so a model named
    /// Bar selects atlas sprite "Bar" when the atlas has it. Otherwise the sprite falls back to
    /// "default". parent must carry a UISprite with an atlas.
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
            // When no model object exists for the name id, the default state model of the cabin
            // type is loaded by path, so that its name can serve as the sprite name.
            CabinStateObject stateModels = CabinFactory.GetInstance().GetStateModels(cabinInfo.GetCabinType());
            modelObj = (GameObject)Resources.Load(stateModels.default_.modelPath);
        }
        string spriteName = modelObj.name;
        UISprite uiSprite = parent.GetComponent<UISprite>();
        UIAtlas atlas = uiSprite.atlas;
        UISpriteData sprite = atlas.GetSprite(spriteName);
        if (sprite == null)
        {
            spriteName = "default";
            sprite = atlas.GetSprite(spriteName);
        }
        uiSprite.spriteName = spriteName;
        uiSprite.GetAtlasSprite();
        // Resizes the widget to the chosen sprite's native size, since icons can differ in size.
        uiSprite.MakePixelPerfect();
        return uiSprite;
    }

    /// <summary>
    /// Chooses a navigator page and a page sound from the cabin's model object name. Unknown names,
    /// and version-gated names below their gate, leave num at -1 and end in the developing tip.
    /// </summary>
    public void OnExtra()
    {
        string modelObjectName = CabinFactory.GetInstance().GetModelObjectName(cabinInfo_.GetCabinNameId());
        // -1 means no page has been chosen. The check at the end tests num > 0, so only positive
        // page constants open a page.
        int num = -1;
        BJDebug.Log("cabinId: " + modelObjectName);
        if (modelObjectName == "Bar")
        {
            num = NavigatorManager.PAGE_BAR;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageBar);
        }
        else if (modelObjectName == "Jail")
        {
            num = NavigatorManager.PAGE_PRISON;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PagePrison);
        }
        else if (modelObjectName == "Arena")
        {
            num = NavigatorManager.PAGE_ARENA;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Tailor")
        {
            num = NavigatorManager.PAGE_SUIT;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageTailor);
        }
        else if (modelObjectName == "Club")
        {
            num = NavigatorManager.PAGE_SAILOR_TOKEN;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Library")
        {
            num = NavigatorManager.PAGE_SAILOR_ILLUSTRATED;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Fish")
        {
            num = NavigatorManager.PAGE_FISH;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Smithy")
        {
            num = NavigatorManager.PAGE_ARMAMENT;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageEquip);
        }
        else if (modelObjectName == "Cheese")
        {
            num = NavigatorManager.PAGE_STORE;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Casino")
        {
            num = NavigatorManager.PAGE_SLOT;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Convoy")
        {
            num = NavigatorManager.PAGE_CARPENT;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Maze")
        {
            // Maze, Divine, Metall, Budo, Artifact and EndlessSea use the same cut version gates
            // as Init. Below the gate, the page sound still plays but num stays -1.
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                // Maze also needs at least one sailor on the current ship. Otherwise it shows an
                // empty-sailor tip and returns before any sound or page change.
                if (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_empty_sailor.ToString()));
                    return;
                }
                num = NavigatorManager.PAGE_MAZE;
            }
            else
            {
                BJDebug.Log("[BigBusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Divine")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
            {
                num = NavigatorManager.PAGE_DIVINE;
            }
            else
            {
                BJDebug.Log("[BigBusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Metall")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                num = NavigatorManager.PAGE_METALLURGY;
            }
            else
            {
                BJDebug.Log("[BigBusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Budo")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                num = NavigatorManager.PAGE_BUDO;
            }
            else
            {
                BJDebug.Log("[BigBusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Artifact")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
            {
                BJDebug.Log("cabinState:" + cabinInfo_.GetState());
                num = NavigatorManager.PAGE_ARTIFACT;
            }
            else
            {
                BJDebug.Log("[BigBusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "EndlessSea")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
            {
                num = NavigatorManager.PAGE_ENDLESSSEA;
            }
            else
            {
                BJDebug.Log("[BigBusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        // For example, a Casino cabin sets num to PAGE_SLOT, so the panel's animations and mask
        // are closed and the slot page opens. A name with no case shows the developing tip and
        // leaves this panel open.
        if (num > 0)
        {
            CloseCloseAnim();
            CloseOpenAnim();
            EndWithMask();
            NavigatorManager.GetInstance().OpenPage(num);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing"));
        }
    }

    /// <summary>
    /// Integer scaling by HOUR_MUL; for example, 12 becomes 72.
    /// </summary>
    private int ToHour(int val)
    {
        return val * HOUR_MUL;
    }
}
