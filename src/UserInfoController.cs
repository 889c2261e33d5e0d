/*
 * Builds and drives the player profile panel. Create instantiates the prefab and runs Init, which
 * fills the localized captions and calls RefreshUI to draw the icon, the name with level, the
 * equipped skill icons and the battle stats for the player's level. Building the 3D ship waits for
 * NextFrame, which places the player's ship inside shipContainer_. Update then checks PlayerInfo
 * every frame and redraws the name or icon only when they differ from the cached lastName_ and
 * lastIcon_. Button handlers open other panels. OnVIP sets the static isFromUserPanelOpen flag,
 * which VIPController.OnClose reads to reopen this panel, and OnClose clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserInfoController : UIRootComponent {
    /// <summary>
    /// Joins the nobility-styled name and the level label text with one space, e.g. "Ann" and "Lv
    /// 5" become "Ann Lv 5".
    /// </summary>
    private const string NAME_LEVEL_FORMAT = "{0} {1}";
    public GameObject shipContainer_;
    /// <summary>
    /// Marker transform: RefreshShip copies its local position, rotation and scale onto the built
    /// ship and then destroys it.
    /// </summary>
    public Transform shipModel_;
    public Transform titleTrans;
    public Transform nobilityButtonTrans;
    public Transform vipButtonTrans;
    public Transform iconButtonTrans;

    public Transform iconTrans;
    public Transform levelTrans;

    public Transform nameTrans;

    public Transform[] skillsTrans;
    public Transform[] skillsBgTrans;
    public UILabel skillText;
    //Basic properties
    public Transform hpLabelTrans;
    public Transform hpTrans;
    public Transform armorLabelTrans;
    public Transform armorTrans;
    public Transform motionLabelTrans;
    public Transform motionTrans;
    public Transform attackLabelTrans;
    public Transform attackTrans;
    public Transform hitLabelTrans;
    public Transform hitTrans;
    public Transform dodgeLabelTrans;
    public Transform dodgeTrans;
    public Transform criLabelTrans;
    public Transform criTrans;
    public Transform tenacityLabelTrans;
    public Transform tenacityTrans;
    public Transform resetNameTrans;
    public Transform packageTrans;
    public UILabel rankTxt;
    public UILabel lbPropExplain;
    public UILabel lbPropInfo;
    public UILabel lbSetInfo;
    public GameObject skillLockObj;
    private SuitShipRotate shipRotate_;
    /// <summary>
    /// Slot-to-skill map cached by RefreshUI so that OnShowSkill can look up the skill for a tapped
    /// slot.
    /// </summary>
    private Dictionary<int, int> selectedSkills_;

    /// <summary>
    /// Name last drawn by Update; a different current name triggers a redraw of the name line.
    /// </summary>
    private string lastName_ = string.Empty;
    /// <summary>
    /// Icon id last drawn by Update; starting at -1 forces a redraw on the first Update for any
    /// other id.
    /// </summary>
    private int lastIcon_ = -1;
    /// <summary>
    /// Set by OnVIP, cleared by OnClose here, and read by VIPController.OnClose.
    /// </summary>
    public static bool isFromUserPanelOpen = false; //主要用于证明是从个人面板打开的VIP/爵位面板

    private static string GUI_PATH = "GUI/User/UserInfoPanel";
    /// <summary>
    /// Appends a colon to each stat caption.
    /// </summary>
    protected static string LABEL_FORMAT = "{0}:";

    /// <summary>
    /// Init runs right after instantiation, so labels and stats are filled before the panel's first
    /// frame hook.
    /// </summary>
    public static UserInfoController Create () {
        GameObject obj = GameObject.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
        UserInfoController controller = obj.GetComponent<UserInfoController> ();
        BJDebug.LogCG ("create ui GetComponent");
        controller.Init ();		
        return controller;
    }

    private void Init () {
        // title
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_userinfo_title"), titleTrans);

        // base info
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")), hitLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")), dodgeLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")), criLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")), tenacityLabelTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_vip"), vipButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_nobility"), nobilityButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_icon_select_title"), iconButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dilog_reset_name_title"), resetNameTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_knapsack_info_title.ToString()), packageTrans);
        rankTxt.text = LanguageManager.GetInstance().GetText("dialog_button_rank");
        lbPropExplain.text = LanguageManager.GetInstance().GetText("property_explain");
        lbPropInfo.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_user_battleinfo_panel_name.ToString());
        lbSetInfo.text = LanguageManager.GetInstance().GetText("basic_panel_option_title");
        skillText.text = LanguageManager.GetInstance().GetText("basic_panel_skills_title");

        // The ship container stays hidden until RefreshShip builds the model and reactivates it.
        RefreshUI ();

        shipContainer_.SetActive (false);
    }

    /// <summary>
    /// Ship building waits for this hook and goes through RefreshShip.
    /// </summary>
    public override void NextFrame () {
        RefreshShip();
    }

    void Update () {
        // After SetName rewrites nameTrans, the level text is appended again with
        // NAME_LEVEL_FORMAT so the line matches the one RefreshUI draws.
        if (PlayerInfo.GetInstance().GetUserName() != lastName_) {
            NameIconHelper nameIconHelper = new NameIconHelper();
            nameIconHelper.SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), nameTrans, false);
            NGUIUtility.SetLabelText(string.Format(NAME_LEVEL_FORMAT, nameTrans.GetComponent<UILabel>().text, levelTrans.GetComponent<UILabel>().text), nameTrans);
            lastName_ = PlayerInfo.GetInstance().GetUserName();
        }
        // The icon is compared separately, so a name change does not redraw the icon and an icon
        // change does not redraw the name.
        if(PlayerInfo.GetInstance().GetIcon() != lastIcon_){
            NGUIUtility.SetPlayerIcon(iconTrans, PlayerInfo.GetInstance().GetIcon(), false);
            lastIcon_ = PlayerInfo.GetInstance().GetIcon();
        }
    }

    private void RefreshUI () {
        // refresh basic info
        NGUIUtility.SetPlayerIcon(iconTrans, PlayerInfo.GetInstance().GetIcon(), false);
        // The level label is filled before the name because the name line below reads the level
        // label's text.
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("user_level_desc"), PlayerInfo.GetInstance().GetLevel().ToString()), levelTrans);
        NameIconHelper nameIconHelper = new NameIconHelper();
        nameIconHelper.SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), nameTrans, false);
        NGUIUtility.SetLabelText(string.Format(NAME_LEVEL_FORMAT, nameTrans.GetComponent<UILabel>().text, levelTrans.GetComponent<UILabel>().text), nameTrans);

        selectedSkills_ = PlayerInfo.GetInstance().GetSelectedSkills();
        int index = 0;
        // Slots are filled in the dictionary's enumeration order using a separate counter, so
        // skillsTrans and skillsBgTrans need at least as many entries as selectedSkills_ has
        // values. Each slot is hidden first and shown again only for a non-zero skill id, so a
        // value of 0 leaves that slot empty.
        foreach (int skillID in selectedSkills_.Values) {
            UISprite skillIcon = skillsTrans[index].GetComponent<UISprite>();
            NGUITools.SetActive(skillsTrans[index].gameObject, false);
            if (skillID != 0) {
                NGUITools.SetActive(skillsTrans[index].gameObject, true);
                NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillID), skillsTrans[index]);
                // The background cover is chosen from the skill's form, cast to int for the
                // lookup.
                NGUIUtility.SetSprite(GlobalConfig.GetSkillCover((int)SkillManager.GetInstance().GetSkillForm(skillID)), skillsBgTrans[index]);
            }
            index++;
        }
        // The lock overlay shows while the extra skill slot has not been expanded.
        skillLockObj.SetActive(!PlayerInfo.GetInstance().IsExpandSkillSlot());

        //Basic properties
        PlayerInfo.GetInstance().GetCurShip().RefreshBattleProps();
        BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo(PlayerInfo.GetInstance().GetLevel());

        NGUIUtility.SetLabelText(battleInfo.hp_.ToString(), hpTrans);
        NGUIUtility.SetLabelText(battleInfo.armor_.ToString(), armorTrans);
        NGUIUtility.SetLabelText(battleInfo.motion_.ToString(), motionTrans);
        NGUIUtility.SetLabelText(battleInfo.attack_.ToString(), attackTrans);
        NGUIUtility.SetLabelText(battleInfo.hit_.ToString(), hitTrans);
        NGUIUtility.SetLabelText(battleInfo.dodge_.ToString(), dodgeTrans);
        NGUIUtility.SetLabelText(battleInfo.critical_.ToString(), criTrans);
        NGUIUtility.SetLabelText(battleInfo.tenacity_.ToString(), tenacityTrans);
    }

    /// <summary>
    /// Builds the player's ship and parents it under shipContainer_, then copies the marker's local
    /// transform onto it. The ship is handed to SuitShipRotate for rotation, and the ship and its
    /// children are moved to the gui layer. shipModel_ is destroyed at the end, so a second call
    /// would read a destroyed transform; this method runs once per panel.
    /// </summary>
    private void RefreshShip () {
        shipContainer_.SetActive (true);

        shipRotate_ = shipContainer_.GetComponent<SuitShipRotate>();

        ShipBehaviour shipBehaviour = ShipFactory.GetInstance ().BuildPlayerShip ();
        Transform shipTrans = shipBehaviour.transform;
        shipTrans.parent = shipContainer_.transform;
        shipTrans.localPosition = shipModel_.localPosition;
        shipTrans.localRotation = shipModel_.localRotation;
        shipTrans.localScale = shipModel_.localScale;

        shipRotate_.SelectNewShip(shipTrans.gameObject);

        HTUtility.ChangeLayer(shipTrans.gameObject, "gui", true);
        Destroy(shipModel_.gameObject);
    }
    public void OnResetName () {
        ResetNameController resetNameController = ResetNameController.Create ();
    }

    /// <summary>
    /// Shows the ship container again when the panel returns to the foreground.
    /// </summary>
    public override void OnResume () {
        base.OnResume ();

        shipContainer_.SetActive (true);
    }

    /// <summary>
    /// Clears the flag so that a VIP panel opened later from somewhere else does not reopen this
    /// panel when it closes.
    /// </summary>
    public void OnClose () {		
        isFromUserPanelOpen=false;
        End ();

    }

    /// <summary>
    /// The flag is set before VIPController.Create so that the VIP panel's OnClose knows to
    /// recreate this panel. This panel then ends without its close animation.
    /// </summary>
    public void OnVIP () {
        isFromUserPanelOpen=true;
        VIPController vipController = VIPController.Create();
        CloseCloseAnim();
        EndWithMask();
    }

    /// <summary>
    /// Unlike OnVIP, this leaves isFromUserPanelOpen unchanged.
    /// </summary>
    public void OnNobility () {
        NobilityController nobilityController = NobilityController.Create ();
        CloseCloseAnim ();
        EndWithMask ();
    }

    public void OnPropInfoPanel(){
        UIRootComponent panel = UIRootComponent.Create (Resources.Load ("GUI/User/BattleInfoCollectPanel") as GameObject);
    }

    public void OnPropExplain(){
        UIRootComponent panel = UIRootComponent.Create (Resources.Load ("GUI/User/PropertyExplainPanel") as GameObject);
    }

    public void OnSetingPanel(){
        VelneViaOptionController.Create();
    }

    public void OnIconSelect(){
		IconSelectPanel.Create ();
    }

    public void OnRank(){
        UITabsComponent panel = UITabsComponent.Create ("GUI/User/RanksTabPanel");
	}

    /// <summary>
    /// Slot objects carry the slot key after the first underscore, e.g. "skill_2" splits to
    /// {"skill","2"} and looks up selectedSkills_[2]. A name that is too short, a parse failure or
    /// a missing key is caught and ignored. A skill id of zero or less shows nothing.
    /// </summary>
    public void OnShowSkill (GameObject target) {
        try {
            string[] strAry = target.name.Split(new char[]{'_' });
            int pos = int.Parse (strAry[1]);
            int skillID = selectedSkills_[pos];
            if (skillID > 0) {
                SkillManager.GetInstance ().ShowSkill (skillID);
            }
        } catch (System.Exception) {
        }
    }

    /// <summary>
    /// Shows a brief tip built from the localized unlock text.
    /// </summary>
    public void OnLock () {
        WeakTipController.Create (string.Format (LanguageManager.GetInstance ().GetText ("skill_slot_unlock_notify"),
                                                 3));
    }

    public void OpenPackage(){
         PackageInfoController.Create();
    }

}
