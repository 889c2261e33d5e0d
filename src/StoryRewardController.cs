/*
 * Builds and fills the small reward tile used on story and transcript screens. The static
 * factories clone a prefab, which is either loaded from GUI_PATH or supplied by the caller. They
 * may also parent it, swap its count label, or set flags such as the "x" prefix or VIP flash, and
 * then they call Init. Init picks one icon layout from the item's helper and writes the count
 * label, so any flag that changes the label, such as isNumWithX_, must be set before Init runs.
 * The other public methods adjust a tile that is already initialised: graying its sprites,
 * resizing it, forcing the count visible, showing a detail tip, or destroying it.
 */
using UnityEngine;
using Holoville.HOTween;

public class StoryRewardController : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Transcript/StoryRewardItem";

    public UISprite bgSprite;
    public Transform itemIconTrans;
    public Transform numTrans;

    private const string SAILOR_TOKEN_SPRITE = "sailor_token_frame";
    public Transform sailorTokenIconTrans;
    /// <summary>
    /// Local position given to the sailor portrait when Init draws it on top of the token frame.
    /// </summary>
    public Vector3 sailorTokenIconPos = new Vector3(0, -7.45f, 0);

    public Transform armamentIconTrans;
    public Transform sailorIconTrans;

    public GameObject effectObj;
    public UISprite sptRecipeBg;
    public UISprite sptRecipeBg2;

    private const string ICON_FRAME_SPRITE = "frame_2";

    /// <summary>
    /// Count format used when isNumWithX_ is set; a count of 5 becomes "x5".
    /// </summary>
    private const string X_FORMAT = "x{0}";
    
    /// <summary>
    /// Shorthand for CreateByPrefab with the default prefab at GUI_PATH and no "x" prefix.
    /// </summary>
    public static StoryRewardController Create(KnapsackItem item)
    {
        return StoryRewardController.CreateByPrefab(Resources.Load(GUI_PATH) as GameObject, item);
    }


    private static bool isBodu_ = false;

    public static StoryRewardController CreateForBudo(KnapsackItem item)
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        StoryRewardController controller = ( StoryRewardController )obj.GetComponent< StoryRewardController >();
        // The count label is hidden before Init, and Init only ever hides it, never shows it, so
        // this tile shows just the icon.
        controller.numTrans.gameObject.SetActive(false);
        isBodu_ = true;
        controller.Init(item);
        return controller;
    }
    
    public static StoryRewardController CreateByPrefab(GameObject preObj, KnapsackItem item, bool isNumWithX = false)
    {
        GameObject obj = UnityEngine.Object.Instantiate(preObj) as GameObject;
        StoryRewardController controller = ( StoryRewardController )obj.GetComponent< StoryRewardController >();
        // SetWithX must come before Init because Init reads isNumWithX_ when it writes the count
        // label.
        controller.SetWithX (isNumWithX);
        controller.Init(item);
        return controller;
    }

    public static StoryRewardController CreateWithNum(KnapsackItem item, Transform numTrans)
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        StoryRewardController controller = ( StoryRewardController )obj.GetComponent< StoryRewardController >();
        // The prefab's own count label is hidden and replaced by the caller's transform, so Init
        // writes the count into that external label, and SetNumActive later targets it too.
        controller.numTrans.gameObject.SetActive(false);
        controller.numTrans = numTrans;
        controller.numTrans.gameObject.SetActive(true);
        controller.Init(item);
        return controller;
    }

    public GameObject VipObj;
    public UISprite flashTrans;
    private bool isNumWithX_ = false;

    public static StoryRewardController CreateByPrefab(KnapsackItem item, int vipLevel, bool isFlash, GameObject preObj, bool isNumWithX)
    {
        GameObject obj = UnityEngine.Object.Instantiate(preObj) as GameObject;
        StoryRewardController controller = ( StoryRewardController )obj.GetComponent< StoryRewardController >();
        // InitVip sets isNumWithX_ and the VIP and flash visuals before Init, for the same
        // label-ordering reason as SetWithX.
        controller.InitVip(vipLevel,isFlash,isNumWithX);
        controller.Init(item);
        return controller;

    }
    
    public static StoryRewardController Create(KnapsackItem item, GameObject parent)
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(obj, parent);
        // Adjusts only the z component of the local position (Vector3Flag.z, -1), and does so
        // after parenting so the value is relative to the new parent.
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
        StoryRewardController controller = ( StoryRewardController )obj.GetComponent< StoryRewardController >();
        controller.Init(item);
        return controller;
    }
    
    public static StoryRewardController CreateNoShowNum(KnapsackItem item, GameObject parent)
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
        StoryRewardController controller = ( StoryRewardController )obj.GetComponent< StoryRewardController >();
        controller.Init(item);
        // Runs after Init so the label ends up hidden whatever Init wrote into it.
        controller.numTrans.gameObject.SetActive(false);
        return controller;
    }

    public void Start()
    {
    }

    /// <summary>
    /// Hides all four icon holders, then enables one layout, chosen by the first helper check that
    /// matches, in this order: sailor token, super sailor, armament step book, warship or cloth
    /// design, artifact fragment, crystal, and finally the plain reward icon. The count label is
    /// handled afterwards, independently of that choice.
    /// </summary>
    public void Init (KnapsackItem item)
    {
		NGUITools.SetActive (gameObject, true);
        item_ = item;

        NGUITools.SetActive(itemIconTrans.gameObject, false);
        NGUITools.SetActive(sailorTokenIconTrans.gameObject, false);
        NGUITools.SetActive(sailorIconTrans.gameObject, false);
        NGUITools.SetActive(armamentIconTrans.gameObject, false);

        KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
        string name = helper.GetName();
        string icon = helper.GetIcon();

        SailorInfo sailor = null;
        if (item.GetData() != null && item.GetData() != string.Empty)
        {
            sailor = helper.GetSailor();
        }

        string rewardIcon = helper.GetRewardIcon();

        // effectObj is optional; it is switched off here and only turned back on for sailor
        // tokens.
        if (this.effectObj != null)
        {
            this.effectObj.SetActive(false);
        }
        // Sailor token layout: the token frame sprite goes in itemIconTrans, the sailor portrait
        // is laid over it at sailorTokenIconPos, and the background is hidden.
        if (helper.IsSailorToken())
        {
            NGUITools.SetActive(itemIconTrans.gameObject, true);
            NGUIUtility.SetSprite(SAILOR_TOKEN_SPRITE, itemIconTrans, false);
            NGUITools.SetActive(sailorTokenIconTrans.gameObject, true);
            NGUIUtility.SetPlayerIcon(sailorTokenIconTrans, helper.GetSailor().GetIcon(), false);
            sailorTokenIconTrans.localPosition = sailorTokenIconPos;
            if (bgSprite != null)
            {
                NGUITools.SetActive(bgSprite.gameObject, false);
            }
            if (this.effectObj != null)
            {
                this.effectObj.SetActive(true);
            }
        }
        else if (helper.IsSuperSailor())
        {
            NGUITools.SetActive(sailorIconTrans.gameObject, true);
            NGUIUtility.SetPlayerIcon(sailorIconTrans, helper.GetSailor().GetIcon(), false);
        }
        else if (helper.IsArmamentStepBook())
        {
            NGUITools.SetActive(itemIconTrans.gameObject, true);
            NGUIUtility.SetSprite(ICON_FRAME_SPRITE, itemIconTrans, false);
            NGUITools.SetActive(armamentIconTrans.gameObject, true);
            NGUIUtility.SetSprite(rewardIcon, armamentIconTrans);
            ( armamentIconTrans.GetComponent<UISprite>() ).depth = 6;
        }
        else if (helper.IsWarShipDesign() || helper.IsClothDesign())
        {
            NGUITools.SetActive(itemIconTrans.gameObject, true);
            // Design and fragment icons come from GlobalConfig, keyed by the numeric item type and
            // the item's data string, rather than from the helper's reward icon.
            NGUIUtility.SetSprite(GlobalConfig.GetFragmentIcon( (int)item.GetItemType(), item_.GetData()), itemIconTrans, false);
        }
        else if (helper.IsArtifactFragment())
        {
            NGUITools.SetActive(itemIconTrans.gameObject, true);
            NGUIUtility.SetSprite(GlobalConfig.GetFragmentIcon( (int)item.GetItemType(), item_.GetData()), itemIconTrans, false);
        }
        else if (helper.IsCrystal()) {
            NGUITools.SetActive(itemIconTrans.gameObject, true);
            NGUIUtility.SetSprite(rewardIcon, itemIconTrans, true);
        }
        else
        {
            NGUITools.SetActive(itemIconTrans.gameObject, true);
            NGUIUtility.SetSprite(rewardIcon, itemIconTrans, false);
        }

        int num = item_.GetNum();
        // Recipes show their background sprites and scale the parent of sailorIconTrans to 0.8.
        // num is forced to -1 so the count label is hidden below. sptRecipeBg is required here,
        // while sptRecipeBg2 is optional.
        if (helper.IsRecipe())
        {
            sptRecipeBg.gameObject.SetActive(true);
            if (sptRecipeBg2 != null) {
                sptRecipeBg2.gameObject.SetActive(true);
            }

            sailorIconTrans.parent.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            num = -1;
            if (helper.IsArmamentStepBook() && bgSprite != null)
            {
                bgSprite.gameObject.SetActive(false);
            }
        }

        if (numTrans != null)
        {
            string numStr = string.Empty;

            // A count of zero or less hides the label instead of showing "0"; SetNumActive can
            // bring it back.
            if (num <= 0)
            {
                NGUITools.SetActive(numTrans.gameObject, false);
            }
            else 
            {

                if (item_.GetItemType() == KnapsackType.Coin)
                {
                    // Coin counts are always passed through CurrencyUtility.CutDownNum, whatever
                    // their size.
                    numStr = CurrencyUtility.CutDownNum(num).ToString();
                    NGUIUtility.SetLabelText(numStr,numTrans);
                }
                else if (item_.IsRatioValue())
                {
                    // Ratio items multiply the stored count by the player's level. For example, 50
                    // at level 30 gives 1500, which is shown as is, while 200 at level 60 gives
                    // 12000, which reaches 10000 and is shortened by CutDownNum.
                    int level = PlayerInfo.GetInstance().GetLevel();
                    int scaledNum = num * level;
                    if (scaledNum >= 10000)
                    {
                        numStr = CurrencyUtility.CutDownNum(scaledNum).ToString();
                        NGUIUtility.SetLabelText(numStr,numTrans);
                    }
                    else
                    {
                        numStr = scaledNum.ToString();
                        NGUIUtility.SetLabelText(numStr,numTrans);
                    }
                }
                else if (item_.GetItemType() == KnapsackType.ActivityMoney)
                {
                    // The count is divided by 10 with integer division and shown as a percent, so
                    // 125 shows as "12%".
                    numStr = (item_.GetNum() / 10).ToString();
                    NGUIUtility.SetLabelText(numStr + "%",numTrans);
                }
                else if (item_.GetItemType() == KnapsackType.ActivityCoin)
                {
                    numStr = item_.GetNum().ToString();
                    // This branch adds its own uppercase "X" prefix, separate from isNumWithX_.
                    NGUIUtility.SetLabelText("X" + numStr,numTrans);
                }
                else
                {
                    numStr = num.ToString();
                    NGUIUtility.SetLabelText(numStr,numTrans);
                }

                // Overwrites the label that was just set, wrapping numStr in X_FORMAT; numStr
                // "1500" becomes "x1500".
                if (isNumWithX_)
                {
                    numStr = string.Format(X_FORMAT, numStr);
                    NGUIUtility.SetLabelText(numStr, numTrans);
                }
            }
        }
    }

    /// <summary>
    /// Detaching first matters because Unity defers Destroy to the end of the frame; a parent grid
    /// that repositions in the meantime no longer counts this tile.
    /// </summary>
    public void End ()
    {
        this.transform.parent = null;
        Destroy (this.gameObject);
    }

    /// <summary>
    /// Builds the tooltip text and font size from the item type and shows it at the clicked
    /// object's world position through LightTipController. Token types (font 18) and super sailors
    /// (font 16) use localized templates filled with the item name. Design and artifact fragments
    /// use a localized key taken from GlobalConfig. Every other type keeps the helper description
    /// at size 14.
    /// </summary>
    public void OnRewardDetail(GameObject target)
    {
        Debug.Log("OnRewardDetail-----------------------------");
        KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
        string str = helper.GetDesc();
        int fontSize = 14;

        switch (item_.GetItemType())
        {
            case KnapsackType.Sailor4Token:
            case KnapsackType.Sailor5Token:
            case KnapsackType.SailorToken:
                str = string.Format(LanguageManager.GetInstance().GetText("light_tip_reward_token_detail"), helper.GetName());
                fontSize = 18;
                break;
            case KnapsackType.SuperSailor:
                str = string.Format(LanguageManager.GetInstance().GetText("light_tip_reward_boss_detail"), helper.GetName());
                fontSize = 16;
                break;
            case KnapsackType.ClothDesgin:
            case KnapsackType.WarShipDesgin:
            case KnapsackType.ArtifactFragment:
                str = LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentDesc( (int)item_.GetItemType(), item_.GetData() ));
                break;
        }

        // Ratio descriptions receive the raw stored count as {0}, not the level-scaled figure on
        // the label; ActivityMoney likewise receives the count divided by 10.
        if (item_.IsRatioValue())
        {
            str = string.Format(str, item_.GetNum());
        }

        if (item_.GetItemType() == KnapsackType.ActivityMoney)
        {
            str = string.Format(str, (item_.GetNum() / 10));
        }

        LightTipController.Create(str, fontSize, target.transform.position);
    }
    
    /// <summary>
    /// Works on each child sprite that currently resolves. It loads the atlas found under "Atlas/"
    /// whose name is the original name with "Atlas" replaced by "GrayAtlas", so "CommonAtlas"
    /// becomes "Atlas/CommonGrayAtlas". If the sprite cannot be resolved after the swap, the
    /// original atlas is put back.
    /// </summary>
    public void SetGray()
    {
        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.GetAtlasSprite() == null)
            {
                continue;
            }

            UIAtlas atlas = sprite.atlas;
            string path = "Atlas/" + atlas.name.Replace("Atlas", "GrayAtlas");
            
            sprite.atlas = Resources.Load (path, typeof(UIAtlas)) as UIAtlas;
            if (sprite.GetAtlasSprite() == null)
            {
                sprite.atlas = atlas;
                sprite.GetAtlasSprite();
            }
        }
    }

    /// <summary>
    /// Forces the count label on; for a count of zero or less it writes "0", and otherwise it keeps
    /// whatever text Init left.
    /// </summary>
    public void SetNumActive()
    {
            NGUITools.SetActive (numTrans.gameObject, true);
            if (item_.GetNum() <= 0)
            {
				NGUIUtility.SetLabelText("0",numTrans);
            }
    }
    
    /// <summary>
    /// Sets the background to 60 by 60, and shrinks the icon to 60 by 60 only when both its width
    /// and height exceed 60; an 80 by 50 icon is left unchanged.
    /// </summary>
    public void SetSixTeen()
    {
        bgSprite.width = 60;
        bgSprite.height = 60;
        if (itemIconTrans.GetComponent<UIWidget>().width > 60 && itemIconTrans.GetComponent<UIWidget>().height > 60)
        {
            itemIconTrans.GetComponent<UIWidget>().width = 60;
            itemIconTrans.GetComponent<UIWidget>().height = 60;
        }
    }
    
    /// <summary>
    /// Sets isNumWithX_ and shows VipObj, so it must run before Init. A vipLevel of zero or less
    /// starts an endless 0.5-second yoyo tween of the flash sprite's alpha toward 0.5. When isFlash
    /// is true, the flash sprite is shown and the same tween is started; otherwise the flash sprite
    /// is hidden.
    /// </summary>
    public void InitVip (int vipLevel, bool isFlash, bool isNumWithX)
    {
        isNumWithX_ = isNumWithX;
        NGUITools.SetActive(VipObj,true);
        if(vipLevel <= 0)
        {
            HOTween.To(flashTrans.GetComponent<UISprite>(), 0.5f, new TweenParms().Prop("alpha", 0.5f).Loops(-1,  LoopType.Yoyo)).Play();
        }
        if(isFlash)
        {
            NGUITools.SetActive(flashTrans.gameObject,true);
            HOTween.To(flashTrans.GetComponent<UISprite>(), 0.5f, new TweenParms().Prop("alpha", 0.5f).Loops(-1,  LoopType.Yoyo)).Play();
        }
        else
        {
            NGUITools.SetActive(flashTrans.gameObject,false);
        }

    }

    /// <summary>
    /// Reports the type of the item from the last Init; item_ stays null until Init runs.
    /// </summary>
    public KnapsackType GetType()
    {
        return item_.GetItemType();
    }

    public void SetWithX(bool isNumWithX)
    {
        isNumWithX_ = isNumWithX;
    }

    /// <summary>
    /// The item last given to Init, read later by the count, detail and type methods.
    /// </summary>
    private KnapsackItem item_;
}
