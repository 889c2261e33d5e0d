/*
 * One pumpkin slot in the panel's grid, or the temporary pumpkin that is animated into a slot.
 * Create places a slot at the grid position derived from its type and rotates it from
 * modelRots[index]; CreateAnim only sets the sprites. DoAnim plays a knife tween, then AnimFinish
 * scales the pumpkin up, waits 0.8 s in a coroutine and calls the callback.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HalloweenPumpkinItem : MonoBehaviour
{
	private const string ITEMBG_FORMAT = "bg";
	private const string SMILEBG_FORMAT = "bq";
	private const int WIDTH = 130;
	private const int HEIGHT = -100;
	private const int POS_X = 10;

	public GameObject pumpkinObj;
	public GameObject bgObj;
	public Transform ItemObj;
	public Transform itemBg;
	public Transform smileBg;
	public Transform daoTrans;
	public Transform pumpkinNumTrans;

	public Vector3[] modelRots;

	public UISprite smile;

	public AudioClip audioClip;

	private int index_ = 0;
	
	private int animIndex_ = 0;

	private int pumpkinCount_;
 
	private bool isAnim_;

	private KnapsackType type_;

	SystemDelegate.VoidDelegate finishCallback_ = null;

	public static HalloweenPumpkinItem Create(GameObject preObj, GameObject parent, int index, KnapsackType type)
	{
		GameObject go = Instantiate(preObj) as GameObject;

		go.SetActive(true);
		NGUIUtility.SetParent(go, parent);
		go.transform.localRotation = Quaternion.identity;

		HalloweenPumpkinItem component = go.GetComponent<HalloweenPumpkinItem>();

		component.Init(index, type);

		return component;
	}

	 public static HalloweenPumpkinItem CreateAnim(GameObject preObj, KnapsackType type)
	{
		GameObject go = Instantiate(preObj) as GameObject;

		HalloweenPumpkinItem component = go.GetComponent<HalloweenPumpkinItem>();
		
		component.InitAnim(type);
		
		return component;
	}

	void Init(int index, KnapsackType type)
	{
		index_ = index;
		type_ = type;
		pumpkinCount_ = KnapsackManager.GetInstance().GetItemNum(type_);
		
		SetPumpkin(pumpkinCount_ > 0);
		SetPosition(GetVector(type_));
		SetRotation();

		// Sprite names are "bg" or "bq" followed by the numeric type.
		NGUIUtility.SetSprite(ITEMBG_FORMAT + (int)type_, itemBg);
		NGUIUtility.SetSprite(SMILEBG_FORMAT + (int)type_, smileBg);
	}

	void InitAnim(KnapsackType type)
	{
		bgObj.SetActive(false);
		
		NGUIUtility.SetSprite(ITEMBG_FORMAT + (int)type, itemBg);
		NGUIUtility.SetSprite(SMILEBG_FORMAT + (int)type, smileBg);
	}
	
	public Vector3 GetVector(KnapsackType type)
	{
		Vector3 v = new Vector3();
		// Grid of three per row, using a 1-based index equal to the type modulo 900. Example: type
		// 905 gives index 5, column (5-1)%3 = 1 and row (5-1)/3 = 1, so the position is (140,
		// -100).
		v.x = POS_X + WIDTH * ((GetIndex(type)-1)%3);
		v.y = HEIGHT * ((GetIndex(type)-1)/3);

		return v;
	}

	public void SetPosition(Vector3 v)
	{
		transform.localPosition = v;
	}

	public void SetRotation()
	{
		// Only the z component of the configured rotation is applied.
		ItemObj.localRotation = Quaternion.Euler(0, 0, GetRotation().z);
	}

	/// <summary>
	/// The count label is refreshed only when the pumpkin is shown.
	/// </summary>
	public void SetPumpkin(bool isMake)
	{
		pumpkinObj.SetActive(isMake);

		if(isMake)
		{
           	NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemNum(type_).ToString(), pumpkinNumTrans);
		}
	}

	public void DoAnim(SystemDelegate.VoidDelegate finishCallback)
	{
		finishCallback_ = finishCallback;

		smile.gameObject.SetActive(false);
		daoTrans.gameObject.SetActive(true);
		// The knife moves 10 units right and back, as a 0.5 s tween looped 3 times in yoyo.
		Vector3 v = new Vector3(daoTrans.localPosition.x + 10, daoTrans.localPosition.y, 0);
		AudioManager.GetInstance().PlaySound(audioClip);
        HOTween.To(daoTrans, 0.5f, new TweenParms().Prop("localPosition", v).Ease(EaseType.Linear).Loops(3, LoopType.Yoyo).OnComplete(AnimFinish)).Play();
	}

	void AnimFinish()
	{
		smile.gameObject.SetActive(true);
		HOTween.To(pumpkinObj.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1))).Play();
		daoTrans.gameObject.SetActive(false);

		// The delay lets the 0.5 s scale tween finish before the owner's callback runs.
		StartCoroutine(DoCallBack());
	}

	IEnumerator DoCallBack()
	{
		yield return new WaitForSeconds(0.8f);

		if(finishCallback_ != null)
		{
			finishCallback_();
		}
	}

	/// <summary>
	/// Animation instances never set index_, so they read modelRots[0].
	/// </summary>
	public Vector3 GetRotation()
	{
		return modelRots[index_];
	}

	int GetIndex(KnapsackType type)
	{
		return (int)type%900;
	}
}
