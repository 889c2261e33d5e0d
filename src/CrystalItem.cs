/**
 * 水晶
 */
public class CrystalItem
{
    /// <summary>
    /// Every getter except GetItem and GetNum forwards to this config, so those calls throw if
    /// SetConfig was never called or was given null.
    /// </summary>
    private CrystalConfig config_;
    //仓库的物品
    private KnapsackItem item_;

    public void SetConfig(CrystalConfig c)
    {
        config_ = c;
    }

    public CrystalConfig GetConfig()
    {
        return config_;
    }

    public void SetItem(KnapsackItem item)
    {
        item_ = item;
    }

    public KnapsackItem GetItem()
    {
        return item_;
    }

    public int GetID()
    {
        return config_.GetID();
    }

    public KnapsackType GetKnapsackType()
    {
        return config_.GetKnapsackType();
    }

    public CrystalType GetItemType()
    {
        return config_.GetItemType();
    }

    public BattlePropInfo GetBattleProp()
    {
        return config_.GetBattleProp();
    }

    /// <summary>
    /// The count comes from the attached knapsack item, so SetItem must have run first.
    /// </summary>
    public int GetNum()
    {
        return item_.GetNum();
    }
    /// <summary>
    /// 水晶的等级，用来确定功能的解锁
    /// </summary>
    /// <returns></returns>
    public int GetLevel()
    {
        return config_.GetLevel();
    }

}
