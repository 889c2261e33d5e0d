/*
 * Holds a single, lazily created record filled from a JSON reply: a last time, the opposing
 * society's name and logo id, the opposing player's name and nobility level, and a king flag.
 * LoadJson writes every field, and Clear resets the same set.
 */
using MiniJson;

public class FriendHeadRobInfo
{
		private long lastTime_;
		private string societyName_;
		private int societylogoId_;
		private string enemyName_;
		private int nobilityLevel_;
		
		public static  FriendHeadRobInfo instance_ = null;
		public static  FriendHeadRobInfo GetInstance ()
		{
				if(instance_ == null)
				{
						instance_ = new FriendHeadRobInfo();
				}
				return instance_;
		}

		public void LoadJson (JsonValue json)
		{
				BJDebug.Log ("FriendHeadRobInfo: " + JsonUtility.ToStringForJS (json));
				// A null reply only logs and returns, so the values from the last load or Clear
				// remain.
				if (json.IsNull()) {
						BJDebug.Log("FriendHeadRobInfo json Null");
						return;
				}
				lastTime_ = json.Get ("lasterTime").GetLong ();
				societyName_ = json.Get ("oppositeSocietyName").GetString ();
				societylogoId_ = json.Get ("oppositeSocietylogo").GetInt ();
				enemyName_ = json.Get ("oppositeName").GetString ();
				nobilityLevel_ = json.Get ("oppositeNobilityLevel").GetInt ();
				isKing_ = json.Get ("isKing").GetBoolean ();
		}

		public void Clear ()
		{
				// Sets each field to zero, empty or false. These are the same six fields LoadJson
				// writes.
				lastTime_ = 0;
				societyName_ = string.Empty;
				societylogoId_ = 0;
				enemyName_ = string.Empty;
				nobilityLevel_ = 0;
				isKing_ = false;
		}

		private bool isKing_;

		public bool IsKing ()
		{
				return isKing_;
		}
		public long GetLastTime (){
			return lastTime_;
		}

		public string GetSocietyName ()
		{
				return societyName_;
		}
		
		public int GetSocietylogoId ()
		{
				return societylogoId_;
		}
		
		public string GetEnemyName ()
		{
				return enemyName_;
		}
		
		public int GetEnemyNobilityLevel ()
		{
				return nobilityLevel_;
		}
}
