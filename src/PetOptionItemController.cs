/*
 * One selectable cell in the pet grid, showing a pet's icon, star badge and fight marker and
 * forwarding clicks to the callback set by PetOptionController. The controller stores the cell's
 * grid index for scroll offsets. It may swap the cell's MyPetInfo and call Refresh instead of
 * recreating the cell.
 */
using UnityEngine;

public class PetOptionItemController : MonoBehaviour 
{
    private const string GUI_PATH = "GUI/Pet/PetOptionItem";
	 public UISprite iconSprite;
	 
	 public GameObject selectObj;
	 
	 public GameObject starNode;
    public GameObject isFightSign;
	 
	protected PetOptionDelegate callback_;
	protected MyPetInfo info_;
	/// <summary>
	/// Multiplied by the grid's cell width when scrolling to this item.
	/// </summary>
	protected int index_; //current index;
	
    public delegate void PetOptionDelegate(MyPetInfo info);
    
    public int GetIndex() {
        return index_;
    }
    
    public void SetIndex(int idx) {
        index_ = idx;
    }
	   
	 public static PetOptionItemController Create(GameObject parent, MyPetInfo info, int index){
	     GameObject preItem = Resources.Load(GUI_PATH) as GameObject;
	     GameObject item = NGUITools.AddChild(parent, preItem);
        PetOptionItemController script = item.GetComponent<PetOptionItemController>();
        script.Init(info);
        script.SetIndex(index);
        return script;
	 }
	   
	 public void SetCallBack(PetOptionDelegate callback){
	     callback_ = callback;
	 }
	 
	 /// <summary>
	 /// Adds the star prefab without clearing starNode first, whereas Refresh clears starNode
	 /// before adding.
	 /// </summary>
	 public void Init(MyPetInfo info){
	     info_ = info;
	     NGUIUtility.SetPetIcon(iconSprite.transform, info_.GetPetID(), false);
	     string path=GlobalConfig.GetOverlapSailorStarPrefab(info_.GetStar()) as string;
	     GameObject starNodePre=Resources.Load(path) as GameObject;
         NGUITools.AddChild(starNode,starNodePre);
	     // The fight marker is optional in the prefab, hence the null check.
	     if (null != isFightSign) {
	         NGUITools.SetActive(isFightSign, info_.GetIsFight());
	     }
	 }
	 
	 public void OnSelectItem(){
		
        BJDebug.Log("OnSelectItem");
        // The callback runs first, then the fight marker is re-read from info_.
        if(callback_ != null){
            callback_(info_);
        }
        if (null != isFightSign) {
            NGUITools.SetActive(isFightSign, info_.GetIsFight());
        }
	 }
	 
    public void Select(bool val){
        NGUITools.SetActive(selectObj, val);
    }

	 public void Refresh(){
	     PetOptionController.CleanChildren(starNode);
	     if (null != isFightSign) {
	         NGUITools.SetActive(isFightSign, info_.GetIsFight());
	     }
	    string path=GlobalConfig.GetOverlapSailorStarPrefab(info_.GetStar()) as string;
        GameObject starNodePre=Resources.Load(path) as GameObject;
        NGUITools.AddChild(starNode,starNodePre);
	 }
	 
	 public void SetMyPetInfo(MyPetInfo info) {
	     info_ = info;
	 }
	 
	 public MyPetInfo GetMyPetInfo() {
	     return info_;
	 }
	 		 
	 public string GetID() {
	     return info_.GetID();
	 }
}
