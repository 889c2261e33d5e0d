/*
 * One sub-entry row in the detail panel: a coloured title whose background sprite is sized to the
 * title's width, and a body label that lists the entry's strings. Create clones the given prefab,
 * activates it, parents it, adjusts its z and runs Init. End detaches the row and then destroys
 * it.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class HelpInfoItemController : MonoBehaviour {
	public UILabel titleUILabel;
	public Transform contentTrans;
	public UISprite backgroundSprite;
	
	HelpTipSubInfo item_;
	const string GUI_PATH = "GUI/Help/HelpInfoItem";
	const string TITLE_FORMAT = "[eea642]{0}[-]";
	const string CONTENT_ITEM_FORMAT = "[d1c1b8]{0}[-]\n";
	const int BACKGROUND_GAP = 25;
	const int BACKGROUND_MIN_WIDTH = 110;
	
	public static HelpInfoItemController Create(HelpTipSubInfo helpInfo, GameObject parent, GameObject preObj) {
		GameObject panel = (GameObject) Instantiate(preObj);
		panel.SetActive(true);
		NGUIUtility.SetParent(panel, parent);

        // Only the z component of the local position is adjusted, passing -1 to GetRefineVec, and
        // this happens after parenting so it applies in the parent's space.
        panel.transform.localPosition = NGUIUtility.GetRefineVec(panel.transform.localPosition, Vector3Flag.z, -1);

		HelpInfoItemController help = panel.GetComponent<HelpInfoItemController>();
		help.Init(helpInfo);
		return help;
	}
	
	public void Init(HelpTipSubInfo helpInfo) {
		item_ = helpInfo;
		NGUIUtility.SetLabelText(string.Format(TITLE_FORMAT, item_.GetTitle()), titleUILabel.transform);
		
		//change the width of background
		Vector2 relativeSize = titleUILabel.relativeSize;
		// The cast covers the whole product, so a factor of 1 with a 200 wide label gives 200
		// + 2 * 25 = 250; the width never goes below BACKGROUND_MIN_WIDTH.
		backgroundSprite.width = Mathf.Max(BACKGROUND_MIN_WIDTH, (int)(relativeSize.x * titleUILabel.width) + BACKGROUND_GAP * 2);
		
		// Each string is wrapped in the body colour and followed by a newline, so strings a and b
		// give [d1c1b8]a[-]\n[d1c1b8]b[-]\n, and an empty list yields an empty label.
		StringBuilder sb = new StringBuilder();
		List<string> list = item_.GetContent();
		foreach (string str in list) {
			sb.Append(string.Format(CONTENT_ITEM_FORMAT, str));
		}
		NGUIUtility.SetLabelText(sb.ToString(), contentTrans);
	}
	
	public void End() {
		transform.parent = null;
		Destroy(gameObject);		
	}
}
