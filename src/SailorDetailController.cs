/*
 * Fills a sailor detail panel from one sailor record. Init stores the record, and InitGUI copies
 * its values into whichever optional labels, sprites and star prefab are wired, together with the
 * SailorTokenManager entry and the train data for the sailor's star. Each target is null-checked
 * on its own, so a prefab may leave any of them out. A null record only blanks the caption labels
 * and leaves earlier values on screen. AddStar keeps one star object under startPoint and replaces
 * it on each call.
 */
using UnityEngine;
 
public class SailorDetailController : MonoBehaviour
{
        public Transform iconTrans;
        public Transform nameTrans;
        public Transform militaryLabelTrans;
        public Transform militaryTrans;
        public Transform trainLabelTrans;
        public Transform trainTrans;
        public Transform trainContainMaxTrans;
        public Transform dreamWorkLabelTrans;
        public Transform dreamWorkTrans;
        public Transform currentWorkLabelTrans;
        public Transform currentWorkTrans;
        public Transform skillLabelTrans;
        public Transform skillTrans;
        public Transform levelTrans;
        public GameObject startPoint;
        public Transform propLabTrans1;
        public Transform propTrans1;
        public Transform propLabTrans2;
        public Transform propTrans2;

        public UILabel howToGetLab;
        public UILabel howToGetDesc;
        
        /// <summary>
        /// The record passed to Init; level, military, train count and work state are read from it,
        /// while icon, name, skill and prop names come from sailorInfo_.
        /// </summary>
        private SailorInfo sailor_;
        private GameObject starObject_ = null;
        /// <summary>
        /// Entry for the same ID in SailorTokenManager, kept after InitGUI so OnShowSkill can read
        /// the skill of the last sailor shown.
        /// </summary>
        private SailorInfo sailorInfo_;
        /// <summary>
        /// Train data keyed by sailor ID and current star; it supplies the required train count and
        /// the base and per-train prop values.
        /// </summary>
        private SailorTrainInfo trainInfo_;
        
        private const string TOKEN_FORMAT = " ({0})";
        private static string LABEL_FORMAT = "{0}: ";
        private static string NUM_FORMAT = "{0}/{1}";
        private static string MAX_COLOR_FORMAT = "[ff9b31]MAX[-]";
        
        /// <summary>
        /// Call again whenever the shown sailor changes; every call rebuilds the whole panel.
        /// </summary>
        public void Init( SailorInfo sailor )
        {
                sailor_ = sailor;
                
                InitGUI();
        }
        
        private void InitGUI()
        {
                if( null == sailor_ )
                {
					NGUIUtility.SetLabelText( string.Empty, trainLabelTrans );
					NGUIUtility.SetLabelText( string.Empty, propLabTrans1 );
					NGUIUtility.SetLabelText( string.Empty, propLabTrans2 );
					
					NGUIUtility.SetLabelText( string.Empty, dreamWorkLabelTrans );
					NGUIUtility.SetLabelText( string.Empty, currentWorkLabelTrans );
					
					NGUIUtility.SetLabelText( string.Empty, militaryLabelTrans );
					NGUIUtility.SetLabelText( string.Empty, skillLabelTrans );
					
					return;
				}
				
				// Both lookups run before any widget is filled, since later branches read them no
				// matter which targets are wired.
				sailorInfo_ = SailorTokenManager.GetInstance().GetSailorByID(sailor_.GetID());
				trainInfo_ = SailorManager.GetInstance().GetSailorTrainInfo( sailor_.GetID(), sailor_.GetStar() );
				if( null != iconTrans )
				{
					NGUIUtility.SetPlayerIcon( iconTrans, sailorInfo_.GetIcon(), false );
				}
				
				if( null != nameTrans )
				{
					NGUIUtility.SetLabelText( sailorInfo_.GetLocalName(), nameTrans );
					// The star value indexes sailorQualityColors directly, so it must lie within
					// that array's range.
					NGUIUtility.SetLabelColor( ColorsFactory.GetInstance().sailorQualityColors[sailor_.GetStar()], nameTrans );
				}
				
				if ( null != militaryLabelTrans )
				{
					NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, LanguageManager.GetInstance().GetText( "sailor_attribute_ability" ) ), militaryLabelTrans );
				}
				
				if ( null != militaryTrans )
				{
					NGUIUtility.SetLabelText( sailor_.GetMilitary().ToString(), militaryTrans );
				}
				
				if ( null != trainLabelTrans )
				{
					NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, LanguageManager.GetInstance().GetText( "dialog_label_train" ) ), trainLabelTrans );
				}
				
				if ( null != trainTrans )
				{
					// Star 5 counts as the top: the train label turns white and shows the colored
					// MAX text instead of a count.
					if( 5 == sailor_.GetStar() )
					{
						trainTrans.GetComponent<UILabel>().color = Color.white;
						
						NGUIUtility.SetLabelText( MAX_COLOR_FORMAT, trainTrans );
					}
					else
					{
						// Shows trains done over trains needed at this star; 2 done and 5 needed
						// give "2/5".
						NGUIUtility.SetLabelText( string.Format( NUM_FORMAT, sailor_.GetTrainCount(), trainInfo_.GetNeedTrainCount() ), trainTrans );
					}
				}
				
				if( null != trainContainMaxTrans )
				{
					// Unlike trainTrans, this label shows the count even at star 5.
					NGUIUtility.SetLabelText( string.Format( NUM_FORMAT, sailor_.GetTrainCount(), trainInfo_.GetNeedTrainCount() ), trainContainMaxTrans );
				}
				
				if( null != dreamWorkLabelTrans )
				{
					NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, LanguageManager.GetInstance().GetText( "sailor_attribute_dream_work" ) ), dreamWorkLabelTrans );
					// dreamWorkTrans is filled only when its caption label exists;
					// currentWorkTrans below is paired with its caption the same way.
					NGUIUtility.SetLabelText( sailor_.GetDreamWorkText(), dreamWorkTrans );
				}
				
				if( null != currentWorkLabelTrans )
				{
					NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, LanguageManager.GetInstance().GetText( "sailor_attribute_current_work" ) ), currentWorkLabelTrans );
					// The color is chosen in order: idle, then dream work, then a business cabin,
					// else military. A sailor at a dream work in a business cabin therefore gets
					// the dream-work color.
					NGUIUtility.SetLabelText( sailor_.GetCurrentWorkText(), currentWorkTrans );
					
					// 设置当前状态颜色
					if( !sailor_.IsWorking() )
					{
						NGUIUtility.SetLabelColor( ColorsFactory.GetInstance().noWorkColor, currentWorkTrans );
					}
					else if( sailor_.IsAtDreamWork() )
					{
						NGUIUtility.SetLabelColor( ColorsFactory.GetInstance().dreamWorkColor, currentWorkTrans );
					}
					else if( CabinConfigManager.GetInstance().IsBusinessCabin( sailor_.GetWorkCabin().GetCabinNameId() ) )
					{
						NGUIUtility.SetLabelColor( ColorsFactory.GetInstance().businessWorkColor, currentWorkTrans );
					}
					else
					{
						NGUIUtility.SetLabelColor( ColorsFactory.GetInstance().militaryWorkColor, currentWorkTrans );
					}
				}
				
				if( null != skillLabelTrans )
				{
					NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "dialog_sailor_skills" ), skillLabelTrans );
				}

                if (null != skillTrans){
                                        NGUIUtility.SetSprite( GlobalConfig.GetSkillImageName(sailorInfo_.GetSkillId()), skillTrans );
				}
                
				if ( null != levelTrans )
				{
					NGUIUtility.SetLabelText( sailor_.GetLevel().ToString(), levelTrans );
				}
				
				if( null != startPoint )
				{
					AddStar ( sailor_.GetStar() );
				}
				
				if( null != propLabTrans1 )
				{
					NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, GlobalConfig.GetPropName( sailorInfo_.GetMilitaryName1() )), propLabTrans1 );
				}
				
				if( null != propTrans1 )
				{
					// The value grows linearly with train count; base 10, extra 3 and 2 trains
					// give 10 + 3 * 2 = 16.
					int prop = trainInfo_.GetMilitaryValue1() + trainInfo_.GetMilitaryExtra1() * sailor_.GetTrainCount();
					NGUIUtility.SetLabelText( prop.ToString(), propTrans1 );
				}
				
				if( null != propLabTrans2 )
				{
					NGUIUtility.SetLabelText( string.Format( LABEL_FORMAT, GlobalConfig.GetPropName( sailorInfo_.GetMilitaryName2() )), propLabTrans2 );
				}
				
				if( null != propTrans2 )
				{
					// Same rule as the first prop, using the second base and extra values.
					int prop = trainInfo_.GetMilitaryValue2() + trainInfo_.GetMilitaryExtra2() * sailor_.GetTrainCount();
					NGUIUtility.SetLabelText( prop.ToString(), propTrans2 );
				}

                //Story section
                SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByID(sailor_.GetID()); //Because sailor_ does not have storyID;
                // A null story means the sailor is not obtained through a story chapter.
                Story story = TranscriptManager.GetInstance().GetStory( sailorInfo.GetStoryId() );
                NGUIUtility.SafeSetLabelText(howToGetLab, string.Format( "{0}:",LanguageManager.GetInstance().GetText("how_to_get_sailor")));
                if (story  != null ){
                        bool isPassedStory = PlayerInfo.GetInstance().GetStoryId() >= story.GetStoryId();
                        string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(story.GetChapterId()));
                        // The how-to-get text names the story's chapter, localized through its
                        // chapter name key.
                        NGUIUtility.SafeSetLabelText(howToGetDesc, chapterName);
                }else{
                        // Without a story, a fixed activity notice is shown instead.
                        NGUIUtility.SafeSetLabelText(howToGetDesc, LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify"));
                }
        }
        
        public void OnShowSkill( GameObject sender )
        {
                // Reads sailorInfo_ set by InitGUI, so Init must have run with a non-null sailor
                // first.
                if( !sailorInfo_.HasSkill() )
                {
                        return;
                }
                
                UIComponent component = SkillManager.GetInstance().ShowSkill( sailorInfo_.GetSkillId() );
                Vector3 position = component.transform.localPosition;
                // Only the popup's local z changes, to -300; x and y stay where ShowSkill placed
                // it.
                position.z = -300.0f;
                component.transform.localPosition = position;
                
                BJDebug.Log( string.Empty + component.transform.localPosition );
        }
        
        private void AddStar( int star )
        {
                if ( null != starObject_ )
                {
                        // Destroy only takes effect at the end of the frame, so the old star is
                        // detached first to leave startPoint at once rather than sit beside the
                        // new one.
                        starObject_.transform.parent = null;
						Destroy( starObject_ );
                }
                
                // The prefab path is looked up by star count, so each star level can use its own
                // prefab.
                var starPrefab = Resources.Load( GlobalConfig.GetIllSailorStarPrefab(star) ) as GameObject;
                starObject_ = Instantiate( starPrefab ) as GameObject;
                NGUIUtility.SetParent( starObject_, startPoint );
        }
}
