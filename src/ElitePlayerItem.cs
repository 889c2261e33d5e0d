/*
 * Shows one party member slot with name, icon, level and, for player entries, a star badge, and
 * lets the player drag one slot onto another to swap them. Dragging spawns a floating copy that
 * follows the touch. On release, the code raycasts the GUI layer for another player slot and asks
 * the shared EliteStoryController to exchange the two members. Non-player entries ignore both
 * press and drag, and every handler reads abilityInfo_, so Init must run before any input.
 */
using UnityEngine;

public class ElitePlayerItem : ListItemController
{
    public Transform iconTrans;
    public Transform nameTrans;
    public GameObject starPoint;
    public UILabel levelTxt;

    public GameObject preDragObject; 

    GameObject starObject_;
    int index_;
    AbilityInfo abilityInfo_;
    EliteStoryController eliteStoryController_;
    /// <summary>
    /// Set on the first drag event and cleared on release, so it is non-null only during a drag;
    /// OnPress uses it to tell a drag-release from a tap.
    /// </summary>
    GameObject  dragObject_;

    public static ElitePlayerItem Create(GameObject prePlayerItem,EliteStoryController eliteStoryController,Transform parent,int index,AbilityInfo abilityInfo)
    {
        GameObject obj = HTUtility.BuildPrefab(prePlayerItem,parent);

        ElitePlayerItem eliteItem = obj.GetComponent<ElitePlayerItem>();
        eliteItem.Init(eliteStoryController,index,abilityInfo);

        return eliteItem;
    }

    public void Init(EliteStoryController eliteStoryController,int index,AbilityInfo abilityInfo)
    {
        index_ = index;
        abilityInfo_ = abilityInfo;
        eliteStoryController_ = eliteStoryController;
	bool monsterSide = abilityInfo_.GetInfoType() == AbilityInfoType.storyEnemy;

        NameIconHelper helper = new NameIconHelper();

        helper.SetName(abilityInfo_.GetName(), abilityInfo_.GetStar(), nameTrans, monsterSide);
        NGUIUtility.SetPlayerIcon(iconTrans,abilityInfo_.GetIcon(), false);


        levelTxt.text =  abilityInfo_.GetLevel().ToString();
 
        // Only player members get a star badge; other types show name, icon and level only.
        if ( abilityInfo_.GetInfoType() ==  AbilityInfoType.player)
            AddStar(abilityInfo_.GetStar());
    }

    public int GetIndex()
    {
        return index_;
    }

    public void OnPress(bool isDown)
    {
        if (abilityInfo_.GetInfoType() != AbilityInfoType.player)
            return;

        // Only the release is handled; the press-down itself does nothing.
        if (isDown == true) return;

            BJDebug.Log("isDown now " + isDown);

            Camera cam = UIManager.GetInstance().camera2D;
            Ray ray = cam.ScreenPointToRay(UICamera.lastTouchPosition);

            // The mask keeps only the layer named "gui", e.g. layer 8 gives 1 << 8 = 256.
            // RaycastAll returns hits in no set order, so with overlapping slots the first
            // qualifying hit in the array wins.
            RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, 1 << LayerMask.NameToLayer("gui"));
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject != gameObject && hit.collider.gameObject.GetComponent<ElitePlayerItem>())
                {
                    ElitePlayerItem item =  hit.collider.gameObject.GetComponent<ElitePlayerItem>();
                    if (item.abilityInfo_.GetInfoType() != AbilityInfoType.player)
                        continue;

                    PlayerAbilityInfo playerAbilityInfo = (PlayerAbilityInfo )item.GetAbilityInfo();

                    if (playerAbilityInfo.GetInfoType() != AbilityInfoType.player)
                        continue;

                    // The target must be registered with the controller; the loop stops after the
                    // first swap.
                    if (item != this && eliteStoryController_.Exist(playerAbilityInfo))
                    {
                        eliteStoryController_.ExchangeMember((PlayerAbilityInfo)abilityInfo_, playerAbilityInfo);
                        break;

                    }
                }
            }

            // Refreshes only after a real drag, so a plain tap leaves the layout untouched.
            if (dragObject_ != null)
            {
                eliteStoryController_.RefreshSelectPlayers();
            }

            dragObject_ = null;
    }

    public  void OnDrag(Vector2 delta)
    {
        if (abilityInfo_.GetInfoType() != AbilityInfoType.player)
            return;

        if (dragObject_ == null)
        {
            // Created once per drag and reused for every later delta until release clears the
            // reference.
            dragObject_ = EliteDragPlayerItem.Create(preDragObject,transform,abilityInfo_).gameObject;
        }
    
     
        Camera cam = UIManager.GetInstance().camera2D;
        Vector3 touchPosition = cam.ScreenToWorldPoint(UICamera.lastTouchPosition);

        dragObject_.transform.position = touchPosition;
	dragObject_.transform.localPosition = NGUIUtility.GetRefineVec(dragObject_.transform.localPosition, Vector3Flag.z, -10);
    }

    public AbilityInfo GetAbilityInfo()
    {
        return abilityInfo_;
    }



    void AddStar(int star)
    {
        if (starObject_ != null)
        {
            // Destroy is deferred to the end of the frame, so the old badge is unparented first to
            // leave starPoint at once.
            starObject_.transform.parent = null;
            Destroy(starObject_);
        }

        starObject_ = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
        NGUIUtility.SetParent(starObject_, starPoint);
    }
}
