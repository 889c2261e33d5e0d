/*
 * Drives one egg slot on the hatching screen: it shows the egg count, plays shake or break
 * animations, requests a hatch from the server and opens a share page for the new pet. The
 * ON_HATCHING broadcast sets isAnim_ on every listening egg, so clicks on any egg are ignored
 * while one is busy; PlayAnime raises it and the Rewind coroutine clears it. When eggs are
 * available, a click runs the break animation and the hatch request side by side, and
 * CreateSharePage waits for both.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using System.Collections;

public class PetEggController : MonoBehaviour
{
    public delegate void ClickEggHandler(PetEggController ctl);
    private const string ON_HATCHING = "ON_HATCHING";

    public PetEggType eggType;
    public GameObject getButton;
    public UILabel titleLabel;
    public UILabel countLabel;
    public UILabel getLabel;

    public Animation eggAnim;
    protected ClickEggHandler hanlder_;
    protected bool isAnim_ = false;
    /// <summary>
    /// Set by the success handler and reset by CreateSharePage, so the next hatch waits again.
    /// </summary>
    protected bool isRequestSucess_ = false;

    protected MyPetInfo hatchPet_;
    /// <summary>
    /// Extra seconds after a clip ends before it is rewound and clicks are accepted again.
    /// </summary>
    public float delayRewindTime = 2f; //动画连点击停止的时间

    public void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<bool>(ON_HATCHING, SetIsAnim);
    }

    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<bool>(ON_HATCHING, SetIsAnim);
    }

    public void SetCallBack(ClickEggHandler callback)
    {
        hanlder_ = callback;
    }

    public void SetIsAnim(bool val)
    {
        isAnim_ = val;
    }

    #region Click
    public void OnClick()
    {
        if (isAnim_)
        {
            return;
        }
        // Locks all eggs before any check. The no-eggs branch relies on Rewind to unlock after the
        // shake, and the pet-limit branch plays nothing, so it unlocks directly.
        EventNotificationCenter.GetInstance().Broadcast<bool>(ON_HATCHING, true);
        KnapsackType knapsackType = GetKnapsackType();
        int count = KnapsackManager.GetInstance().GetItemNum(knapsackType);
        if (count <= 0)
        {
            Shake();
            return;
        }
        // This compares the local pet count; a server rejection with PET_NUM_BIGGER_MAX is handled
        // in RequestHatchFailed.
        if (PetManager.GetInstance().GetPets().Count >= GlobalConfigManager.MaxPetNumLimit)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pet_num_bigger_max"));
            EventNotificationCenter.GetInstance().Broadcast<bool>(ON_HATCHING, false);
            return;
        }

        Broken();
        RequestHatch(knapsackType);
    }

    public void Shake()
    {
        string anim = "shake";
        PlayAnime(anim);
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("pet_egg_dis_enough"), GetDesc(GetKnapsackType())));
    }

    public void Broken()
    {
        string anim = "broken";
        PlayAnime(anim);
        StartCoroutine(CreateSharePage(anim));
    }

    protected void PlayAnime(string name)
    {
        EventNotificationCenter.GetInstance().Broadcast<bool>(ON_HATCHING, true);
        EventNotificationCenter.GetInstance().Broadcast<bool>("PET_SWITCH_TAB_ENABLED_EVENT", false);
        eggAnim.Play(name);
        StartCoroutine(Rewind(name));
    }

    protected IEnumerator Rewind(string animeName)
    {
        // Waits the clip length plus delayRewindTime, then plays one frame from time 0 and stops,
        // so the egg rests on its first frame before eggs and tabs are unlocked.
        yield return new WaitForSeconds(eggAnim[animeName].length + delayRewindTime);
        eggAnim[animeName].time = 0;
        eggAnim.Play(animeName);
        yield return new WaitForEndOfFrame();
        eggAnim.Stop();
        EventNotificationCenter.GetInstance().Broadcast<bool>(ON_HATCHING, false);
        EventNotificationCenter.GetInstance().Broadcast<bool>("PET_SWITCH_TAB_ENABLED_EVENT", true);
    }
    #endregion

    #region Request

    private void RequestHatch(KnapsackType knapsackType)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_HATCH_PET, RequestHatchSuccess, RequestHatchFailed);
        command.AddField("eggType", ((int)knapsackType));
        SocketManager.GetInstance().Send(command);
    }

    public void RequestHatchSuccess(JsonValue json)
    {
        // Currency in the response is processed first. The object under "pet" is then loaded and
        // added to PetManager before the flag lets CreateSharePage continue, and Refresh updates
        // the count label.
        RewardInfo rewardInfo = NetUtility.ProcessCurrency((json));
        int cout = KnapsackManager.GetInstance().GetItemNum(GetKnapsackType());

        MyPetInfo pet = new MyPetInfo();
        pet.Load(json.Get("pet"));
        PetManager.GetInstance().AddPet(pet);
        hatchPet_ = pet;

        isRequestSucess_ = true;
        Refresh();
    }

    public IEnumerator CreateSharePage(string animeName)
    {

        // Starts polling 0.6 seconds before the break clip ends and then checks every 0.1 seconds;
        // the loop ends only when a success response sets the flag. A null hatchPet_ at that point
        // skips the share page.
        yield return new WaitForSeconds(eggAnim[animeName].length - 0.6f);
        while (!isRequestSucess_)
        {
            yield return new WaitForSeconds(0.1f);
        }
        isRequestSucess_ = false;
        if (hatchPet_ == null)
        {
            yield break;
        }
        PetShareController.Create(hatchPet_);
    }

    public void RequestHatchFailed(JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        if (statusCode == NetStatusCode.PET_NUM_BIGGER_MAX)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pet_num_bigger_max"));
        }
    }
    #endregion

    #region Interface

    public PetEggType GetType()
    {
        return eggType;
    }

    /// <summary>
    /// 点击来源按钮
    /// </summary>
    public void OnAccessMethod()
    {
        if (isAnim_)
        {
            return;
        }
        // Each egg type opens its own source: Normal opens the endless sea page, HighLv the map's
        // treasure view and Rare the store. Normal and Rare do nothing unless their named cabin is
        // open.
        switch (eggType)
        {
            case PetEggType.Normal:
                Debug.Log("go endless page");
                int cabinId = CabinFactory.GetInstance().GetCabinId("EndlessSea");
                if (!CabinManager.GetInstance().IsOpenCabin(cabinId))
                {
                    return;
                }

                EndlessSeaController.Create();
                break;
            case PetEggType.HighLv:
                MapController.Create().OnTreasure();
                Debug.Log("go treasure page");
                break;
            case PetEggType.Rare:
                Debug.Log("rare pet on can get by treasure or activety  => turn to page Store");
                cabinId = CabinFactory.GetInstance().GetCabinId("Cheese");
                if (!CabinManager.GetInstance().IsOpenCabin(cabinId))
                {
                    return;
                }
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_STORE);
                return;
            default:
                break;
        }
    }

    public KnapsackType GetKnapsackType()
    {
        // Egg types without a case map to KnapsackType.None.
        KnapsackType knapType = KnapsackType.None;
        switch (eggType)
        {
            case PetEggType.Normal:
                knapType = KnapsackType.PetEgg;
                break;
            case PetEggType.HighLv:
                knapType = KnapsackType.AdvancedPetEgg;
                break;
            case PetEggType.Rare:
                knapType = KnapsackType.RarePetEgg;
                break;
            default:
                break;
        }
        Debug.Log("type + " + knapType);
        return knapType;
    }
    #endregion

    public void Refresh()
    {
        KnapsackType knapsackType = GetKnapsackType();
        int count = KnapsackManager.GetInstance().GetItemNum(knapsackType);
        NGUIUtility.SafeSetLabelText(titleLabel, GetDesc(knapsackType));
        string titlt = LanguageManager.GetInstance().GetText("pet_count_special_sign");
        NGUIUtility.SafeSetLabelText(countLabel, string.Format(titlt, count));
        NGUIUtility.SafeSetLabelText(getLabel, LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_btn_get.ToString()));
    }

    public string GetDesc(KnapsackType type)
    {
        // Types other than the three egg items pass an empty key to GetText.
        string langKey = string.Empty;
        switch (type)
        {
            case KnapsackType.PetEgg:
                langKey = "normal_pet_egg_name";
                break;
            case KnapsackType.AdvancedPetEgg:
                langKey = "advanced_pet_egg_name";
                break;
            case KnapsackType.RarePetEgg:
                langKey = "rare_pet_egg_name";
                break;
            default:
                break;
        }
        return LanguageManager.GetInstance().GetText(langKey);
    }
}
