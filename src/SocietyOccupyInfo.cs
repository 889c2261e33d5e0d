/*
 * Holds the parsed occupation state of a society. Init reads the state, the occupying and lord
 * societies, and up to three lord players and three members from one JSON object. Each player
 * becomes a SocietyLordInfo, ordered 1 to 3 by array position. The getters return the stored
 * objects and the same list instances, so a later Init call changes lists that callers already
 * hold.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocietyOccupyInfo {

	/// <summary>
	/// Cap on parsed entries per list; array entries past the third are dropped.
	/// </summary>
	private const int MEMBER_COUNT = 3;

	public static string OCCUPY_SOCIETY_KEY = "occupySociety";
	public static string OCCUPY_STATE_KEY = "state";
	public static string OCCUPY_LORD_PLAYER_KEY = "lordPlayers";

	public static string LORD_SOCIETY_KEY = "society";
	public static string OCCUPY_MEMBERS_KEY = "members";
	
	private SocietyInfo occupySociety_;
	private SocietyInfo lordSociety_;
	private SocietyOccupyState occupyState_;

	private List<SocietyLordInfo> memberInfos_ = new List<SocietyLordInfo>();
	private List<SocietyLordInfo> lordInfos_ = new List<SocietyLordInfo>();

	public void Init(MiniJson.JsonValue json) {
		occupyState_ = (SocietyOccupyState)json.Get(OCCUPY_STATE_KEY).GetInt();
		// A null society entry skips creation and leaves any value from an earlier Init in place.
		if(!json.Get(OCCUPY_SOCIETY_KEY).IsNull()){
			occupySociety_ = new SocietyInfo();
			occupySociety_.Init(json.Get(OCCUPY_SOCIETY_KEY));
		}

		lordInfos_.Clear();
		MiniJson.JsonValue lordArray = json.Get(OCCUPY_LORD_PLAYER_KEY);
		
		int lordArrayCount = Mathf.Min(lordArray.GetLength(), MEMBER_COUNT);
		for (int index = 0; index < lordArrayCount; index++) {
			SocietyLordInfo lord = new SocietyLordInfo();
			lord.Init( lordArray.Get(index));
			// Order is 1-based, so the first array element gets 1.
			lord.SetOrder( index + 1 );
			lordInfos_.Add( lord );
		}

		if(!json.Get(LORD_SOCIETY_KEY).IsNull()){
			lordSociety_ = new SocietyInfo();
			lordSociety_.Init(json.Get(LORD_SOCIETY_KEY));
		}
		
		// Both lists are cleared before refilling, so repeated Init calls do not accumulate
		// entries.
		memberInfos_.Clear();
		MiniJson.JsonValue memberArray = json.Get(OCCUPY_MEMBERS_KEY);
		
		lordArrayCount = Mathf.Min(memberArray.GetLength(), MEMBER_COUNT);
		for (int index = 0; index < lordArrayCount; index++) {
			SocietyLordInfo lord = new SocietyLordInfo();
			lord.Init( memberArray.Get(index));
			lord.SetOrder( index + 1 );
			memberInfos_.Add( lord );
		}
	}

	public List<SocietyLordInfo> GetMemberInfos(){
		return memberInfos_;
	}

	public List<SocietyLordInfo> GetLordInfo(){
		return lordInfos_;
	}

	public SocietyInfo GetOccupySociety(){
		return occupySociety_;
	}

	public SocietyInfo GetLordSociety(){
		return lordSociety_;
	}

	public SocietyOccupyState GetOccupyState(){
		return occupyState_;
	}
}
