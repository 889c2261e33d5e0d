/*
 * Shows one selectable friend as a name and icon and reports a tap to the owner. Create
 * instantiates the prefab, parents it and calls Init. OnButtonDown passes the stored FriendInfo
 * and the isRight flag to the callback, and skips the call when none is set.
 */
using UnityEngine;

public class FriendSelectItem : MonoBehaviour 
{
	public Transform nameTrans;
	public Transform iconTrans;
	
	private FriendInfo friendInfo_;
	
	public FriendSelectDelegate friendBack_ = null;
	
	/// <summary>
	/// Set through Create, defaulting to false, and handed back unchanged on every tap.
	/// </summary>
	private bool isRight_ = false;
		
	public delegate void FriendSelectDelegate(FriendInfo info,bool isRight);

	public static FriendSelectItem Create(FriendInfo friendInfo,GameObject preObj,GameObject parent,FriendSelectDelegate friendBack,bool isRight = false)
	{
		GameObject obj = Instantiate(preObj) as GameObject;
		NGUIUtility.SetParent(obj,parent);
		FriendSelectItem contrl = obj.GetComponent<FriendSelectItem>();
		contrl.Init(friendInfo,friendBack,isRight);
		return contrl;
	}
			
	public void Init(FriendInfo friendInfo,FriendSelectDelegate friendBack,bool isRight)
	{
		friendInfo_ = friendInfo;
		friendBack_ = friendBack;
		isRight_ = isRight;
		NameIconHelper.GetInstance().SetName(friendInfo_.GetName(),friendInfo_.GetNobility(),nameTrans);
		NGUIUtility.SetPlayerIcon(iconTrans,friendInfo_.GetIcon());
	}
	
	public void OnButtonDown()
	{
		Debug.Log("name is --------"+friendInfo_.GetName());
		if(friendBack_ != null)
		{
			friendBack_(friendInfo_,isRight_);
		}
	}
}
