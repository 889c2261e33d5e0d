/*
 * Grid cell for one pet config, cloned from a template. Init shows the pet's icon and star
 * graphic. A click passes the stored config to the callback, and SetSelect turns the highlight on
 * or off.
 */
using UnityEngine;

public class PetIllustratedItem : MonoBehaviour
{

    public Transform petIconTrans;
    public Transform selectBg;
    public Transform iconTrans;
    public GameObject petStarPoint;


    private PetConfig petConfig_;
    public static PetIllustratedItem Create(GameObject preObj, PetConfig petConfig, PetIllustratedDelegate callBack)
    {
        // Awake runs during Instantiate when the clone is active, so the click listener exists
        // before Init stores the callback.
        GameObject prefab = (GameObject)MonoBehaviour.Instantiate(preObj);
        PetIllustratedItem controller = prefab.GetComponent<PetIllustratedItem>();
        controller.Init(petConfig, callBack);
        return controller;
    }

    private void Init(PetConfig petConfig, PetIllustratedDelegate callBack)
    {
        petConfig_ = petConfig;
        callBack_ = callBack;
        NGUIUtility.SetPetIcon(iconTrans, petConfig_.GetId(), false);
        AddStar(petConfig.GetStar());
    }

    private void Awake()
    {
        UIEventListener.Get(this.gameObject).onClick += OnItemClick;
    }


    /// <summary>
    /// With a null callback, clicks on the item do nothing.
    /// </summary>
    public PetIllustratedDelegate callBack_;

    private void OnItemClick(GameObject go)
    {
        if (callBack_ != null)
        {
            callBack_(petConfig_);
        }
    }

    public void SetSelect(bool state)
    {
        NGUITools.SetActive(selectBg.gameObject, state);
    }

    private void AddStar(int star)
    {
        HTUtility.ClearChildren(petStarPoint);
        // Any earlier star graphic is cleared first, so only one is ever attached.
        GameObject starNum = (GameObject)MonoBehaviour.Instantiate(Resources.Load(GlobalConfig.GetOverlapSailorStarPrefab(star)) as GameObject);
        NGUIUtility.SetParent(starNum, petStarPoint);
    }

    public delegate void PetIllustratedDelegate(PetConfig petConfig);
}
