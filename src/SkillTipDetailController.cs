/*
 * Shows a tooltip panel describing one skill. Each static factory instantiates the same prefab
 * from Resources and runs one initializer. The initializer fills the title labels, adds one table
 * row per localized description entry, adds the linked sailor item and then repositions the table.
 * Description text goes through a regex that replaces {name} placeholders with skill values, and
 * then two localized marker strings are stripped out. The string factory shows a single raw-text
 * row instead, and closing runs an optional callback set through SetCloseCallback before ending
 * the component.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using MiniJson;

public class SkillTipDetailController : UIComponent {
    public delegate void OnCloseCallback();
    private const string GUI_PATH = "GUI/Skill/SkillTipDetailPanel";
    /// <summary>
    /// Title used when the skill is shown with its level: the name, a space, the localized level
    /// label, then the level with no space, so level 3 ends with the label followed directly by 3.
    /// </summary>
    private const string LOCK_FORMAT = "{0} {1}{2}";
    /// <summary>
    /// Title for the other case: the skill name followed by a localized status text in parentheses.
    /// </summary>
    private const string UNLOCK_FORMAT = "{0} ({1})";
    public UITable uiTable;
    public Transform lockTitleTrans;
    public Transform unLockTitleTrans;
    public GameObject SailorPosObj;
    private OnCloseCallback closeCallback_;
    /// <summary>
    /// Matches a word wrapped in braces, optionally followed by percent signs, such as {atk} or
    /// {rate%}. Each match is passed to the skill's ReplacePropValueDesc, which produces the text
    /// that replaces it.
    /// </summary>
    public static string DESC_VARIABLE_REGEX = @"\{\w+\%*\}";

    /// <summary>
    /// Every factory loads and instantiates the same prefab and expects this component on its root.
    /// They differ only in which initializer they run.
    /// </summary>
    public static SkillTipDetailController Create( SkillInfo skill ) {
        GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( GUI_PATH ) );
        SkillTipDetailController controller = obj.GetComponent < SkillTipDetailController > ();
        controller.Init( skill );
        return controller;
    }
	
	public static SkillTipDetailController Create(SkillPassiveInfo skill)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SkillTipDetailController controller = obj.GetComponent<SkillTipDetailController>();
		controller.InitPassiveInfo(skill);
		return controller;
	}

    public static SkillTipDetailController Create( string content ) {
        GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( GUI_PATH ) );
        SkillTipDetailController controller = obj.GetComponent < SkillTipDetailController > ();
        controller.InitContent( content );
        return controller;
    }

    /// <summary>
    /// Variant used in battle; isMine decides which sailor item builder is used.
    /// </summary>
    public static SkillTipDetailController CreateShow( SkillInfo skill, bool isMine ) {
        GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( GUI_PATH ) );
        SkillTipDetailController controller = obj.GetComponent < SkillTipDetailController > ();
        controller.InitBattleShow( skill, isMine );
        return controller;
    }

    /// <summary>
    /// Always uses the level title here, unlike Init, which first checks whether the sailor is on
    /// the current ship.
    /// </summary>
    public void InitBattleShow( SkillInfo skill, bool isMine ) {
        SailorInfo info = SailorTokenManager.GetInstance().GetSailorInfoBySkillId( skill.GetID() );
        SailorInfo sailor = info.Clone();
        // The description is fetched from SkillManager and stored on the skill first, because
        // GetDesc below reads it back.
        skill.SetDesc( SkillManager.GetInstance().GetDescById( skill.GetID() ) );
        NGUIUtility.SetLabelText( string.Format( LOCK_FORMAT, LanguageManager.GetInstance().GetText( skill.GetName() ),
                                                 LanguageManager.GetInstance().GetText( "dialog_label_level" ), skill.GetLevel() ), lockTitleTrans );
        NGUIUtility.SetLabelText( string.Empty, unLockTitleTrans );
        MatchEvaluator matchEvaluator = new MatchEvaluator( skill.ReplacePropValueDesc );
        JsonValue json = skill.GetDesc();
        if ( json != null && !json.IsNull() ) {
            // One table row per key: the key is localized as the row label, and its value is
            // localized, has its placeholders substituted and has the two marker strings removed.
            foreach ( string key in json.GetKeys() ) {
                Regex desc = new Regex( DESC_VARIABLE_REGEX );
                string value = desc.Replace( LanguageManager.GetInstance().GetText( json.Get( key ).GetString() ), matchEvaluator );
                value = value.Replace( LanguageManager.GetInstance().GetText( "none_variable_star1" ), string.Empty );
                value = value.Replace( LanguageManager.GetInstance().GetText( "none_variable_star2" ), string.Empty );
                SkillDetailItemController.Create( LanguageManager.GetInstance().GetText( key ), value, uiTable.gameObject );
            }
        }
		
        // For the player's own skill the sailor item is built directly; otherwise CreateByLevel
        // also receives the skill level.
        if ( isMine ) {
            SkillSailorItemController.Create( LanguageManager.GetInstance().GetText( "dialog_exclusive_sailor_name" ), sailor, SailorPosObj.gameObject );
        } else {
            SkillSailorItemController.CreateByLevel( LanguageManager.GetInstance().GetText( "dialog_exclusive_sailor_name" ), sailor, SailorPosObj.gameObject, skill.GetLevel() );
        }
		
        // Lays out the rows created above, so it has to run after every item has been added.
        uiTable.Reposition();
    }
	
    public void Init( SkillInfo skill ) {
        Debug.Log( "init------------" );
        // Unlike the battle variant, the sailor comes from GetSailorBySkill and is then looked up
        // on the current ship by its ID. A null result there means that ship does not hold the
        // sailor.
        SailorInfo info = SailorTokenManager.GetInstance().GetSailorBySkill( skill.GetID() );
        skill.SetDesc( SkillManager.GetInstance().GetDescById( skill.GetID() ) );
        SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor( info.GetID() );
        // Exactly one of the two title labels gets text and the other is cleared, so both are
        // never filled at once.
        if ( sailor != null ) {
			NGUIUtility.SetLabelText( string.Format( LOCK_FORMAT, LanguageManager.GetInstance().GetText( skill.GetName() ),
			                                        LanguageManager.GetInstance().GetText( "dialog_label_level" ), skill.GetLevel() ), lockTitleTrans );
			NGUIUtility.SetLabelText( string.Empty, unLockTitleTrans );
        } else {
            NGUIUtility.SetLabelText( string.Format( UNLOCK_FORMAT, LanguageManager.GetInstance().GetText( skill.GetName() ),
                                                     LanguageManager.GetInstance().GetText( "dialog_elite_story_challenge_btn_disabled" ) ), unLockTitleTrans );
            NGUIUtility.SetLabelText( string.Empty, lockTitleTrans );
        }
		
        // A positive pet bonus adds a row, created before the description rows, with the bonus
        // level formatted into the localized text.
        int petSkillLevel = PetManager.GetInstance().GetAddSkillLevel();
        if ( petSkillLevel > 0 ) {		
			SkillDetailItemController.Create(LanguageManager.GetInstance().GetText( "dialog_pet_intro_name" ), 
				string.Format( LanguageManager.GetInstance().GetText( "dialog_pet_add_skill_level_one" ), petSkillLevel ), uiTable.gameObject );
        }
		
		MatchEvaluator matchEvaluator = new MatchEvaluator( skill.ReplacePropValueDesc );
        JsonValue json = skill.GetDesc();
		Debug.Log("skill.GetDesc()----------------:" + skill.GetDesc());
        if ( json != null && !json.IsNull() ) {
            foreach ( string key in json.GetKeys() ) {
                Regex desc = new Regex( DESC_VARIABLE_REGEX );
                string value = desc.Replace( LanguageManager.GetInstance().GetText( json.Get( key ).GetString( ) ), matchEvaluator );
                value = value.Replace( LanguageManager.GetInstance().GetText( "none_variable_star1" ), string.Empty );
                value = value.Replace( LanguageManager.GetInstance().GetText( "none_variable_star2" ), string.Empty );
                SkillDetailItemController.Create( LanguageManager.GetInstance().GetText( key ), value, uiTable.gameObject );
            }
        }
		
        // The sailor item is built from the token manager's info rather than the ship lookup, so
        // it is added whether or not the sailor is on the ship.
        SkillSailorItemController.Create( LanguageManager.GetInstance().GetText( "dialog_exclusive_sailor_name" ), info, SailorPosObj.gameObject );
		
        uiTable.Reposition();
    }
	
	/// <summary>
	/// Same flow as Init for a passive skill, except the description is read straight from the
	/// skill with no SkillManager lookup.
	/// </summary>
	public void InitPassiveInfo( SkillPassiveInfo skill ) {
        UnityEngine.Debug.Log( "InitPassiveInfo------------" );
        SailorInfo info = SailorTokenManager.GetInstance().GetSailorBySkill( skill.GetID() );
        SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor( info.GetID() );
        if ( sailor != null ) {
            NGUIUtility.SetLabelText( string.Format( LOCK_FORMAT, LanguageManager.GetInstance().GetText( skill.GetName() ),
         											LanguageManager.GetInstance().GetText( "dialog_label_level" ), skill.GetLevel() ), lockTitleTrans );
            NGUIUtility.SetLabelText( string.Empty, unLockTitleTrans );
        } else {
            NGUIUtility.SetLabelText( string.Format( UNLOCK_FORMAT, LanguageManager.GetInstance().GetText( skill.GetName() ),
                                                     LanguageManager.GetInstance().GetText( "dialog_elite_story_challenge_btn_disabled" ) ), unLockTitleTrans );
            NGUIUtility.SetLabelText( string.Empty, lockTitleTrans );
        }
		
        int petSkillLevel = PetManager.GetInstance().GetAddSkillLevel();
        if ( petSkillLevel > 0 ) 
		{		
			SkillDetailItemController.Create(LanguageManager.GetInstance().GetText( "dialog_pet_intro_name" ), 
				string.Format( LanguageManager.GetInstance().GetText( "dialog_pet_add_skill_level_one" ), petSkillLevel ), uiTable.gameObject );
        }
		
		MatchEvaluator matchEvaluator = new MatchEvaluator( skill.ReplacePropValueDesc );
        JsonValue json = skill.GetDesc();
		foreach (string key in json.GetKeys()) 
		{
			Regex desc = new Regex( DESC_VARIABLE_REGEX );
			string value = desc.Replace( LanguageManager.GetInstance().GetText( json.Get( key ).GetString( ) ), matchEvaluator );
			value = value.Replace( LanguageManager.GetInstance().GetText( "none_variable_star1" ), string.Empty );
			value = value.Replace( LanguageManager.GetInstance().GetText( "none_variable_star2" ), string.Empty );
			SkillDetailItemController.Create( LanguageManager.GetInstance().GetText( key ), value, uiTable.gameObject );
		}
        SkillSailorItemController.Create( LanguageManager.GetInstance().GetText( "dialog_exclusive_sailor_name" ), info, SailorPosObj.gameObject );
        uiTable.Reposition();
    }

    /// <summary>
    /// Shows a single row with the given text; no title or sailor item is set.
    /// </summary>
    public void InitContent( string content ) {
        SkillDetailItemController.Create( content, uiTable.gameObject );
    }

    public void SetCloseCallback( OnCloseCallback closeCallback ) {
        closeCallback_ = closeCallback;
    }

    /// <summary>
    /// Moves the panel to a local z of -500 while keeping its x and y.
    /// </summary>
    public override void NextFrame() {
        Vector3 pos = transform.localPosition;
        pos.z = -500.0f;
        transform.localPosition = pos;
    }

    /// <summary>
    /// The callback runs before End is called.
    /// </summary>
    public void OnClose( GameObject target ) {
        if ( closeCallback_ != null ) {
            closeCallback_();
        }
        End();
    }
}
