/*
 * Runs the navigator command whose id is the guide item's event id.
 */
using UnityEngine;

public class GuideEventHandler {
    public static void Process(GuideItem item)
    {
        NavigatorManager.GetInstance().RunCommand(item.GetEventId());
    }
}
