/*
 * Fills one side (attack or defend) of a live match row from the match JSON. Refresh first hides
 * every button and marker. It then shows the area and society names, and for a finished match the
 * win or lose label. Depending on whether the player bet and which side they backed, it then shows
 * a failed-bet marker or the reward items and reward button.
 */
using UnityEngine;
using System.Text;
using MiniJson;

public class GVGLiveItemView : MonoBehaviour {

	public GameObject rewardObj;
	public UILabel reward1Label;
	public UISprite reward1Icon;
	public UILabel reward2Label;
	public UISprite reward2Icon;

	public LanguageGVGTextPair betTxt;
	
	public LanguageGVGTextPair notBetTxt;

	public LanguageGVGTextPair hasBetTxt;

	public LanguageGVGTextPair rewardTxt;

	public LanguageGVGTextPair hasBetFailedTxt;

	public GameObject betBtnObj;
	
	public GameObject notBetBtnObj;

	public GameObject hasBetBtnObj;

	public GameObject rewarBtnObj;

	public UILabel resultLabel;

	public GameObject resultBgObj;

	public UILabel areaLabel;
	
	public UILabel societyLabel;
	
	/// <summary>
	/// Builds "label:value" lines, e.g. the localized area label followed by the area name.
	/// </summary>
	private static string NAME_FORMAT = "{0}:{1}";

	private static string NORMAL_FORMAT = "{0}•{1}";

	private static string LOSE_FORMAT = "[686868]Lose•[-]{0}•{1}";

	private static string WIN_FORMAT = "[e98e3a]Win•{0}•{1}[-]";

	private int session_;
	
	/// <summary>
	/// Starts with every button and the reward panel hidden; Refresh decides what to show.
	/// </summary>
	public virtual void Awake () {
		betTxt.Refresh ();
		notBetTxt.Refresh ();
		hasBetTxt.Refresh ();
		rewardTxt.Refresh ();
		hasBetFailedTxt.Refresh ();
		rewardObj.SetActive (false);
		betBtnObj.SetActive (false);
		hasBetBtnObj.SetActive (false);
		rewarBtnObj.SetActive (false);
		notBetBtnObj.SetActive (false);
	}

	/// <summary>
	/// type selects the JSON half: "attack" reads "attack", and any other string reads "defend".
	/// </summary>
	public virtual void Refresh(JsonValue jsonData, string type)
	{
		session_ = jsonData.Get ("session").GetInt ();
		betTxt.Refresh ();
		notBetTxt.Refresh ();
		hasBetTxt.Refresh ();
		rewardTxt.Refresh ();
		hasBetFailedTxt.Refresh ();
		rewardObj.SetActive (false);
		betBtnObj.SetActive (false);
		hasBetBtnObj.SetActive (false);
		rewarBtnObj.SetActive (false);
		hasBetFailedTxt.Refresh ();
		hasBetFailedTxt.Active (false);
		notBetBtnObj.SetActive (false);

		bool isOver = false;
		isOver = jsonData.Get ("isOver").GetBoolean ();
		bool hasBet = false;
		hasBet = jsonData.Get ("hasBet").GetBoolean ();
		JsonValue thisJson;
		if (type == "attack") {
			thisJson = jsonData.Get ("attack");
		} else {
			thisJson = jsonData.Get ("defend");
		}
		bool isWin = thisJson.Get("isWin").GetInt ()>0?true:false;

		if (!isOver) {//未结束
			areaLabel.text = string.Format(NAME_FORMAT, LanguageManager.GetInstance ().GetText ("arena_info_area"), thisJson.Get ("areaName").GetString ());
			societyLabel.text = string.Format(NAME_FORMAT, LanguageManager.GetInstance ().GetText ("dialog_label_union_chat"), thisJson.Get ("name").GetString ());
			// betWin marks the side the player backed, as GVGManager.ChangeBetLiveJson sets it,
			// and only that side shows the has-bet marker. Bet buttons stay hidden here; the
			// controller's Refresh methods show them.
			if (!hasBet) {//自己未下注
				betBtnObj.SetActive (false);
				hasBetBtnObj.SetActive (false);
			}
			else{
				betBtnObj.SetActive (false);
				bool ifBetWin = false;
				ifBetWin = thisJson.Get("betWin").GetBoolean();
				if (ifBetWin) {
					hasBetBtnObj.SetActive(true);
				}
				else{
					hasBetBtnObj.SetActive(false);
				}
			}
			rewarBtnObj.SetActive (false);
			rewardObj.SetActive (false);
			// resultBgObj may be unassigned, so it is null-checked before use.
			if (resultBgObj != null) {
				NGUITools.SetActive(resultBgObj,false);
			}

		} else {//已结束
			bool ifBetWin = false;
			ifBetWin = thisJson.Get("betWin").GetBoolean();
			if (resultBgObj != null) {
				NGUITools.SetActive(resultBgObj,true);
			}
			if(isWin){//胜利
				areaLabel.text = string.Format(NAME_FORMAT, LanguageManager.GetInstance ().GetText ("arena_info_area"), thisJson.Get ("areaName").GetString ());
				societyLabel.text = string.Format(NAME_FORMAT, LanguageManager.GetInstance ().GetText ("dialog_label_union_chat"), thisJson.Get ("name").GetString ());
				resultLabel.text = LanguageManager.GetInstance ().GetText ("dialog_win_label");
			}
			else{
				areaLabel.text = string.Format(NAME_FORMAT, LanguageManager.GetInstance ().GetText ("arena_info_area"), thisJson.Get ("areaName").GetString ());
				societyLabel.text = string.Format(NAME_FORMAT, LanguageManager.GetInstance ().GetText ("dialog_label_union_chat"), thisJson.Get ("name").GetString ());
				resultLabel.text = LanguageManager.GetInstance ().GetText ("dialog_lose_label");
			}
			notBetBtnObj.SetActive(false);
			betBtnObj.SetActive (false);
			hasBetBtnObj.SetActive (false);
			// Without a bet the method stops, so no rewards show. With a bet on this side and this
			// side lost, the failed marker shows and it stops. A bet on this side that won, or a
			// bet on the other side, goes on to the reward check.
			if(hasBet)
			{
				if (ifBetWin){
					if(!isWin)
					{
						hasBetFailedTxt.Active (true);
						return;
					}
				
				}
				else{
					hasBetFailedTxt.Active (false);
				}
			}
			else
			{
				hasBetFailedTxt.Active (false);
				return;
			}

			// A missing or null rewardInfo leaves the reward button hidden.
			if (thisJson.Get ("rewardInfo") == null || thisJson.Get ("rewardInfo").IsNull()) {
				return;
			}
			RewardInfo rewardInfo = new RewardInfo ();
			rewardInfo.Init (thisJson);
			if (rewardInfo.HasExtraItems ()) {
				rewardObj.SetActive (true);
				int index = 0;
				// Only the first two items fill the two reward slots; any further items are not
				// shown.
				foreach (KnapsackItem item in rewardInfo.GetItems()) {
					if(index == 0) {
						reward1Label.text = CurrencyUtility.CutDownNum(item.GetNum()).ToString();

						string icon1 = KnapsackManager.GetInstance().GetIcon(item.GetItemType());
						NGUIUtility.SetSprite(icon1, reward1Icon.transform,true);
					}
					if(index == 1) {
						reward2Label.text = CurrencyUtility.CutDownNum(item.GetNum()).ToString();
						
						string icon2 = KnapsackManager.GetInstance().GetIcon(item.GetItemType());
						NGUIUtility.SetSprite(icon2, reward2Icon.transform,true);
					}
					
					index++;
				}
			}
			// Shown whenever rewardInfo exists, even if it has no extra items.
			rewarBtnObj.SetActive (true);
		}
	}
}
