/*
 * Shows a RequireConfig's unlock requirements in fixed label slots. Create instantiates the prefab
 * and calls Init, which counts the requirements and activates one of three prebuilt label groups
 * by that count. Init fills slots in the order level, VIP, story, currency, coloring unmet ones
 * red and counting met ones. RefreshDetail then gets the next free slot index and the chosen array
 * for subclasses, and unlockText_ shows met against total. The fade-in starts one frame after
 * NextFrame, and OnClick fades out and ends.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;

public class RequireDetailPanel : UIComponent {
	
	//[1]. the UIWwith One label
	public GameObject requireLabelsObj_;
	public GameObject requireLabels2Obj_;
	public GameObject requireLabels3Obj_;
	
	public UILabel[] requireLabels1_;
	public UILabel[] requireLabels2_;
	public UILabel[] requireLabels3_;
	
	//other
	public LanguageBasicTextPair unlockText_;
	
	//panel
	protected UIPanel panel;
	
	protected RequireConfig requireConfig_;
	
	protected int availCount_;
	
	
	public static RequireDetailPanel Create(GameObject prePanel, RequireConfig requireConfig)
	{
		
		GameObject panelObject = Instantiate(prePanel) as GameObject;
		RequireDetailPanel panelController = panelObject.GetComponent<RequireDetailPanel>();
		panelController.Init(requireConfig);
		return panelController;
	}
	
	public virtual void Init(RequireConfig requireConfig){
		panel = this.gameObject.GetComponent<UIPanel>();
		panel.alpha = 0;
		requireConfig_ = requireConfig;
		
		int requireCount = GetRequireCount(requireConfig_);
		
		
		//init requirelabel
		UILabel[] requireLables = requireLabels3_;
		
		// All groups are hidden first so only the one picked below is visible.
		requireLabelsObj_.SetActive(false);
		requireLabels2Obj_.SetActive(false);
		requireLabels3Obj_.SetActive(false);
		
		if(requireCount == 1){
			requireLables = requireLabels1_;
			requireLabelsObj_.SetActive(true);
		}
		else if(requireCount == 2){
			requireLables = requireLabels2_;
			requireLabels2Obj_.SetActive(true);
		}
		else{
			requireLables = requireLabels3_;
			requireLabels3Obj_.SetActive(true);
		}
		
		// currentIndex advances only for requirements that are present, so with no VIP requirement
		// the story text goes in slot 1, right after the level text.
		int currentIndex = 0;
		string requireText = null;
		//add level require
		if(requireConfig_.limitLevel_ != 0){
			
			requireText = LanguageManager.GetInstance().GetText("dialog_require_level");
			requireLables[currentIndex].text = String.Format(requireText, requireConfig_.limitLevel_);
			
			if(requireConfig_.limitLevel_ > PlayerInfo.GetInstance().GetLevel()){
				requireLables[currentIndex].color = Color.red;
			}
			else{
				availCount_++;
			}
			
			currentIndex ++;
		}
		
		//add vip require
		if(requireConfig_.vipLevel_ != 0){
			
			requireText = LanguageManager.GetInstance().GetText("dialog_require_vipLevel");
			
			requireLables[currentIndex].text = String.Format(requireText,requireConfig_.vipLevel_);
			
			
			if(requireConfig_.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel()){
				requireLables[currentIndex].color = Color.red;
			}
			else{
				availCount_++;
			}
			
			currentIndex ++;
		}
		
		//add story require
		if(requireConfig_.storyId_ != 0){
			requireText = LanguageManager.GetInstance().GetText("dialog_require_story");
			
			
			int chapterId = GlobalConfig.CalChapterId(requireConfig_.storyId_)  ;  
			
			string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
			
			
			// The story name here comes from the sailor looked up by the config's id_, not from
			// the story id.
			SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByIcon(requireConfig_.id_) ;
			string storyName = sailorInfo.GetLocalName();
			
			requireLables[currentIndex].text = String.Format(requireText, chapterName, storyName);
			
			// Met only when the player's story id is strictly greater than storyId_.
			if(requireConfig_.storyId_ >= PlayerInfo.GetInstance().GetStoryId()){
				requireLables[currentIndex].color = Color.red;
			}
			else{
				availCount_++;
			}
			
			currentIndex ++;
		}
		//add Currency require
		if(requireConfig_.moneyType_ > MoneyType.Design){
			requireText = LanguageManager.GetInstance().GetText("dialog_require_currency");
			
			string currencyName = MoneyTypeHelper.GetMoneyTypeName(requireConfig_.moneyType_);
			
			requireLables[currentIndex].text = String.Format(requireText, currencyName, requireConfig_.moneyCount_.ToString());
			currentIndex ++;
			
				availCount_++;

		}
		
		// Here currentIndex equals the number of slots used, so subclasses can write from that
		// slot onward.
		RefreshDetail(currentIndex, requireLables);
		
		unlockText_.Refresh(availCount_.ToString(), requireCount.ToString());
	}

	public override void NextFrame()
	{
		//元素加载完毕后播放进入动画
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		yield return 1;
		HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
	}

	protected virtual void RefreshDetail(int curIndex, UILabel[] labelArray){
	
	}
	
	
	public void OnClick(){

		HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(this.End)).Play();
	}

	/// <summary>
	/// Virtual so subclasses can change which requirements count; the total also picks the label
	/// group in Init.
	/// </summary>
	protected virtual int GetRequireCount(RequireConfig config){
		int requireCount = 0;
		
		if(config.limitLevel_ != 0){
		
			requireCount += 1;
		}
		
		if(config.vipLevel_ != 0){
			requireCount += 1;
			
		}
		
		if(config.storyId_ != 0){
			requireCount += 1;
			
		}
		
		if(config.moneyType_ > MoneyType.Design){
			requireCount += 1;
			
		}
		
		return requireCount;
	}
}
