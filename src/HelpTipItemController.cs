/*
 * Row in the help panel's daily-activity table that shows a label and a counter and remembers
 * which activity it stands for. OnSkip jumps to that activity. It closes every open UI, then opens
 * the matching screen when the activity's cabin is open or its condition holds. Last, it restores
 * the scene camera and input if few enough UIs remain.
 */
using UnityEngine;

public class HelpTipItemController : MonoBehaviour {
	public Transform contentTrans;
	public Transform valueTrans;
	
	HelpSkipType type_;
	const string GUI_PATH = "GUI/Help/HelpTipItem";
	
	public static HelpTipItemController Create(HelpSkipType type, string content, string val, GameObject parent, GameObject preObj) {
		GameObject panel = (GameObject) Instantiate(preObj);
		panel.SetActive(true);
		NGUIUtility.SetParent(panel, parent);
		
        panel.transform.localPosition = NGUIUtility.GetRefineVec(panel.transform.localPosition, Vector3Flag.z, -1);
		
		HelpTipItemController help = panel.GetComponent<HelpTipItemController>();
		help.Init(type, content, val);
		return help;
	}
	
	public void Init(HelpSkipType type, string content, string val) {
		type_ = type;
		NGUIUtility.SetLabelText(content, contentTrans);
		NGUIUtility.SetLabelText(val, valueTrans);
	}
	
	public void End() {
		transform.parent = null;
		Destroy(gameObject);
	}
	
	public void OnSkip() {
		Debug.Log ("type_-------:"+type_);

		// Closing comes first, so when a check below fails the help panel is gone and no new
		// screen replaces it.
		UIManager.GetInstance ().CloseAllUI();
		int cabinId = 0;
		switch (type_) {
		case HelpSkipType.BuyPP:
                        // Refuses when buying would go over the cap: with 150 current power, a
                        // MaxPhysicalPower of 60 and a MaxPhysical of 200, the sum of 210 exceeds
                        // 200 and only a tip is shown.
                        if (PlayerInfo.GetInstance().GetPhysicalPower() + GlobalConfigManager.MaxPhysicalPower > GlobalConfigManager.MaxPhysical) {
                            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_buy_pp_than_max"));
                        } else {
                            GUIHelpManager.GetInstance().ShowBuyPhysicalPower();
                        }
                        break;
                    case HelpSkipType.DailyFish:
                        cabinId = CabinFactory.GetInstance().GetCabinId("Fish");
                        if (CabinManager.GetInstance().IsOpenCabin(cabinId)) {
                            FishUIPanelController.Create();
                        }
                        break;
                    case HelpSkipType.Rob:
                        RobTabController.Create();
                        break;
                    case HelpSkipType.DailyTreasure:
                        // The treasure screen is created with the map controller it opens over.
                        MapController map = MapController.Create ();
                        TreasureController.Create (map);
                        break;
                    case HelpSkipType.DailySailorToken:
                        cabinId = CabinFactory.GetInstance().GetCabinId("Bar");
                        if (CabinManager.GetInstance().IsOpenCabin(cabinId)) {
                            UITabsComponent.Create("GUI/Sailor/BarTabPanel", 1);
                        }
                        break;
                    case HelpSkipType.Maze:
                        cabinId = CabinFactory.GetInstance().GetCabinId("Maze");
                        if (CabinManager.GetInstance().IsOpenCabin(cabinId)) {
                            // Even with the maze cabin open, the maze panel loads only when the
                            // current ship has at least one sailor; otherwise a tip is shown.
                            if (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0) {
                                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_empty_sailor.ToString()));
                            } else {
                                Instantiate(Resources.Load("Maze/Prefabs/UIMazePanel"));
                            }
                        }

                        break;
                    case HelpSkipType.DailyCasino:
                        cabinId = CabinFactory.GetInstance().GetCabinId("Casino");
                        if (CabinManager.GetInstance().IsOpenCabin(cabinId)) {
                            SlotController.Create();
                        }
                        break;
                    case HelpSkipType.EndlessSea:
                        cabinId = CabinFactory.GetInstance().GetCabinId("EndlessSea");
                        if (CabinManager.GetInstance().IsOpenCabin(cabinId)) {
                            EndlessSeaController.Create();
                        }
                        break;
                    case HelpSkipType.DailyArena:
                        cabinId = CabinFactory.GetInstance().GetCabinId("Arena");
                        if (CabinManager.GetInstance().IsOpenCabin(cabinId)) {
                            ArenaController.Create();
                        }
                        break;
                }

            // When fewer than two UIs are counted afterwards, the 3D camera is enabled if the
            // player is inside the ship and the deck camera otherwise, and input masking is turned
            // off.
            if (UIManager.GetInstance().GetUICount() < 2) {
                if (HTSceneManager.GetInstance().IsShipInside()) {
                    UIManager.GetInstance().Enable3DCamera(true);
                } else {
                    UIManager.GetInstance().EnableDeckCamera(true);
                }
                UIManager.GetInstance().SetIsMaskInput(false);
            }
        }
	}
