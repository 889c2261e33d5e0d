/*
 * Builds the 3D deck scene. InitDeck sets up the player's own deck and InitFriendDeck a friend's.
 * RefreshShip places the ship model under shipParentObj. Up to five sailors plus a captain model
 * are spawned at random points inside a fixed rectangle. The pet model follows friend peep mode.
 * Each frame, Update re-enables the ship collider when the UI allows touching it. Once
 * lastCreateTime_ is non-zero, it also spawns passing ships and sometimes a pet. It also removes
 * or creates Halloween objects depending on the event window.
 */
using UnityEngine;
using MiniJson;
using SystemDelegate;
using System.Collections;
using System.Collections.Generic;

public class DeckController : MonoBehaviour
{
    private const float OTHER_SHIP_CREATE = 60f;

    public GameObject boyObj; //待创建模型
    public GameObject girlObj; //待创建模型
    public GameObject shipParentObj; //船舶父节点
    public GameObject preOtherShipObj;
    public GameObject preHalloweenSailor;
    public GameObject preHalloweenShip;
    public Transform shipModel;
    public Transform sailorModel;
    public Transform sailorPreObj;
    public DeckPetController petController;
    public GameObject currencyPetNode;

    //创建时间表
    private long lastCreateTime_;
    /// <summary>
    /// Set only by InitDeck, so Update recreates Halloween objects on the player's own deck but not
    /// on a friend's.
    /// </summary>
    private bool isHalloween_;
    //模型容器
    private WarShipInfo warshipInfo_;
    private ShipBehaviour shipController_;
    private Scheduler otherShipScheduler_;
    private GameObject halloweenSailor_;
    private GameObject halloweenShip_;
    private Transform shipTrans_;
    /// <summary>
    /// Local X and Z bounds used by CreateModel for random sailor positions.
    /// </summary>
    private float min_x = -396f;
    private float mac_x = -382f;
    private float min_z = 282.524f;
    private float mac_z = 291.8393f;

    /// <summary>
    /// The list obtained from the ship info. InitSaiorInfo removes the sailors it picks from it.
    /// </summary>
    private List<SailorInfo> sailors_;
    /// <summary>
    /// Chosen sailors keyed by sailor ID, so the same ID appears once.
    /// </summary>
    private Dictionary<long, SailorInfo> sailorInfoMap_ = new Dictionary<long, SailorInfo>();

    /// <summary>
    /// Scale used for cloth IDs 2, 4 and 6 in RefreshShip.
    /// </summary>
    private Vector3 clothScale_ = new Vector3(0.8f, 0.8f, 0.8f);

    private DeckOtherShipController guideShip_;
    private GameObject petPrefab_;

    public DeckController()
    {
    }

    public void InitDeck()
    {
        // The parent collider stays off until Update sees isCanTouchShip_.
        BoxCollider box = shipParentObj.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
        if (box != null)
        {
            box.enabled = false;
        }
        UIManager.GetInstance().Init3DCamera();
        //创建自己的船            
        StartCoroutine(RefreshShip());

        //初始化水手
        InitSaiorInfo();

        CreateSailorModel();

        SetShipScheduler();

        // A non-zero stamp enables the passing-ship check in Update. InitFriendDeck never sets it.
        lastCreateTime_ = GameManager.GetInstance().GetCurrentTime();

        CreateHalloweenCollectEnter();

        CreateCurbattlePet();

        petController.CreatePet();

        isHalloween_ = true;
    }

    public void InitFriendDeck()
    {
        // The friend deck uses the deck camera instead of the 3D camera.
        UIManager.GetInstance().EnableDeckCamera(true);
        UIManager.GetInstance().Enable3DCamera(false);
        //创建好友的船
        StartCoroutine(RefreshShip());
        //初始化水手
        InitSaiorInfo();

        //战斗的宠物
        CreateCurbattlePet();
        //创建水手模型
        CreateFriendSailorModel();
    }

    public void InitHalloween()
    {
        CreateCurbattlePet();
        petController.CreatePet();
    }

    public void CreateCurbattlePet()
    {
        // Clears the pet node first, so repeated calls replace the model instead of stacking
        // copies.
        PetOptionController.CleanChildren(currencyPetNode, true);
        if (!FriendManager.GetInstance().IsFriendPeepMode())
        {
            if (PetManager.GetInstance().IsHavePet())
            {
                MyPetInfo petInfo = PetManager.GetInstance().GetCurrentPet();
                if (petInfo != null)
                {
                    CreatePetModel(petInfo.GetPetID());
                }
            }
        }
        else
        {
            if (PetManager.GetInstance().IsFriendHavePet())
            {
                CreatePetModel(PetManager.GetInstance().GetFriendFightPet());
            }
        }
    }

    private void CreatePetModel(int petId)
    {
        // No model is added when the factory has no prefab for this ID.
        petPrefab_ = PetFactoryImpl.GetPrefab(PetEffect.OutSide, petId);
        if (null == petPrefab_)
        {
            return;
        }
        NGUITools.AddChild(currencyPetNode, petPrefab_);
    }

    /// <summary>
    /// 刷新船
    /// </summary>
    /// <returns>The ship.</returns>
    public IEnumerator RefreshShip()
    {
        //等设置船完整
        yield return 5;

        // Destroys the earlier ship so a refresh replaces it.
        if (this.shipTrans_ != null)
        {
            GameObject.Destroy(shipTrans_.gameObject);
        }
        int clothId = 0;
        if (!FriendManager.GetInstance().IsFriendPeepMode())
        {
            this.warshipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
            clothId = WarShipManager.GetInstance().GetClothId();
            this.shipController_ = ShipFactory.GetInstance().BuildPlayerShip();
        }
        else
        {
            int warshipId = FriendManager.GetInstance().GetFriendPlayerInfo().GetSelectedWarShipId();
            this.warshipInfo_ = WarShipManager.GetInstance().GetSelectedFriendShipInfo(warshipId);
            clothId = FriendManager.GetInstance().GetFriendPlayerInfo().GetSelectedClothId();
            this.shipController_ = ShipFactory.GetInstance().BuildFriendShip();
        }

        this.shipTrans_ = shipController_.transform;

        BoxCollider box = shipController_.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
        if (box != null)
        {
            box.enabled = false;
        }
        shipTrans_.parent = this.shipParentObj.transform;
        // Placement rules: cloth 2 or 6 uses clothScale_. Cloth 4 also uses clothScale_ and moves
        // to (0, 0.09, 0). Any other non-zero cloth copies shipModel. Cloth 0 copies shipModel
        // except for warship ID 1, which sits at (0, 0.05, 0).
        if (clothId != 0)
        {
            shipTrans_.localPosition = shipModel.localPosition;
            if (clothId == 2 || clothId == 6 || clothId == 4)
            {
                shipTrans_.localScale = clothScale_;
            }
            else
            {
                shipTrans_.localScale = shipModel.localScale;
            }

            if (clothId == 4)
            {
                shipTrans_.localPosition = new Vector3(0f, 0.09f, 0f);
            }
        }
        else
        {
            if (warshipInfo_.GetId() == 1)
            {
                shipTrans_.localPosition = new Vector3(0f, 0.05f, 0f);
                shipTrans_.localScale = shipModel.localScale;
            }
            else
            {
                shipTrans_.localPosition = shipModel.localPosition;
                shipTrans_.localScale = shipModel.localScale;
            }
        }
        // Rotation always comes from shipModel, whatever branch set position and scale.
        shipTrans_.localRotation = shipModel.localRotation;

    }

    public void InitSaiorInfo()
    {
        if (!FriendManager.GetInstance().IsFriendPeepMode())
        {
            sailors_ = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
        }
        else
        {
            sailors_ = FriendManager.GetInstance().GetFriendPlayerInfo().GetCurShip().GetSailorList();
        }
        // With no sailors the map stays as it was.
        if (sailors_.Count == 0)
        {
            return;
        }
        // With more than five sailors, five are picked at random. Each pick is removed from
        // sailors_ so it can't repeat. Example: 8 sailors give 5 in the map and 3 left in
        // sailors_.
        int MAX_LENGHT = 5;
        if (sailors_.Count <= MAX_LENGHT)
        {
            foreach (SailorInfo info in sailors_)
            {
                sailorInfoMap_[info.GetID()] = info;
            }
        }
        else
        {
            for (int i = 0; i < MAX_LENGHT; i++)
            {
                int index = Random.Range(0, sailors_.Count);
                SailorInfo info = sailors_[index];
                sailorInfoMap_[info.GetID()] = info;
                sailors_.Remove(info);
            }
        }
    }

    public void CreateSailorModel()
    {
        // Each model is chosen by the icon of the token entry with the same sailor ID.
        foreach (SailorInfo info in sailorInfoMap_.Values)
        {
            SailorInfo tokenInfo = SailorTokenManager.GetInstance().GetSailorByID(info.GetID());
            GameObject preObj = SailorModelFactory.GetInstance().GetSailorModel(tokenInfo.GetIcon());
            CreateModel(preObj);
        }

        // One captain model follows the sailors: sex 2 uses girlObj, any other value uses boyObj.
        if (PlayerInfo.GetInstance().GetSex() == 2)
        {
            CreateModel(girlObj);
        }
        else
        {
            CreateModel(boyObj);
        }
    }

    public void CreateFriendSailorModel()
    {
        foreach (SailorInfo info in sailorInfoMap_.Values)
        {
            SailorInfo tokenInfo = SailorTokenManager.GetInstance().GetSailorByID(info.GetID());
            GameObject preObj = SailorModelFactory.GetInstance().GetSailorModel(tokenInfo.GetIcon());
            CreateModel(preObj);
        }

        // Same as CreateSailorModel, but the captain model follows the friend's sex.
        if (FriendManager.GetInstance().GetFriendPlayerInfo().GetSex() == 2)
        {
            CreateModel(girlObj);
        }
        else
        {
            CreateModel(boyObj);
        }
    }

    public void CreateModel(GameObject preSailorObj)
    {
        // Each model gets its own copy of sailorPreObj as a holder, placed beside shipParentObj.
        GameObject sailorObj = (GameObject)Instantiate(preSailorObj);
        GameObject sailorPreTemp = (GameObject)Instantiate(sailorPreObj.gameObject);
        sailorPreTemp.transform.parent = shipParentObj.transform.parent;
        sailorObj.transform.parent = sailorPreTemp.transform;
        sailorPreTemp.transform.localRotation = sailorPreObj.localRotation;
        sailorPreTemp.transform.localScale = sailorPreObj.localScale;
        // The holder keeps sailorPreObj's Y and gets a random X and Z inside the bounds. The
        // parent is set first, so these values are local to the new parent.
        sailorPreTemp.transform.localPosition = new Vector3(Random.Range(min_x, mac_x), sailorPreObj.localPosition.y, Random.Range(min_z, mac_z));
        sailorObj.transform.localPosition = sailorModel.localPosition;
        sailorObj.transform.localScale = sailorModel.localScale;
        sailorObj.transform.localRotation = sailorModel.localRotation;
    }

    public void CreateOtherShip()
    {
        // Resets the stamp that Update compares against.
        lastCreateTime_ = GameManager.GetInstance().GetCurrentTime();
        DeckOtherShipController obj = DeckOtherShipController.Create(preOtherShipObj, this.gameObject);
    }

    private void CreateAnchorShip()
    {
        CabinNamesConfig cabinNamesConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(2007);
        // The anchor ship is skipped only when the level exceeds config entry 2007's level and
        // warship 102 is owned.
        if (PlayerInfo.GetInstance().GetLevel() > cabinNamesConfig.level_ && WarShipManager.GetInstance().HasWarship(102))
        {
            return;
        }
        DeckOtherShipController obj = DeckOtherShipController.CreateAnchorShip(preOtherShipObj, this.gameObject);
    }

    private void CreateHalloweenCollectEnter()
    {
        if (!HalloweenManager.GetInstance().IsHalloweenInTime())
        {
            return;
        }
        // The null checks stop Update from creating a duplicate every frame.
        if (halloweenSailor_ == null)
        {
            halloweenSailor_ = (GameObject)Instantiate(preHalloweenSailor);
            NGUIUtility.SetParent(halloweenSailor_, this.gameObject);
        }
        if (halloweenShip_ == null)
        {
            halloweenShip_ = (GameObject)Instantiate(preHalloweenShip);
            NGUIUtility.SetParent(halloweenShip_, this.gameObject);
        }
    }

    private void SetShipScheduler()
    {
        otherShipScheduler_ = new Scheduler(0f);
        // The interval between passing ships comes from refreshNPCShipTime.
        otherShipScheduler_.SetSpanTime(GlobalConfigManager.refreshNPCShipTime);
    }

    public void ReleaseModel()
    {
        // Only clears the data. Spawned models are not destroyed.
        sailorInfoMap_.Clear();
        sailors_.Clear();
    }

    public void Update()
    {
        // While a sub scene loads or a guide runs, the whole update is skipped, including
        // Halloween cleanup.
        if (HTSceneManager.GetInstance().IsLoadingSubScene())
        {
            return;
        }

        if (GuideManager.GetInstance().IsWorking())
        {
            return;
        }
        if (UIManager.GetInstance().isCanTouchShip_)
        {
            BoxCollider box = shipParentObj.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
            if (box != null)
            {
                box.enabled = true;
            }
        }

        if (lastCreateTime_ > 0)
        {
            float timeCha = GameManager.GetInstance().GetCurrentTime() - lastCreateTime_;
            // Passes whenever current time has moved past the stamp. The stamp is then advanced,
            // and the scheduler decides whether a ship actually spawns.
            if ((GameManager.GetInstance().GetCurrentTime() - lastCreateTime_) > 0)
            {
                lastCreateTime_ = GameManager.GetInstance().GetCurrentTime();
                if (otherShipScheduler_.IsReady(1f))
                {
                    CreateOtherShip();
                    //50%几率出现宠物
                    if (Random.Range(0, 2) == 0)
                    {
                        //创建船上出现的宠物
                        petController.CreatePet();
                    }
                }
            }
        }

        if (!HalloweenManager.GetInstance().IsHalloweenInTime())
        {
            // Outside the event window both Halloween objects are destroyed and nulled, so they
            // can be recreated later.
            if (halloweenShip_ != null)
            {
                Destroy(halloweenShip_);
                halloweenShip_ = null;
            }
            if (halloweenSailor_ != null)
            {
                Destroy(halloweenSailor_);
                halloweenSailor_ = null;
            }
        }
        else
        {
            if (isHalloween_)
            {
                CreateHalloweenCollectEnter();
            }
        }
    }

    public void CreateGuideShip()
    {
        guideShip_ = DeckOtherShipController.CreateGuideShip(preOtherShipObj, this.gameObject);
    }

    public DeckOtherShipController GetGuideShip()
    {
        // Unity's overloaded comparison makes a destroyed guide ship count as null, so callers get
        // a real null.
        if (guideShip_ != null)
        {
            return guideShip_;
        }
        return null;
    }
}
