/*
 * Scene singleton that holds ship templates, tip colours and the active bridge. StartBattle
 * forwards to the bridge. If the bridge throws, it logs the error and shows a dialog whose
 * callback returns to the outside-ship scene. It also clones ships from hidden templates, scales
 * tip font sizes by depth, and runs coroutines that destroy an object once an optional effect
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class TBMagellanData : MonoBehaviour
{
    public GameObject sceneObject;
    public GameObject preMyShip;
    public GameObject preEnemyShip;
    public GameObject preTip;
    public TBMagellanBridge bridge_;
    private static TBMagellanData instance_;

    public Color poTopColor = new Color(66f/255f, 1f, 84f/255f,1f);
    public Color poBottomColor = new Color (1f/255f, 209f/255f, 25f/255f, 1f);
    public Color poEffectColor = new Color (7f/255f, 74f/255f, 45f/255f, 1f);

    public Color naTopColor = new Color (1f, 180f/255f,0f, 1f);
    public Color naBottomColor = new Color (221f/255f, 84f/255f, 24f/255f, 1f);
    public Color naEffectColor = new Color (116f/255f, 15f/255f, 39f/255f, 1f);

    public static TBMagellanData GetInstance() 
    {
        return instance_;
    }
    
    /// <summary>
    /// Sets the singleton; GetInstance returns null until this runs. The templates are hidden so
    /// that only the clones made by CreateShip appear.
    /// </summary>
    void Awake(){
        instance_ = this;
        preMyShip.SetActive(false);
        preEnemyShip.SetActive(false);
    }

    public void StartBattle(MiniJson.JsonValue json)
    {
        try 
        {
            // 如果想要更方便调试的话，直接拿掉try块儿
            bridge_.StartBattle(json);
        }
		catch (System.Exception e)
		{
            BJDebug.LogCR("ERROR Message is " + e.ToString());
			UIConfirmController.CreateInfoPanel(
				(GameObject go) =>
			    {
				    GameManager.GetInstance().SceneToShipOutSide();
				},
				LanguageManager.GetInstance().GetText("dialog_battle_error"));
		}

    }
    
    public TBMagellanBridge GetBridge()
    {
        return bridge_;
    }

    public Vector3 GetInitMyShipPos(){
        return preMyShip.transform.localPosition;
    }
    
    public Vector3 GetInitEnemyShipPos(){
        return preEnemyShip.transform.localPosition;
    }
    
    /// <summary>
    /// Only parents with a negative local z are rescaled. The font size is multiplied by the ratio
    /// of the camera-to-parent z distance to the camera-to-my-ship-template z distance, then
    /// truncated. For example, font 20 with distances 15 and 10 gives factor 1.5 and size 30.
    /// </summary>
    public int GetTipSize(int fontSize, Transform parent){
        if (parent.localPosition.z < 0) {
            Camera camera3D = CameraManager.GetInstance().camera3D;
            Vector3 camPos = camera3D.transform.position;
            Vector3 subPos = camPos - parent.transform.position; 
            Vector3 subPosPro = camPos - preMyShip.transform.position;

            float xFactor = subPos.z/subPosPro.z;
            float size = fontSize*xFactor;
            
            return (int)(size);
        }
        
        return fontSize;
        
    }
    
    public GameObject CreateShip(bool isAttack){
        GameObject prefab = preEnemyShip;
        Vector3 pos = GetInitEnemyShipPos();
        Quaternion rota = preEnemyShip.transform.localRotation;
        // XOR picks the own-ship template when isAttack differs from IsRevert. An attack that is
        // not reverted uses my ship, and a defend that is reverted also uses my ship.
        bool tempFlame = isAttack ^ TBBattleContext.GetInstance().IsRevert();

        if(tempFlame){
            prefab = preMyShip;
            pos = GetInitMyShipPos();
            rota = preMyShip.transform.localRotation;
        }
        GameObject go = Instantiate(prefab, pos, rota) as GameObject;
        // The clone inherits the template's inactive state, so it must be activated here.
        go.SetActive(true);
        return go;
    }

	public delegate IEnumerator IEnumeratorDelegateForBattle();
	public void CannonExplode(GameObject go, IEnumeratorDelegateForBattle func)
	{
		StartCoroutine(CannonExplodeImpl(go, func));
		
	}
    /// <summary>
    /// A null func skips the wait and destroys go straight away. Otherwise the destroy waits until
    /// func's coroutine completes. Both coroutines run on this component.
    /// </summary>
    public IEnumerator CannonExplodeImpl(GameObject go, IEnumeratorDelegateForBattle func)
	{
	    if (func != null)
	    {
	        yield return StartCoroutine(func());

	    }
	    GameObject.Destroy(go);
	}

}
