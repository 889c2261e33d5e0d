/*
 * Fills one passive-skill row with its icon, title, description and a new-skill marker. Init gets
 * the recorded level for the skill from SkillPassiveManager, using 0 when there is none, plus its
 * lock flag, and then InitItem draws the row. The description comes from the SkillPassiveInfo for
 * that id and level: placeholders in its localized skill_desc template are replaced by that info's
 * evaluator, and two localized marker strings are removed. Tapping the icon opens a detail tip for
 * the same info.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using MiniJson;

public class SkillPassiveItemController : MonoBehaviour {

  private const string SKILL_FORMAT = "skill_{0}";
  private static string SKULL_PASSIVE_ATLAS = "Atlas/SkillIconAtlas";
  private static string SKULL_PASSIVE_GREY_ATLAS = "Atlas/SkillGrayIconAtlas";
  private const string DESC_VARIABLE_REGEX = @"\{\w+\%*\}";
  private const string SKILL_DESC = "skill_desc";

  //Component begin
  public Transform skillImg;
  public Transform titleTrans;
  public Transform decTrans;
  public Transform redTipTrans;
  
  //Component end

  private SkillPassiveTable info_ = null;
  private bool isLock_ = false;
  private int curPassiveLevel_ = 0;
  public void Init(SkillPassiveTable info) {
    //init data
    info_ = info;
    SkillPassiveLevelInfo levelInfo = SkillPassiveManager.GetInstance().GetSkillPassiveLevelInfo(info_.GetID());
    if (levelInfo != null) {
      curPassiveLevel_ = levelInfo.GetLevel();
    } else {
      curPassiveLevel_ = 0;
    }

    isLock_ = SkillPassiveManager.GetInstance().IsLock(info_.GetID());
    InitItem();
  }

  private void InitItem() {
    string skillImgName = string.Format(SKILL_FORMAT, info_.GetID());
   
    NGUIUtility.SetLabelText(GetDescString(), decTrans);
    // When isLock_ is false, the grey atlas and the plain title are used and the marker is hidden;
    // otherwise the colour atlas, a title with the level, and a marker driven by SailorManager are
    // used.
    if (!isLock_) {
      NGUIUtility.SetAtlas(SKULL_PASSIVE_GREY_ATLAS, skillImg, info_.GetID().ToString());
      NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetPassiveSkillTitleName(info_.GetID())), titleTrans);
      NGUITools.SetActive(redTipTrans.gameObject, false);

    } else {
      NGUIUtility.SetAtlas(SKULL_PASSIVE_ATLAS, skillImg, info_.GetID().ToString());
      NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("skill_passive_deb_level"), 
                                             LanguageManager.GetInstance().GetText(GlobalConfig.GetPassiveSkillTitleName(info_.GetID())),curPassiveLevel_), titleTrans);

      //CheckSkillLearn
      if (SailorManager.GetInstance().isNewSkill(info_.GetID())) {
        NGUITools.SetActive(redTipTrans.gameObject, true);
      } else {
        NGUITools.SetActive(redTipTrans.gameObject, false);
      }
    }
    // The sprite name is set after the atlas is switched, e.g. id 12 gives "skill_12".
    NGUIUtility.SetSprite(skillImgName, skillImg);
  }

  private string GetDescString() {
    // Only the skill_desc key is read; the result stays empty if the JSON lacks it.
    SkillPassiveInfo skillPassiveInfo = SkillPassiveManager.GetInstance().GetSkillPassiveInfo(info_.GetID(), curPassiveLevel_);

    MatchEvaluator val = new MatchEvaluator(skillPassiveInfo.ReplacePropValueDesc);
    JsonValue json = skillPassiveInfo.GetDesc();
    string result = string.Empty;
    foreach (string key in json.GetKeys()) {

      if (key == SKILL_DESC) {
        Regex regular = new Regex(DESC_VARIABLE_REGEX);
        string message = regular.Replace(LanguageManager.GetInstance().GetText(json.Get(key).GetString()), val);
        // The markers are removed after substitution, so they never reach the label.
        message = message.Replace(LanguageManager.GetInstance().GetText("none_variable_star1"), string.Empty);
        message = message.Replace(LanguageManager.GetInstance().GetText("none_variable_star2"), string.Empty);
        result = message;
        break;
      }
    }
    return result;
  }

	public void OnImgClick()
	{
		SkillPassiveInfo skillPassiveInfo = SkillPassiveManager.GetInstance().GetSkillPassiveInfo(info_.GetID(), curPassiveLevel_);
		SkillTipDetailController.Create(skillPassiveInfo);
	}
}
