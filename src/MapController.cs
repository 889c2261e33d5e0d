/*
 * Drives the scrollable story chapter map. InitData works out horizontal scroll bounds from the
 * map sprite width and the screen width. It marks each chapter as cleared, current or locked
 * against the player's chapter id, and builds nodes and paths for the cleared and current ones.
 * When a new node is due, the current chapter is skipped there and revealed later by a coroutine.
 * NextFrame slides the map to the current node, and on completion FinishAnim sets isLock_, which
 * enables drag scrolling with inertia in Update. A non-blocking request then fetches chapter
 * occupancy, which RefreshSocietyLogoUI shows as society logos on nodes held in mapNodeMap_.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;

public class MapController : UIRootComponent{
	private const string GUI_PATH = "GUI/Transcript/MapController";
	private const string ELITE_ICON = "elite_btn_play";
	private const string ELITE_BG = "jyfb_biaoti";
	private const int FIRST_CHAPTER_ID = 100;
	
	/// <summary>
	/// Inspector pairing of a chapter id with a GameObject; GetPreEliteNode returns the GameObject
	/// for a given id.
	/// </summary>
	[System.Serializable]
	public class EliteNodePair {
		public int id;
		public GameObject preNode;
	}
	
	public ImageWordsShift backWords;
	
    public GameObject mapLayer;
    public GameObject nodeHolder;
    public UISprite mapSprite;
	public Transform eliteSprite;
	public Transform eliteTitleSprite;
	public Transform treasureLabel;
	/// <summary>
	/// Indexed by the chapter's GetIndex(); mapPaths[i - 1] is the path leading into the chapter at
	/// index i, so the first chapter has no path.
	/// </summary>
	public Transform[] mapNodePos;
	public MapPathController[] mapPaths;
	public EliteNodePair[] preEliteNodeObjects;
	public Transform eliteLabelTrans;
	public float startAnimTime = 0.6f;
	public float startPosX;
	public GameObject eliteEnterBtn;
	public Transform occupyTrans;
	public TreasureAnim treasureAnim;
	
	/// <summary>
	/// Horizontal velocity in world units per second: OnDrag adds to it, and Update applies it and
	/// lets it decay.
	/// </summary>
	private float moveSpeedX_;
	private Chapter lastNode_;
	
	private float minX_;
	private float maxX_;
	
	private Camera camera_;
	
	/// <summary>
	/// Set by OnDrag and cleared at the end of OnClick, so a touch that ends a drag is not
	/// forwarded as a node click.
	/// </summary>
	private bool isDraging_;
	/// <summary>
	/// True while the map accepts scrolling; only FinishAnim sets it, after the opening slide, and
	/// Init and OnClose clear it.
	/// </summary>
	private bool isLock_;
	private float movingSmooth_ = 0.015f;
	
	/// <summary>
	/// Target x of the opening slide: the negative of the current node's local x, so the layer
	/// moves that node to x = 0 in its parent.
	/// </summary>
	private float animOverPosX_;

	private ChatWidgetController chatWidgetController_;

	/// <summary>
	/// Chapter id to node; CreateNode fills it, and the logo and red-point refreshes read it.
	/// </summary>
	private Dictionary<int, MapNodeController> mapNodeMap_ = new Dictionary<int, MapNodeController> ();

	/// <summary>
	/// A null value means the chapter is listed in the occupancy reply with no society.
	/// </summary>
	private Dictionary<int, SocietyInfo> societyInfoMap_ = new Dictionary<int, SocietyInfo>();

    public static MapController Create () {
        GameObject root = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
        MapController controller = root.GetComponent<MapController>();
        controller.Init();
        return controller;
    }
	
    public void Init () {
		// While the guide runs, this screen is pushed onto the navigator stack.
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(this.gameObject);
		}
		backWords.Refresh();
		NGUIUtility.SetSprite(ELITE_ICON, eliteSprite);
		NGUIUtility.SetSprite(ELITE_BG, eliteTitleSprite);

		this.isLock_ = false;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("elite_story_enemies_name"), eliteLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_treasure"), treasureLabel);
		GUIHelpManager.GetInstance().SetMapController(this);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_society_occupy_name.ToString()), occupyTrans);
		InitData();
    }
	
    public void InitData () {
		AudioManager.GetInstance().PlayStoryMusic();
		camera_ = UIManager.GetInstance().GetUICamera().camera;
		float width = mapSprite.width;
		// widthDelta is half the gap between the map width and the screen width in UI units. For a
		// 2000-wide map on a 1280-pixel screen at scale 1, widthDelta = 360, so minX_ = -1640 and
		// maxX_ = -360.
		float widthDelta = Mathf.Abs(width - camera_.pixelWidth / UIManager.GetInstance().GetScale()) / 2;
		BJDebug.Log("width = " + width);
		BJDebug.Log("widthDelta = " + widthDelta);
		minX_ = -Mathf.Abs(width - widthDelta);
		maxX_ = -widthDelta;

		int chapterId = PlayerInfo.GetInstance().GetChapterId();
		// The elite entry shows once the player reaches the configured level, or whenever
		// isFunctionShow is set.
		eliteEnterBtn.SetActive (PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.eliteStoryEnterLevel ||
		                         GlobalConfigManager.isFunctionShow);
		List<Chapter> chaptersAll = new List<Chapter>();
		Dictionary<int, Chapter> chapters = TranscriptManager.GetInstance().GetChapters();
		// Keys below the player's chapter id are cleared, the equal key is the playable chapter
		// and becomes lastNode_, and higher keys are locked and get no node at all.
		foreach (KeyValuePair<int, Chapter> item in chapters) {
			Chapter chapter = item.Value;
			if (item.Key < chapterId) {
				chapter.SetClearedType();
				chaptersAll.Add(chapter);
			} else if (item.Key == chapterId) {
				chapter.SetFightType();
				chaptersAll.Add(chapter);
				lastNode_ = chapter;
			} else {
				chapter.SetLockType();
			}
		}
		
		// All paths are hidden first; CreatePath shows again only those leading into chapters that
		// get built.
		foreach(MapPathController path in mapPaths) {
			path.Unactive();
		}
		
		// A running guide forces the new-node reveal.
		if (GuideManager.GetInstance().IsWorking()) {
			SessionManager.GetInstance().SetOpenNode(true);
		}
		
		foreach(Chapter chapter in chaptersAll) {
			// During a reveal the current chapter is left out here and built by OpenNewNodeStep
			// with animation instead.
			if (SessionManager.GetInstance().IsOpenNode() && lastNode_ == chapter) {
				continue;
			}
			CreateNode(chapter, false);
			CreatePath(chapter, false);
		}
		
		// If no chapter matched the player's chapter id, the slide targets GetLastChapter instead.
		if (lastNode_ == null) {
			lastNode_ = TranscriptManager.GetInstance().GetLastChapter();
		}
		if (lastNode_ != null) {
			animOverPosX_ = -mapNodePos[lastNode_.GetIndex()].transform.localPosition.x;
		}
		// The layer starts at startPosX; NextFrame tweens it from there to animOverPosX_.
		mapLayer.transform.localPosition = NGUIUtility.GetRefineVec (mapLayer.transform.localPosition,
		                                                             Vector3Flag.x,
		                                                             startPosX);
		//new node logic
		if (SessionManager.GetInstance().IsOpenNode()) {
			// The flag is cleared before the reveal starts, so the reveal plays once per opening.
			SessionManager.GetInstance().SetOpenNode(false);
			OpenNewNode();
		}

		// The chat widget is registered on UIManager here; OnClose unregisters and ends it.
		chatWidgetController_ = ChatWidgetController.Create(0);
		UIManager.GetInstance().chatWidget_ = chatWidgetController_;
    }

	private void RequestOccupyInfo() {
		BJDebug.Log(".RequestOccupyInfo..");
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_INFO_IN_MAP, new CSharpCallbackFun(RequestOccupyInfoSuccess));
		command.SetIsBlock (false);

		SocketManager.GetInstance().Send(command);
	}

	private void RequestOccupyInfoSuccess(JsonValue jsonData) {
		//update occupy info
		societyInfoMap_.Clear();
		JsonValue chapterOccupyInfoArray = jsonData.Get("chapterOccupyInfo");
		for(int i = 0; i < chapterOccupyInfoArray.GetLength(); i++){
			int chapterId = chapterOccupyInfoArray.Get(i).Get("chapterId").GetInt();
			if(chapterOccupyInfoArray.Get(i).Get("societyInfo") != null){
				SocietyInfo info = new SocietyInfo();
				info.Init(chapterOccupyInfoArray.Get(i).Get("societyInfo"));
				societyInfoMap_[chapterId] = info;
			}else{
				societyInfoMap_[chapterId] = null;
			}
		}

		RefreshSocietyLogoUI ();
	}

	private void RefreshSocietyLogoUI(){
		foreach(int chapterId in societyInfoMap_.Keys){
			// Chapters with no built node, such as locked ones, are skipped.
			if(mapNodeMap_.ContainsKey(chapterId)){
				MapNodeController node = mapNodeMap_[chapterId];
				if(node != null){
					node.SetSocietyLogo(societyInfoMap_[chapterId]);
				}
			}
		}
		
	}

	/// <summary>
	/// Runs the opening slide, then fetches occupancy and refreshes the treasure red points without
	/// waiting for the slide to finish.
	/// </summary>
	public override void NextFrame() {
        Vector3 pos = mapLayer.transform.localPosition;
        pos.x = animOverPosX_;
        HOTween.To (mapLayer.transform, startAnimTime,
						new TweenParms()
                          .Prop("localPosition", pos)
                          .OnComplete(this.FinishAnim)).Play();

		RequestOccupyInfo();

		RefreshStoryTreasureInfo ();
    }

	public override void OnResume()
	{
		base.OnResume ();
		RefreshStoryTreasureInfo();
	}

	public void RefreshStoryTreasureInfo ()
	{
		foreach (MapNodeController node in mapNodeMap_.Values) {
			// A node's red point shows when IsReceiveStoryTreasure is true for its chapter;
			// OnResume repeats this after returning from another screen.
			node.SetRedPoint (TranscriptManager.GetInstance ().IsReceiveStoryTreasure (node.GetData ().GetChapterId ()));
		}
	}

	public void FinishAnim() {
		this.isLock_ = true;
	}

    /// <summary>
    /// Until FinishAnim sets isLock_, the layer does not move. Each frame keeps 1 - 6·deltaTime of
    /// the speed: at 60 fps that is 0.9 per frame, or about 0.0018 of the speed after one second.
    /// The move uses world position, while UpdateBound clamps local position.
    /// </summary>
    public void Update() {
		if (!isLock_) {
			return;
		}
        Vector3 pos = mapLayer.transform.position;
        pos.x += moveSpeedX_ * Time.deltaTime;
        mapLayer.transform.position = pos;
		moveSpeedX_ *= 1 - Time.deltaTime * 6;
		UpdateBound();
    }
	
    private void OpenNewNode() {
        StartCoroutine(OpenNewNodeStep());
    }

    IEnumerator OpenNewNodeStep() {
        // Waits 0.5 s, animates the path into the new chapter, waits 1 s more only if that path
        // exists (index > 0), then builds the node with its reveal animation.
        yield return new WaitForSeconds(0.5f);
        CreatePath(lastNode_, true);
        if (lastNode_.GetIndex() > 0) {
            yield return new WaitForSeconds(1f);
        }
        OpenNewNodeCallback();
    }

	private void OpenNewNodeCallback() {
		CreateNode(lastNode_, true);
	}
	
    public void OnClick() {
        // Raycasts the gui layer at the last touch and forwards OnClick to the first hit that is
        // not the map's own collider.
        Ray ray = camera_.ScreenPointToRay(UICamera.lastTouchPosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui"));
        foreach (RaycastHit hit in hits) {
            if (hit.collider.gameObject != this.gameObject) {
                SendSelectNode(hit.collider.gameObject);
                break;
            }
        }
        // Reset after forwarding, so the next plain tap gets through.
        isDraging_ = false;
    }

    private void SendSelectNode(GameObject target) {
        if (isDraging_) {
            return;
        }
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

	public void OnDrag(Vector2 delta) {
		// Scales the drag delta by movingSmooth_: a 100-pixel drag adds 1.5 to the speed.
		moveSpeedX_ +=  delta.x * movingSmooth_;
        isDraging_ = true;
	}

    private void UpdateBound() {
        if (mapLayer.transform.localPosition.x > maxX_) {
			// Zeroing the speed at either edge stops any remaining inertia from pushing against
			// the bound.
			moveSpeedX_ = 0;
            mapLayer.transform.localPosition = NGUIUtility.GetRefineVec (mapLayer.transform.localPosition,
			                                                             Vector3Flag.x,
			                                                             maxX_);
		}
        if (mapLayer.transform.localPosition.x < minX_) {
			moveSpeedX_ = 0;
            mapLayer.transform.localPosition = NGUIUtility.GetRefineVec (mapLayer.transform.localPosition,
			                                                             Vector3Flag.x, 
			                                                             minX_);
		}
    }
	
	public override void BackEnd ()
	{
		OnClose();
	}

    /// <summary>
    /// Turns scrolling off, slides the layer back to startPosX, calls End when the tween completes,
    /// and releases the chat widget.
    /// </summary>
    public void OnClose() {
		this.isLock_ = false;
		AudioManager.GetInstance().PlayMainMusic();
        Vector3 pos = mapLayer.transform.localPosition;
        pos.x = startPosX;
        HOTween.To (mapLayer.transform, startAnimTime,
                          new TweenParms()
                          .Prop("localPosition", pos)
                          .OnComplete(this.End)).Play();
		if (chatWidgetController_ != null) {
			UIManager.GetInstance().chatWidget_ = null;
			chatWidgetController_.End();
		}
    }
	
	public void OnTreasure() {
		// Below the configured level, a tip with that level is shown and the treasure screen stays
		// closed.
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfTreasure) {
			WeakTipController.Create(
				System.String.Format(LanguageManager.GetInstance().GetText("dialog_treasure_no_enough_level"), GlobalConfigManager.BaseLevelOfTreasure));
			return;
		}
		TreasureController.Create(this);
	}
	
	public void OnEliteStory() {
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.eliteStoryEnterLevel) {
			WeakTipController.Create(
				System.String.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), 
				                     GlobalConfigManager.eliteStoryEnterLevel, 
				                     LanguageManager.GetInstance().GetText("elite_story_enemies_name")));
			return;
		}
		EliteSelectController.Create();
	}
	
	public MapStoryController OpenHistory(int chapterId) {
		MapStoryController ctrl = OnSelectNodeByChapterId(chapterId);
		return ctrl;
	}
	
	public MapStoryController OnSelectNodeByChapterId(int chapterId) {
		return MapStoryController.Create(chapterId, GetPreEliteNode(chapterId));
	}
	
	public void OnSelectFirstNode() {
		// Opens the first chapter directly; during the guide, its story panel is pushed onto the
		// navigator.
		GameObject mapStoryCtrl = MapStoryController.Create(FIRST_CHAPTER_ID, GetPreEliteNode(FIRST_CHAPTER_ID)).gameObject;
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(mapStoryCtrl);
		}
	}

    public void OnSelectNode(ListItemController item) {
		MapNodeController node = (MapNodeController)item;
		OnSelectNodeByChapterId(node.GetData().GetChapterId());
    }
	
	/// <summary>
	/// Places the node at mapNodePos[index]; a later call for the same chapter id replaces the
	/// stored entry.
	/// </summary>
	public void CreateNode(Chapter node, bool isNewNode) {
		MapNodeController chapter = MapNodeController.Create(
			node, 
			this.OnSelectNode, 
			nodeHolder, 
			mapNodePos[node.GetIndex()].transform.localPosition,
			isNewNode,
			this);

		mapNodeMap_ [node.GetChapterId ()] = chapter;
	}
	
	/// <summary>
	/// With isNewNode the path plays its reveal animation; without it the path just shows.
	/// </summary>
	public void CreatePath(Chapter node, bool isNewNode) {
	    int index = node.GetIndex();
		if (index > 0) {
			if (!isNewNode) {
				mapPaths[index - 1].Display();
			} else {
				mapPaths[index - 1].DoAnim();
			}
		}
	}

	public void PlayTreasureGame(JsonValue json) {
		StartCoroutine(DelayPlayTreasureBattle(json));
	}

	IEnumerator DelayPlayTreasureBattle(JsonValue json) {
		// Yielding a plain value in a Unity coroutine waits one frame; the value 2 itself has no
		// effect.
		yield return 2;
		treasureAnim.gameObject.SetActive(true);
		treasureAnim.DoAnim();
		// Polls once a frame until the treasure animation ends, then loads the battle scene named
		// by battleInfo.scene.
		while(!treasureAnim.IsFinish()){
			yield return 2;
		}
		BJDebug.LogCR("DelayPlayTreasureBattle json is " + MiniJson.JsonUtility.ToString(json));
		string sceneName = BattleSceneFactory.GetSceneName(json.Get("battleInfo").Get("scene").GetInt());
		BattleScene scene = new BattleScene(json, sceneName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}
	
	/// <summary>
	/// Linear search over the inspector pairs; returns null when no pair has the chapter id.
	/// </summary>
	public GameObject GetPreEliteNode(int chapterId) {
		foreach (EliteNodePair item in preEliteNodeObjects) {
			if (item.id == chapterId) {
				return item.preNode;
			}
		}
		return null;
	}

	public void OnOccupyInfo (){
		StoryOccupyInfoController.Create();
	}
}
