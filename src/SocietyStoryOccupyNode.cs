/*
 * Map node showing which society holds a story chapter. StartOccupied stores the chapter id and
 * sends a non-blocking occupy-info request. Once the first reply has been drawn, Update repeats
 * the request whenever the refresh limit from the global config has passed. Each reply sets
 * lordSocietyInfo_ and the inherited canOccupy_ flag. RefreshUI then sets the logo, king marker
 * and labels and passes the holder's name and icon to TranscriptManager. Clicking the node stores
 * the chapter in SocietyManager and opens the occupy tab panel.
 */
using System;
using UnityEngine;
using MiniJson;

public class SocietyStoryOccupyNode : BaseSocietyOccupyNode
{
    public UITexture logoForSociety;

    public UILabel introLabel;

    public LanguageSocietyTextPair noLordLabel;

    public GameObject introPanelObj;

    public GameObject nodeObj;

    public GameObject kingViewObj;

    private SocietyInfo lordSocietyInfo_;

    private const string OCCUPY_PANEL_PATH = "Society/OccupyTabPanel";

    private int chapterId_;

    private bool isIntroPanelOpen_;

    private long lastUpdateTime_;

    public void Awake()
    {
        // Logo and king marker stay hidden until a reply says the chapter has a holder.
        this.logoForSociety.gameObject.SetActive(false);
        this.kingViewObj.SetActive(false);
        UIEventListener.Get(this.nodeObj).onClick = new UIEventListener.VoidDelegate(this.OnClickNode);
		BJDebug.Log("hell12");
    }

    public override void StartOccupied(int chapterId)
    {
        this.chapterId_ = chapterId;
        this.RequestOccupyInfo();
    }

    private void Update()
    {
        // isIntroPanelOpen_ only becomes true in RefreshUI, so polling starts after the first
        // reply, never before StartOccupied.
        if (this.isIntroPanelOpen_ && GameManager.GetInstance().GetCurrentTime() - this.lastUpdateTime_ > GlobalConfigManager.LimitOccupyInfoRefreshTime)
        {
            this.RequestOccupyInfo();
        }
    }

    private void RequestOccupyInfo()
    {
		BJDebug.Log (".RequestOccupyInfo..");
        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_OCCUPY_INFO, new CSharpCallbackFun(this.RequestOccupyInfoSuccess));
        socketNetCommand.AddField("chapterId", this.chapterId_);
        socketNetCommand.SetIsBlock(false);
        SocketManager.GetInstance().Send(socketNetCommand);
        // The time is stored when the request is sent, not when it is answered, so the refresh
        // interval counts from each request.
        this.lastUpdateTime_ = GameManager.GetInstance().GetCurrentTime();
    }

    private void RequestOccupyInfoSuccess(JsonValue json)
    {
        if (!json.Get("society").IsNull())
        {
            this.lordSocietyInfo_ = new SocietyInfo();
            this.lordSocietyInfo_.Init(json.Get("society"));
            // A society object with an empty id is treated the same as no holder.
            if (string.IsNullOrEmpty(this.lordSocietyInfo_.GetSocietyID()))
            {
                this.lordSocietyInfo_ = null;
            }
        }
        else
        {
            this.lordSocietyInfo_ = null;
        }
        this.canOccupy_ = ((json.Get("canOccupy").GetInt() > 0) ? true : false);
        this.RefreshUI();
    }

    private void RefreshUI()
    {
        // The map name is cleared first, so it stays empty when the chapter has no holder.
        TranscriptManager.GetInstance().SetCurMapSocietyName(string.Empty);
        if (!this.isIntroPanelOpen_)
        {
            this.isIntroPanelOpen_ = true;
        }
        if (this.lordSocietyInfo_ != null)
        {
            this.logoForSociety.gameObject.SetActive(true);
            this.kingViewObj.SetActive(true);
            this.introLabel.text = this.lordSocietyInfo_.GetSocietyName();
            // Ownership is decided by comparing society names; this method sets the flag to true
            // but never clears it.
            if (this.lordSocietyInfo_.GetSocietyName() == SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName())
            {
                this.IsMySocietyOccupy_ = true;
            }
            SailPartType badgePart = SailFactory.GetInstance().GetBadgePart(this.lordSocietyInfo_.GetSocietyLogoID());
            TranscriptManager.GetInstance().SetCurMapSocietyName(this.lordSocietyInfo_.GetSocietyName());
            TranscriptManager.GetInstance().SetCurSocietyIconId(this.lordSocietyInfo_.GetSocietyLogoID());
            if (badgePart != null)
            {
                this.logoForSociety.mainTexture = Resources.Load(badgePart.texturePath_) as Texture;
                // The king marker, already switched on above, is only corrected when a badge part
                // is found for the logo id.
                if (this.lordSocietyInfo_.IsKing())
                {
                    this.kingViewObj.SetActive(true);
                }
                else
                {
                    this.kingViewObj.SetActive(false);
                }
            }
        }
        else
        {
            this.noLordLabel.Refresh();
            this.logoForSociety.gameObject.SetActive(false);
            this.kingViewObj.SetActive(false);
        }
    }

    private void OnClickNode(GameObject go)
    {
        BJDebug.Log("hell1");
        SocietyManager.GetInstance().SetOccupyChapterId(this.chapterId_);
        UITabsComponent.Create(OCCUPY_PANEL_PATH);
    }

    [Serializable]
    public class FakeSocietyInfo
    {
        public string societyID;

        public string name;

        public string desc;

        public int logo;

        public int logoColor;

        public bool active;
    }
}
