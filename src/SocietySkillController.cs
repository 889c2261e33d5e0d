/*
 * Builds the society skill list by cloning a template row once for each buff config the skill
 * manager holds. The list is rebuilt each time the component is enabled and each time the manager
 * reports a successful load. Failures only produce a tip, and only for code 1052. Listeners are
 * keyed by this instance's id, so OnDestroy removes exactly the ones added in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class SocietySkillController : MonoBehaviour {
	public UIGrid uiGrid;

	Dictionary<int, SocietySkillBuffConfig> infoList_;
	private List<SocietySkillItem> itemList_ = new List<SocietySkillItem>();
	void Awake() {
		SocietySkillManager.GetInstance().GetEvent().AddEventListener(SocietySkillManager.Event_RequestSuccess, OnLoadSuccess, this.GetInstanceID().ToString());
		SocietySkillManager.GetInstance().GetEvent().AddEventListener(SocietySkillManager.Event_RequestFail, OnLoadFail, this.GetInstanceID().ToString());
	}

	void OnDestroy() {
		SocietySkillManager.GetInstance().GetEvent().RemoveEventListener(SocietySkillManager.Event_RequestSuccess, this.GetInstanceID().ToString());
		SocietySkillManager.GetInstance().GetEvent().RemoveEventListener(SocietySkillManager.Event_RequestFail, this.GetInstanceID().ToString());
	}

	void OnEnable() {
		// The argument is ignored; this redraws from the configs already cached in the manager
		// without waiting for a request.
		OnLoadSuccess(gameObject);
	}

	void OnLoadSuccess(GameObject go) {
		infoList_ = SocietySkillManager.GetInstance().GetBuffInfoList ();
		RefreshList();
	}

	void OnLoadFail(GameObject go) {
		int sc = SocietySkillManager.GetInstance().GetReqFailedSc();
		if (sc != NetStatusCode.SUCCESS) {
			
			switch (sc) {
				case 1052:
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
					break;
				}
			}
		}
	}

	void RefreshList() {
		//清除已有数据
		foreach (SocietySkillItem item in itemList_) {
			// End detaches each old row from the grid before destroying it, so the child search
			// below cannot find a row that is still waiting for deferred destruction.
			item.End();
		}
		itemList_.Clear ();

		GameObject preObj_ = null;
		// The grid must hold at least one SocietySkillItem, inactive ones included; the last one
		// found becomes the template that is cloned and then hidden.
		SocietySkillItem[] items = uiGrid.gameObject.GetComponentsInChildren<SocietySkillItem> (true);
		foreach (SocietySkillItem item in items) {
			preObj_ = item.gameObject;
			preObj_.SetActive(true);
		}

		foreach(KeyValuePair<int, SocietySkillBuffConfig> info in infoList_) {
			GameObject obj = (GameObject)GameObject.Instantiate(preObj_);
			NGUIUtility.SetParent (obj, uiGrid.gameObject);
			obj.transform.parent = uiGrid.transform;
			SocietySkillItem item_ = obj.GetComponent<SocietySkillItem>();
			item_.Init(info.Value);
			itemList_.Add(item_);
		}
		preObj_.SetActive(false);
		uiGrid.Reposition ();
	}
}
