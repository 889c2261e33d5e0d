/*
 * Lays a row of labels end to end and reads or writes their colours by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelSequence : MonoBehaviour {

	public UILabel[] sequenceLabels_;

	/// <summary>
	/// Each label is placed at the first label's x plus the scaled widths of the labels before it.
	/// For example, widths 100 and 50 at scale 1 put three labels at x+0, x+100 and x+150. A null
	/// list keeps the texts and only re-lays them; otherwise the list needs one entry per label.
	/// </summary>
	public void RefreshContents(List<string> textList)
	{
		float offset = 0;
		float localX = sequenceLabels_[0].transform.localPosition.x;
		for(int i = 0; i < sequenceLabels_.Length; i++)
		{
			UILabel label = sequenceLabels_[i];
			if(textList != null)
			{
				label.text = textList[i];
			}
			Vector3 localPosition = label.transform.localPosition;
			localPosition.x = localX + offset;
			label.transform.localPosition = localPosition;
			
			offset += label.width * label.transform.localScale.x;
		}
	}

	/// <summary>
	/// colors needs one entry per label, in the same order GetColors returns them.
	/// </summary>
	public void RefreshColor(List<Color> colors)
	{
		for(int i = 0; i < sequenceLabels_.Length; i++)
		{
			UILabel label = sequenceLabels_[i];
			label.color = colors[i];
		}
	}

	public List<Color> GetColors()
	{
		List<Color> colors = new List<Color>();
		for(int i = 0; i < sequenceLabels_.Length; i++)
		{
			UILabel label = sequenceLabels_[i];
			colors.Add(label.color);
		}
		return colors;
	}
}
