/*
 * Shows the star map of one sign. Init refreshes the attached DivinePropView, loads the sign's map
 * prefab under this panel, marks each of the sign's stars fight or locked from the player's
 * progress, and switches the matching node and line objects by the star's position in the list.
 * Clicking a node resolves the star from the node's object name and opens a battle panel only for
 * the player's current star. Init ends by listing the sign's merged drop rewards.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapStarController : UIRootComponent {
	private static string GUI_PATH = "Divine/MapStarPanel";
	private static int FIRST_STAR_ID = 101;
	public GameObject preReward;
	public DivinePropView propView;
	public GameObject mapSprite;
	public UILabel titleLabel;
	public GameObject[] starNodes_;
	public UILabel dropTxt;
	public UIGrid grid;
	private SignMapNodes mapNodes_;
	private int signId_;
	private List<GameObject> nodes_ = new List<GameObject>();
	private bool isOpenAll;

	public static MapStarController Create(int signId) {
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		MapStarController controller = go.GetComponent<MapStarController>();
		// propView comes from the same root object and must be set before Init, which calls
		// Refresh on it.
		controller.propView = go.GetComponent<DivinePropView>();
		controller.Init(signId);
		return controller;	
	}

	public void Init(int signId) {
		SetSignId(signId);
		SignConfig signConfig = DivineManager.GetInstance().GetSign(signId);
		propView.Refresh(signId);
		
		// The map prefab path is "Divine/Sign_" plus the sign id, so each sign needs its own
		// prefab.
		GameObject tmp = (GameObject)Instantiate(Resources.Load(GetMapPrefab(signConfig.GetSignId())));
		NGUIUtility.SetParent(tmp, gameObject);
		mapNodes_ = tmp.GetComponent<SignMapNodes>();
		int playerSignid = PlayerInfo.GetInstance().GetSignId();
		int playerStarId = PlayerInfo.GetInstance().GetStarId();

		// Every star of a sign earlier than the player's sign is open.
		if (signId < playerSignid) {
			isOpenAll = true;
		}

		// GetStars returns null for a sign without stars, so the loop needs at least one star
		// configured for this sign.
		List<StarConfig> stars = DivineManager.GetInstance().GetStars(signId);
		int i = 0;
		foreach (StarConfig config in stars) {
			if (isOpenAll) {
				config.SetFightType();
			} else {
				// Otherwise the player's current star and every later one are marked locked, and
				// only earlier stars become fight nodes.
				if (config.GetStarId() >= playerStarId) {
					config.SetLockType();
				} else {
					config.SetFightType();
				}
			}
			CreateNode(config, i);
			i++;
		}
		
		InitDropReward();

	}

	/// <summary>
	/// index is the star's position in its sign's list and picks the same slot in the prefab's node
	/// arrays, so each map prefab needs one node per star.
	/// </summary>
	public void CreateNode(StarConfig node, int index) {
		GameObject tmp;
		if (node.GetNodeType() == DivineMapNodeType.fight) {
			tmp = mapNodes_.GetPasNode(index);
			tmp.SetActive(true);
			mapNodes_.GetNorNode(index).SetActive(false);
		} else {
			tmp = mapNodes_.GetNorNode(index);
			tmp.SetActive(true);
			mapNodes_.GetPasNode(index).SetActive(false);
		}

		// For a reached star other than the first, a passed line is lit at slot index minus 2,
		// with index 2 and below using slot 0; a star at index 5 lights passLines[3].
		if ((PlayerInfo.GetInstance().GetStarId() >= node.GetStarId())&&(GlobalConfig.CalStarIndex(node.GetStarId()) != 1)) {
			if (GlobalConfig.CalStarIndex(node.GetStarId()) <= 2) {
				mapNodes_.GetPasLine(0).SetActive(true);
			} else {
				mapNodes_.GetPasLine(GlobalConfig.CalStarIndex(node.GetStarId())-2).SetActive(true);
			}

		} else {

			if (GlobalConfig.CalStarIndex(node.GetStarId()) <= 1) {
				if (node.GetNodeType() == DivineMapNodeType.fight) {
					mapNodes_.GetNorLine(0).SetActive(false);
				} else {
					mapNodes_.GetNorLine(0).SetActive(true);
				}
			} else {
				mapNodes_.GetNorLine(GlobalConfig.CalStarIndex(node.GetStarId())-2).SetActive(true);
			}
		}
		// The node's parent is renamed to "StarNode_<id>" so OnSelectNode can find the star by
		// name.
		tmp.transform.parent.name = node.GetGameObjectId();
	}

	public void OnClose() {
		EndWithMask();
	}

	public void OnSelectNode(GameObject levelNode) {
		StarConfig config = DivineManager.GetInstance().GetStarWithGameObjectId(levelNode.name);
		// Earlier stars only show a tip and later stars a locked tip; the player's current star
		// opens BossStarController for boss levels and StarPublicController for the rest.
		if (config.GetStarId() < PlayerInfo.GetInstance().GetStarId()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_success.ToString()));
			return;
		}
		if (config.GetStarId() > PlayerInfo.GetInstance().GetStarId()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_level.ToString()));
			return;
		}
		if (config.GetLevelType() != LevelType.boss) {
			StarPublicController.Create(config, config.GetLevelType());
		} else {
			BossStarController.Create(config);
		}
	}

	public string GetMapPrefab(int signId) {
		string path = "Divine/Sign_" + signId;
		return path;
	}

	public void SetSignId(int val) {
		signId_ = val;
	}

	private void OnClearNodes() {
		foreach (GameObject item in nodes_) {
			Destroy(item);
		}
	}

	private void InitDropReward() {
		dropTxt.text = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_random_drop_name.ToString());
		Dictionary<KnapsackType, KnapsackItem> config = new Dictionary<KnapsackType, KnapsackItem>();
		config = DivineManager.GetInstance().GetCurStarTotalReward(signId_);
		// A sign without rewards creates no items and leaves the grid unpositioned.
		if (config.Count == 0) {
			return;
		}
		foreach (KnapsackItem item in config.Values) {
			KnapsackListItemController itemController = KnapsackListItemController.CreateWithPrefab(item, preReward, grid.gameObject);
			itemController.gameObject.SetActive(true);
			itemController.ActiveNameLabel(false);
		}
		grid.Reposition();
	}
}
