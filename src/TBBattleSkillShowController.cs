/*
 * A clickable skill icon. Create instantiates the prefab under a parent, and Init stores the
 * callback and skill, then picks the frame by cast time. Refresh sets the icon and level label.
 * ClickSkill hands the stored SkillInfo back to whoever supplied the callback.
 */
using UnityEngine;

public class TBBattleSkillShowController : MonoBehaviour
{
    public delegate void ClickDelegate(SkillInfo info);

    private const string GUI_PATH = "TBShipBattle/UI/skillShowItem";

    public UISprite icon;

    public UILabel level;

    public UISprite skillFrame;

    TBBattleSkillShowController.ClickDelegate callback_;

    private SkillInfo skillinfo_;

    public static TBBattleSkillShowController Create(SkillInfo info, ClickDelegate callback, GameObject parent)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);
        TBBattleSkillShowController control = go.GetComponent<TBBattleSkillShowController>();
        control.Init(info, callback);
        return control;
    }

    public void Init(SkillInfo info, ClickDelegate callback)
    {
        callback_ = callback;
        skillinfo_ = info;
        int skillIconId = skillinfo_.GetID();
        // MainSkill cast time gets "zdx"; every other cast time gets "bdx".
        string SpriteName = info.GetCastTime() == BattleSkillCastTime.MainSkill ? "zdx" : "bdx";
        NGUIUtility.SafeSetSprite(skillFrame, SpriteName);
        Refresh();
    }

    /// <summary>
    /// Reads skillinfo_ each time, so calling it again after that SkillInfo changes updates the
    /// icon and level.
    /// </summary>
    public void Refresh()
    {
        NGUIUtility.SafeSetSprite(icon, GlobalConfig.GetSkillImageName(skillinfo_.GetID()));
        NGUIUtility.SafeSetLabelText(level, skillinfo_.GetLevel().ToString());
    }

    public void ClickSkill()
    {
    	// With a null callback a click does nothing.
    	if(callback_ != null)
    	{
    		callback_(skillinfo_);
    	}
    }
}
