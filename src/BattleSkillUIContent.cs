/*
 * Builds a skill icon entry in the battle UI by cloning a prefab next to a sample object and
 * filling in its sprites, level label and click target. Create places and sets up the clone, and
 * CreateUI fills in its parts.
 */
using UnityEngine;

public class BattleSkillUIContent : MonoBehaviour {
	public Transform iconTrans_;
	public Transform levelTrans_;
	public Transform bgTrans_;
	
	/// <summary>
	/// The clone takes the sample's parent and scale and sits at the sample's local position
	/// shifted by curX and curY. For example, a sample at (10,20) with curX 50 and curY 0 gives
	/// (60,20). It is activated only after CreateUI has filled it.
	/// </summary>
	public static BattleSkillUIContent Create( GameObject uiObj, GameObject sample, GameObject target, int curX, int curY, int skillId, int level ) {
		GameObject instance = Object.Instantiate(uiObj) as GameObject;
		instance.transform.parent = sample.transform.parent;
		instance.transform.localScale = sample.transform.localScale;
		
		Vector3 pos = sample.transform.localPosition;
		pos.x += curX;
		pos.y += curY;
		instance.transform.localPosition = pos;

		BattleSkillUIContent content = instance.GetComponent< BattleSkillUIContent >();
		content.CreateUI( skillId, level, target );
		instance.SetActive( true );
		
		return content;
	}
	
	public void CreateUI( int skillId, int level, GameObject target ) {
		if ( iconTrans_ != null ) {
			NGUIUtility.SetSprite( GlobalConfig.GetSkillImageName( skillId ), iconTrans_ );
			NGUITools.SetActive( bgTrans_.gameObject, true );
			// When iconTrans_ is set, bgTrans_ must be set as well. Main skills get the skill_1
			// background and every other cast time gets skill_0.
			string bgName = SkillManager.GetInstance().GetSkillCastTime( skillId ) == BattleSkillCastTime.MainSkill ? "skill_1" : "skill_0";
			NGUIUtility.SetSprite( bgName, bgTrans_ );
		}
		
		if ( levelTrans_ != null ) {
			NGUIUtility.SetLabelText( level.ToString(), levelTrans_ );
		}
		
		// A UIButtonMessage on the same object, if there is one, sends its click to target.
		UIButtonMessage message = transform.GetComponent< UIButtonMessage >();
		if ( null != message ) {
			message.target = target;
		}
	}
}
