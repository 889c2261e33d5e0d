/*
 * Orders knapsack items by a group and a level read from the type number: lower group first, then
 * lower level.
 */
using System.Collections;
using System.Collections.Generic;

public class KnapsackGroupComparer : IComparer<KnapsackItem>
{
    public int Compare(KnapsackItem xItem, KnapsackItem yItem)
    {
        int x = (int)(xItem.GetItemType());
        int y = (int)(yItem.GetItemType());

        int levelX = x % 100;
        int levelY = y % 100;
        int typeX = x / 100;

        // Values below 1000 split on the last digit instead: 1203 gives group 12 and level 3,
        // while 152 gives group 15 and level 2.
        if (typeX < 10)
        {
            typeX = x / 10;
            levelX = x % 10;
        }

        int typeY = y / 100;
        if (typeY < 10)
        {
            typeY = y / 10;
            levelY = y % 10;
        }
        int greater = 1;
        int less = -1;

        if (typeX > typeY)
        {
            return greater;
        }

        if (typeX < typeY)
        {
            return less;
        }

        if (levelX > levelY)
        {
            return greater;
        }

        if (levelX < levelY)
        {
            return less;
        }

        return 0;
    }

}
