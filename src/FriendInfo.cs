/*
 * Holds one friend's data parsed from a JSON object and can write it back out. Init reads ids,
 * profile, ranks, skills, combat stats and several flags. Save writes a JSON object back for
 * storage. Integer fields become flags by testing for a value above zero, and CompareTo orders
 * friends by level from highest to lowest.
 */
using UnityEngine;
using System;
using MiniJson;

public class FriendInfo:IComparable<FriendInfo>
{
		private long id_;
		private string gpId_ = string.Empty;
		private string name_ = string.Empty;
		private int icon_;
		private int level_;
		private int vipLevel_;
		private int fame_;
		private int arenaRank_;
		private int pillageRank_;
		private int nobility_;
		/// <summary>
		/// Kept as the raw JSON value and written back unchanged by Save.
		/// </summary>
		private JsonValue skills_;
		private int hp_;
		private int attack_;
		private int armor_;
		private int motion_;
		private int hit_;
		private int crit_;
		private int dodge_;
		private int tenacity_;
		private int pp1_;
		private int pp2_;
		private bool isHasCheeseCabin_;
		private bool isSendedPP_;
		private bool isFBIn_;
		private bool canHelpFriend_;
		private string fbId_ = string.Empty;
		private bool isSysFriend_;

		public void Init (JsonValue jsonData)
		{
				id_ = jsonData.Get ("id").GetLong ();
				gpId_ = jsonData.Get ("gpId").GetString ();
				name_ = jsonData.Get ("name").GetString ();
				icon_ = jsonData.Get ("icon").GetInt ();
				level_ = jsonData.Get ("level").GetInt ();
				vipLevel_ = jsonData.Get ("vipLevel").GetInt ();
				fame_ = jsonData.Get ("fame").GetInt ();
				arenaRank_ = jsonData.Get ("arenaRank").GetInt ();
				pillageRank_ = jsonData.Get ("pillageRank").GetInt ();
				nobility_ = jsonData.Get ("nobilityLevel").GetInt ();

				skills_ = jsonData.Get ("skills");

				// Combat stats sit at the top level of the same object, not in a nested one.
				JsonValue attrValue = jsonData;
				hp_ = attrValue.Get ("hp").GetInt ();
				attack_ = attrValue.Get ("attack").GetInt ();
				armor_ = attrValue.Get ("armor").GetInt ();
				motion_ = attrValue.Get ("motion").GetInt ();
				hit_ = attrValue.Get ("hit").GetInt ();
				crit_ = attrValue.Get ("crit").GetInt ();
				dodge_ = attrValue.Get ("dodge").GetInt ();
				tenacity_ = attrValue.Get ("tenacity").GetInt ();

				pp1_ = jsonData.Get ("pp1").GetInt ();
				pp2_ = jsonData.Get ("pp2").GetInt ();
				// Server counts become flags by testing for a value above zero, so 3 and 1 both
				// read as true and 0 reads as false.
				isHasCheeseCabin_ = jsonData.Get ("isHasCheeseCabin").GetInt () > 0;
				isSendedPP_=jsonData.Get("presentPpCount").GetInt() >0;
				isFBIn_ = jsonData.Get ("source").GetInt () >0;
				canHelpFriend_ = jsonData.Get ("canHelpFriend").GetInt () >0;

				// The system friend is found by comparing the numeric id with a configured value.
				isSysFriend_ = id_ == GlobalConfigManager.SystemFriendGpId;
		}

		public JsonValue Save ()
		{
				JsonValue output = new JsonValue ();
				// Save writes gpId_ under "gpId", so the save and load round-trip keeps it.
				// fbId_ and the two pp values are not saved.
				output.Add ("gpId", gpId_);
				output.Add ("name", name_);
				output.Add ("icon", icon_);
				output.Add ("level", level_);
				output.Add ("vipLevel", vipLevel_);
				output.Add ("fame", fame_);
				output.Add ("nobilityLevel", nobility_);
				output.Add ("arenaRank", arenaRank_);
				output.Add ("pillageRank", pillageRank_);
				output.Add ("skills", skills_);
				output.Add ("hp", hp_);
				output.Add ("attack", attack_);
				output.Add ("armor", armor_);
				output.Add ("motion", motion_);
				output.Add ("hit", hit_);
				output.Add ("crit", crit_);
				output.Add ("dodge", dodge_);
				output.Add ("tenacity", tenacity_);
				output.Add ("id", id_.ToString ());
				// Flags are written back as 1 or 0. A presentPpCount of 5 therefore reloads as 1,
				// which still reads as true.
				output.Add ("isHasCheeseCabin", isHasCheeseCabin_?1:0);
				output.Add ("source", isFBIn_?1:0);
				output.Add ("presentPpCount", isSendedPP_?1:0);
				output.Add ("canHelpFriend", canHelpFriend_?1:0);
				return output;
		}

		public long GetID ()
		{
				return id_;
		}

		public string GetGpID ()
		{
				return gpId_;
		}

		public void SetGpID (string val)
		{
				gpId_ = val;
		}

		public string GetName ()
		{
				return name_;
		}
		
		public void SetName (string val)
		{
				name_ = val;
		}
		
		public int GetIcon ()
		{
				return icon_;
		}

		public int GetLevel ()
		{
				return level_;
		}

		public int GetVipLevel ()
		{
				return vipLevel_;
		}

		public int GetArenaRank ()
		{
				return arenaRank_;
		}

		public int GetPillageRank ()
		{
				return pillageRank_;
		}

		public int GetNobility ()
		{
				return nobility_;
		}

		public int GetHp ()
		{
				return hp_;
		}

		public int GetAttack ()
		{
				return attack_;
		}

		public int GetArmor ()
		{
				return armor_;
		}

		public int GetMotion ()
		{
				return motion_;
		}

		public void SendPp ()
		{
				// Marks the send by setting pp1_ to 1, which makes HasSendPp true.
				pp1_ = 1;
		}

		public int GetPp1 ()
		{
				return pp1_;
		}

		public bool HasSendPp ()
		{
				return pp1_ > 0;
		}

		public void ResetGiftPp ()
		{
				// Zeroing pp2_ makes HasGiftPp false.
				pp2_ = 0;
		}

		public int GetPp2 ()
		{
				return pp2_;
		}

		public bool HasGiftPp ()
		{
				return pp2_ > 0;
		}

		public int CompareTo (FriendInfo other)
		{
				// Subtracting this level from the other's sorts friends in descending order.
				// Comparing a level-10 friend with a level-30 one gives 30-10=20, which places the
				// level-10 friend after.
				return other.GetLevel () - GetLevel ();
		}

		public bool GetIsHasCheeseCabin ()
		{
				return isHasCheeseCabin_;
		}

		public bool GetIsFBIn ()
		{
				return isFBIn_;
		}

		public string GetFBId ()
		{
				return fbId_;
		}

		public bool GetIsSendedPP ()
		{
				return isSendedPP_;
		}
		
		public void SetIsSendedPP (bool isSendedPP)
		{
				isSendedPP_ = isSendedPP;
		}

		public bool GetCanHelpFriend ()
		{
				return canHelpFriend_;
		}

		public bool GetIsSysFriend ()
		{
				return isSysFriend_;
		}
}
