/*
 * Moves and animates one sailor model on a ship. Init attaches the sailor to its work cabin, or to
 * the shared Sailor node near a random cabin when idle, and sets a start position. Start loops the
 * walk clip and builds the pool of clip names. Each Update walks the sailor along its facing,
 * calls Adjust to turn it when it leaves its range, and calls SelectAnim when the animation timer
 * runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SailorController : MonoBehaviour
{
	private const string WALK_ANIM_NAME = "walk";
	private const string STAND_ANIM_NAME = "stand";
	private const string HAPPY_ANIM_NAME = "happy";
	private const string LAZY_ANIM_NAME = "lazy";
    private const string LEFT_FIRE_POS = "sailor/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/effects_R/sailor_126_fire";
    private const string RIGHT_FIRE_POS = "sailor/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/effects_L/sailor_126_fire";
    private const string WEAPON_POS = "sailor/weapon/sailor_125_fire";
	private const string EFFECT_OBJ = "effects";

	protected SailorInfo sailor_;

	private CabinInfo cabin_;

	public float speed_ = 3.0f;

	public float minAnimTime_ = 2.0f;
	public float maxAnimTime_ = 6.0f;

	/// <summary>
	/// Seconds left in the current animation; starting at 1.5 makes the first random pick come soon
	/// after spawning.
	/// </summary>
	private float nextAnimTimeRemained_  = 1.5f;
	private List<string> animNames_ = new List<string>(); 

	private Vector3 cabinSize_;

	private Vector3 currentDirection_;

	private string curAnimName_;

	private GameObject effectObj_;

	private int livingCabinId;

	public float oneSailorOffset_ = 1.5f;
	public float shipHeadOffset = 18f;
	public float shipTailOffset = 11f;
	public float pillarsOffset = 2.2f;
	float cabinWidth;
	private CabinBehavior cabinBehavior_;

	/// <summary>
	/// Axis along which positions in a cabin or along the ship are measured, as a dot product with
	/// localPosition.
	/// </summary>
	private static Vector3 stdForward = -Vector3.right; //人物的方向要与世界坐标系相对应，根据船舱的方向调整人物朝向，你丫方向变化了，自己根据情况调整下。
	private static Vector3 stdUp = Vector3.up;
	private static Vector3 stdInward = Vector3.forward;
	
	void Start()
	{

		transform.GetChild(0).animation[WALK_ANIM_NAME].wrapMode = WrapMode.Loop;
		transform.GetChild(0).animation.Play(WALK_ANIM_NAME);
		Transform effectTrans = transform.GetChild (0).Find (EFFECT_OBJ);
		if (effectTrans != null) {
			effectTrans.gameObject.SetActive(false);
		}
		// One stand and four walks are added before the model's other clips, which weights random
		// picks toward walking; extra clips happy and lazy would give stand, four walks, happy,
		// lazy.
		string[] array = new string[] { STAND_ANIM_NAME , WALK_ANIM_NAME, WALK_ANIM_NAME , WALK_ANIM_NAME ,WALK_ANIM_NAME};
		animNames_.AddRange(array);
		InitAnimations();
	}
	
	private void InitAnimations()
	{
		Animation a = transform.GetChild(0).animation;
		// Each other clip on the model joins the pool once; walk and stand are skipped because the
		// list already holds them.
		foreach (AnimationState state in a)
		{
			if (state.name == WALK_ANIM_NAME)
			{
				continue;
			}
			if (state.name == STAND_ANIM_NAME) {
				continue;
			}
			animNames_.Add(state.name);
		}
	}

	public void Init(SailorInfo sailor)
	{
		sailor_ = sailor;

		//初始化船舱
		CabinBehavior cabinBehavior;
		// Working sailors use their work cabin. Idle ones get a random cabin ID from 100 up to,
		// but not including, 100 plus the group count, so 3 groups gives 100, 101 or 102.
		if (sailor.IsWorking())
		{
			cabin_ = sailor.GetWorkCabin();
			cabinBehavior = CabinManager.GetInstance().GetCabin(cabin_);

		}
		else
		{
			//设置船员的动态位置
			livingCabinId = UnityEngine.Random.Range(100,100 + CabinManager.GetInstance().GetCabinGroup());
            cabinBehavior = CabinManager.GetInstance().GetCabin(livingCabinId);

		}
		if (null == cabinBehavior)
		{
			// On null, log the cabin index and leave the sailor unplaced.
			BJDebug.Log("[SailorInHomeController] CabinBehavior is Null. Index:" + (sailor.IsWorking() ? cabin_.GetIndex() : livingCabinId));
			return;
		}
		transform.parent = cabinBehavior.transform ;
		if (!sailor.IsWorking ()) {
			// Idle sailors are reparented to the Sailor node two levels above the cabin, so they
			// roam the whole ship; the cabin still supplies the width used by CalculateMax.
			transform.parent = cabinBehavior.transform.parent.parent.Find ("Sailor").transform;
		}
        cabinSize_ = cabinBehavior.GetCabinSize();
		cabinWidth = cabinSize_.x;
        cabinBehavior_ = cabinBehavior;
		transform.localPosition = new Vector3 (0, 0, 0);
		transform.localPosition += oneSailorOffset_ * stdInward;
		if (!sailor.IsWorking ()) {
			// Idle sailors get a random start between 0 and CalculateMax() along stdForward, then
			// fixed y and z values that overwrite the inward offset.
			transform.localPosition += UnityEngine.Random.Range(0, CalculateMax()) * stdForward;

			Vector3 temp = transform.localPosition;
			temp.y = -2.75f;
			temp.z = -2.5f;
			transform.localPosition = temp;
		}
		else {
			// Working sailors get a random spot in the cabin with 0.5 kept free at each end, so
			// width 10 gives -4.5 to 4.5. Cabins indexed below 200 put the sailor at z -6, and the
			// rest at z 6 and y -0.4.
			transform.localPosition += UnityEngine.Random.Range (-cabinSize_.x / 2f + 0.5f, cabinSize_.x / 2f - 0.5f) * stdForward;
			if (cabin_.GetIndex () < 200)
			{
				Vector3 temp = transform.localPosition;
				temp.z = -6f;
				transform.localPosition = temp;
			}
			else {
				Vector3 temp = transform.localPosition;
				temp.z = 6f;
				temp.y = -0.4f;
				transform.localPosition = temp;
			}
		}


        Adjust(); 
	}


	public void Select()
	{
        cabinBehavior_.gameObject.SendMessage("Select");
	}

	private void SelectAnim()
	{
		// A random duration between min and max seconds is chosen first and then stretched below
		// to whole loops of the clip.
		nextAnimTimeRemained_ = UnityEngine.Random.Range(minAnimTime_, maxAnimTime_);
        curAnimName_ = animNames_[UnityEngine.Random.Range(0, animNames_.Count - 1)];
		transform.GetChild(0).animation[curAnimName_].wrapMode = WrapMode.Loop;
		transform.GetChild(0).animation.Play(curAnimName_);
		if(effectObj_ != null){
			Destroy(effectObj_);
		}
		if (curAnimName_ != WALK_ANIM_NAME) {
			transform.forward = Vector3.right;
		}
		else {
			transform.forward = Vector3.forward;
            Adjust();
		}

		float clipLength = transform.GetChild(0).animation[curAnimName_].length;

		// A clip longer than the chosen time plays one full loop; otherwise the time rounds up to
		// whole loops. For example, a 1.5 second clip with 4 chosen gives ceil(2.67) = 3 loops, or
		// 4.5 seconds.
		if (clipLength > nextAnimTimeRemained_)	{
			nextAnimTimeRemained_ = clipLength;
		}
		else {
			nextAnimTimeRemained_ = Mathf.CeilToInt(nextAnimTimeRemained_ /clipLength) * clipLength;
		}
	}

	public void OnTriggerEnter(Collider collision)
	{

	}

	private float CalculateMax() {
		int cabinGroupCount = CabinManager.GetInstance ().GetCabinGroup ();
		int width = ((int)cabinWidth);
		// Length of the idle walking range: head and tail margins, each cabin's width truncated to
		// an int, and one pillar between neighbours. For example, 3 groups of width 10.7 give 18 +
		// 11 + 30 + 2 * 2.2 = 63.4.
		float max = shipHeadOffset + shipTailOffset + cabinGroupCount * width + (cabinGroupCount - 1) * pillarsOffset;
		return max;
	}

	void Update () {
		// While a sub-scene is loading, neither movement nor the animation timer advances.
		if (HTSceneManager.GetInstance().IsLoadingSubScene())
		{
			return;
		}
		nextAnimTimeRemained_ -= Time.deltaTime;
		


		if (curAnimName_ == WALK_ANIM_NAME) {
			// Translate works in local space by default and Adjust always leaves currentDirection_
			// as local forward, so the sailor walks the way it faces at speed_ units per second.
			transform.Translate(currentDirection_ * Time.deltaTime * speed_);
			float cur = Vector3.Dot(transform.localPosition, stdForward);
			float max = CalculateMax();
			if (sailor_.IsWorking()) {
				// A working sailor turns when farther than half the width minus 2 from the centre,
				// so width 10 keeps it within -3 to 3. Adjust runs every frame it stays outside.
				if (cur < - cabinWidth / 2  + 2 || cur > cabinWidth / 2 - 2) {
					Adjust();
				}
			}
			else {
				// Idle sailors are kept between 0 and CalculateMax() minus 8 along the ship.
				if (cur < 0 || cur > max - 8) {
					Adjust();
				}
			}
		}
		if (nextAnimTimeRemained_ < 0)
		{
			SelectAnim();
		}
	}

    private void HandleSailorAni(string curAnimName) {
        if (sailor_.GetID() == 125 || sailor_.GetID() == 126) {
            if (curAnimName == WALK_ANIM_NAME) {
                if (sailor_.GetID() ==  125) {
                    Transform effectTransform = transform.Find(string.Format(WEAPON_POS, sailor_.GetIcon()));
                    NGUITools.SetActive(effectTransform.gameObject, false);
                }
                else if (sailor_.GetID() == 126) {
                    Transform leftEffectTransform = transform.Find(string.Format(LEFT_FIRE_POS, sailor_.GetIcon()));
                    Transform rightEffectTransform = transform.Find(string.Format(RIGHT_FIRE_POS, sailor_.GetIcon()));
                    NGUITools.SetActive(leftEffectTransform.gameObject, false);
                    NGUITools.SetActive(rightEffectTransform.gameObject, false);
                }
            }
            else {
                if (sailor_.GetID() == 125) {
                    Transform effectTransform = transform.Find(string.Format(WEAPON_POS, sailor_.GetIcon()));
                    NGUITools.SetActive(effectTransform.gameObject, true);
                }
                else if (sailor_.GetID() == 126) {
                    Transform leftEffectTransform = transform.Find(string.Format(LEFT_FIRE_POS, sailor_.GetIcon()));
                    Transform rightEffectTransform = transform.Find(string.Format(RIGHT_FIRE_POS, sailor_.GetIcon()));
                    NGUITools.SetActive(leftEffectTransform.gameObject, true);
                    NGUITools.SetActive(rightEffectTransform.gameObject, true);
                }
            }

        }
    }



	public void OnDestroy()
	{
		foreach (Transform child in transform) {
			// Each child except the one named sailor is destroyed explicitly.
			if (child.gameObject.name != "sailor") {
				DestroyObject(child.gameObject);
			}		
		}
	}

	private void Adjust()
	{
		// Working sailors pick world forward when on the negative side of the cabin centre and
		// world back otherwise.
		float cur = Vector3.Dot (transform.localPosition, stdForward);
		if (sailor_.IsWorking ()) {
			//开始的和结尾的控制
			if (cur < 0) {
				currentDirection_ = Vector3.forward;
			} else {
				currentDirection_ = -Vector3.forward;
			}
		} else {
			// Idle sailors below 0 pick world forward and those past the far limit pick world
			// back. In between, facing and direction each come from an independent coin flip.
			if (cur < 0) {
				currentDirection_ = Vector3.forward;

			} else if(cur > CalculateMax() - 8f) {
				currentDirection_ = -Vector3.forward;

			}
			//去到中间的控制
			else
			{
				float random = UnityEngine.Random.Range (0f, 1f);
				if (random > 0.5) {
					transform.forward = -Vector3.forward;
					float ret = UnityEngine.Random.Range(0f,1f);
					if(ret > 0.5){
						currentDirection_ = -Vector3.forward;
					}
					else
					{
						currentDirection_ = Vector3.forward;
					}
				}
				else {
					transform.forward = Vector3.forward;
					float ret = UnityEngine.Random.Range(0f,1f);
					if(ret > 0.5){
						currentDirection_ = -Vector3.forward;
					}
					else
					{
						currentDirection_ = Vector3.forward;
					}
				}

			}
		}
		// Vector3.Angle is unsigned, from 0 to 180 degrees, and the turn is always applied as a
		// negative yaw; facing directly away from the target gives 180, a half turn.
		float ang = Vector3.Angle (transform.forward, currentDirection_);
		if (ang != 0)
			transform.Rotate (new Vector3 (0, -ang, 0));
		// Resetting to local forward makes Update move the sailor along the facing that the
		// rotation above produced.
		currentDirection_ = Vector3.forward;
	}
}
