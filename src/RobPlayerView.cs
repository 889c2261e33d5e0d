/*
 * Fills a rob-player info panel from a RobPlayerInfo after the base ability view has drawn its own
 * part. What it shows depends on two flags set beforehand through SetIsMine and SetIsRob, so
 * callers must set them before RefreshContent, since every branch reads them at refresh time. For
 * the local player, fame and society name come from SocietyManager; for anyone else they come from
 * the passed info. Each optional widget group is touched only when its reference is assigned, so
 * one prefab layout can omit any of them.
 */
using System;
using UnityEngine;

[Serializable]
public class RobPlayerView : AbilityView{

	public Transform rankLabelTrans;
	public Transform rankTrans;
	public WidgetsSequence rankSeq;

	public Transform robFameLabelTrans;

	public Transform ReputationLabelTrans;
	public Transform ReputationTrans;
	public WidgetsSequence reputationSeq;

	public UILabel areaLabel;
	public UILabel areaValue;

	public UILabel societyLabel;
	public UILabel societyValue;
	public UILabel societyValue2;

	public GameObject[] upSprites;
	
	public UILabel viewTitle;

	protected bool isMine_ = false;
	protected bool isRob_ = false;

	protected RobPlayerInfo robPlayerInfo_;

	public RobPlayerView()
	{
	}

	/// <summary>
	/// Passes an add rate of 1.0, which is not greater than 1, so this overload always ends with
	/// the up-arrow sprites hidden.
	/// </summary>
	public virtual void RefreshContent(RobPlayerInfo robPlayerInfo)
	{
		RefreshContent(robPlayerInfo, 1.0f);
	}

	/// <summary>
	/// addRate is forwarded to the base view and also drives the up sprites: any value above 1
	/// (e.g. 1.5) shows them all, while 1 or below hides them all.
	/// </summary>
	public virtual void RefreshContent(RobPlayerInfo robPlayerInfo, float addRate)
	{
		this.robPlayerInfo_ = robPlayerInfo;
		base.RefreshContent(robPlayerInfo, addRate);

		// For the local player in a society during a rob, the name is redrawn with the star count
		// after the base refresh, then the inherited sequence is refreshed so its widgets are laid
		// out around the new name.
		if(isMine_ && SocietyManager.GetInstance().IsJoinSociety() && isRob_){
			string name = robPlayerInfo.GetUserName();
			NameIconHelper iconNameHelper = new NameIconHelper();
			iconNameHelper.SetName(name, robPlayerInfo.GetStar(), nameTrans, false);

			sequence.Refresh();
		}

		if(isMine_ ){

			if( robFameLabelTrans != null ){
				string fameStr = CurrencyUtility.GetCommaNum(SocietyManager.GetInstance().GetMySocietyFame()).ToString();
				Debug.Log("fame: " + fameStr);
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("rank_rob_fame_name"),fameStr),robFameLabelTrans);
			}

			if( societyValue2 != null){
				// A null or empty society name falls back to the rank_rob_no_times text. The
				// society block further down writes societyValue2 again from robPlayerInfo
				// whenever societyLabel is assigned, so this value only survives on layouts
				// without societyLabel.
				if(SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName() != null && SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName() != string.Empty){
					societyValue2.text = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
				}else{
					societyValue2.text = LanguageManager.GetInstance().GetText("rank_rob_no_times");
				}
			}
		}

		if( !isMine_ && robPlayerInfo.GetSociety() != null && isRob_){
			string  name = robPlayerInfo.GetUserName();
			NameIconHelper iconNameHelper = new NameIconHelper();
			iconNameHelper.SetName(name, robPlayerInfo.GetStar(), nameTrans, false);

			sequence.Refresh();
		}

		// Another player's fame is printed as the raw integer, while the local player's fame above
		// goes through CurrencyUtility comma formatting.
		if( !isMine_ && robFameLabelTrans != null){
			string fameStr = robPlayerInfo.GetFame().ToString();
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("rank_rob_fame_name") , fameStr),robFameLabelTrans);
		}

		// societyValue is written without a null check, so it must be assigned whenever
		// societyLabel is; societyValue2 stays optional.
		if(societyLabel != null ){
			societyLabel.text = LanguageManager.GetInstance().GetText("rob_enemy_in_society");

			if(robPlayerInfo.GetSociety() != null ){
				societyValue.text = robPlayerInfo.GetSociety().GetSocietyName();
				
				if(societyValue2 != null ){
					societyValue2.text = robPlayerInfo.GetSociety().GetSocietyName();
				}
			}else{
				societyValue.text = LanguageManager.GetInstance().GetText("rank_rob_no_times");
				if(societyValue2 != null ){
					societyValue2.text = LanguageManager.GetInstance().GetText("rank_rob_no_times");
				}
			}
		}

		// areaValue is written without a null check, so it must be assigned whenever areaLabel is.
		if(areaLabel != null ){
			areaLabel.text = LanguageManager.GetInstance().GetText("rob_enemy_in_arena");
			BJDebug.Log("areaName: " +robPlayerInfo.GetAreaName());
			areaValue.text = robPlayerInfo.GetAreaName();
		}

		if( rankLabelTrans != null ){
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_rob_name"),rankLabelTrans);
			string rankStr = robPlayerInfo.GetRank().ToString(); 
			// A negative rank such as -1 replaces the number with the rank_rob_no_times text; 0
			// and above are printed as they are.
			if(robPlayerInfo.GetRank() < 0){
				rankStr = LanguageManager.GetInstance().GetText("rank_rob_no_times");
			}
			NGUIUtility.SetLabelText(rankStr ,rankTrans);

			rankSeq.Refresh();
		}

		if( upSprites != null ){
			if( addRate > 1){
				foreach(GameObject upSprite in upSprites){
					upSprite.SetActive(true);
				}
			}else{
				foreach(GameObject upSprite in upSprites){
					upSprite.SetActive(false);
				}
			}
		}

		if( ReputationLabelTrans != null ){
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rob_reputate_name"),ReputationLabelTrans);
			string fameStr = robPlayerInfo.GetFame().ToString();
			NGUIUtility.SetLabelText(fameStr,ReputationTrans);

			reputationSeq.Refresh();
		}

		// The title key is chosen only by isMine_, not by the rob flag.
		if( viewTitle != null ){
			if( isMine_ ){
				viewTitle.text = LanguageManager.GetInstance().GetText("dialog_rob_player_title");
			}else{
				viewTitle.text = LanguageManager.GetInstance().GetText("dialog_rob_enemy_title");
			}
		}

	}

	public void SetIsMine(bool isMine)
	{
		isMine_ = isMine;
	}

	public void SetIsRob(bool isRob)
	{
		isRob_ = isRob;
	}
}
