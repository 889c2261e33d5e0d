/*
 * Shows one required upgrade item. Refresh hides the object when no item is set. Otherwise it
 * writes an owned-over-needed count from KnapsackManager and picks one of two icon slots based on
 * the item kind. OnDetail shows the item description as a light tip at the clicked target.
 */
using UnityEngine;

public class ArmamentIconController : MonoBehaviour {

    private static string ICON_FRAME_SPRITE = "frame_2";
	private static Color INVIDE_COLOR = new Color ((float)(97.0/255.0), (float)(89.0/255.0), (float)(89.0/255.0));
	private static string NUM_FORMAT = "{0}/{1}";
	private static string COLOR_NUM_FORMAT = "[FF0000]{0}[-]/{1}";
	
	public Transform iconTrans;
	public Transform itemIconTrans;
	public Transform numTrans;
	public Transform stepBookTrans;
	private KnapsackItem item_;
	
	public void SetItem(KnapsackItem item) {
		item_ = item;
		Refresh(); 
	}
	
	public void Refresh() {
		if (item_ == null) {
			NGUITools.SetActive(gameObject, false);
			return;
		}
	    NGUITools.SetActive(gameObject, true);

        bool hasItem = KnapsackManager.GetInstance().HasItem(item_.GetItemType());
		
		// When the player owns too few, the owned count is wrapped in NGUI's red color tag. For
		// example, owning 3 of 5 shows [FF0000]3[-]/5, while owning 5 or more shows a plain 5/5.
		if(KnapsackManager.GetInstance().GetItemNum(item_.GetItemType()) < item_.GetNum()){
		 	NGUIUtility.SetLabelText(string.Format(COLOR_NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum(item_.GetItemType()),item_.GetNum()), numTrans);
		} else {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum(item_.GetItemType()),item_.GetNum()), numTrans);
		}

	    var helper = KnapsackItemHelper.Create(item_);
        // Step books draw their icon into iconTrans and also show itemIconTrans. Every other item
        // draws into stepBookTrans and hides itemIconTrans.
        if (helper.IsArmamentStepBook()) {
            NGUITools.SetActive(iconTrans.gameObject, true);
            NGUITools.SetActive(stepBookTrans.gameObject, false);

            NGUIUtility.SetSprite(helper.GetRewardIcon(), iconTrans);

            NGUITools.SetActive(itemIconTrans.gameObject, true);
        } else {
		    NGUITools.SetActive(iconTrans.gameObject, false);
			NGUITools.SetActive(stepBookTrans.gameObject, true);

            NGUIUtility.SetSprite(helper.GetRewardIcon(), stepBookTrans);

            NGUITools.SetActive(itemIconTrans.gameObject, false);
        }
	}
	
    /// <summary>
    /// The description comes from item_ through KnapsackItemHelper, so SetItem must run first.
    /// </summary>
    public void OnDetail(GameObject target) {
        LightTipController.Create(KnapsackItemHelper.Create(item_).GetDesc(), 14, target.transform.position);
    }
}
