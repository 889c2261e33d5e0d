/*
 * Keeps per-user role flags and a set of role IDs, which are loaded after login from a JSON file
 * named by user ID and rewritten whole on every change. The single instance registers itself in
 * Awake. LoginPostInit must run before the getters reflect saved data, and each setter saves
 * immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class RoleManager : MonoBehaviour {
	
	private const string SAVE_FILE_FORMAT = "RoleData{0}";
	private const string ROLE_FIELD = "isPromotion";
	private const string BOUGHT_FIELD = "isBought";
	private const string CONFIG_ROOT = "root";
	private static RoleManager instance_;
	
	//职业
	private HashSet<int> saveRoleData_ = new HashSet<int>();
	private bool isPromotion_ = false;
	private bool isBought_ = false;
	
	void Awake(){
		// A second instance only logs an error, and it still replaces the stored instance.
		if(instance_){
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
	public static RoleManager GetInstance(){
		return instance_;
	}
	
	public void Clear(){
		saveRoleData_.Clear();
		isPromotion_ = false;
	}
	
	//登陆之后才会使用到的东西，都放到这个地方来初始化
	public void LoginPostInit(){
		// The guard only logs, so loading continues and adds to the existing set.
		if(saveRoleData_.Count > 0){
			BJDebug.LogError("[GuideManager] Don't invoke this method again");
		}
		JsonValue data = null;
		try{
			data = HTUtility.ReadJsonFromFile(string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
		}catch(System.Exception e){
			BJDebug.Log("Exception" + e.ToString());
		}
		if(data != null){
			//职业
			JsonValue config = data.Get(CONFIG_ROOT);
			for(int i = 0; i < config.GetLength(); i++){
				// Duplicate IDs in the file collapse into one entry in the HashSet.
				saveRoleData_.Add(config.Get(i).GetInt());
			}
			isPromotion_ = MiniJson.JsonUtility.GetBoolean(data, ROLE_FIELD, false);
			isBought_ = MiniJson.JsonUtility.GetBoolean(data, BOUGHT_FIELD, false);
		}
	}
	
	public void SaveRoleData(){
		JsonValue root = JsonValue.Object();
		JsonValue roles = JsonValue.Array();
		foreach(int roleId in saveRoleData_){
			roles.Add(roleId);
		}
		root.Add(CONFIG_ROOT, roles);
		
		root.Add(ROLE_FIELD, isPromotion_);
		root.Add(BOUGHT_FIELD, isBought_);
			
		HTUtility.WriteJsonToFile(root, string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
	}
	
	//角色
	public void SetPromotion(bool val){
		isPromotion_ = val;
		SaveRoleData();
	}
	
	public void SetBought(bool val){
		isBought_ = val;
		SaveRoleData();
	}
	
	public bool GetBought(){
		return isBought_;
	}
	
	public bool GetPromotion(){
		return isPromotion_;
	}
}
