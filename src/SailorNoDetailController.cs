/*
 * Fills the sailor detail panel for an empty slot: localized labels, zero values, the "no sailor"
 * text and a hire label. It also instantiates a star prefab under startPoint.
 */
using UnityEngine;

public class SailorNoDetailController : MonoBehaviour
{
	/// <summary>
	/// For example, "{0}: " turns a localized name into "Name: ", and NUM_FORMAT with two zero
	/// strings gives "0/0".
	/// </summary>
	private static string LABEL_FORMAT = "{0}: ";
	private static string NUM_FORMAT = "{0}/{1}";
	private static string ZEORO_STRING = "0";
	public Transform militaryLabelTrans;
	public Transform militaryTrans;
	public Transform trainLabelTrans;
	public Transform trainTrans;
	public Transform dreamWorkLabelTrans;
	public Transform dreamWorkTrans;
	public Transform skillLabelTrans;
	public Transform propLabTrans1;
	public Transform propTrans1;
	public Transform propLabTrans2;
	public Transform propTrans2;
	public Transform sailorInfoTrans;
	public Transform addTrans;
	GameObject starObject_;
	public GameObject startPoint;

	public void InitGUI()
	{

		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("sailor_attribute_ability")), militaryLabelTrans);
		NGUIUtility.SetLabelText(ZEORO_STRING, militaryTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_train")), trainLabelTrans);
		// The train value shows as "0/0", matching the count-of-max layout.
		NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, ZEORO_STRING,ZEORO_STRING), trainTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("sailor_attribute_dream_work")), dreamWorkLabelTrans);
		// The dream-work value reuses the "rank_rob_no_times" text key.
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_rob_no_times"), dreamWorkTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skill"), skillLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), propLabTrans1);
		NGUIUtility.SetLabelText(ZEORO_STRING, propTrans1);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), propLabTrans2);
		NGUIUtility.SetLabelText(ZEORO_STRING, propTrans2);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_no_sailor"), sailorInfoTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_employ_verb"), addTrans);
		// Each call instantiates another star object and overwrites starObject_, so the previous
		// one stays in the hierarchy.
		starObject_ = (GameObject)GameObject.Instantiate (Resources.Load (GlobalConfig.GetIllSailorStarPrefab (0)));
		NGUIUtility.SetParent (starObject_, startPoint);
	}
  
}
