/*
 * Runs as a persistent root object: it survives scene loads, ticks GameManager each frame once its
 * model is ready, and turns the Escape or Q key into a back action. OnBack closes an open quit
 * prompt, or else acts on the top UI panel according to the scene. In a battle scene it does so
 * only after the BATTLE_FINISH event has set isBattleFinish_.
 */
using UnityEngine;

public class Main : MonoBehaviour {

	//dev于开发机占位任务不用改
	public string version_dev = "20140102_1";

	private const int DELTA_TIME = 1;
	private UIComponent loginOutPanel;

	private bool isBattleFinish_;

	void Awake () {
		DontDestroyOnLoad(gameObject);

		GameObject _secret = (GameObject)Instantiate(Resources.Load("_Secret"));
		_secret.SendMessage("InitSeeklet", SendMessageOptions.DontRequireReceiver);

		EventNotificationCenter.GetInstance().AddListener("BATTLE_FINISH", BattleFinished);
	}

	void Start () {
		Init();
		BJDebug.Log("dev no is " + version_dev);
	}

	private void Init()
	{
		isBattleFinish_ = false;
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
		{
			OnBack();
		}

		if (GameManager.GetInstance() == null || !GameManager.GetInstance().IsModelFinishedImpl()) {
			return;
		}
		GameManager.GetInstance().Update(Time.deltaTime);
	}

	void OnDestory()
	{
		// Removes the BATTLE_FINISH listener registered in Awake.
		EventNotificationCenter.GetInstance().RemoveListener("BATTLE_FINISH", BattleFinished);
	}

	private void OnBack()
	{
		if (GuideManager.GetInstance().IsWorking()) { return; }

		// A back press while the quit prompt is open closes the prompt instead of acting on the
		// panel below it.
		if (loginOutPanel != null)
		{
			loginOutPanel.BackEnd();
			loginOutPanel = null;
		}
		else
		{
			UIComponent panel = UIManager.GetInstance().PeakUIComponent();
			Debug.Log("panel----------" + panel);

			if (HTSceneManager.GetInstance().IsBattleScene()) { 
				if (!isBattleFinish_) { return; }

				// A special panel in battle gets OnClose and the flag is cleared, so the next back
				// press waits for another BATTLE_FINISH.
				if (UIManager.GetInstance().IsSpeciaPanel(panel.gameObject)) {
					WarPrizeBaseController tmpController = panel.gameObject.GetComponent<WarPrizeBaseController>();
					panel.gameObject.SendMessage("OnClose", null, SendMessageOptions.DontRequireReceiver);
					isBattleFinish_ = false;
				} else {
					NormalHandle(panel);
				}
			} else if (HTSceneManager.GetInstance().GetCurrentScene().GetType() == typeof(FriendPeepScene))
			{
				if (UIManager.GetInstance().IsSpeciaPanel(panel.gameObject)) { 
					FriendPeepUIPanelController tmpController = panel.gameObject.GetComponent<FriendPeepUIPanelController>();
					panel.gameObject.SendMessage("OnReturn", null, SendMessageOptions.DontRequireReceiver);
				} else { 
					NormalHandle(panel); 
				}
			} else {
				NormalHandle(panel);
			}
		}
	}

	private void NormalHandle(UIComponent panel)
	{
		// A panel that cannot be closed opens a quit prompt instead; confirming the prompt calls
		// OnConfirmBack, which quits through the platform.
		if (UIManager.GetInstance().IsUnClosePanel(panel.gameObject)) { 
			loginOutPanel = GalroTraLoginOutController.Create(OnConfirmBack);
		} else {
			panel.BackEnd();
		}
	}

	private void BattleFinished()
	{
		isBattleFinish_ = true;
	}

	private void OnConfirmBack()
	{
		GamePlatform.GetInstance().Quit();
	}

	public void BuyItemResult(string item)
	{
	}


}
