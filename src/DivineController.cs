/*
 * Builds the sign-selection panel. Create instantiates the prefab and runs Init, which adds one
 * list item per loaded sign to the grid and reads the player's current star to derive the current
 * sign. Init then lays out the grid and, when that star is within the configured range, tweens the
 * list toward the current sign. On the next frame the panel asks the server for per-star data and
 * passes the returned starInfo array to DivineManager, so the manager's sign table must already be
 * loaded before Create is called.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;


public class DivineController : UIRootComponent {
	/// <summary>
	/// Seconds taken by the scroll tween in MoveToCurrentSign.
	/// </summary>
	private const float TIME_MOVE = 0.5f;
	private UIComponent root_;
	private const string UI_DIVINE_PATH = "Divine/DivinePanel";

	public GameObject btnClose;
	public LanguageTitlesTextPair titleLabel;
	public UIGrid uiGrid;
	public MapStarController mapController;
	public GameObject moneyObj;
	public GameObject sweepCardObj;
	public GameObject[] rewardObjs;

	private SignConfig sign_;
	private StarConfig star_;
	private int starId_ = 101;
	private int signId_ = 100;

	/// <summary>
	/// Horizontal offset per step of GlobalConfig.CalChapter; it is negative, so the list shifts
	/// left as that value grows.
	/// </summary>
	private int listItemWidth = -300;

	public static DivineController Create() {
		GameObject go = (GameObject)Instantiate(Resources.Load(UI_DIVINE_PATH));
		DivineController controller = go.GetComponent<DivineController>();
		controller.Init();
		return controller;
	}

	public override void NextFrame() { 
		SocketNetCommand cmd = new SocketNetCommand(
			this,
			NetProtocol.ON_STAR_LOAD, 
			ReqInitSucess, 
			ReqInitFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Hands the starInfo array to DivineManager, which discards its previous per-star table and
	/// rebuilds it.
	/// </summary>
	private void ReqInitSucess(JsonValue json) {
		JsonValue starInfoJson = json.Get("starInfo");
		DivineManager.GetInstance().HandleStarInfo(starInfoJson);
	}

	/// <summary>
	/// A failed request leaves DivineManager's earlier star info as it was.
	/// </summary>
	private void ReqInitFail(JsonValue json) { }

	private void Init() {
		foreach (SignConfig sign in DivineManager.GetInstance().GetSigns().Values) {
			SignListItemController item = SignListItemController.Create(sign.GetSignId(), uiGrid.gameObject);
		}
		starId_ = PlayerInfo.GetInstance().GetStarId();
		signId_ = GlobalConfig.CalSignId(starId_);

		BJDebug.Log("firstStarId:" + starId_);
		BJDebug.Log("endstarId" + DivineManager.GetInstance().GetEndStarId());
		InitUI();
		// Scrolls only when the player's star id does not exceed the highest star id seen in the
		// star table.
		if (DivineManager.GetInstance().GetEndStarId() >= starId_) {
			MoveToCurrentSign();

		}
	}

	private void InitUI() {
		titleLabel.Refresh();
		RefreshList();
	}

	public void MoveToCurrentSign() {

		// Only sign ids above 100 scroll; if CalChapter returns 3, the target x is -300 * (3 - 1)
		// = -600.
		if (signId_ > 100) {
			int width = listItemWidth * (GlobalConfig.CalChapter(signId_) - 1);
			HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(width, 0, 0))).Play();
		}
	}

	private void RefreshList() {
		uiGrid.Reposition();
	}

	private void RefreshMap(int signId) {
		mapController.Init(signId);
	}

	private void OnLeft(GameObject go) {
		// Steps to the previous sign id, which wraps through GetPreSignConfig, but stays put when
		// that id lies beyond the sign of the player's current star.
		if (DivineManager.GetInstance().GetPreSignConfig(signId_) > GlobalConfig.CalSignId(PlayerInfo.GetInstance().GetStarId())) {
			return;
		}
		signId_ = DivineManager.GetInstance().GetPreSignConfig(signId_);
	}

	private void OnRight(GameObject go) {
		// Same rule going forward: the next id, wrapped by GetNextSignConfig, is taken only if it
		// is not past the player's current sign.
		if (DivineManager.GetInstance().GetNextSignConfig(signId_) > GlobalConfig.CalSignId(PlayerInfo.GetInstance().GetStarId())) {
			return;
		}
		signId_ = DivineManager.GetInstance().GetNextSignConfig(signId_);
	}

	public void OnClose() {
		End();

	}
}
