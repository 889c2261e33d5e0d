using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//this is the manager for ngui
public class UIManager : MonoBehaviour 
{

	
	public const int TOP_DEPTH = 798;//Hold Level for top layer
	public const int CHATWIDGET_LAYER_DEPTH = 500;
	private static UIManager instance_ = null;
	[HideInInspector]
	public bool isMask_ = false;//input mask
	
	public Camera cameraDeck; //exterior camera
	public Camera camera3D;
	public Camera camera2D;
	public Transform anchor;
	[HideInInspector]
	public GameObject fpsObj_;
	public int depthAdded = 10;
	public int startDepth = -5;
	
	public float currentZ_ = 0.0f;
	float incZInterval_ = -500.0f;
	
	[HideInInspector]
	public UIComponent basePanel_;
	
	public ScreenAdjust screenAdjust_;
	public bool showMaskTex_ = false;
	private UICamera uiCamera_;
	public float enableWaitTime_ = 0.5f;
	public int curDepth = -5;
	Vector3 originCamera3DPos_;

	public ChatWidgetController chatWidget_;
	
	public SocialController socialPanel_;
	//list manager for maskPanels
	public SortedList<int, UIPanel> maskSortMap_ = new SortedList<int, UIPanel>();

	
	/// <summary>
	/// Keys are negated panel depths, so Values[0] is always the panel with the highest depth (the
	/// one on top).
	/// </summary>
	private SortedList<int,UIComponent> uiStack_ = new SortedList<int,UIComponent>();
	
	private Dictionary<GameObject, bool> UnClosePanels = new Dictionary<GameObject, bool>();
	
	public ShipHeadEvent shipHeadEvent_;

	
	public bool isCanTouchShip_ = false;
	
	//only reset the Instance,other controller should reset their instance by themselves
	public virtual void Awake()
	{
		curDepth = startDepth;
		
		if(instance_ != null){
			BJDebug.LogError("Constructor twice!!!");
		}
		
		instance_ = this;
		//cache the tween camera of 2D camera
		uiCamera_ = camera2D.GetComponent<UICamera>();
		if(camera3D != null){
			originCamera3DPos_ = camera3D.transform.position;
		}
		
		if(fpsObj_ != null){
			fpsObj_.SetActive(SystemConstant.DEVELOP_MODE);
		}

	}
	
	public static UIManager GetInstance()
	{
		return instance_;
	}

	public static bool HasInstance() {
		return instance_ != null;
	}

	
	public GameObject GetUIAnchor(){
		if(anchor == null){
			anchor = uiCamera_.transform;
		}
		return anchor.gameObject;
	}
	
	//run when there are more than one components in uiStack_,must be called by other module programmer
	//after you push a UI component in.when other UI component is removed from this uiStack_
	//this will be triggered by Remove function
	public virtual void EnableFirstTouch(bool isEnable){

		UIComponent uic = PeakUIComponent();
		if(uic != null){
			if(!isEnable){
				uic.DisableTouch();
			}
			else{
				uic.EnableTouch();
			}
		}
	}
	
	//this two function is used to access uiComponent for other module
	public virtual UIComponent GetLastUIComponent(){
		
		return null;
	}
	
	public virtual int GetUICount(){
		return uiStack_.Count;
	}
	
	public UIComponent PeakUIComponent(){
		if(uiStack_.Count > 0){
			//get the first value which has the lowerest key
			return uiStack_.Values[0];
		}
		return null;
	}
	
	public UIComponent GetUIComponentByIndex(int index){
		// This returns null unless at least two components are stacked, even for index 0.
		if(uiStack_.Count > 1){
			return uiStack_.Values[index];
		}
		return null;
	}
	
	public void PushUIComponent(UIComponent uiComponnent){
		
		uiComponnent.transform.parent = anchor;
		uiComponnent.transform.localScale = new Vector3(1,1,1);
		
		// Each push raises the depth by depthAdded; with startDepth -5 and depthAdded 10, the
		// first push gets depth 5 and the next gets 15.
		curDepth += depthAdded;
		if(uiComponnent.IsSetDepth()){
			curDepth = uiComponnent.GetDepth();
		}
		uiComponnent.SetDepth(curDepth);
	
		//avoid touch
		
		DisableTopTouch();
		
		// The key is -curDepth, so pushing two components with the same depth throws on the
		// duplicate key; a preset depth from IsSetDepth must be unique in the stack.
		uiStack_.Add(-curDepth,uiComponnent);
		
		//because of clip,some panel have been sedted to the bottom
		//we need to move it
		
		Vector3 uiPos = uiComponnent.transform.localPosition;
		uiPos.z = currentZ_;
		// Only z comes from currentZ_; any x or y offset the prefab had is dropped.
		uiComponnent.transform.localPosition = new Vector3(0,0,currentZ_);

		
		// Components that show 3D content push the next layer 500 units further along z, so later
		// panels are drawn in front of it.
		if(uiComponnent.IsWith3D()){
			IncCurrentZ();
		}

		// With two or more entries, something is open over the base panel, so input is masked.
		if(uiStack_.Count >= 2){
			SetIsMaskInput(true);
		}

	}

	private void DisableTopTouch() {
		UIComponent uic = PeakUIComponent();
		if(uic != null){
			uic.DisableTouch();
		}
	}
	
	//remove any UI component in uiStack_
	public virtual void PopUIComponent(UIComponent removeUI){
		if(!uiStack_.ContainsValue(removeUI)){
			return;
		};
		UIComponent currentUI = PeakUIComponent();
		//if you remove an ui which is under other ui,just remove it from uiStack
		uiStack_.Remove(-removeUI.GetPanel().depth);
		// Touch, z and curDepth are restored only when the removed component was the top one;
		// removing a lower one leaves them as they are.
		if(currentUI == removeUI){
			//only change the first UI

			if(currentUI.IsWith3D()){
				DecCurrentZ();
			}

			currentUI = PeakUIComponent();
			if(currentUI != null){
				currentUI.EnableTouch();
				currentUI.OnResume();
				// curDepth follows the new top, so the next push is stacked just above it.
				curDepth = currentUI.GetPanel().depth;
			}else{
				curDepth = startDepth;
			}

			
		
		}else{
			//others UI is in the uiStack,just do nothing
		}
		
		// With only the base panel left, the scene decides which 3D camera is shown again.
		if(uiStack_.Count < 2){
			if(HTSceneManager.GetInstance().GetCurrentScene().GetName()=="ShipInside"){
				if(HTSceneManager.GetInstance().IsShipInside()){
					Enable3DCamera(true);
					EnableDeckCamera(false);
				}else{
					Enable3DCamera(false);
					EnableDeckCamera(true);
				}
			}else if(HTSceneManager.GetInstance().GetCurrentScene().GetName()=="FriendPeep"){
				if(HTSceneManager.GetInstance().GetFriendSubScene()==SubScene.ShipInside){
					Enable3DCamera(true);   
					EnableDeckCamera(false);
				}else{
					Enable3DCamera(false);
					EnableDeckCamera(true);
				}
			}else{
				Enable3DCamera(true);
				
			}
			// During a guide, input stays masked even after the stack empties.
			if(!GuideManager.GetInstance().IsWorking()){
				SetIsMaskInput(false);
			}
		}
	}
	
	public virtual Transform GetUICamera(){
		return camera2D.transform;
	}
	
	public virtual bool CreateTopLayer(Transform topLayer){
		if(camera2D == null){
			return false;
		}
		topLayer.parent = anchor;
		topLayer.localScale = new Vector3(1,1,1);
		NGUITools.AdjustDepth(topLayer.gameObject,TOP_DEPTH);
		topLayer.GetComponent<UIPanel>().depth = TOP_DEPTH;
		
		Vector3 topLayerPos = topLayer.localPosition;
		topLayerPos.z = currentZ_;
		topLayer.localPosition = new Vector3(0,0,currentZ_);
		
		return true;
	}
	
	public virtual bool CreateDefaultLayer(Transform topLayer, int depth){

		if(camera2D == null){
			return false;
		}
		topLayer.parent = anchor;
		topLayer.localScale = new Vector3(1,1,1);
		NGUITools.AdjustDepth(topLayer.gameObject,depth);
		topLayer.GetComponent<UIPanel>().depth = depth;
		
		Vector3 topLayerPos = topLayer.localPosition;
		topLayerPos.z = currentZ_;
		topLayer.localPosition = new Vector3(0,0,currentZ_);
		return true;
	}
	
	private static string GUI_PATH = "GUI/MaskLayer";
	
	public virtual UIPanel CreateMaskLayer(UIPanel associatedPanel){

		// The mask sits one depth below its panel; a panel at depth 15 gets a mask at 14.
		int depth = associatedPanel.depth - 1;
		// Mask keys are also negated depths, so Values[0] is the highest mask, and only one mask
		// is allowed per depth.
		if(maskSortMap_.ContainsKey(-depth)){
			BJDebug.LogError("the same depth of mask layer");
			return null;
		}
		
		//the mask layer should locate behind this panel,so it will be - 1
		GameObject create = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
		create.transform.parent = anchor;
		create.transform.localScale = Vector3.one;
		
		UIPanel maskPanel = create.GetComponent<UIPanel>();
		maskPanel.depth = depth;
		maskSortMap_.Add(-depth, maskPanel);
		
		
		//deal with Animation,close the alpha controll for invisit
		//chek If panel is the first usable one

		BJDebug.Log("depth is " + depth);
		
		//check if is top
		if(maskSortMap_.Count > 1){
			
			UIPanel firstUsablePanel = maskSortMap_.Values[0];
			BJDebug.Log("depth is " + firstUsablePanel.depth);
			
			//get last count
			if(firstUsablePanel == maskPanel){
				//next frame
				maskPanel.alpha = 1.0f;
				//closed the last mask panel
				UIPanel lastMaskPanel = maskSortMap_.Values[1];
				StartCoroutine(DelayCloseUI(lastMaskPanel));
				BJDebug.Log("mask panel is top");
			}else{
				//set invisit
				BJDebug.Log("mask panel is not top");
				maskPanel.alpha = 0;
			}
		}
		
		Vector3 originPos = create.transform.localPosition;
		// The mask is placed 1 unit behind the current z layer so it draws behind its panel.
		originPos.z += currentZ_ - 1.0f;
		create.transform.localPosition = new Vector3(0,0,originPos.z);
		return maskPanel;
	}
	
	IEnumerator DelayCloseUI(UIPanel panel){
		yield return 1;
		panel.alpha = 0;
	}
	
	public virtual void DestroyMaskLayer(UIPanel maskPanel){
		if(maskPanel == null){
			return;
		}
		
		if(maskSortMap_.Count <= 0){
			return;
		}
		
		//First element in map
		UIPanel firstPanel = maskSortMap_.Values[0];

		maskSortMap_.Remove(-maskPanel.depth);
	
		
		//deal with Aniamtion
		//judge whether is the currentmask layer be deleted
		if(firstPanel == maskPanel && maskSortMap_.Count > 0){
			firstPanel = maskSortMap_.Values[0];
			firstPanel.alpha = 1.0f;
	    }

		Destroy(maskPanel.gameObject);
	}
	
	public UIComponent GetBasePanel(){
		return basePanel_;
	}
	
	public GameObject GetBasePanelObj(){
		if(basePanel_ == null){
			return null;	
		}
		return basePanel_.gameObject;
	}
	
	//used To Set isMask
	
	public void SetIsMaskInput(bool isMask)
	{
		isMask_ = isMask;
	}
	
	public bool GetIsMaskInput()
	{
		return isMask_;
	}
	
	public void Enable3DCamera(bool enable)
	{
		if(camera3D != null)
		{
			//to avoid stick for camera enter parent
			if(camera3D.enabled && !enable){
				camera3D.enabled = false;
			}else{
				camera3D.enabled = enable;
			}
			BJDebug.LogCG("enable the camera " + camera3D.enabled);
		}
	}
	
	public void EnableDeckCamera(bool enable)
	{
		if(cameraDeck != null)
		{
			//to avoid stick for camera enter parent
			if(cameraDeck.enabled && !enable){
				cameraDeck.enabled = false;
			}else{
				cameraDeck.enabled = enable;
			}
			BJDebug.LogCG("enable the camera " + cameraDeck.enabled);
		}
	}
	
	//enable the panel stacked in uiStack
	public void EnableScreens(bool isEnable){
		for(int i = 0; i < uiStack_.Count; i++){
			UIComponent uic = (UIComponent)uiStack_.Values[i];
			uic.gameObject.SetActive(isEnable);
		}
	}
	
	public Vector3 ToNGUIPoint(Vector3 p){
		if(camera3D != null){
			// The point is projected through the 3D camera when there is one, otherwise the 2D
			// camera is used for both steps.
			return camera2D.ScreenToWorldPoint(camera3D.WorldToScreenPoint(p));
		}

		return camera2D.ScreenToWorldPoint(camera2D.WorldToScreenPoint(p));

	}
	
	//close all kind of UI,except the uiStack_.Values[0],generally the uiStack_.Values[0] is Basepanel
	public void CloseAllUI(){
		//destroy all UI in UIStack
		foreach(UIComponent uic in uiStack_.Values){
			if(uic != basePanel_){
				
					if(uic.GetMaskPanel() != null){
						DestroyMaskLayer(uic.GetMaskPanel());
					}
					uic.transform.parent = null;
					Destroy(uic.gameObject);
			}
		}
		// z is reset before the base panel is pushed again, so it goes back to z 0.
		currentZ_ = 0.0f;
		uiStack_.Clear();
		//remove dependency, how to solve it ?
		NavigatorManager.GetInstance().ClearUIStatck();
		
		GetInstance().HideMaskLayer();
		
		if(HTSceneManager.GetInstance().GetCurrentScene().GetName()=="ShipInside"){
			if(HTSceneManager.GetInstance().IsShipInside()){	
				Enable3DCamera(true);
				EnableDeckCamera(false);
			}else{
				Enable3DCamera(false);
				EnableDeckCamera(true);
			}
		}else{
			Enable3DCamera(true);
		}
		
		
		//set basepanel as the only one
		
		if(basePanel_ != null){
			basePanel_.EnableTouch();
			PushUIComponent(basePanel_);
		}
		
	}
	
	IEnumerator DelayClose3DCamera(){
		yield return 1;
		if(camera3D != null){
			camera3D.enabled = false;
		}
	}
	
	public void ReLocateCamera3D(){
		if(camera3D == null){
			return;
		}
		camera3D.transform.position = originCamera3DPos_;
	}
	
	public virtual void DelayEnable2DCamera()
	{
		StartCoroutine(DelayEnable2dCameraImpl());
	}
	
	IEnumerator DelayEnable2dCameraImpl(){
		camera2D.enabled = false;
		yield return new WaitForSeconds(enableWaitTime_);
		camera2D.enabled = true;
	}
	
	//used to release unused resources
	public void UnloadUnusedAssets()
	{
		StartCoroutine(UnloadUnusedAssetsCallback());
	}
	
	IEnumerator UnloadUnusedAssetsCallback()
	{
		// Yields give the destroyed objects a few frames to be released before unloading and
		// collecting.
		yield return 2;
		Resources.UnloadUnusedAssets();
		yield return 2;
		System.GC.Collect();
		BJDebug.LogCG("[UIManager] UnloadUnusedAssets end");
		yield return 1;
		ShowBasePanel();
	}
	
	void ShowBasePanel() 
	{
		// Touch goes back to the base panel only when nothing else is stacked over it.
		if( uiStack_.Count < 2 && UIManager.GetInstance().GetBasePanel()!=null)
		{
			UIManager.GetInstance().GetBasePanel().EnableTouch();
			isCanTouchShip_ = true;
			
		}
	}
	
	#region screen adjust
	public float GetScale(){
		if(screenAdjust_ == null){
			return 1.0f;
		}
	
		return screenAdjust_.GetScale();
	}
	
	public ScreenAdjust GetScreenAdjust(){
		return screenAdjust_;
	}
	
	public float GetCurStdHeight(){
		
		if(screenAdjust_ == null){
			// 640 is used as the standard height when no ScreenAdjust is assigned.
			return 640f;
		}
		
		return screenAdjust_.GetCurStdHeight();
	}
	#endregion
	
	//used for z axis
	public float GetCurrentZ(){
		return currentZ_;
	}
	
	public void SetCurrentZ(float z){
		currentZ_ = z;
	}
	
	void IncCurrentZ()
	{
		currentZ_ += incZInterval_;
	}
	
	void DecCurrentZ()
	{
		currentZ_ -= incZInterval_;
	}
	
	public void ShowMaskLayer()
	{

	}
	
	
	public void HideMaskLayer()
	{
	}
	
	public Camera GetCamera3D(){
		return camera3D;
	}
	
	public void Init3DCamera() {
		if(HTSceneManager.GetInstance().GetCurrentScene().GetName()=="ShipInside"){
			if(HTSceneManager.GetInstance().IsShipInside()){				
				EnableDeckCamera(false);
				Enable3DCamera(true);
			}else{
				EnableDeckCamera(true);
				Enable3DCamera(false);
			}
		}else if(HTSceneManager.GetInstance().GetFriendSubScene()==SubScene.ShipInside){
			EnableDeckCamera(false);
			Enable3DCamera(true);
		}else{
			EnableDeckCamera(true);
			Enable3DCamera(false);
		}
	}
	
	/// <summary>
	/// A panel is only registered the first time; later calls do not change its isWar flag.
	/// </summary>
	public void AddUnClosePanel(GameObject panel,bool isWar=false)
	{
		if(!UnClosePanels.ContainsKey(panel))
		{
			Debug.Log("panel--------------" + panel);
			UnClosePanels[panel] = isWar;
		}
		Debug.Log("UnClosePanels.Count-------------:" + UnClosePanels.Count);
	}
	
	
	
	
	public bool IsUnClosePanel(GameObject panel)
	{
		Debug.Log("UnClosePanels.Count-------------:" + UnClosePanels.Count);
		if(UnClosePanels.ContainsKey(panel))
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsSpeciaPanel(GameObject panel)
	{
		if(UnClosePanels.ContainsKey(panel))
		{
			
			return UnClosePanels[panel];
		}

		return false;
	}
}
