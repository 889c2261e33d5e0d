/*
 * Shows a friend's profile panel from FriendManager's FriendPlayerInfo: labels, icon, name with
 * level, skill slots, battle stats and a rotatable ship model. Create runs Init, which fills
 * labels and the profile while the ship container stays hidden. NextFrame then builds the friend's
 * ship in place of the shipModel_ object. Skill slots are filled in the order of the
 * selected-skill dictionary, and taps on them are mapped back to that dictionary through the
 * tapped object's name.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class FriendInfoController : UIRootComponent
{

		public Transform titleTrans;
		public Transform iconTrans;
		public Transform nameTrans;
		public Transform[] skillsTrans;
		public Transform skillTrans;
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
		
		private static string GUI_PATH = "GUI/Friend/FriendInfoPanel";
		
		protected static string LABEL_FORMAT = "{0}:";
		private static string NAME_LEVEL_FORMAT = "{0} {1}";
		
		public GameObject shipContainer_;
		public Transform shipModel_;

		private SuitShipRotate shipRotate_;
		/// <summary>
		/// Filled by RefreshUI and read by OnShowSkill, which looks entries up by the number in a
		/// tapped object's name.
		/// </summary>
		private Dictionary<int, int> selectedSkills_;

		private FriendPlayerInfo entity_;

		public static FriendInfoController Create ()
		{	
				GameObject obj = (GameObject)Instantiate (Resources.Load (GUI_PATH));
				FriendInfoController comp = obj.GetComponent<FriendInfoController> ();
				comp.Init ();
				return comp;
		}

		private void Init ()
		{
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_userinfo_title"), titleTrans);
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_label_skill"), skillTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_hp")), hpLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_armor")), armorLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_motion")), motionLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_attack")), attackLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_hit")), hitLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_dodge")), dodgeLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_crit")), criLabelTrans);
				NGUIUtility.SetLabelText (string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("user_attr_tenacity")), tenacityLabelTrans);
		
				entity_ = FriendManager.GetInstance().GetFriendPlayerInfo();
				
				RefreshUI ();
				// The container stays hidden until NextFrame adds the friend's ship.
				shipContainer_.SetActive (false);
		}
		
		public override void NextFrame ()
		{
				RefreshShip ();
		}
		
		private void RefreshUI ()
		{
			FriendPlayerInfo info = FriendManager.GetInstance().GetFriendPlayerInfo();
				NGUIUtility.SetPlayerIcon (iconTrans, entity_.GetIcon (), false);
				string levelDesc = string.Format (LanguageManager.GetInstance ().GetText ("user_level_desc"), entity_.GetLevel ().ToString ());
				NameIconHelper helper = new NameIconHelper ();
				string name = string.Format (NAME_LEVEL_FORMAT, entity_.GetUserName (), levelDesc);
				helper.SetName (name, entity_.GetNobilityLevel (), nameTrans, false);
				selectedSkills_ = info.GetSelectedSkills ();
				int index = 0;
				// Slots are filled in enumeration order with index counting from 0, so skillsTrans
				// needs at least as many entries as there are selected skills.
				foreach (int skillId in selectedSkills_.Values) {
						UISprite skillBg=skillsTrans[index].GetComponent<UISprite>();
						NGUIUtility.SetSprite (GlobalConfig.GetSkillImageName (skillId), skillsTrans [index]);
						// Id 0 marks an empty slot: its icon object is hidden and its background
						// dimmed to 0.3 alpha. Otherwise the parent's box sprite is set to skill_1
						// for a main skill and skill_0 for any other.
						if (skillId == 0) {
								NGUITools.SetActive (skillsTrans [index].gameObject, false);
								skillBg.alpha=0.3f;
						} else {
								Transform typeImageTrans=skillsTrans[index].transform.parent.Find("box").transform;
								string idStr= (SkillManager.GetInstance().GetSkillCastTime(skillId)==BattleSkillCastTime.MainSkill)?"skill_1":"skill_0";
								NGUIUtility.SetSprite(idStr,typeImageTrans);
								skillBg.alpha=1;
						}
						index++;
				}
				// Battle props are refreshed on the current ship before the battle info is read.
				// If that info is null, the stat labels keep their previous text.
				entity_.GetCurShip ().RefreshBattleProps ();
				BattleInfo battleInfo = entity_.GetFriendBattleInfo ();
				if (battleInfo != null) {
						NGUIUtility.SetLabelText (battleInfo.hp_.ToString (), hpTrans);
						NGUIUtility.SetLabelText (battleInfo.armor_.ToString (), armorTrans);
						NGUIUtility.SetLabelText (battleInfo.motion_.ToString (), motionTrans);
						NGUIUtility.SetLabelText (battleInfo.attack_.ToString (), attackTrans);
						NGUIUtility.SetLabelText (battleInfo.hit_.ToString (), hitTrans);
						NGUIUtility.SetLabelText (battleInfo.dodge_.ToString (), dodgeTrans);
						NGUIUtility.SetLabelText (battleInfo.critical_.ToString (), criTrans);
						NGUIUtility.SetLabelText (battleInfo.tenacity_.ToString (), tenacityTrans);
				}
		}
		
		private void RefreshShip ()
		{
				shipContainer_.SetActive (true);
				shipRotate_ = shipContainer_.GetComponent<SuitShipRotate> ();
				// Add new ship
				ShipBehaviour behaviour = ShipFactory.GetInstance ().BuildFriendShip ();
				Transform transObj = behaviour.transform;
				transObj.parent = shipContainer_.transform;
				transObj.localPosition = shipModel_.localPosition;
				transObj.localRotation = shipModel_.localRotation;
				transObj.localScale = shipModel_.localScale;
				shipRotate_.SelectNewShip (transObj.gameObject);
				HTUtility.ChangeLayer (transObj.gameObject, "gui", true);
				Destroy (shipModel_.gameObject);
		}
		
		public override void OnResume ()
		{
				base.OnResume ();
				// Shows the container again after the base resume logic runs.
				shipContainer_.SetActive (true);
		}

		public void OnClose ()
		{
				End ();
		}
		
		public void OnShowSkill (GameObject target)
		{
				// A name without a second part, a non-numeric part or a missing key throws, and
				// the empty catch turns that into a no-op.
				try {
						// Names are split on '_', and the second part is the key. An object named
						// skill_2 looks up selectedSkills_[2], and only ids above 0 open the skill
						// view.
						string[] nameValue = target.name.Split (new char[]{'_'});
						int index = int.Parse (nameValue [1]);
						int skillId = selectedSkills_ [index];
						if (skillId > 0) {
								UIComponent skillInfo = SkillManager.GetInstance ().ShowSkill (skillId);
						}
						
				} catch (System.Exception) {
				}
		}
}
