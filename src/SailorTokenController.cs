/*
 * Lists the player's sailor tokens on a tab panel and lets the player exchange or switch one.
 * Awake hooks into the sibling TabItemController, and the tab's NextFrame event reloads the token
 * manager and builds the list. Each row calls OnSelectItem, which stores currentItem_ and then
 * opens the switch dialog or sends an exchange request. A successful exchange adds the sailor,
 * reloads and rebuilds the list, and opens the hero popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class SailorTokenController : MonoBehaviour {
	private const string GUI_PATH = "GUI/Sailor/SailorTokenPanel";

    [SerializeField]
    public UIGrid uiGrid;

    [SerializeField]
    public Transform numLabelTrans;

	private SailorTokenItemController currentItem_;
	private SailorTokenItemController topItem_;
	private List<SailorTokenItemController> tokenItems_ = new List<SailorTokenItemController>();
	private TabItemController root_;

    private const int BIG_TO_SMALL = 1;
    private const int SMALL_TO_BIG = -1;
    private const int THE_SAME = 0;

    public void Awake()
    {
		root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
    }

    public void NextFrame(GameObject go)
    {
        Init();
    }

    void Init ()
	{
		SailorTokenManager.GetInstance().ReLoad();
		RefreshList();
	}

	/// <summary>
	/// Ends the old rows first. With no tokens it shows the no-data panel and stops. Otherwise it
	/// sorts the tokens, creates one row each and keeps the first as topItem_ for
	/// OnExchangeTopItem.
	/// </summary>
	private void RefreshList()
	{
		foreach (var item in tokenItems_)
		{
			item.End();
		}
		tokenItems_.Clear();
		topItem_ = null;
		var items = SailorTokenManager.GetInstance().GetTokens();
		if (items.Count == 0)
		{
			root_.AddNoDataPanel();
			return;
		}
		else
		{
			root_.RemoveNoDataPanel();
		}
        // A token counts as finished when its count reaches its sailor's train count and that
        // sailor is not owned. Finished tokens come first, then higher star, then higher count, so
        // an unowned 3-star at 10 of 10 sorts above a 5-star at 4 of 10.
        items.Sort(
                (SailorTokenInfo a, SailorTokenInfo b)=>
                {
                    bool a_isFinish = a.GetNum() >= SailorTokenManager.GetInstance().GetSailor(a.GetID()).GetTrainCount() && !a.HasSailor();
                    bool b_isFinish = b.GetNum() >= SailorTokenManager.GetInstance().GetSailor(b.GetID()).GetTrainCount() && !b.HasSailor();
                    if (a_isFinish && !b_isFinish)
                    {
                        return SMALL_TO_BIG;
                    }
                    
                    if (!a_isFinish && b_isFinish)
                    {
                        return BIG_TO_SMALL;
                    }
					
					if (a_isFinish && b_isFinish)
					{
						if (a.GetStar() > b.GetStar())
						{
							return SMALL_TO_BIG;
						}
						else if (a.GetStar() < b.GetStar())
						{
							return BIG_TO_SMALL;
						}
						else
						{
							if (a.GetNum() > b.GetNum())
							{
								return SMALL_TO_BIG;
							}
							else if (a.GetNum() < b.GetNum())
							{
								return BIG_TO_SMALL;
							}
							else
							{
								return THE_SAME;
							}
						}
					}
                    if (a.GetStar() > b.GetStar())
					{
						return SMALL_TO_BIG;
					}
					else if (a.GetStar() < b.GetStar())
					{
						return BIG_TO_SMALL;
					}
					else
					{
						if (a.GetNum() > b.GetNum())
						{
							return SMALL_TO_BIG;
						}
						else if (a.GetNum() < b.GetNum())
						{
							return BIG_TO_SMALL;
						}
						else
						{
							return THE_SAME;
						}
					}
                }
            );
		foreach (var item in items)
		{
			SailorTokenItemController itemCrl=
				SailorTokenItemController.Create(item, OnSelectItem, uiGrid.gameObject);
			tokenItems_.Add(itemCrl);
			if (topItem_ == null)
			{
				topItem_ = itemCrl;
			}
		}
		uiGrid.Reposition();
		NGUIUtility.SetLabelText(
			string.Format(LanguageManager.GetInstance().GetText("dialog_label_sailor_token_num"), SailorTokenManager.GetInstance().GetNum()),
			numLabelTrans);
	}

	/// <summary>
	/// Exchanges the first row in sorted order, which is a finished token whenever one exists.
	/// </summary>
	public void OnExchangeTopItem()
	{
		OnSelectItem(topItem_, false);
	}

	private void OnSelectItem(SailorTokenItemController target, bool isSwitch)
	{
		SailorTokenInfo item = target.GetItem();
		currentItem_ = target;
		// isSwitch picks the switch dialog; otherwise the token is exchanged.
		if (isSwitch)
		{
			OnSwitchItem();
		}
		else
		{
			RequestReward();
		}
	}

	public void OnSwitchItem()
	{
		// Switching is allowed only from the configured player level; below it, only a tip is
		// shown.
		if (PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.SailorTokenSwitchOpen)
		{
			SailorTokenSwitchController.Create(currentItem_.GetItem(), OnReLoad);
		}
		else
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_label_cannot_switch_sailortoken"));
		}
	}

	private void OnReLoad()
	{
		SailorTokenManager.GetInstance().ReLoad();
		RefreshList();
	}

	public void RequestReward()
	{
		// A token whose sailor is already owned is refused locally, and no request is sent.
		if (currentItem_.GetItem().HasSailor())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("cabin_has_sailor"));
			return;
		}
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_EXCHANGE_SAILOR_TOKEN, OnReceiveRewardSuccess);
		cmd.AddField("id", currentItem_.GetItem().GetID());
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnReceiveRewardSuccess(MiniJson.JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData);
		// The token is read before currentItem_ is cleared, because RefreshList replaces the rows
		// below.
		SailorTokenInfo token = currentItem_.GetItem();

		SailorInfo sailor = new SailorInfo();
		sailor.Init(jsonData.Get("sailor"));
		// Inside the ship scene, the sailor is recruited through SailorManager; otherwise it is
		// added straight to the current ship.
		if(HTSceneManager.GetInstance().IsShipInside())
		{
			SailorManager.GetInstance().RecruitSailor(sailor);
		}
		else
		{
			PlayerInfo.GetInstance().GetCurShip().AddSailor(sailor);
		}
		
		SailorManager.GetInstance().AddSailorSkill(sailor);

		// The key is the new sailor count plus "_sailors". When the platform check passes and
		// metadata for that key is not empty, the value is sent as an achievement id.
		string sailorCountKey = PlayerInfo.GetInstance().GetCurShip().GetSailorCount() + "_sailors";
		BJDebug.LogCG("sailorCount-----::" + sailorCountKey);
		if (GamePlatform.GetInstance().IsR2GamePlatform() &&
		    R2SDK.GetInstance().GetMetaData(sailorCountKey) != string.Empty ) 
		{
			MiniJson.JsonValue jsonSailorData = MiniJson.JsonValue.Object();
			jsonSailorData.Add("achievementId", R2SDK.GetInstance().GetMetaData(sailorCountKey));
			string jsonStr = MiniJson.JsonUtility.ToString(jsonSailorData);
			MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, jsonStr);
		}

		currentItem_ = null;
		// The popup's sailor is looked up by the exchanged token's icon id.
		SailorInfo tmpSailorinfo = SailorTokenManager.GetInstance().GetSailorByIcon(token.GetIconId());
		SailorTokenManager.GetInstance().ReLoad();
		RefreshList();

		RedTipManager.GetInstance().ResetBarTabRed ();

		BarHeroController bhController = BarHeroController.Create (tmpSailorinfo, false);
		bhController.SetIsInvitation ();
	}

	public void OnClose()
	{
		root_.OnClose();
	}
}
