/*
 * One symbol id and the wheel positions that display it.
 */
using System.Collections.Generic;

public class SlotGroup
{
    public List<int> places = new List<int>();
    public int slotId;
}
