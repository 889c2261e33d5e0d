/*
 * Detail panel for one help topic. Create loads the prefab, and Init shows the topic title and a
 * localized close label, adds one item per sub-entry to the table and lays the table out. OnClose
 * ends the panel through EndWithMask.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpInfoController : UIMaskComponent {
	public Transform tilteTrans;
	public Transform closeTrans;
	public GameObject preHelpItemController;
	public UITable table;
	
	HelpTipInfo info_;
	const string GUI_PATH = "GUI/Help/HelpInfoPanel";
	
	public static HelpInfoController Create(HelpTipInfo helpInfo) {
		GameObject panel = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		HelpInfoController info = panel.GetComponent<HelpInfoController>();
		info.Init(helpInfo);
		return info;
	}
	
	public void Init(HelpTipInfo helpInfo) {
		info_ = helpInfo;
		
		NGUIUtility.SetLabelText(info_.GetTitle(), tilteTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		
		List<HelpTipSubInfo> list = info_.GetContent();
		foreach (HelpTipSubInfo item in list)
		{
			HelpInfoItemController.Create(item, table.gameObject, preHelpItemController);
		}
		table.Reposition();
	}
	
	public void OnClose() {
		EndWithMask();
	}
}
