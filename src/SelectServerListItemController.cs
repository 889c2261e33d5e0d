/*
 * A server list row: Create instantiates the prefab under the given parent, and Init fills its
 * name, localized status text and status icon from the AreaServerInfo, keeping the callback for
 * taps.
 */
using UnityEngine;

public class SelectServerListItemController : ListItemController {
    private const string GUI_PATH = "GUI/Init/SelectServerListItem";
    
    public Transform nameTrans;
    public Transform statusLabelTrans;
    public Transform statusSpriteTrans;
    public GameObject bgSelectedTrans;
    
    private AreaServerInfo server_;

    public static SelectServerListItemController Create(AreaServerInfo server, ListDelegate callback, GameObject parent){
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(go, parent);
        // After parenting, local z is adjusted with GetRefineVec and -1.
        go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1); 
        SelectServerListItemController con = go.GetComponent<SelectServerListItemController>();
        con.Init(server, callback);
        return con;      
    }
    
    public void Init(AreaServerInfo server, ListDelegate callback){
        server_ = server;
        callback_ = callback;
        
        NGUIUtility.SetLabelText(server_.GetName(), nameTrans);  
        // The server supplies a language key, which is resolved to display text.
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(server_.GetStatusText()), statusLabelTrans);  
        NGUIUtility.SetSprite(server_.GetStatusIcon(), statusSpriteTrans);  
    }
    
    public void SetSelect(bool val){
        // Selection is shown only by toggling the selected-background object.
        NGUITools.SetActive(bgSelectedTrans, val);
    }
    
    public AreaServerInfo GetServer(){
        return server_;
    }
}
