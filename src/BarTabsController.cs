/*
 * Two-tab bar panel that keeps its red-dot markers and title position in step with game state.
 * Awake reloads sailor tokens, subscribes OnAnime to the OnBarAnime event and registers the panel
 * with RedTipManager. OnDestroy removes the subscription and, if a panel is still registered,
 * clears it and resets the red tips. HandleAll is called from outside to refresh both markers.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BarTabsController : UITabsComponent
{
	public GameObject canInviteSailorObj;
	public GameObject canBuyObj;
	public GameObject TitleObj;
	private bool isExtended_ = false;
	private List<VarDetect> varDetects_ = new List<VarDetect>();
	private float OffsetY = 70;

	public override void  Awake(){
        SailorTokenManager.GetInstance().ReLoad();
		EventNotificationCenter.GetInstance().AddListener ("OnBarAnime",OnAnime );
        RedTipManager.GetInstance().SetCurPanelObj(gameObject);
        RedTipManager.GetInstance().ResetBarTabRed();
        base.Awake();
	}

	public override void NextFrame ()
	{
		base.NextFrame ();
		// A one-shot session flag opens the second tab on the frame after setup; clearing it first
		// keeps later frames from selecting that tab again.
		if(SessionManager.GetInstance().IsSelectBarSecond){
			SessionManager.GetInstance().IsSelectBarSecond = false;
			SelectSecond ();
		}
	}

	//处理红点相关(外面调用)
	public void HandleAll(){
        DetectInviteSailor();
        DetectBarFree();
	}

	//检测船员邀请
	private void DetectInviteSailor()
	{
        bool newState = false;
        //获取未解锁的船员Token
        List<SailorTokenInfo> lockList = SailorTokenManager.GetInstance().GetTokens();
        // The invite marker shows when any token that has not started still has no sailor; tokens
        // that have started are skipped.
        foreach (SailorTokenInfo info in lockList)
        {
            if(info.IsStart())
            {
                continue;
            }
            if (!info.HasSailor())
            {
                newState = true;
                break;
            }
        }
        DoShowInviteSailor(newState);
	}

	private void DoShowInviteSailor(bool newState)
	{
		NGUITools.SetActive(canInviteSailorObj.gameObject, newState);
	}

	//检测酒馆免费购买
	private void DetectBarFree()
	{
		// The purchase marker shows when either the coin draw or the money draw is free.
		bool newState = SessionManager.GetInstance().IsBarCoinFree() || SessionManager.GetInstance().IsBarMoneyFree();

		DoShowBarFree(newState);
	}

	private void DoShowBarFree(bool newState)
	{
        NGUITools.SetActive(canBuyObj.gameObject, newState);
	}

	//外面跳转
	public void SelecFirst()
	{
		OnTab (tabs[0].collider.gameObject);
	}

	//外面跳转
	public void SelectSecond()
	{
		OnTab (tabs[1].collider.gameObject);
	}

	public void OnAnime(){
		// Alternates the title between two heights: the first call moves it up 70 and the next
		// moves it down 70. The target is taken from the current position, so a call made during a
		// running tween is measured from wherever the title is at that moment. The state flips
		// only when TitleObj exists.
		float offset = isExtended_ ? -OffsetY : OffsetY;//偏移量
		if(TitleObj != null){
            HOTween.To(TitleObj.transform, 0.8f, new TweenParms().
                                 Prop("localPosition", new Vector3(0, TitleObj.transform.localPosition.y + offset, 0))
                                 ).Play();
			isExtended_ = !isExtended_ ;
		}
	}

	//返回
	public override void BackEnd()
	{
		OnClose(null);
	}

	protected override void OnClose(GameObject go)
	{
		base.OnClose(go);
	}
	void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener ("OnBarAnime",OnAnime );
        if (RedTipManager.GetInstance().GetCurPanelObj() != null)
        {
            RedTipManager.GetInstance().SetCurPanelObj(null);
            RedTipManager.GetInstance().ResetBarTabRed();
			RedTipManager.GetInstance().ResetNavigationRed();
        }
	}
}
