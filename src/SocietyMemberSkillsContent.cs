/*
 * Spawns one skill cell. Create clones a prefab under a sample slot's parent, copies the sample's
 * scale and position, and shifts it by the given x and y offsets. CreateUI then sets the skill
 * icon and level before the clone is activated.
 */
using UnityEngine;

public class SocietyMemberSkillsContent : MonoBehaviour {

	public Transform iconTrans_;
	public Transform levelTrans_;

	public static SocietyMemberSkillsContent Create(GameObject uiObj ,GameObject sample, GameObject target, float curX, float curY, int skillId, int level)
	{
		GameObject tmpObj = (GameObject)GameObject.Instantiate(uiObj);
		tmpObj.transform.parent = sample.transform.parent;
		tmpObj.transform.localScale = sample.transform.localScale;
		tmpObj.transform.localPosition = sample.transform.localPosition;

		Vector3 tmpPos = tmpObj.transform.localPosition;
		tmpPos.x = tmpPos.x + curX;
		tmpObj.transform.localPosition = tmpPos;

		tmpPos = tmpObj.transform.localPosition;
		tmpPos.y = tmpPos.y + curY;
		tmpObj.transform.localPosition = tmpPos;

		SocietyMemberSkillsContent controller = tmpObj.GetComponent<SocietyMemberSkillsContent>();
		controller.CreateUI( skillId, level, target);
		tmpObj.SetActive( true );
		return controller;
	}

	private void CreateUI(int skillId, int level, GameObject target ){
		// The icon and level children are each optional, and a missing one is skipped.
		if(iconTrans_!= null ){
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillId),iconTrans_);
		}
		if( levelTrans_ != null ){
			// Level 0 leaves the label blank instead of showing 0.
			if( level == 0){
				NGUIUtility.SetLabelText( string.Empty , levelTrans_ );
			}else{
				NGUIUtility.SetLabelText( level.ToString() , levelTrans_ );
			}
		}
	}
}
