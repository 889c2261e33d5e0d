/*
 * Lists a RequireConfig's unlock requirements as labels cloned from preLabel into a grid. Init
 * checks level, VIP level, story and currency in that order, and each present requirement adds a
 * prefixed, localized label. A label is red when the player falls short and otherwise counts in
 * availCount_. Init then calls the RefreshDetail hook, shows met against total through unlockText
 * and repositions the grid. The panel starts transparent, fades in one frame after NextFrame, and
 * fades out and ends when clickCollider is clicked.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class RequireDetailController : UIComponent {
	
	//grid
	public GridAdjust gridAdjust;
	public string prefix;
	
	public LanguageBasicTextPair unlockText;
	public GameObject clickCollider;
	public GameObject preLabel;
	
	
	
	//panel
	protected UIPanel panel;

	protected RequireConfig requireConfig_;
	
	/// <summary>
	/// Count of requirements the player meets, added to by Init.
	/// </summary>
	protected int availCount_;
	
	public void Init(RequireConfig requireConfig){
		panel = this.gameObject.GetComponent<UIPanel>();
		panel.alpha = 0;
		requireConfig_ = requireConfig;
		
		// GetRequireCount uses the same four tests as the label blocks below, so the two numbers
		// passed to unlockText line up.
		int requireCount = GetRequireCount(requireConfig_);
		
		
		UIEventListener.Get(clickCollider).onClick = OnClickIt;
		
		
		
		//add level require
		if(requireConfig_.limitLevel_ != 0){
			
			string levelText = LanguageManager.GetInstance().GetText("dialog_require_level");
			levelText = string.Format(levelText, requireConfig_.limitLevel_);
			
			// Clones preLabel under the grid, then activates the clone and copies preLabel's local
			// scale onto it.
			GameObject requireLabel = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
			requireLabel.SetActive(true);
			
			requireLabel.transform.localScale = preLabel.transform.localScale;
			UILabel requireLabelComponent = requireLabel.GetComponent<UILabel>();
			requireLabelComponent.text = prefix+levelText;
			
			// A level requirement is met when the player's level is at least limitLevel_; e.g.
			// required 10 with player 10 counts as met.
			if(requireConfig_.limitLevel_ > PlayerInfo.GetInstance().GetLevel()){
				requireLabelComponent.color = Color.red;
			}
			else{
				availCount_++;
			}
			
			
			gridAdjust.GetItem().Add(requireLabel);
		}
		
		//add vip require
		if(requireConfig_.vipLevel_ != 0){
			
			string vipLevelText = LanguageManager.GetInstance().GetText("dialog_require_vipLevel");
			vipLevelText = string.Format(vipLevelText, requireConfig_.vipLevel_);
			
			
			GameObject requireLabel = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
			requireLabel.SetActive(true);
			requireLabel.transform.localScale = preLabel.transform.localScale;
			
			UILabel requireLabelComponent = requireLabel.GetComponent<UILabel>();
			requireLabelComponent.text = prefix+vipLevelText;
			
			if(requireConfig_.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel()){
				requireLabelComponent.color = Color.red;
			}
			else{
				availCount_++;
			}
			
			
			gridAdjust.GetItem().Add(requireLabel);
		}
		
		//add story require
		if(requireConfig_.storyId_ != 0){
			string storyText = LanguageManager.GetInstance().GetText("dialog_require_story");
			
			
			int chapterId = GlobalConfig.CalChapterId(requireConfig_.storyId_)  ;  
			string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
			string storyName = LanguageManager.GetInstance().GetText(GlobalConfig.GetStoryName(requireConfig_.storyId_));
			
			storyText = string.Format(storyText, chapterName, storyName);
			
			GameObject requireLabel = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
			
			requireLabel.SetActive(true);
			
			
			requireLabel.transform.localScale = preLabel.transform.localScale;
			UILabel requireLabelComponent = requireLabel.GetComponent<UILabel>();
			
			requireLabelComponent.text = prefix+storyText;
			
			// This check is stricter than the level checks: the requirement counts as met only
			// when the player's story id is strictly greater, so required 5 with the player at 5
			// is shown red.
			if(requireConfig_.storyId_ >= PlayerInfo.GetInstance().GetStoryId()){
				requireLabelComponent.color = Color.red;
			}
			else{
				availCount_++;
			}
			
			gridAdjust.GetItem().Add(requireLabel);
		}
		//add MoneyType require
		
		if (requireConfig_.moneyType_ > MoneyType.Design) {
						string currencyText = LanguageManager.GetInstance ().GetText ("dialog_require_currency");
						string currencyName = MoneyTypeHelper.GetMoneyTypeName (requireConfig_.moneyType_);
			
						currencyText = string.Format (currencyText, currencyName, requireConfig_.moneyCount_.ToString ());
			
						GameObject requireLabel = NGUITools.AddChild (gridAdjust.grid.gameObject, preLabel);
			
						requireLabel.SetActive (true);
			
						requireLabel.transform.localScale = preLabel.transform.localScale;
						UILabel requireLabelComponent = requireLabel.GetComponent<UILabel> ();
			
						requireLabelComponent.text = prefix + currencyText;
			
						requireLabelComponent.color = Color.red;
			
						availCount_++;
			
						gridAdjust.GetItem ().Add (requireLabel);
				}
		// Subclasses can add to the grid here before it is repositioned.
		RefreshDetail();
		
		unlockText.Refresh(availCount_.ToString(), requireCount.ToString());
		
		gridAdjust.Reposition();
	}

	public override void NextFrame()
	{
		//元素加载完毕后播放进入动画
		StartCoroutine(PlayAnimation());
	}

	protected virtual void RefreshDetail(){
	
	}
	
	protected IEnumerator PlayAnimation()
	{
		yield return 1;
		HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
	}
	
	protected void OnClickIt(GameObject go){

		// End runs after the 0.3 second fade to transparent.
		HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
	}
	
	/// <summary>
	/// Counts the requirements that are present; e.g. limitLevel_ 10, vipLevel_ 0, storyId_ 5 and
	/// MoneyType.Design give 2.
	/// </summary>
	protected int GetRequireCount(RequireConfig config){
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
