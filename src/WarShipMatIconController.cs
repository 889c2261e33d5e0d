/*
 * Shows one upgrade material slot for a warship level row: the item icon, an owned/required count
 * and a progress slider. SetLevelConfig stores the slot index, the row to show and the ship's
 * current row, then calls Refresh. Refresh compares the slot index with the current step to decide
 * whether the material is already spent, needed now or still ahead. OnDetail shows a tooltip for
 * the same material.
 */
using UnityEngine;

public class WarShipMatIconController : MonoBehaviour 
{
	private static string ICON_FRAME_SPRITE = "shurukuang01";
	private static Color STEPING_COLOR = new Color(97 / 255.0f, 89 / 255.0f, 89 / 255.0f);
	private static string NUM_FORMAT = "{0}/{1}";
	private static string COLOR_NUM_FORMAT = "{0}/{1}";
	
	public Transform iconTrans;
	public Transform itemIconTrans;
	public Transform numTrans;
	public UISlider matProgress;

	private WarShipLevelConfig currentLevelConfig_ = null;
	private WarShipLevelConfig levelConfig_ = null;
	private int index_ = -1;
	
	public void SetLevelConfig(int index, WarShipLevelConfig levelConfig, WarShipLevelConfig currentLevelConfig)
	{
		index_ = index;
		levelConfig_ = levelConfig;
		currentLevelConfig_ = currentLevelConfig;
		Refresh();
	}
	
	public void Refresh()
	{
		// A null row hides the slot. Otherwise currentLevelConfig_ must be set as well, because
		// its step is read below.
		if(levelConfig_ == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		NGUITools.SetActive(gameObject, true);

		// Slots beyond the current step are tinted grey.
		if(index_ > currentLevelConfig_.GetStep())
		{
			NGUIUtility.SetWidgetColor(STEPING_COLOR, iconTrans);
		}
		else
		{
			NGUIUtility.SetWidgetColor(Color.white, iconTrans);
		}
		
		NGUITools.SetActive(iconTrans.gameObject, true);
		NGUITools.SetActive(itemIconTrans.gameObject, false);
		// The icon uses the joined fragment id from GetKnapsackTypeSprite, so a fragment material
		// shows its own sprite.
		NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon((KnapsackType)levelConfig_.GetKnapsackTypeSprite()), iconTrans);
		
		NGUIUtility.SetSprite(ICON_FRAME_SPRITE, itemIconTrans);
		
		// Earlier steps show as complete with num/num. Later steps show 0/num with an empty
		// slider.
		if(index_ < currentLevelConfig_.GetStep())
		{
			matProgress.sliderValue = 1.0f;
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, levelConfig_.GetKnapsackNum(), levelConfig_.GetKnapsackNum()), numTrans);
		}
		else if(index_ == currentLevelConfig_.GetStep())
		{
			// Progress is the owned count over the required count, so 3 owned of 5 needed gives
			// 0.6. For fragments this value is replaced below by the count of the fragment whose
			// id is the row's data string.
			matProgress.sliderValue = KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()) <= 0 ? 0.0f : KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()) * 1.0f / levelConfig_.GetKnapsackNum();
			if(FragmentManager.GetInstance().IsFragment((KnapsackType)levelConfig_.GetKnapsackType())) 
			{
				KnapsackType knapsackType =  (KnapsackType)levelConfig_.GetKnapsackType();
				// The data string must parse as an integer, or int.Parse throws.
				int fragmentId = int.Parse(levelConfig_.GetKnapsackData());
				int fragmentCount = FragmentManager.GetInstance().GetNumByType(knapsackType,fragmentId.ToString());
				matProgress.sliderValue = fragmentCount <= 0 ? 0.0f : fragmentCount * 1.0f / levelConfig_.GetKnapsackNum();
				if(fragmentCount < levelConfig_.GetKnapsackNum()) 
				{
					NGUIUtility.SetLabelText(string.Format(COLOR_NUM_FORMAT, fragmentCount, levelConfig_.GetKnapsackNum()), numTrans);
				}
				else {
					NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, fragmentCount, levelConfig_.GetKnapsackNum()), numTrans);
				}
			}
			else if(KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()) < levelConfig_.GetKnapsackNum())
			{
				NGUIUtility.SetLabelText(string.Format(COLOR_NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()), levelConfig_.GetKnapsackNum()), numTrans);
			}
			else
			{
				NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()), levelConfig_.GetKnapsackNum()), numTrans);
			}
		}
		else
		{
			matProgress.sliderValue = 0.0f;
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, 0, levelConfig_.GetKnapsackNum()), numTrans);
		}
	}
	
	public void OnDetail(GameObject target)
	{
		// Fragments take their localized description from the type and data, and other items use
		// the inventory description.
		if(FragmentManager.GetInstance().IsFragment((KnapsackType)levelConfig_.GetKnapsackType()))
		{
			LightTipController.Create(LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentDesc(levelConfig_.GetKnapsackType(),levelConfig_.GetKnapsackData())), 14, target.transform.position);
		}
		else
		{
			LightTipController.Create(KnapsackManager.GetInstance().GetItemDesc((KnapsackType)levelConfig_.GetKnapsackType()), 14, target.transform.position);
		}
	}
}
