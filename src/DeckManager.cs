/**
 * 船舱模块
 */
using System;
using System.Collections;
using UnityEngine;
using MiniJson;
using Holoville.HOTween;
using System.Collections.Generic;

/// <summary>
/// Holds at most one deck controller at a time. CreateModel and CreateFriendModel do nothing while
/// a controller exists, so call ReleaseModel before switching between the player's deck and a
/// friend's deck.
/// </summary>
public class DeckManager:MonoBehaviour
{
    private DeckController controller_;
    private static DeckManager instance_;
    public DeckManager() { }
    /// <summary>
    /// 获取单例
    /// </summary>
    /// <returns></returns>
    public static DeckManager GetInstance()
    {
        // Returns null until an instance has run Awake.
        return DeckManager.instance_;
    }
	public void Awake()
	{
		// A second instance only logs an error and then still replaces the static reference, so
		// the last awakened instance is what GetInstance returns.
		if(instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
    public void CreateModel()
    {
        if(controller_ == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("NewCabin/_Deck"));
            controller_ = obj.GetComponent<DeckController>();
            // Both create methods instantiate the same prefab and differ only in which init call
            // runs on the new controller.
            controller_.InitDeck();
        }
    }
    public void CreateFriendModel()
    {
        if(controller_ == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("NewCabin/_Deck"));
            controller_ = obj.GetComponent<DeckController>();
            controller_.InitFriendDeck();
        }
    }
    public void CreatePetModel()
    {
        // Needs a deck built by CreateModel or CreateFriendModel first; otherwise it silently does
        // nothing.
        if(controller_ != null)
        {
            controller_.InitHalloween();
        }  
    }
    public void ReleaseModel()
    {
        if(controller_ != null)
        {
            Destroy(controller_.gameObject);
        }
        // Cleared unconditionally so the next create call always builds a fresh deck.
        controller_ = null;
    }
    /// <summary>
    /// 创建欢迎船
    /// </summary>
    public void CreateGuideShip()
    {
       if(controller_ != null)
        {
            controller_.CreateGuideShip();
        }  
    }
    /// <summary>
    /// 销毁欢迎船
    /// </summary>
    public void DestoryGuideShip()
    {
        // The guide ship is destroyed only if it exists, but the suit request below is sent either
        // way.
        if(controller_ != null && controller_.GetGuideShip() != null)
        {
            Destroy(controller_.GetGuideShip().gameObject);
        }
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SEND_PLAYER_SUIT,SendSuccess);
        SocketManager.GetInstance().Send(command);
    }
    //设置战船返回事件
    private void SendSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData);
        // The ship info is looked up from the suit id in the reply before Load applies the reply
        // to WarShipManager, and that ship is then equipped.
        int suitId = jsonData.Get("suit").GetInt();
        WarShipInfo warShipInfo = WarShipManager.GetInstance().GetShipInfoById(suitId);
        WarShipManager.GetInstance().Load(jsonData);
        WarShipManager.GetInstance().EquipShip(warShipInfo);
        ShipShareController sp = ShipShareController.Create(warShipInfo,false);
        // When the share panel calls back, the deck ship is rebuilt through RefreshDeckShip.
        sp.SetCallBack(RefreshDeckShip);
    }
    public void RefreshDeckShip()
    {
        // RefreshShip is a coroutine, so it runs on this manager's object rather than the
        // controller's.
        if(controller_ != null)
            StartCoroutine(controller_.RefreshShip());
    }
}

/**
 * 蒙版动画控制
 * */
public class DeckMaskAnimController : MonoBehaviour
{
    /// <summary>
    /// White fades out to alpha 0 over 0.2 seconds; black fades in to alpha 0.9 over 0.5 seconds.
    /// </summary>
    public UIWidget white_;
    public UIWidget black_;
    private DelegateCallSkip callBack_;
    public Transform skipTrans;
    public void Start()
    {
         // The skip label and its object are shown only when GlobalConfigManager.OpenAniSkip is
         // set; otherwise the object stays hidden.
         if(GlobalConfigManager.OpenAniSkip)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_open_ani_skip_name"),skipTrans);
            NGUITools.SetActive(skipTrans.gameObject,true);
        }
        else
        {
            NGUITools.SetActive(skipTrans.gameObject,false);
        }
    }
    public void SetCallBack(DelegateCallSkip skip)
    {
        callBack_ = skip;
    }
    public void WhileAnim()
    {
        HOTween.To(white_,0.2f,(new TweenParms()).Prop("alpha",0)).Play();
    }
    public void BlackAnim()
    {
        HOTween.To(black_,0.5f,(new TweenParms()).Prop("alpha",0.9)).Play();
    }
    public void OnSkip()
    {
        // SetCallBack must have been called before the skip object is pressed, because the
        // delegate is invoked without a check.
        callBack_();
    }
    public delegate void DelegateCallSkip();
}

/*
 * 其它船只的控制
 * **/
public class DeckOtherShipController : MonoBehaviour
{
    public Transform labelTrans;
    /// <summary>
    /// Each init mode activates exactly one group: the moving ship, the anchored ship with its
    /// water, or the guide ship.
    /// </summary>
    public Transform otherShipParent,guideShipParent,anchorShip,anchorShipWater;

    public Transform[] movePath1;
    public Transform[] movePath2;
    public Transform[] guideMovePath;
    public float moveTime = 50f;
    public Transform model;
    /// <summary>
    /// Built by Init or InitGuideShip and handed to iTween.MoveTo to drive the path movement.
    /// </summary>
    private Hashtable hashParams;
    private int clothid_ = 0;
    public float defaultPercentage = 0.4f;

    /// <summary>
    /// The three factories differ only in the init call they make on the instantiated prefab.
    /// </summary>
    public static DeckOtherShipController Create(GameObject preObj,GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(obj,parent);
        DeckOtherShipController ctrl = obj.GetComponent<DeckOtherShipController>();
        ctrl.Init();
        return ctrl;
    }
       public static DeckOtherShipController CreateAnchorShip(GameObject preObj,GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(obj,parent);
        DeckOtherShipController ctrl = obj.GetComponent<DeckOtherShipController>();
        ctrl.InitAnchorShip();
        return ctrl;
    }
    public static DeckOtherShipController CreateGuideShip(GameObject preObj,GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(obj,parent);
        DeckOtherShipController ctrl = obj.GetComponent<DeckOtherShipController>();
        ctrl.InitGuideShip();
        return ctrl;
    }
    //抛锚船
    private void InitAnchorShip()
    {
        NGUITools.SetActive(otherShipParent.gameObject,false);
        NGUITools.SetActive(anchorShip.gameObject,true);
        NGUITools.SetActive(anchorShipWater.gameObject,true);
        NGUITools.SetActive(guideShipParent.gameObject,false);
    }
    //普通船
    public void Init()
    {
        // The level from this cabin config is shown in the ship's label text and is the same level
        // DeckTouchHandler checks for otherShip taps.
        CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(2007);
        NGUITools.SetActive(otherShipParent.gameObject,true);
        NGUITools.SetActive(anchorShip.gameObject,false);
        NGUITools.SetActive(anchorShipWater.gameObject,false);
        NGUITools.SetActive(guideShipParent.gameObject,false);
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_level_get_warship"),config.level_),labelTrans);
        // RandPath gives 0 or 1 with equal chance. The ship is placed on the first point of the
        // chosen path with that point's rotation, and it follows the path linearly for moveTime
        // seconds before OnComplete runs.
        if ( RandPath() == 0)
        {
            hashParams = iTween.Hash("path", movePath1, "time", moveTime, "oncomplete", "OnComplete", "oncompletetarget", gameObject, "easetype", "linear");
            otherShipParent.localPosition = movePath1[0].localPosition;
            otherShipParent.localRotation = movePath1[0].localRotation;
        }
        else 
        {
            hashParams = iTween.Hash("path", movePath2, "time", moveTime, "oncomplete", "OnComplete", "oncompletetarget", gameObject, "easetype", "linear");
            otherShipParent.localPosition = movePath2[0].localPosition;
            otherShipParent.localRotation = movePath2[0].localRotation;
        }
        RandomWarShip();
        DoAnim();
    }
    private void DoAnim()
    {
        Vector3 temp = iTween.PointOnPath(movePath1,defaultPercentage);
        iTween.MoveTo(otherShipParent.gameObject, hashParams);
    }

    private int RandPath()
    {
        // The integer overload excludes the upper bound, so only 0 or 1 is returned.
        return UnityEngine.Random.Range(0,2);
    }

    private void RandomWarShip()
    {
        List<WarShipInfo> list = new List<WarShipInfo>(WarShipManager.GetInstance().GetAllShipInfo().Values);
        
        // The integer Range picks an index from 1 to Count-1, so the first entry in the list is
        // never chosen, and the list needs at least two ship infos.
        WarShipInfo warShipInfo = list[UnityEngine.Random.Range(1,list.Count)];
        
        ShipBehaviour shipBehaviour = ShipFactory.GetInstance().BuildShip(warShipInfo,0,5,clothid_);
        NGUIUtility.SetParent(shipBehaviour.gameObject,otherShipParent.gameObject);
        // The built ship copies the model's local rotation so it faces the same way as the
        // reference model.
        shipBehaviour.transform.localRotation = this.model.localRotation;
    }

    /*
     * 欢迎船
     * */
    private void InitGuideShip()
    {
        NGUITools.SetActive(otherShipParent.gameObject,false);
        NGUITools.SetActive(anchorShip.gameObject,false);
        NGUITools.SetActive(anchorShipWater.gameObject,false);
        NGUITools.SetActive(guideShipParent.gameObject,true);
        // The guide ship crosses guideMovePath in 3 seconds. OnGuideComplete has an empty body, so
        // the ship stays at the path's end until DeckManager.DestoryGuideShip removes it.
        hashParams = iTween.Hash("path", guideMovePath, "time", 3, "oncomplete", "OnGuideComplete", "oncompletetarget", gameObject, "easetype", "linear");
        guideShipParent.localPosition = guideMovePath[0].localPosition;
        WarShipInfo warShipInfo = WarShipManager.GetInstance().GetShipInfoById(102);
        ShipBehaviour shipBehaviour = ShipFactory.GetInstance().BuildShip(warShipInfo,0, 5,clothid_);
        NGUIUtility.SetParent(shipBehaviour.gameObject,guideShipParent.gameObject);
        shipBehaviour.transform.localRotation = this.model.localRotation;
        iTween.MoveTo(guideShipParent.gameObject, hashParams);
    }
    
    /// <summary>
    /// iTween calls this on the ship's own object when the path ends, so each normal ship crosses
    /// the deck once and then destroys itself.
    /// </summary>
    public void OnComplete()
    {
        Destroy(this.gameObject);
    }
    private void OnGuideComplete()
    {
    }
}

/*宠船控制*/
public class DeckPetController : MonoBehaviour 
{
    public GameObject petNode;
    public Transform[] movePath1;
    public Transform[] movePath2;
    protected Hashtable tweenParams_;
    public float moveTime;
    public GameObject pet;

    /// <summary>
    /// A pet is spawned only when the player owns one and no pet from an earlier call is still
    /// moving.
    /// </summary>
    public void CreatePet()
    {
        if (!PetManager.GetInstance().IsHavePet()) {
            return;
        }
        if (pet != null)
        {
            return;
        }

        int path = UnityEngine.Random.Range(0, 2);
        GameObject prefab =  PetFactoryImpl.GetPrefab(PetEffect.OutSide,341);
        pet = Instantiate(prefab) as GameObject;
        // If no node is assigned, the pet is parented to this object.
        petNode = petNode == null ? gameObject : petNode;
        pet.transform.parent = petNode.transform;
        pet.transform.localScale = Vector3.one;
        pet.transform.localPosition = Vector3.zero;
        // The world position is set after the local reset so the pet starts exactly on the first
        // point of the chosen path. Path 2 also turns it 180 degrees on the y axis.
        pet.transform.position = path == 0 ? movePath1[0].position : movePath2[0].position;
        pet.transform.localEulerAngles = new Vector3(0, path == 0 ? 0 : 180,0);
        tweenParams_ = iTween.Hash("path", path == 0 ? movePath1 : movePath2, "time",
                                 moveTime, "oncomplete", "OnComplete", "oncompletetarget", gameObject,"easetype","linear");
        DoAnim();
    }

    public void DoAnim()
    {
        iTween.MoveTo(pet, tweenParams_);
    }

    /// <summary>
    /// The pet is destroyed immediately and the reference is cleared, so the next CreatePet call
    /// can spawn a new one.
    /// </summary>
    public void OnComplete()
    {
        DestroyImmediate(pet);
        pet = null;
    }
}

public class DeckSailorController : MonoBehaviour
{
    private const string WALK_ANIM_NAME = "walk";
    private const string STAND_ANIM_NAME = "stand";
    private const string HAPPY_ANIM_NAME = "happy";
    private const string LAZY_ANIM_NAME = "lazy";
    private const string PLAY_ANIM_NAME = "play";
    /// <summary>
    /// Walk targets are picked with x between f_x and d_x and z between l_z and r_z, always at
    /// height y.
    /// </summary>
    public float l_z;
    public float r_z;
    public float d_x;
    public float f_x;
     public Transform obj;
    private NavMeshAgent agent;
    private string curAnimName_;
    private float x, z;
    /// <summary>
    /// Weighted pool for random animation picks; duplicate names make a name more likely.
    /// </summary>
    private List<string> animNames_ = new List<string>();
    /// <summary>
    /// The first pick happens once this initial 1.5 seconds has run down.
    /// </summary>
    private float nextAnimTimeRemained_ = 1.5f;
    private float minAnimTime_ = 2.0f;
    private float maxAnimTime_ = 6.0f;
    private float y = 904.2012f;

    private float distance_;
    private bool isWalk = false;
    private GameObject point;

    public bool isHalloween_ = false;
    void Start()
    {
        // The NavMeshAgent is added at runtime with a tiny radius and no auto repath, and it walks
        // the sailor to random targets.
        gameObject.AddComponent<NavMeshAgent>();
        agent = gameObject.GetComponent<NavMeshAgent>();
        agent.radius = 0.01f;
        agent.autoRepath = false;
        agent.angularSpeed = 80;
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        transform.GetChild(0).animation[STAND_ANIM_NAME].wrapMode = WrapMode.Loop;
        transform.GetChild(0).animation.Play(STAND_ANIM_NAME);
        // Normal sailors get four walk entries out of five; Halloween sailors get four stand
        // entries and one play entry.
        if(!isHalloween_)
        {
            string[] anims = {STAND_ANIM_NAME, WALK_ANIM_NAME, WALK_ANIM_NAME, WALK_ANIM_NAME, WALK_ANIM_NAME };
            animNames_.AddRange(anims);
        }
        else
        {
            string[] anims = {STAND_ANIM_NAME, STAND_ANIM_NAME,STAND_ANIM_NAME, STAND_ANIM_NAME, PLAY_ANIM_NAME };
            animNames_.AddRange(anims);
        }
        InitAnimations();
    }

    private void InitAnimations()
    {
        Animation anim = transform.GetChild(0).animation;
        // Every clip on the first child except walk is appended. For example, with clips stand,
        // walk and happy, the normal pool becomes stand, walk, walk, walk, walk, stand, happy.
        foreach (AnimationState ss in anim)
        {
            if (ss.name == WALK_ANIM_NAME)
            {
                continue;
            }
            animNames_.Add(ss.name);
        }
    }

    private void SelectAnim()
    {
        nextAnimTimeRemained_ = UnityEngine.Random.Range(minAnimTime_, maxAnimTime_);
        // The integer Range excludes its upper bound, and Count-1 is passed, so the last pool
        // entry is never chosen; a pool of 7 picks indexes 0 to 5.
        curAnimName_ = animNames_[UnityEngine.Random.Range(0, animNames_.Count - 1)];
        transform.GetChild(0).animation[curAnimName_].wrapMode = WrapMode.Loop;
        transform.GetChild(0).animation.CrossFade(curAnimName_);        
        float curAnimLen = transform.GetChild(0).animation[curAnimName_].length;
        // The duration is rounded up to whole loops of the clip. A random 5 s with a 2 s clip
        // gives ceil(2.5)=3 loops, or 6 s. A clip longer than the random time plays once for its
        // full length.
        if (curAnimLen > nextAnimTimeRemained_)
        {
            nextAnimTimeRemained_ = curAnimLen;
        }
        else
        {
            nextAnimTimeRemained_ = Mathf.CeilToInt(nextAnimTimeRemained_ / curAnimLen) * curAnimLen;
        }
    }

    void Update()
    {
        nextAnimTimeRemained_ -= Time.deltaTime;
        //是走路
        if (curAnimName_ == WALK_ANIM_NAME && isWalk == false)
        {
            isWalk = true;
            RangeNextPoint();
            transform.LookAt(new Vector3(x,y,z));
            agent.SetDestination(new Vector3(x,y,z));
        }

        if (isHalloween_)
        {
            // Halloween sailors switch animation as soon as the timer expires, without waiting on
            // the agent.
            if (nextAnimTimeRemained_ <= 0)
            {
                SelectAnim();
            }
        }
        else if (nextAnimTimeRemained_ <= 0 && agent.remainingDistance == distance_)
        {
            isWalk = false;
            SelectAnim(); 
        }
        else
        {
            distance_ = agent.remainingDistance;
        }
    }
    private void MoveFinish()
    {
        transform.localPosition = point.transform.localPosition;
    }

    private void RangeNextPoint()
    {
        x = UnityEngine.Random.Range(f_x,d_x);
        z = UnityEngine.Random.Range(l_z,r_z);
    }
}
