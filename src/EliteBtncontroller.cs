/*
 * Button for one entry in a row of elite or occupy stages. A factory instantiates the prefab, and
 * the matching Init fills the name, level and icon for an index and stores a callback.
 * OnButtonDown reports that index back to the owner. SetNormal and SetSelect only swap the frame
 * sprite, and both Inits leave the button in the normal look.
 */
using UnityEngine;

public class EliteBtncontroller : MonoBehaviour 
{
	public Transform btnTrans;
	public Transform nameTrans;
	public Transform levleTrans;
	public Transform iconTrans;

	public delegate void VoidBoolDelegate(int index);
	/// <summary>
	/// Receives index_ on press; when null, OnButtonDown does nothing.
	/// </summary>
	public VoidBoolDelegate callBack_ = null;

	/// <summary>
	/// -1 means no index has been set yet; SetLabelName and SetLabelLevel then return empty text
	/// instead of looking up a key.
	/// </summary>
	private int index_ = -1;

	private static string NAME_FORMAT = "elite_story_{0}_name";
	private static string LEVEL_FORMAT = "elite_story_{0}_level";

	private static string NORMAL_NAME = "fuben_title_box02";
	private static string SELECT_NAME = "fuben_title_box01";

	private static string ICON_FORMAT = "elite_icon_{0}";

	private static string OCCUPY_ICON_FORMAT = "occupy_icon_{0}";
	private static string OCCUPY_LEVEL_FORMAT = "{0} - {1}";

	public static EliteBtncontroller Create(int index, VoidBoolDelegate callBack, GameObject preObj)
	{
		// Instantiated without a parent, so the caller must place the returned object in the
		// hierarchy itself.
		GameObject obj = (GameObject)Instantiate(preObj);
		EliteBtncontroller controller = obj.GetComponent<EliteBtncontroller>();
		controller.Init(index, callBack);
		return controller;
	}

	public static EliteBtncontroller CreateOccupy(int index, VoidBoolDelegate callBack, GameObject preObj)
	{
		GameObject obj = (GameObject)Instantiate(preObj);
		EliteBtncontroller controller = obj.GetComponent<EliteBtncontroller>();
		controller.InitOccupy(index, callBack);
		return controller;
	}

	public void Init(int index, VoidBoolDelegate callBack)
	{
		index_ = index;
		callBack_ = callBack;
		// The index is stored first because the label and icon lookups below format their keys
		// from index_.
		NGUIUtility.SetLabelText(SetLabelName(), nameTrans);
		NGUIUtility.SetLabelText(SetLabelLevel(), levleTrans);
		NGUIUtility.SetSprite(string.Format(ICON_FORMAT, index_), iconTrans);
		SetNormal();
	}

	private void InitOccupy(int index, VoidBoolDelegate callBack)
	{
		index_ = index;
		callBack_ = callBack;
		NGUIUtility.SetLabelText(SetOccupyLabelName(), nameTrans);
		NGUIUtility.SetLabelText(SetOccupyLabelLevel(), levleTrans);
		NGUIUtility.SetSprite(string.Format(OCCUPY_ICON_FORMAT, index_), iconTrans);
		SetNormal();
	}

	private string SetLabelName()
	{
		string name_ = string.Empty;
		if (index_ != -1)
		{
			name_ = LanguageManager.GetInstance().GetText(string.Format(NAME_FORMAT, index_));
		}
		return name_;
	}

	private string SetLabelLevel()
	{
		string level_ = string.Empty;
		if (index_ != -1)
		{
			level_ = LanguageManager.GetInstance().GetText(string.Format(LEVEL_FORMAT, index_));
		}
		return level_;
	}

	private string SetOccupyLabelName()
	{
		// Every occupy button shows the same check-point name; only the level range and icon
		// depend on the index.
		string name_ = LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_check_point_name.ToString());
		return name_;
	}

	/// <summary>
	/// Builds a range from the configured occupy story counts, treating entry index-1 as the
	/// previous end. With GetOccupyStorys(1) = 10 and GetOccupyStorys(2) = 15, index 2 shows "11 -
	/// 15". Index 0 starts at 1 because it has no previous entry.
	/// </summary>
	private string SetOccupyLabelLevel()
	{
		string level_ = string.Empty;
		int current;
		if(index_ == 0)
		{
			current = 1;
		}
		else
		{
			current = GlobalConfigManager.GetOccupyStorys(index_ - 1)+1;
		}

		int max = GlobalConfigManager.GetOccupyStorys(index_);

		level_ = LanguageManager.GetInstance().GetText(string.Format(OCCUPY_LEVEL_FORMAT, current, max));
		return level_;
	}

	/// <summary>
	/// Wired as the button's press handler; the owner receives the index and can then call
	/// SetSelect on this button and SetNormal on the others.
	/// </summary>
	public void OnButtonDown()
	{
		if (callBack_ != null)
		{
			callBack_(index_);
		}
	}

	public void SetNormal()
	{
		NGUIUtility.SetSprite(NORMAL_NAME, btnTrans);
	}

	public void SetSelect()
	{
		NGUIUtility.SetSprite(SELECT_NAME, btnTrans);
	}
}
