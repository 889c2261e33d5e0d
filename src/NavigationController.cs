/*
 * Builds and drives a navigation panel listing the player's features, each as a localized label, a
 * clickable object and, for five of them, a red-dot marker. Create loads the prefab and runs Init
 * synchronously, which fills every label and shows or hides the pet entry by the session's cut
 * version. Start runs later, on Unity's first frame for the object, and sets the red dots. Most
 * click handlers pass a cabin name to OnExtra, which checks level, build state and, for some
 * cabins, version before choosing a NavigatorManager page. When a page opens, the panel is ended
 * first.
 */
using UnityEngine;

public class NavigationController : UIComponent
{
    /// <summary>
    /// Resources path of the prefab that Create instantiates; the prefab's root must carry this
    /// component.
    /// </summary>
    private static string GUI_PATH = "GUI/WidgetHelper/NavigationPanel";

    /// <summary>
    /// Each feature has a label that Init fills and a root object; the skill, sailor, bar, armament
    /// and society features also have a red-dot object that Start toggles.
    /// </summary>
    public UILabel skillLabel;
    public GameObject skillObj;
    public GameObject skillRed;

    public UILabel sailorLabel;
    public GameObject sailorObj;
    public GameObject sailorRed;

    public UILabel knapsackLabel;
    public GameObject knapsackObj;

    public UILabel barLabel;
    public GameObject barObj;
    public GameObject barRed;

    public UILabel arenaLabel;
    public GameObject arenaObj;

    public UILabel armamentLabel;
    public GameObject armamentObj;
    public GameObject armamentRed;

    public UILabel fishLabel;
    public GameObject fishObj;

    public UILabel shopLabel;
    public GameObject shopObj;

    public UILabel societyLabel;
    public GameObject societyObj;
    public GameObject societyRed;

    public UILabel budoLabel;
    public GameObject budoObj;

    public UILabel carpenterLabel;
    public GameObject carpenterObj;

    public UILabel tailorLabel;
    public GameObject tailorObj;

    public UILabel endlessSeaLabel;
    public GameObject endlessSeaObj;

    public UILabel mazeLabel;
    public GameObject mazeObj;

    public UILabel petLabel;
    public GameObject petObj;

    public UILabel casinoLabel;
    public GameObject casinoObj;

    public UILabel metallLabel;
    public GameObject metallObj;

    public UILabel divineLabel;
    public GameObject divineObj;

    public UILabel artifactLabel;
    public GameObject artifactObj;

    /// <summary>
    /// Laid out again at the end of Init, so the other entries close the gap when the pet entry is
    /// hidden.
    /// </summary>
    public UITable uiTable;

    /// <summary>
    /// Returns a panel whose labels are already set, because Init runs before the return; the red
    /// dots are set only later, when Unity calls Start.
    /// </summary>
    public static NavigationController Create()
    {
        GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NavigationController controller = obj.GetComponent<NavigationController>();
        controller.Init();
        return controller;
    }

    private void Init()
    {
        // Label keys do not all match the feature names: the carpenter label uses the Convoy cabin
        // key, armament uses Smithy, society uses Club, and the knapsack key comes from an enum's
        // ToString.
        skillLabel.text = LanguageManager.GetInstance().GetText("dialog_skill_title");
        sailorLabel.text = LanguageManager.GetInstance().GetText("basic_panel_sailor_title");
        knapsackLabel.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_knapsack_info_title.ToString());
        barLabel.text = LanguageManager.GetInstance().GetText("cabin_Bar_name");
        arenaLabel.text = LanguageManager.GetInstance().GetText("cabin_Arena_name");
        armamentLabel.text = LanguageManager.GetInstance().GetText("cabin_Smithy_name");
        fishLabel.text = LanguageManager.GetInstance().GetText("cabin_Fish_name");
        shopLabel.text = LanguageManager.GetInstance().GetText("dialog_store_title");
        societyLabel.text = LanguageManager.GetInstance().GetText("cabin_Club_name");
        budoLabel.text = LanguageManager.GetInstance().GetText("cabin_Budo_name");
        carpenterLabel.text = LanguageManager.GetInstance().GetText("cabin_Convoy_name");
        tailorLabel.text = LanguageManager.GetInstance().GetText("cabin_Tailor_name");
        endlessSeaLabel.text = LanguageManager.GetInstance().GetText("cabin_EndlessSea_name");
        mazeLabel.text = LanguageManager.GetInstance().GetText("cabin_Maze_name");
        petLabel.text = LanguageManager.GetInstance().GetText("pet_tab_pet_name");
        casinoLabel.text = LanguageManager.GetInstance().GetText("cabin_Casino_name");
        metallLabel.text = LanguageManager.GetInstance().GetText("cabin_Metall_name");
        divineLabel.text = LanguageManager.GetInstance().GetText("cabin_Divine_name");
        artifactLabel.text = LanguageManager.GetInstance().GetText("cabin_Artifact_name");

        // The pet entry is shown only when the cut version is at least VERSION_CODE_29; any lower
        // version hides it.
        if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_29)
        {
            NGUITools.SetActive(petObj, true);
        }
        else
        {
            NGUITools.SetActive(petObj, false);
        }
        // Must follow the pet toggle, because the table lays out only the children that are active
        // at the time of the call.
        uiTable.Reposition();
    }

    /// <summary>
    /// The skill and sailor dots are always set. The bar, smithy and club dots are set only when
    /// that cabin is open; otherwise they keep the state they had in the prefab.
    /// </summary>
    void Start()
    {
        //技能红点
        SetActive(skillRed, RedTipManager.GetInstance().IsShowSkillRed());
        //水手红点
        SetActive(sailorRed, RedTipManager.GetInstance().IsShowSailorRed());
        //酒馆红点
        int id = CabinFactory.GetInstance().GetCabinId("Bar");
        // Cabin ids are looked up by cabin name through CabinFactory, the same names that OnExtra
        // uses.
        if (IsOpen(id))
        {
            SetActive(barRed, RedTipManager.GetInstance().IsShowBarTabRed());
        }
        //冶炼红点
        id = CabinFactory.GetInstance().GetCabinId("Smithy");
        if (IsOpen(id))
        {
            SetActive(armamentRed, RedTipManager.GetInstance().IsShowArmamentRed());
        }
        //商会红点
        id = CabinFactory.GetInstance().GetCabinId("Club");
        if (IsOpen(id))
        {
            SetActive(societyRed, RedTipManager.GetInstance().IsShowSocietyRed());
        }
    }

    /// <summary>
    /// Wraps NGUITools.SetActive; obj.gameObject is the same object that was passed in.
    /// </summary>
    private void SetActive(GameObject obj, bool state)
    {
        NGUITools.SetActive(obj.gameObject, state);
    }

    /// <summary>
    /// Asks CabinManager whether the cabin is open, using the variant whose name says it shows no
    /// weak tip, so Start stays silent.
    /// </summary>
    private bool IsOpen(int cabinId)
    {
        return CabinManager.GetInstance().IsOpenCabinNotWeakTip(cabinId);
    }

    #region Skill
    /// <summary>
    /// Opens the skill tab with no level or build check, unlike the cabin entries.
    /// </summary>
    public void OnSkill()
    {
        End();
        NavigatorManager.GetInstance().OpenPage(NavigatorManager.SKILL_TAB);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
    }
    #endregion

    #region Sailor
    public void OnSailor()
    {
        // With no sailors on the current ship, only a tip is shown and End is not called, so the
        // panel stays open.
        if (PlayerInfo.GetInstance().GetCurShip().GetSailorCount() == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_no_sailor_hire"));
            return;
        }

        End();
        SailorTabController.Create();
    }
    #endregion

    #region KnapScak
    /// <summary>
    /// Opens the package panel directly, with no checks.
    /// </summary>
    public void OnKnapScak()
    {
        End();
        PackageInfoController.Create();
    }
    #endregion

    #region Business Cabin
    /// <summary>
    /// The cabin handlers from here on are one-line forwards to OnExtra. The string is the cabin
    /// key, not the button name: shop passes "Cheese", carpenter "Convoy" and armament "Smithy".
    /// </summary>
    public void OnBar()
    {
        OnExtra("Bar");
    }

    public void OnArena()
    {
        OnExtra("Arena");
    }

    public void OnArmament()
    {
        OnExtra("Smithy");
    }

    public void OnFish()
    {
        OnExtra("Fish");
    }

    public void OnShop()
    {
        OnExtra("Cheese");
    }

    public void OnSociety()
    {
        OnExtra("Club");
    }

    public void OnBudo()
    {
        OnExtra("Budo");
    }

    public void OnCarpenter()
    {
        OnExtra("Convoy");
    }

    public void OnTailor()
    {
        OnExtra("Tailor");
    }

    public void OnEndlessSea()
    {
        OnExtra("EndlessSea");
    }

    public void OnMaze()
    {
        OnExtra("Maze");
    }
    #endregion

    #region Pet
    public void OnPet()
    {
        // Level gate for pets. For example, at player level 9 with OpenPetLevel 10, a tip
        // formatted with 10 is shown, the method returns, and the panel stays open.
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.OpenPetLevel)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_open_pet_level_enough"), GlobalConfigManager.OpenPetLevel));
            return;
        }

        End();
        PetPanel.Create(1);
    }
    #endregion

    #region Casino
    public void OnCasinoIcon()
    {
        OnExtra("Casino");
    }
    #endregion

    #region Metall
    public void OnMetall()
    {
        OnExtra("Metall");
    }
    #endregion

    #region Divine
    public void OnDivine()
    {
        OnExtra("Divine");
    }
    #endregion

    #region Artifact
    public void OnArtifact()
    {
        OnExtra("Artifact");
    }
    #endregion

    #region Extra
    /// <summary>
    /// Compares the name against each cabin key in turn. Every branch first calls IsOpenLevle,
    /// which shows its own tip and makes the branch return. A branch that passes sets pageID and
    /// plays a page sound. A name that matches no branch leaves pageID at -1 and ends in the
    /// "developing" tip.
    /// </summary>
    public void OnExtra(string cabinId)
    {
        // -1 marks "no page chosen"; the check after the chain opens a page only for a value above
        // zero.
        int pageID = -1;

        BJDebug.Log("cabinId: " + cabinId);
        if (cabinId == "Bar")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Bar")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_BAR;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageBar);
        }
        else if (cabinId == "Arena")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Arena")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_ARENA;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Tailor")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Tailor")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_SUIT;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageTailor);
        }
        else if (cabinId == "Club")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Club")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_SAILOR_TOKEN;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Library")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Library")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_SAILOR_ILLUSTRATED;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Fish")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Fish")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_FISH;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Smithy")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Smithy")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_ARMAMENT;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageEquip);
        }
        else if (cabinId == "Cheese")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Cheese")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_STORE;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Casino")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Casino")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_SLOT;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Convoy")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Convoy")))
            {
                return;
            }
            pageID = NavigatorManager.PAGE_CARPENT;

            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Maze")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Maze")))
            {
                return;
            }
            // Maze needs cut version 21 or higher and at least one sailor on the current ship.
            // With no sailors, the maze tip is shown and the method returns before any sound.
            // Below version 21, pageID stays -1, so the sound still plays and the "developing" tip
            // follows.
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                if (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_empty_sailor.ToString()));
                    return;
                }
                pageID = NavigatorManager.PAGE_MAZE;
            }
            else
            {
                BJDebug.Log("[BusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Divine")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Divine")))
            {
                return;
            }
            // The version gates differ by cabin: Divine and EndlessSea need VERSION_CODE_25,
            // Artifact needs VERSION_CODE_23, and Metall, Budo and Maze need VERSION_CODE_21. A
            // lower version falls through to the "developing" tip.
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
            {
                pageID = NavigatorManager.PAGE_DIVINE;
            }
            else
            {
                BJDebug.Log("[BusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Metall")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Metall")))
            {
                return;
            }
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                pageID = NavigatorManager.PAGE_METALLURGY;
            }
            else
            {
                BJDebug.Log("[BusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Budo")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Budo")))
            {
                return;
            }
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                pageID = NavigatorManager.PAGE_BUDO;
            }
            else
            {
                BJDebug.Log("[BusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "Artifact")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("Artifact")))
            {
                return;
            }
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
            {
                pageID = NavigatorManager.PAGE_ARTIFACT;
            }
            else
            {
                BJDebug.Log("[BusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (cabinId == "EndlessSea")
        {
            if (!IsOpenLevle(CabinFactory.GetInstance().GetCabinId("EndlessSea")))
            {
                return;
            }
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
            {
                pageID = NavigatorManager.PAGE_ENDLESSSEA;
            }
            else
            {
                BJDebug.Log("[BusinessCabinController]Version to low");
            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }

        // Only a branch that passed every check reaches here with a page set; the close call, End
        // and OpenPage then run in that order.
        if (pageID > 0)
        {
            // As the cabin panels do: pages that hide the screens below would stop a close animation.
            CloseCloseAnim();
            End();
            NavigatorManager.GetInstance().OpenPage(pageID);
        }
        else
        {
            // Reached for an unmatched cabin name and for a version-gated cabin below its version.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing"));
        }
    }

    /// <summary>
    /// Checks two gates in order: player level against the config's level_, then whether the cabin
    /// is built. A player who is both under-level and without the building sees only the level tip.
    /// For example, at level 12 with level_ 15, the message is formatted with 15 and the localized
    /// function name, and the method returns false.
    /// </summary>
    private bool IsOpenLevle(int cabinId)
    {
        bool retValue = true;
        // The config entry supplies both the required level and the localization key for the
        // function name that appears in both tips.
        CabinNamesConfig cabinNamesConfig = CabinConfigManager.GetInstance().
            GetCabinNamesConfig(cabinId);
        if (PlayerInfo.GetInstance().GetLevel() < cabinNamesConfig.level_)
        {
            string msg = string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"),
                cabinNamesConfig.level_,
                LanguageManager.GetInstance().GetText(cabinNamesConfig.functionLocalName_));
            WeakTipController.Create(msg);

            return false;
        }

        // Uses the same open check as Start, but here it shows a "not built" tip on failure.
        if (!IsOpen(cabinId))
        {
            string msg = string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"),
                LanguageManager.GetInstance().GetText(cabinNamesConfig.functionLocalName_));
            WeakTipController.Create(msg);

            return false;
        }
       
        return retValue;
    }
    #endregion

    /// <summary>
    /// Closes the panel without opening anything.
    /// </summary>
    public void OnClose()
    {
        End();
    }
}
