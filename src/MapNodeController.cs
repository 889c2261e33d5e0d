/*
 * One chapter button on the story map. Create instantiates the node prefab, parents it under the
 * holder at the given position, and stores the owning MapController. Init then builds the numbered
 * name and picks flag and elite-status sprites from the chapter state, and for a newly opened
 * chapter it plays a reveal sequence. Drags on the node are passed to MapController so scrolling
 * still works over nodes. MapController later calls SetSocietyLogo and SetRedPoint once occupancy
 * and treasure data are known.
 */
using UnityEngine;
using Holoville.HOTween;

public class MapNodeController : ListItemController{
	private const string GUI_PATH = "GUI/Transcript/ChapterNode";
	private const string FIGHT_SPRITE_NAME = "chapter_play_enable";
	private const string CLEARED_SPRITE_NAME = "chapter_play_win";
	private const string PLAYING_ELITE_SPRITE_NAME = "elite_playing";
	private const string PASS_ELITE_SPRITE_NAME = "elite_pass";
	private const string LOCK_ELITE_SPRITE_NAME = "elite_lock";
	private const string NO_ELITE_SPRITE_NAME = "elite_no";
	private const string STORY_PREFIX_NAME = "story_";
	
	public UISprite flagSprite;
	public UISprite traySprite;
    public UISprite statusSprite;
    public UILabel nameLabel;

	public UITexture logoForSociety;
	public GameObject redPointObj;
	
	private Chapter item_;
	private MapController rootPanel_;
	
	public static MapNodeController Create (Chapter chapter, ListItemController.ListDelegate callback, GameObject parent, Vector3 localPos, bool isNewNode, MapController rootPanel) {
		GameObject root = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
	    NGUIUtility.SetParent(root, parent);
		// A fixed z of -1 is used for every node, whatever z the position passed in has.
		root.transform.localPosition = new Vector3(localPos.x, localPos.y, -1f);
        MapNodeController controller = root.GetComponent<MapNodeController>();
		controller.rootPanel_ = rootPanel;
        controller.Init(chapter, callback, isNewNode);
        return controller;
	}
	
	public void Init (Chapter chapter, ListItemController.ListDelegate callback, bool isNewNode)
	{
		logoForSociety.gameObject.SetActive (false);
		item_ = chapter;
        // callback_ is inherited from ListItemController; MapController passes its OnSelectNode.
        callback_ = callback;
		
		string name = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(item_.GetChapterId()));
		// The number shown is index + 1, padded to two digits: index 4 gives "05 name" and index
		// 11 gives "12 name".
		if (item_.GetIndex() + 1 < 10) {
			name = "0" + (item_.GetIndex() + 1) + " " + name;
		} else {
			name = (item_.GetIndex() + 1) + " " + name;
		}
		nameLabel.text = name;
		// A fight node hides the status sprite, and a cleared node gets an elite status. A locked
		// node keeps whatever the prefab shows.
		if (item_.IsFight()) {
			NGUIUtility.SetSprite(FIGHT_SPRITE_NAME, flagSprite.transform, true);
			statusSprite.gameObject.SetActive(false);
		} else if (item_.IsCleared()) {
			NGUIUtility.SetSprite(CLEARED_SPRITE_NAME, flagSprite.transform, true);
			// Order of checks: an unlocked elite story shows as playing or passed, then a chapter
			// with no elite story, and otherwise locked.
			if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(item_.GetChapterId())) {
				if (EliteStoryManager.GetInstance().IsFighting(item_.GetChapterId())) {
					NGUIUtility.SetSprite(PLAYING_ELITE_SPRITE_NAME, statusSprite.transform);
				} else {
					NGUIUtility.SetSprite(PASS_ELITE_SPRITE_NAME, statusSprite.transform);				
				}
			} else if (EliteStoryManager.GetInstance().IsNoEliteStory(item_.GetChapterId())) {
				NGUIUtility.SetSprite(NO_ELITE_SPRITE_NAME, statusSprite.transform);
			} else {
				NGUIUtility.SetSprite(LOCK_ELITE_SPRITE_NAME, statusSprite.transform);
			}
		}

		// The reveal fades the tray and then the flag to white. The flag starts raised by 80% of
		// its y (y 50 becomes 90) and drops back with EaseInBack. It then squashes to 90% height
		// and back in a two-loop yoyo, and the name fades in last; each step starts when the one
		// before ends.
		if (isNewNode) {
			flagSprite.alpha = 0f;
			traySprite.alpha = 0f;
			// The colour is captured before alpha is zeroed, so the last tween brings back the
			// label's original colour, alpha included.
			Color nameLabelColor = nameLabel.color;
			nameLabel.alpha = 0f;
			Vector3 flagPos = flagSprite.transform.localPosition;
			flagSprite.transform.localPosition = new Vector3(flagPos.x,
			                                                 flagPos.y + flagPos.y * 0.8f,
			                                                 flagPos.z);

			Vector3 flagScale = flagSprite.transform.localScale;
			Sequence seq = new Sequence();
			seq.Append(
				HOTween.To (this.traySprite, 0.3f,
				new TweenParms()
				.Prop("color", Color.white))
				);
            seq.Append (
				HOTween.To (this.flagSprite, 0.3f, 
				new TweenParms()
				.Prop("color", Color.white))
				);
			seq.Append ( 
				HOTween.To (this.flagSprite.transform, 0.3f, 
                 new TweenParms()
                  .Prop("localPosition", flagPos)
                  .Ease(EaseType.EaseInBack))
				);
            seq.Append( 
				HOTween.To (this.flagSprite.transform, 0.3f, 
                 new TweenParms()
					.Prop("localScale", new Vector3(flagScale.x, flagScale.y * 0.9f, flagScale.z))
					.Loops(2, LoopType.Yoyo))
				  );
            seq.Append (
				HOTween.To (this.nameLabel, 0.8f, 
                    new TweenParms()
                    .Prop ("color", nameLabelColor))
				   );
			 seq.Play ();
		}
	}

	public void SetSocietyLogo(SocietyInfo info){
		if (info != null) {
			SailPartType badgePart = SailFactory.GetInstance ().GetBadgePart (info.GetSocietyLogoID ());
			if (badgePart != null) {
				this.logoForSociety.gameObject.SetActive (true);
				// A found badge replaces the status sprite; a null info or an unknown logo id
				// leaves the node unchanged.
				statusSprite.gameObject.SetActive (false);
				this.logoForSociety.mainTexture = Resources.Load (badgePart.texturePath_) as Texture;
			}
		}
	}
	
	public Chapter GetData() {
		return item_;
	}

	void OnDrag( Vector2 delta ){
		// Checks that a root panel is set before forwarding the drag.
		if(rootPanel_){
			rootPanel_.OnDrag(delta);
		}
	}

	public void SetRedPoint (bool state)
	{
		redPointObj.SetActive (state);
	}
}
