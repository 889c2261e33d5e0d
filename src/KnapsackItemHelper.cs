/*
 * Wraps one KnapsackItem to answer type questions and build its icon, name and description, using
 * KnapsackManager, MetallManager and SailorTokenManager for the data. The constructor runs
 * IsRecipe once, which may lower the cached type_ by 1000000, so every later check sees the
 * lowered type while isRecipe_ records the change; GetName and GetDesc add the offset back for
 * their lookups. Sailor lookups read the item's data as an integer sailor id.
 */
using UnityEngine;
using System;

public class KnapsackItemHelper
{
    #region 变量

    KnapsackItem item_;
    KnapsackType type_;
    bool isRecipe_;

    #endregion

    #region 构造接口

    public KnapsackItemHelper(KnapsackItem item)
    {
        this.item_ = item;
        this.type_ = item.GetItemType();
        this.IsRecipe();
    }

    public static KnapsackItemHelper Create(KnapsackItem item)
    {
        return new KnapsackItemHelper(item);
    }

    #endregion

    #region SailorToken

    /// <summary>
    /// Any exception while converting the data or looking up the sailor is logged, and null is
    /// returned.
    /// </summary>
    public SailorInfo GetSailor()
    {
        SailorInfo sailorInfo = null;
        try
        {
            sailorInfo = SailorTokenManager.GetInstance().GetSailor(Convert.ToInt32(item_.GetData()));
        }
        catch (Exception ex)
        {
            BJDebug.Log("Exception" + ex.ToString());
        }
        return sailorInfo;
    }

    #endregion

    #region 是否为配方

    /// <summary>
    /// For example, type 1000005 that is not a fragment metal becomes 5 with isRecipe_ true; later
    /// calls see 5, skip this branch and return the stored flag. Fragment metals above 1000000 keep
    /// their value but still count as recipes.
    /// </summary>
    public bool IsRecipe()
    {
        if ((int)type_ > 1000000)
        {
            if (!MetallManager.GetInstance().IsFragmentMetal(type_))
            {
                type_ = (KnapsackType)((int)type_ - 1000000);
            }

            isRecipe_ = true;
            return true;
        }

        return isRecipe_;
    }

    #endregion

    #region 是否司书

    public bool IsSailorToken()
    {
        // This needs both a token type and a sailor that resolves, so data that cannot be
        // converted makes it false.
        return (type_ == KnapsackType.SailorToken || type_ == KnapsackType.Sailor4Token || type_ == KnapsackType.Sailor5Token)
            && GetSailor() != null;
    }

    #endregion

    #region 是否超级司书

    public bool IsSuperSailor()
    {
        return type_ == KnapsackType.SuperSailor;
    }

    #endregion

    #region 战船设计稿

    public bool IsWarShipDesign()
    {
        return type_ == KnapsackType.WarShipDesgin;
    }

    #endregion

    #region 服装设计稿

    public bool IsClothDesign()
    {
        return type_ == KnapsackType.ClothDesgin;
    }

    #endregion

    #region 是否为神器碎片

    public bool IsArtifactFragment()
    {
        bool result = false;

        if (type_ == KnapsackType.ArtifactFragment)
        {
            result = true;
        }

        return result;
    }

    #endregion

    #region 是否为水晶

    public bool IsCrystal()
    {     
        // The group comes from the manager's table keyed by type name; types missing from that
        // table are None, never Crystal.
        return KnapsackManager.GetInstance().GetItemGroupType(type_) == KnapsackGroupType.Crystal;
    }

    #endregion

    public string GetIcon()
    {
        if (IsSailorToken() || IsSuperSailor())
        {
            return "player_icon_" + GetSailor().GetIcon();
        }
        else if (IsSuitShip())
        {
            // The manager's icon string is parsed as an integer and 110000 is subtracted, so
            // "110023" becomes "23"; int.Parse throws if the icon is not numeric.
            int num = int.Parse(KnapsackManager.GetInstance().GetIcon(type_))- 110000;
            return num.ToString();
        }
        else
        {
            return KnapsackManager.GetInstance().GetIcon(type_);
        }
    }

    #region 添加战船套装
    /// <summary>
    /// 是否为升阶书类型
    /// </summary>
    public bool IsArmamentStepBook()
    {
        return KnapsackManager.GetInstance().GetItemGroupType(type_) == KnapsackGroupType.ArmamentStepBook;
    }
    #endregion

    #region 奖励图标获取
    public string GetRewardIcon()
    {
        if (IsSailorToken() || IsSuperSailor())
        {
            return "player_icon_" + GetSailor().GetIcon();
        }
        else if (IsSuitShip())
        {
            int num = int.Parse(KnapsackManager.GetInstance().GetIcon(type_)) - 110000;
            return num.ToString();
        }
        else if (MetallManager.GetInstance().IsFragmentMetal(type_))
        {
            // Fragment metals take their icon from MetallManager ahead of the reward lookup, and
            // the reward lookup itself falls back to the plain icon.
            return MetallManager.GetInstance().GetFragmentIconType(type_);
        }
        else
        {
            return KnapsackManager.GetInstance().GetRewardIcon(type_);
        }
    }
    #endregion

    public string GetName()
    {
        if (IsSailorToken())
        {
            SailorInfo sailor = GetSailor();
            // The sailor's star rating indexes the quality color table, and the localized token
            // format wraps the sailor's local name.
            return NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()],
                string.Format(LanguageManager.GetInstance().GetText("dialog_label_sailor_token"), sailor.GetLocalName()));
        }
        else if (IsSuperSailor())
        {
            SailorInfo sailor = GetSailor();
            return NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()], sailor.GetLocalName());
        }
        else
        {
            // Only recipes whose type was lowered get 1000000 added back, so a stored 5 looks up
            // the name of 1000005.
            if (isRecipe_ && !MetallManager.GetInstance().IsFragmentMetal(type_))
            {
                int itemType = 1000000;
                itemType += (int)type_;
                return KnapsackManager.GetInstance().GetItemName((KnapsackType)itemType);
            }
            return KnapsackManager.GetInstance().GetItemName(type_);
        }
    }

    public string GetDesc()
    {
        if (isRecipe_)
        {
            int itemType = 1000000;
            itemType += (int)type_;
            string retVal = string.Empty;
            // Fragment metal recipes kept their full type, so MetallManager describes them
            // directly; other recipes look up the raised type.
            if (MetallManager.GetInstance().IsFragmentMetal(type_))
            {
                retVal = MetallManager.GetInstance().GetItemDesc(type_);
            }
            else
            {
                retVal = KnapsackManager.GetInstance().GetItemDesc((KnapsackType)itemType);
            }
            return retVal;
        }
        return KnapsackManager.GetInstance().GetItemDesc(type_);
    }

    /// <summary>
    /// 添加战船/服装术语
    /// </summary>
    public bool IsSuitShip()
    {
        // This reads the wrapped item rather than the cached type_.
        return item_.IsSuitShip();
    }
}
