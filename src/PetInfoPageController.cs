/*
 * Detail page for an owned pet, built on PetBasicPage. Refresh fills the fight-toggle text and
 * then the attribute rows from the star info at the maximum star, in this order: flat values, rate
 * values shown as percentages, the all-attribute rate and the all-skill level. Each row gets a
 * lock label by position. It then writes the skill bonus line and the training bonuses. OnRequest
 * sends the fight toggle; on success PetManager is updated, the page redraws and the parent is
 * told. Destroying the page broadcasts REFRESH_EVENT.
 */
using System;
using UnityEngine;

public class PetInfoPageController : PetBasicPage
{
    public UILabel ability;
    public UILabel abilityImpl;
    public UILabel[] attrLabels;
    public UILabel[] attrLockLabels;
    public UILabel[] trainLabels;
    public UILabel fightLabel;
    public Color normalColor = Color.white;
    public Color lockColor = Color.gray;

    public override void Awake()
    {
        base.Awake();
        // The true flag also reaches inactive labels, so every label starts empty.
        ResetLabel(gameObject.GetComponentsInChildren<UILabel>(true));
    }

    public override void Refresh(MyPetInfo info)
    {
        base.Refresh(info);

        // The button text names the opposite action: a fighting pet shows the key for taking it
        // off.
        var localName = info.GetIsFight() ? "pet_off_fight" : "pet_on_fight";
        NGUIUtility.SafeSetLabelText(this.fightLabel, LanguageManager.GetInstance().GetText(localName));

        var star = info.GetStar();
        var petConfig = PetManager.GetInstance().GetPetConfig(info.GetPetID());
        // Rows show the values at the maximum star; ActiveLockLabel marks the rows above the pet's
        // current star.
        var starInfo = PetManager.GetInstance().GetPetStarInfo(info.GetPetID(), PetManager.GetInstance().GetMaxStar());

        var props = starInfo.GetPropDictionay();
        // i is the row slot shared by all four groups, so the labels must be ordered to match
        // props, rates, then the two totals.
        var i = 0;
        string fmt1 = "{0}: {1}";
        foreach (var pro in props)
        {
            var str1 = string.Format(fmt1, GetAttrName(pro.Key), pro.Value);
            NGUIUtility.SafeSetLabelText(this.attrLabels[i], str1);
            ActiveLockLabel(i);
            i++;
        }

        string fmt2 = "{0}%";
        var propRates = starInfo.GetPropRateDictionay();
        foreach (var pro in propRates)
        {
            // Rates are divided by 10 for display: 125 becomes "12.5%".
            var str2 = string.Format(fmt1, GetAttrName(pro.Key), string.Format(fmt2, pro.Value / 10f));
            NGUIUtility.SafeSetLabelText(this.attrLabels[i], str2);
            ActiveLockLabel(i);
            i++;
        }

        var propRate = starInfo.GetAllPropRate();
        // The all-attribute rate uses the same division, after a localized prefix and a space.
        NGUIUtility.SafeSetLabelText(this.attrLabels[i], string.Format(LanguageManager.GetInstance().GetText("dialog_pet_all_prop_rate_add") + " {0}", string.Format(fmt2, propRate / 10f)));
        ActiveLockLabel(i);
        i++;

        var allSkill = starInfo.GetAllSkillLevel();
        NGUIUtility.SafeSetLabelText(this.attrLabels[i], string.Format(LanguageManager.GetInstance().GetText("dialog_pet_all_skill_prop_rate_add") + " {0}", allSkill.ToString()));
        ActiveLockLabel(i);

        // i is reset so the training labels are filled from slot 0.
        i = 0;
        var skillId = petConfig.GetSkillAddID();
        var skillRate = petConfig.GetSkillAddRate();

        NGUIUtility.SafeSetLabelText(this.ability,string.Format("{0} :",LanguageManager.GetInstance().GetText("sailor_attribute_ability")));
        var sName = LanguageManager.GetInstance().GetText(GlobalConfig.GetPassiveSkillTitleName(skillId));
        // The skill rate is a fraction scaled to percent: 0.15 is passed as 15.
        NGUIUtility.SafeSetLabelText(this.abilityImpl , string.Format(LanguageManager.GetInstance().GetText("dialog_pet_skill_add_name"), sName, skillRate * 100));

        // All training labels are cleared first. A zero bonus still uses up its slot, so each
        // bonus keeps its label by position and leaves it blank.
        var addprops = petInfo_.GetAddPropTrain();
        foreach (var item in this.trainLabels)
        {
            NGUIUtility.SafeSetLabelText(item ,string.Empty);
        }
        foreach (var pro in addprops)
        {
            if (pro.Value == 0)
            {
                i++;
                continue;
            }
            NGUIUtility.SafeSetLabelText(this.trainLabels[i], "+ " + pro.Value);
            i++;
        }
    }
    
    /// <summary>
    /// Maps an attribute to its localized name key; any other value leaves the key as an empty
    /// string.
    /// </summary>
    public static string GetAttrName(PetAttribute attr)
    {
        string  localName = string.Empty;
        switch (attr)
        {
            case PetAttribute.ATTACK:
                localName = "user_attr_attack";
                break;
            case PetAttribute.ARMOR:
                localName = "user_attr_armor";
                break;
            case PetAttribute.HP:
                localName = "user_attr_hp";
                break;
           
            case PetAttribute.MOTION:
                localName = "user_attr_motion";
                break;
            case PetAttribute.CRITICAL:
                localName = "user_attr_crit";
                break;
            case PetAttribute.TENACITY:
                localName = "user_attr_tenacity";
                break;
            case PetAttribute.DODGE:
                localName = "user_attr_dodge";
                break;
            case PetAttribute.HIT:
                localName = "user_attr_hit";
                break;

        }
        return LanguageManager.GetInstance().GetText(localName);
    }

    /// <summary>
    /// A null array is ignored; otherwise every label is emptied.
    /// </summary>
    public static void ResetLabel(UILabel[] labels)
    {
        if (labels == null)
        {
            return;
        }
        foreach (var item in labels)
        {
            NGUIUtility.SafeSetLabelText(item ,string.Empty);
        }
    }

    /// <summary>
    /// Nothing is sent when no pet is shown; otherwise the pet id goes to the fight-toggle protocol
    /// with the success and failure handlers below.
    /// </summary>
    public void OnRequest(GameObject go)
    {
        if (petInfo_ == null)
        {
            return;
        }

        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SET_PET_ISFIGHT, RequestSetFightSuccess, RequestSetFightFailed);
        cmd.AddField("id", petInfo_.GetID());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// The redraw and the parent callback run with the old petInfo_, after PetManager has changed
    /// fight state; only afterwards is petInfo_ fetched again by id. In the deck sub-scene the pet
    /// model is rebuilt as well.
    /// </summary>
    public void RequestSetFightSuccess(MiniJson.JsonValue json)
    {
        BJDebug.LogCG("-----RequestSetFightSuccess------: " + MiniJson.JsonUtility.ToString(json));
        PetManager.GetInstance().RefreshFightPet(petInfo_);
        Refresh(petInfo_);
        ExecuteParentCall();
        petInfo_ = PetManager.GetInstance().GetMyPetInfoByID(petInfo_.GetID());

        if(HTSceneManager.GetInstance().IsInDeckSubScene())
        {
            DeckManager.GetInstance().CreatePetModel();
        }
    }

    public void RequestSetFightFailed(MiniJson.JsonValue json)
    {
        BJDebug.LogCG("-----RequestSetFightFailed------: " + MiniJson.JsonUtility.ToString(json));
    }

    /// <summary>
    /// index is 0-based: the lock shows when the pet's star is at most index, and its text uses
    /// index + 1. With star 3, rows 0–2 are unlocked and row 3 shows 4. Any exception, such as a
    /// missing label at that index, is logged and not rethrown.
    /// </summary>
    public void ActiveLockLabel(int index){
        try
        {
            bool isActive = this.petInfo_.GetStar() <= index ? true : false;
            NGUITools.SetActive(this.attrLockLabels[index].gameObject , isActive);
                NGUIUtility.SafeSetLabelText(this.attrLockLabels[index], string.Format(LanguageManager.GetInstance().GetText("dialog_pet_star_lock_name"), index + 1));
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("err"+ e.Message);
        }
      
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventNotificationCenter.GetInstance().Broadcast(REFRESH_EVENT);
    }
}
