/*
 * Holds the symbol configs and builds a random layout for the wheel. Init collects the weighted
 * configs into cumulative ranges. GenItemGroups first places every symbol once in random order,
 * then fills the remaining positions by weighted draws through GetPair. Init must run before
 * GenItemGroups.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotInfo : MonoBehaviour
{
    public SlotItemConfig[] itemConfigs;

    private List<SlotProPair> candidateSlots_;

    private int weightCount_;
    public void Init()
    {
        candidateSlots_ = new List<SlotProPair>();
        foreach (SlotItemConfig itemConfig in itemConfigs)
        {
            if (!itemConfig.isWeight)
            {
                continue;
            }
            SlotProPair pro = new SlotProPair();
            candidateSlots_.Add(pro);
            pro.slotId = itemConfig.index;
            // Stores the running total before adding, so each pair holds the start of its range;
            // weights 5, 3 and 2 give starts 0, 5 and 8 and a total of 10.
            pro.weight = weightCount_;
            weightCount_ += itemConfig.weight;
        }
    }

    public SlotGroup[] GenItemGroups(int itemCountPerGroup)
    {
        Dictionary<int, SlotGroup> groupMap = new Dictionary<int, SlotGroup>();
        List<int> indexes = new List<int>();
        for (int i = 0; i < itemConfigs.Length; i++)
        {
            indexes.Add(i);
        }
        for (int i = 0; i < itemConfigs.Length; i++)
        {
            SlotGroup group = new SlotGroup();
            // Picks one of the indexes not used yet, so the first itemConfigs.Length positions
            // hold a permutation of ids 1 to n.
            int ranIndex = indexes[UnityEngine.Random.Range(0, itemConfigs.Length - i)];
            group.slotId = ranIndex + 1;
            group.places.Add(i);
            groupMap[group.slotId] = group;
            indexes.Remove(ranIndex);
        }
        for (int i = 0; i < itemCountPerGroup - itemConfigs.Length; i++)
        {
            float ran = UnityEngine.Random.Range(0, 1f * weightCount_);
            int slotId = GetPair(ran);
            groupMap[slotId].places.Add(itemConfigs.Length + i);
        }

        SlotGroup[] slotGroups = new SlotGroup[itemConfigs.Length];
        for (int i = 0; i < itemConfigs.Length; i++)
        {
            // These lookups by index assume config indexes run from 1 to n; any other value throws
            // KeyNotFoundException.
            slotGroups[i] = groupMap[itemConfigs[i].index];
        }
        return slotGroups;
    }

    /// <summary>
    /// Returns the pair just before the first range start that exceeds ran; with starts 0, 5 and 8,
    /// ran 6 fails at 5 and succeeds at 8, which gives the second pair.
    /// </summary>
    private int GetPair(float ran)
    {
        int slotId = candidateSlots_[0].slotId;
        for (int i = 1; i < candidateSlots_.Count; i++)
        {
            SlotProPair pair = candidateSlots_[i];
            if (ran < pair.weight)
            {
                slotId = candidateSlots_[i - 1].slotId;
                return slotId;
            }
        }
        return candidateSlots_[candidateSlots_.Count - 1].slotId;
    }
}

[System.Serializable]
public class SlotItemConfig
{
    public int weight;
    public bool isWeight;
    public int index;
}

public class SlotProPair
{
    public int slotId;
    public float weight;
}
