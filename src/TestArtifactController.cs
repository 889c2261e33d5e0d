/*
 * Full-screen artifact panel opened through Create, which loads the prefab and calls Init. Init
 * disables the other screens and the 3D camera and hides the mask layer. The close button asks for
 * confirmation, and confirming ends the UIComponent. Its "End" event reaches EndOfPanel, which
 * re-enables the screens and shows the mask only when isOpenMask_ is set.
 */
using UnityEngine;
/// <summary>
/// Awake reads the UIComponent and registers on it, so it must exist on the same object.
/// </summary>
[RequireComponent(typeof(UIComponent))]
/// <summary>
/// Test artifact controller. show each artifact pic
/// </summary>
public class TestArtifactController : MonoBehaviour {
	
	public GameObject closeBtn;
	
	private UIComponent root_;
	
	private static string GUI_PATH = "GUI/ArtifactPanel";
	
	
	private bool isOpenMask_ = false;
	
	public static TestArtifactController Create()
	{
		GameObject gui = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        TestArtifactController controller = gui.GetComponent<TestArtifactController>();
		controller.Init();

       
		
		return controller;
	}
	// Use this for initialization
	void Awake () {
		
		
		
		root_ = this.gameObject.GetComponent<UIComponent>();
      
		// The listener is keyed by this instance's id.
		root_.AddEventListener("End", EndOfPanel, this.GetInstanceID().ToString());
		
		UIEventListener.Get(closeBtn).onClick = OnClose;
	}
	
	void Init()
	{
		
		UIManager.GetInstance().EnableScreens(false);
		UIManager.GetInstance().Enable3DCamera(false);
		
		isOpenMask_ = false;
		
		UIManager.GetInstance().HideMaskLayer();
	}
	
	void OnClose(GameObject go){
		ConfirmDlg.CreateConfirm(new UIEventListener.VoidDelegate (this.EndConfirm), new UIEventListener.VoidDelegate (this.EndCancle), "close it?", false);
	}
	
	void EndConfirm(GameObject go){
		root_.End();
	}
	/// <summary>
	/// Cancel does nothing and leaves the panel open.
	/// </summary>
	void EndCancle(GameObject go){
		
	}
	
	void EndOfPanel(GameObject go)
	{
		UIManager.GetInstance().EnableScreens(true);
		
		if(isOpenMask_){
			UIManager.GetInstance().ShowMaskLayer();
		}
	}
}
