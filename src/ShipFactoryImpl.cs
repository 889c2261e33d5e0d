/*
 * Builds ship GameObjects from model prefabs and dresses their sails with textures from
 * SailFactory. Init indexes a JSON array of model entries into a warship map and a cloth map. Each
 * Build method gathers ship info, badge id and cloth id from the player, a friend or a JSON suit,
 * then funnels into BuildShip, which either hands off to BuildShipCloth or loads a warship prefab
 * and calls UpdateShipLook. The isComeFormFriend_ flag is shared across calls: BuildFriendShip
 * sets it, and the next cloth build or look update reads it to pick the friend's society state,
 * then sets it back to false.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipFactoryImpl : ShipFactory
{
    public ShipModelPair[] ships = new ShipModelPair[0];

    /// <summary>
    /// Warship models keyed by GetId, so ids of 100 and above get a separate entry per level.
    /// </summary>
    private Dictionary<string, ShipModelPair> warshipModelMap_ = new Dictionary<string, ShipModelPair>();
	/// <summary>
	/// Cloth models keyed only by the id as text; cloth entries carry no per-level key.
	/// </summary>
	private Dictionary<string, ShipModelPair> clothModelMap_ = new Dictionary<string, ShipModelPair>();

    /// <summary>
    /// Fallbacks returned when a lookup misses: the first warship entry and the first cloth entry
    /// in the JSON order Init reads.
    /// </summary>
    private ShipModelPair defaultShip;
    private ShipModelPair defaultCloth;

    /// <summary>
    /// One-shot flag: true only between BuildFriendShip and the next BuildShipCloth or
    /// UpdateShipLook, which read it and then clear it.
    /// </summary>
    private bool isComeFormFriend_ = false;

	protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Entries with isCloth_ equal to 1 go to the cloth map and all others to the warship map; a
    /// later entry with the same key replaces the earlier one, but the default stays the first one
    /// seen.
    /// </summary>
    public override void Init(MiniJson.JsonValue json)
    {
        // 读取战船模型json文件。
        for (int i = 0; i < json.GetLength(); ++i)
        {
			ShipModelPair modelPair = new ShipModelPair();
			modelPair.Init(json.Get(i));

			if (modelPair.isCloth_ == 1)  //服装
			{
				clothModelMap_[modelPair.id.ToString()] = modelPair;
                if (defaultCloth == null) {
                    defaultCloth = modelPair;
                }
			}
			else
			{
                warshipModelMap_[GetId(modelPair.id, modelPair.level)] = modelPair;
                if (defaultShip == null) {
                    defaultShip = modelPair;
                }
			}
        }
    }

    /// <summary>
    /// Ids below 100 ignore the level: id 5 at level 3 gives "5", while id 120 at level 3 gives
    /// "120_3".
    /// </summary>
    private string GetId(int id, int level) {
        if (id < 100) {
            return id.ToString();
        }
        return id + "_" + level;
    }

    /// <summary>
    /// Any id and level pair with no entry, for example id 120 at a level missing from the JSON,
    /// falls back to defaultShip rather than null.
    /// </summary>
    private ShipModelPair GetShipPair(int id, int level)
    {
        if (warshipModelMap_.ContainsKey(GetId(id, level)))
        {
            return warshipModelMap_[GetId(id, level)];
        }
        return defaultShip;
    }

	private ShipModelPair GetShipCloth(int id)
	{
		if (clothModelMap_.ContainsKey(id.ToString()))
		{
			return clothModelMap_[id.ToString()];
		}
        return defaultCloth;
	}

    /// <summary>
    /// Passes level 0, so BuildShip uses the level stored in the selected ship info, and the
    /// player's society logo becomes the badge.
    /// </summary>
    public override ShipBehaviour BuildPlayerShip()
    {
        WarShipInfo curWarShipInfo = WarShipManager.GetInstance().GetSelectedShipInfo();
        int curClothId = WarShipManager.GetInstance().GetClothId();
        int badgeId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        return BuildShip(curWarShipInfo, badgeId, 0, curClothId);
    }

    /// <summary>
    /// The flag has to be set before BuildShip runs, because the look code it reaches checks the
    /// friend's society instead of the local player's.
    /// </summary>
    public override ShipBehaviour BuildFriendShip()
    {
        isComeFormFriend_ = true;
        int warshipId = FriendManager.GetInstance().GetFriendPlayerInfo().GetSelectedWarShipId();
        WarShipInfo curWarShipInfo = WarShipManager.GetInstance().GetSelectedFriendShipInfo(warshipId);
        int curClothId = FriendManager.GetInstance().GetFriendPlayerInfo().GetSelectedClothId();
        int badgeId = 0;
        // 已加入联盟的情况，使用联盟旗帜
        if (FriendManager.GetInstance().GetFriendPlayerInfo().GetSociety() != null) {
            badgeId = FriendManager.GetInstance().GetFriendPlayerInfo().GetSociety().GetSocietyLogoID();
        }
        return BuildShip(curWarShipInfo, badgeId, 0, curClothId);
    }

    /// <summary>
    /// Missing or null badgeId and clothId keys default to 0; a nonzero clothId sends the build
    /// down the cloth path and ignores the warship data.
    /// </summary>
    public override ShipBehaviour BuildShip(MiniJson.JsonValue shipSuitJson)
    {
        WarShipInfo info = new WarShipInfo();
        info.Load(shipSuitJson);
        int badgeId = 0;
        if (!shipSuitJson.IsNull() && !shipSuitJson.Get("badgeId").IsNull()) {
            badgeId = shipSuitJson.Get("badgeId").GetInt();
        }
        int clothId = 0;
        if (!shipSuitJson.IsNull() && !shipSuitJson.Get("clothId").IsNull()) {
            clothId = shipSuitJson.Get("clothId").GetInt();
        }
        return BuildShip(info, badgeId, 0, clothId);
    }

    /// <summary>
    /// A level of 1 or more overrides the ship's own level, both for the model lookup and for the
    /// info passed on to the look update; 0 keeps the stored level.
    /// </summary>
    public override ShipBehaviour BuildShip(WarShipInfo warshipInfo, int badgeId = 0, int level = 0, int clothId = 0)
    {
        // A cloth id replaces the warship model entirely, so warshipInfo and level are not used on
        // this path.
        if (clothId != 0) {
            return BuildShipCloth(clothId, badgeId);
        }

        // SetLevel is applied to the Copy() result, not to the caller's warshipInfo.
        WarShipInfo info = warshipInfo.Copy();
        if (level >= 1) {
            info.SetLevel(level);
        }
        BJDebug.Log("build id " + warshipInfo.GetId());
        ShipModelPair pair = GetShipPair(warshipInfo.GetId(), level >= 1 ? level : warshipInfo.GetLevel());

        GameObject ship = (GameObject)Instantiate(Resources.Load(pair.modelPath));
        ShipBehaviour shipBeh = ship.GetComponent<ShipBehaviour>();

        UpdateShipLook(shipBeh, info, badgeId);

        return shipBeh;
    }

    /// <summary>
    /// Loads the cloth prefab, or defaultCloth when the id is unknown, and builds its sail with
    /// mesh 0, colour 0 and only the badge.
    /// </summary>
    public override ShipBehaviour BuildShipCloth(int clothId, int badgeId)
    {
        ShipModelPair pair = GetShipCloth(clothId);

        GameObject ship = (GameObject)Instantiate(Resources.Load(pair.modelPath));

        Texture sailTex = new Texture();
        // The cloth id is passed negated as the base texture id, with level 0.
        Texture2D baseTex = SailFactory.GetInstance().GetBaseTex(-clothId, 0);
        BJDebug.Log("curClothId: " + clothId);
        BJDebug.Log("baseTex: " + baseTex);
        sailTex = SailFactory.GetInstance().GetSailTexture(baseTex, 0, 0, badgeId);

        ShipBehaviour shipBeh = ship.GetComponent<ShipBehaviour>();
        // Without a society, both ShiftTag arguments are the base texture, so the badge sail is
        // only applied when the friend, or the local player, has joined one.
        if (isComeFormFriend_) {
            if (FriendManager.GetInstance().GetFriendPlayerInfo().GetSociety() == null) {
                shipBeh.ShiftTag(baseTex, baseTex);
            } else {
                shipBeh.ShiftTag(baseTex, sailTex);
            }
        } else if (SocietyManager.GetInstance() != null && !SocietyManager.GetInstance().IsJoinSociety()) {
            shipBeh.ShiftTag(baseTex, baseTex);
        } else {
            shipBeh.ShiftTag(baseTex, sailTex);
        }
        // Clears the friend flag so a later player build does not reuse the friend's society
        // state.
        isComeFormFriend_ = false;

        return shipBeh;
    }

    /// <summary>
    /// A nonzero badgeId takes the place of the ship's logo id and logo colour; with badge 0 the
    /// ship's own logo settings are used.
    /// </summary>
    public override void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int badgeId = 0)
    {
        Texture sailTex = new Texture();
        Texture2D baseTex = SailFactory.GetInstance().GetBaseTex(warshipInfo.GetId(), warshipInfo.GetLevel());

        if (badgeId != 0)
        {
            sailTex = SailFactory.GetInstance().GetSailTexture(baseTex, warshipInfo.GetMeshId(), warshipInfo.GetMeshColor(), badgeId);
        }
        else
        {
            sailTex = SailFactory.GetInstance().GetSailTexture(baseTex, warshipInfo.GetMeshId(), warshipInfo.GetMeshColor(), warshipInfo.GetLogoId(), warshipInfo.GetLogoColor());
        }

        // Same society rule as BuildShipCloth: the friend's society when the flag is set,
        // otherwise the local SocietyManager, and the base texture on both slots when there is no
        // society.
        if (isComeFormFriend_) {
            if (FriendManager.GetInstance().GetFriendPlayerInfo().GetSociety() == null) {
                shipBeh.ShiftTag(baseTex, baseTex);
            } else {
                shipBeh.ShiftTag(baseTex, sailTex);
            }
        } else if (SocietyManager.GetInstance() != null && !SocietyManager.GetInstance().IsJoinSociety()) {
            shipBeh.ShiftTag(baseTex, baseTex);
        } else {
            shipBeh.ShiftTag(baseTex, sailTex);
        }

        isComeFormFriend_ = false;
    }


    /// <summary>
    /// Uses the logo and mesh values passed in rather than those in warshipInfo; only the local
    /// player's society is checked, though the friend flag is still cleared.
    /// </summary>
    public override void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int logoId, int logoColor, int meshId = 0, int meshColor = 0)
    {
        Texture sailTex = new Texture();
        Texture2D baseTex = SailFactory.GetInstance().GetBaseTex(warshipInfo.GetId(), warshipInfo.GetLevel());

        sailTex = SailFactory.GetInstance().GetSailTexture(baseTex, meshId, meshColor, logoId, logoColor);

        if (!SocietyManager.GetInstance().IsJoinSociety())
        {
            shipBeh.ShiftTag(baseTex, baseTex);
        }
        else
        {
            shipBeh.ShiftTag(baseTex, sailTex);
        }

        isComeFormFriend_ = false;
    }
}
