/*
 * Builds the ship interior from prefabs laid out along the z axis: a head first, then one cabin
 * group after another, then a tail at the end. curPosition_ is a placement cursor shared by Init,
 * BuildCabinGroup and ChangeShipBody, and each new group moves it to the z of that group's
 * "LivingPillar" child. Each group's placeholder children are swapped for cabin behaviours from
 * CabinFactory and recorded in cabinContentMap_ by cabin index, which GetCabin and RefreshCabin
 * then use. Scroll limits come from the "Limit" children of the head and the tail. Init must run
 * first because it sets userEntity_ and the cursor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipInsideController : MonoBehaviour {
    /// <summary>
    /// Placeholder name prefixes indexed by row; only three rows can be named.
    /// </summary>
    private static string[] LayerProp = new string[] { "Living", "Business", "Military" };
    private static string kBottomRightName = "LivingPillar";
    private static string kLimitName = "Limit";

    public GameObject preCabinGroup;
    public GameObject preShipHead;
    public GameObject preShipTail;
    public GameObject[] preLivingWalls;

    private Transform shipHead_;
    private Transform shipTail_;
    private float limitLeftX_;
    private float limitRightX_;

    private Vector3 curPosition_;
    private GameObject tailWallObj_;
    private UserEntity userEntity_;

    private GameObject parrot_;

    // <index, cabinbehaviour> all cabin contents of the ship
    private Dictionary<int, CabinBehavior> cabinContentMap_ = new Dictionary<int, CabinBehavior>();
    private Dictionary<int, GameObject> petsMap_ = new Dictionary<int, GameObject>();
    private List<Transform> cabinGroups_ = new List<Transform>();

    /// <summary>
    /// The cursor is taken from the head before ChangeShipBody runs, so the first group is placed
    /// at the head's position. userEntity_ must also be set first because ChangeShipBody reads the
    /// player level from it.
    /// </summary>
    public void Init(object entity) {
        var headObj = (GameObject)GameObject.Instantiate(preShipHead);
        shipHead_ = headObj.transform;
        shipHead_.parent = gameObject.transform;

        curPosition_ = shipHead_.position;

        userEntity_ = (UserEntity)entity;
        ChangeShipBody();

        var limitTrans = shipHead_.FindChild(kLimitName);
        limitLeftX_ = limitTrans.position.z;
    }

    /// <summary>
    /// Adds the group to the list before calling BuildCabin, so Count - 1 is this group's own
    /// index: the first group gets 0.
    /// </summary>
    protected void BuildCabinGroup() {
        var groupObj = (GameObject)GameObject.Instantiate(preCabinGroup);
        var group = groupObj.transform;
        group.parent = this.gameObject.transform;
        cabinGroups_.Add(group);

        group.position = curPosition_;

        var rightPillar = group.FindChild(kBottomRightName);
        curPosition_.z = rightPillar.position.z;

        BuildCabin(group, cabinGroups_.Count - 1);
    }

    /// <summary>
    /// Only adds groups. When the configured count is at or below the number already built, num is
    /// zero or negative, the loop does not run and no group is removed. The tail is created once
    /// and moved to the cursor on every call, so the right limit is read again after each move.
    /// </summary>
    public void ChangeShipBody() {
        var config = PlayerManager.GetInstance().GetPlayerConfig(userEntity_.GetLevel());
        var curCabinGroupNum = config.cabinGroupNum_;

        var num = curCabinGroupNum - cabinGroups_.Count;
        for (var i = 0; i < num; ++i) {
            BuildCabinGroup();
        }

        // build shiptail
        if (shipTail_ == null) {
            var shipTailObj = (GameObject)GameObject.Instantiate(preShipTail);
            shipTail_ = shipTailObj.transform;
            shipTail_.parent = this.gameObject.transform;
        }

        shipTail_.position = curPosition_;

        var limitTrans = shipTail_.FindChild(kLimitName);
        limitRightX_ = limitTrans.position.z;

        // DontRequireReceiver lets this call go through even when no component on the tail handles
        // the message.
        shipTail_.SendMessage("RefreshExpandInfo", SendMessageOptions.DontRequireReceiver);
    }

    private void ClearPets() {
        foreach (var pet in petsMap_.Values) {
            GameObject.Destroy(pet.gameObject);
        }

        petsMap_.Clear();
    }

    public void RefreshPets() {
    }

    /// <summary>
    /// Returns null for an index that has not been built, rather than throwing.
    /// </summary>
    public CabinBehavior GetCabin(int index) {
        if (!cabinContentMap_.ContainsKey(index))
            return null;
        return cabinContentMap_[index];
    }

    public CabinBehavior GetCabin(CabinInfo cabinInfo) {
        return GetCabin(cabinInfo.GetIndex());
    }

    public int GetCabinCount() {
        return cabinContentMap_.Count;
    }

    public int GetCabinGroup() {
        return cabinGroups_.Count;
    }

    /// <summary>
    /// Needs a cabin already built at the same index: the new behaviour takes the old object's
    /// place, and then both the map entry and the red-tip registration are pointed at it.
    /// </summary>
    public void RefreshCabin(object newCabinObj) {
        var newCabinInfo = (CabinInfo)newCabinObj;
        var cabin = GetCabin(newCabinInfo);
        if (cabin == null) {
            BJDebug.LogError("cabin info error");
            return;
        }
        var newCabin = CabinFactory.GetInstance().GetCabinBehavior(newCabinInfo);

        var oldObj = cabin.gameObject;
        HTUtility.UIReplace(oldObj.transform, newCabin.transform);

        cabinContentMap_[newCabinInfo.GetIndex()] = newCabin;
        RedTipManager.GetInstance().RePlaceCabin(newCabinInfo.GetIndex(), newCabin.gameObject);
    }

    protected void BuildCabin(Transform cabinGroup, int groupIndex) {
        for (var rowIndex = 0; rowIndex < GlobalConfig.CABIN_ROW_COUNT; ++rowIndex) {
            for (var columnIndex = 0; columnIndex < GlobalConfig.CABIN_PER_TYPE[rowIndex]; ++columnIndex) {
                // For example, with 3 cabins per group in a row, group 1 column 2 gives 2 + 1 * 3
                // = 5 before GetNewCabinIndex remaps it.
                int index = columnIndex + groupIndex * GlobalConfig.CABIN_PER_TYPE[rowIndex];
                index = GlobalConfig.GetNewCabinIndex(rowIndex, index);
                // find actual data
                var curShip = userEntity_.GetCurShip();
                var info = curShip.GetCabin(index);

                // When the ship has no data for this index, a closed cabin is created and added to
                // the ship, so a view is still built.
                if (info == null) {
                    BJDebug.Log("[error] no cabinInfo found " + index);
                    info = new CabinInfo();
                    info.SetupData(index, curShip);
                    curShip.AddClosedCabin(info);

                }

                var newCabin = CabinFactory.GetInstance().GetCabinBehavior(info);

                // Looks up the placeholder by row prefix plus column, for example "Business2" for
                // row 1, column 2.
                var newPart = cabinGroup.FindChild(LayerProp[rowIndex] + columnIndex + "");
                HTUtility.UIReplace(newPart, newCabin.transform);

                // Dictionary.Add throws if two rows or groups end up with the same index.
                cabinContentMap_.Add(index, newCabin);
                RedTipManager.GetInstance().RePlaceCabin(info.GetIndex(), newCabin.gameObject);
            }
        }
    }

    // hide/show ship content
    public void SetCabinsVisible(bool isAtive) {
        // Deactivates or activates the whole interior root, then tells each cabin to update its
        // own objects to match.
        gameObject.SetActive(isAtive);
        foreach (var cabin in cabinContentMap_.Values) {
            cabin.UpdateObjectsVisible(isAtive);
        }
    }

    public float GetLeftLimitX() {
        return limitLeftX_;
    }

    public float GetRightLimitX() {
        return limitRightX_;
    }

}
