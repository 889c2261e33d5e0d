/*
 * Shows one inventory row: a name label, a count label and an icon slot filled by
 * StoryRewardController. Create adds a child copy of the template under the parent, activates it
 * and runs Init with the item.
 */
using UnityEngine;

public class KnapsackInfoItemController : MonoBehaviour 
{
	public GameObject slotObject;
	public UILabel nameLabel;
	public UILabel numLable;

	private KnapsackItem item_;

    private static string NUMBER_FORMATE = "{0}";
		
	public static KnapsackInfoItemController Create(GameObject preInfoObj, GameObject parent,
	                                   KnapsackItem item)
	{
		GameObject obj = NGUITools.AddChild(parent, preInfoObj);
		obj.SetActive(true);
		KnapsackInfoItemController controller = obj.GetComponent<KnapsackInfoItemController>();
		controller.Init(item);
		return controller;
	}
	
	public void Init(KnapsackItem item)
	{
		item_ = item;
        // Sailor tokens are named after their sailor, design and artifact fragments get their
        // localized fragment name, and other items use KnapsackManager's name.
        if (item.GetItemType() == KnapsackType.SailorToken)
        {
            nameLabel.text = GetSailorName();
        }
        else if (item.IsWarShipDesign() || item.IsClothDesign() || item.IsArtifactFragment())
        {
            nameLabel.text = GetFragmentName();
        }
        else
        {
            nameLabel.text = KnapsackManager.GetInstance().GetItemName(item_.GetItemType());
        }


		numLable.text = string.Format(NUMBER_FORMATE, item.GetNum());
		slotObject.GetComponent<StoryRewardController>().Init(item_);
	}

	private SailorInfo GetSailor() 
	{
		SailorInfo s = null;
		// The item's data is parsed as a long sailor id; long.Parse throws when the data is not a
		// number.
		s = SailorTokenManager.GetInstance().GetSailor(long.Parse(item_.GetData()));
		return s;
	}


	private string GetSailorName()
	{
		SailorInfo info = GetSailor();
		// The sailor's star count indexes sailorQualityColors to pick the colour of the name.
		return NGUIUtility.GetTextWithColor(
			ColorsFactory.GetInstance().sailorQualityColors[info.GetStar()],
			string.Format(LanguageManager.GetInstance().GetText("dialog_label_sailor_token"), info.GetLocalName())
		);
	}

    private string GetFragmentName()
    {
        string data = LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)item_.GetItemType(), item_.GetData()));
        return data;
    }
}
