/*
 * Decides whether a RequireConfig's conditions (player level, VIP level, story progress, currency)
 * allow using or buying something, and builds the message shown when they don't. Each check reads
 * current values from PlayerInfo on every call, and an instance built in editor mode approves
 * everything. GetNoEnoughText reports only the first unmet condition in a fixed order.
 */
using System;

/// <summary>
/// 用于弹出框需要的消耗
/// </summary>
public class RequireConfigHelper
{
    /// <summary>
    /// The slots are the failure reason, the "basic_require" prompt, the required number and a unit
    /// name, which is empty except for currency.
    /// </summary>
    protected const string NO_ENOUGH_DIALOG = "{0}, {1}{2}{3}!";

    /// <summary>
    /// Only the bool constructor sets this; the parameterless one leaves it false.
    /// </summary>
    private Boolean isEditorMode_;

    public RequireConfigHelper()
    {
    }

    public RequireConfigHelper(bool isEditorMode)
    {
        isEditorMode_ = isEditorMode;
    }

    /// <summary>
    /// 是否允许使用
    /// </summary>
    public virtual bool IsPermitUse(RequireConfig config)
    {
        if(isEditorMode_)
        {
            return true;
        }

        // Any config with a positive moneyType_ is refused here regardless of the balance. Level
        // and VIP level must reach the required values, and the current story id must be strictly
        // greater than storyId_: storyId_ 1005 needs a current id of at least 1006.
        if (config.moneyType_ > 0)
        {
            return false;
        }
        if (config.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
        {
            return false;
        }
        if (config.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
        {
            return false;
        }

        if (config.storyId_ >= PlayerInfo.GetInstance().GetStoryId())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 是否允许购买
    /// </summary>
    public virtual bool IsPermitBuy(RequireConfig config)
    {
        if(isEditorMode_)
        {
            return true;
        }

        // The same level, VIP and story rules as IsPermitUse, but currency is not checked.
        if (config.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
        {
            return false;
        }
        if (config.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
        {
            return false;
        }

        if (config.storyId_ >= PlayerInfo.GetInstance().GetStoryId())
        {
            return false;
        }

        return true;
    }

    public string GetNoEnoughText(RequireConfig config)
    {
        string dialog = NO_ENOUGH_DIALOG;
        string prompt = LanguageManager.GetInstance().GetText("basic_require");
        
        // The checks run in this order and the first failure wins, so a player short on both level
        // and currency sees only the level message; currency is tested through
        // MoneyTypeHelper.CheckEnough.
        if (config.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
        {
            string dialog1 = LanguageManager.GetInstance().GetText("basic_no_enough_player_level");
            dialog = string.Format(dialog, dialog1, prompt, config.limitLevel_, string.Empty);
        }
        else if (!MoneyTypeHelper.CheckEnough(config.moneyType_, config.moneyCount_))
        {
            string dialog2 = MoneyTypeHelper.GetMoneyTypeNoEnough(config.moneyType_);
            string type = MoneyTypeHelper.GetMoneyTypeName(config.moneyType_);
            dialog = string.Format(dialog, dialog2, prompt, config.moneyCount_, type);
        }
        else if(config.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
        {
            string dialog2 = LanguageManager.GetInstance().GetText("basic_no_enough_vip_level");
            dialog = string.Format(dialog, dialog2, prompt, config.vipLevel_, string.Empty);
        }
        else if(config.storyId_ >= PlayerInfo.GetInstance().GetStoryId())
        {
            // The story case uses its own localized format with two slots, chapter name and step,
            // both derived from storyId_ through GlobalConfig.
            string str = LanguageManager.GetInstance().GetText("dialog_no_enough_story");
            int chapter = GlobalConfig.CalChapterId(config.storyId_);
            string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapter));
            int step = GlobalConfig.CalStoryIndex(config.storyId_);
            dialog = string.Format(str, chapterName, step.ToString());
        }
        else
        {
            // Null means every condition checked here is met, and callers must handle it.
            dialog = null;
        }

        return dialog;
    }
}
