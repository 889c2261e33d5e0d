/*
 * Lays out a row of widgets one after another from the first one's X position, left to right or
 * right to left. It can then resize a background widget to the total width plus a reserve.
 */
using System;
using UnityEngine;

[Serializable]
public class WidgetsSequence
{
    public UIWidget[] labels;
    public UIWidget bg;
    /// <summary>
    /// Gap added after each widget whose pivot is not centred. Centred widgets get no gap.
    /// </summary>
    public int offsetWidth;
    public int reserveLength;

    public void Refresh()
    {
        if (labels == null || labels.Length <= 0)
        {
            return;
        }
        float accumWidth = 0;
        // The first widget stays where it is and anchors the row, because its offset is 0.
        float startPos = labels[0].transform.localPosition.x;
        for (int i = 0; i < labels.Length; ++i)
        {
            UIWidget label = labels[i];
            Vector3 pos = label.transform.localPosition;
            pos.x = startPos + accumWidth;
            label.transform.localPosition = pos;
            // A widget that is not centred advances by its scaled width plus the gap. Example: two
            // left-pivot widgets 100 wide at scale 1 with offsetWidth 10 are placed at startPos
            // and startPos + 110, giving a total of 220.
            if (label.pivot != UIWidget.Pivot.Center)
            {
                accumWidth += (label.width * label.transform.localScale.x + offsetWidth);
            }
            else
            {
                // A centred widget advances by only half its scaled width, with no gap.
                accumWidth += (label.width*label.transform.localScale.x/2);
            }
        }

        if (bg != null)
        {
            Vector3 size = new Vector3();
            size.x = accumWidth + reserveLength;
            // The background width is the total plus reserveLength, cut to an integer. Example: a
            // total of 220 and reserve 20 give 240.
            bg.width = (int) size.x;
        }
    }

    public void RefreshFromRight()
    {
        if (labels == null || labels.Length <= 0)
        {
            return;
        }
        float accumWidth = 0;
        float startPos = labels[0].transform.localPosition.x;
        for (int i = 0; i < labels.Length; ++i)
        {
            UIWidget label = labels[i];
            Vector3 pos = label.transform.localPosition;
            // Mirrors Refresh: each widget sits left of the one before it, with the same step
            // rules.
            pos.x = startPos - accumWidth;
            label.transform.localPosition = pos;
            if (label.pivot != UIWidget.Pivot.Center)
            {
                accumWidth += (label.width * label.transform.localScale.x + offsetWidth);
            }
            else
            {
                accumWidth += (label.width * label.transform.localScale.x / 2);
            }
        }

        if (bg != null)
        {
            Vector3 size = new Vector3();
            size.x = accumWidth + reserveLength;
            bg.width = (int) size.x;
        }
    }
	
}
