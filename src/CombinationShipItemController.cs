/*
 * Fills one row of the ship-combination list from a CombinationShipInfo: Init stores the info and
 * InitData rewrites every label, sprite atlas, color and visibility in the row. Activated
 * combinations show both ships in the normal atlas with outlined property text in ACTIVATED_COLOR.
 * Otherwise each ship is drawn from the grey atlas unless CombinationShipManager reports it owned.
 * Rows without a cloth ship collapse to the left ship only, and rows with property 0 hide the
 * bonus text. InitData clears the labels at the start of every call, so one row can be initialised
 * again with different info.
 */
using UnityEngine;
using System;

/// <summary>
/// 搭配物品item控制器
/// </summary>
public class CombinationShipItemController : MonoBehaviour {

    #region field
    /// <summary>
    /// Label color for the property and number texts when the combination is not activated;
    /// ACTIVATED_COLOR is used when it is.
    /// </summary>
    public Color NOT_ACTIVATED_COLOR;
    public Color ACTIVATED_COLOR;

    public Transform titleTrans;
    public Transform leftPos;

    public LeftSide leftSide;
    public CenterSide centerSide;
    public RightSide rightSide;

    public UILabel activationLabel;

    private CombinationShipInfo info_;

    /// <summary>
    /// leftPosSaved_ and leftPosX_ remember leftPos's x the first time a row without a cloth ship
    /// moves it to 0, so a later Init with a cloth ship can move it back.
    /// </summary>
    private bool leftPosSaved_;
    private float leftPosX_;

    private const string SHIP_ATLAS = "Atlas/RewardGuiAtlas";
    private const string SHIP_GREY_ATLAS = "Atlas/RewardGuiGrayAtlas";

    private const string ADD_PERCENT_FORMAT = "+{0}%";

    /// <summary>
    /// Serializable so the inspector can assign the grouped Transforms; InitNull blanks the name
    /// label before InitData fills it.
    /// </summary>
    [Serializable]
    public class LeftSide
    {
        public Transform shipSprite;
        public Transform shipName;

        public void InitNull()
        {
            NGUIUtility.SetLabelText(string.Empty, this.shipName);
        }
    }

    [Serializable]
    public class CenterSide
    {
        public Transform clothShipSprite;
        public Transform clothShipName;
        public Transform clothShipNameBg;

        public void InitNull()
        {
            NGUIUtility.SetLabelText(string.Empty, this.clothShipName);
        }
    }

    [Serializable]
    public class RightSide
    {
        public Transform propertyTrans;
        public Transform numTrans;
        public UnityEngine.GameObject activationObj;
        public Transform addSprite;

        public void InitNull()
        {
            NGUIUtility.SetLabelText(string.Empty, this.propertyTrans);
            NGUIUtility.SetLabelText(string.Empty, this.numTrans);
        }
    }
    #endregion

    #region function
    /// <summary>
    /// Must be called before the row is shown; the info is kept and the whole row is rebuilt from
    /// it.
    /// </summary>
    public void Init(CombinationShipInfo info)
    {
        this.info_ = info;
        this.InitData();
    }

    private void InitData()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(info_.GetCombinationName()), titleTrans);
        this.activationLabel.text = LanguageManager.GetInstance().GetText("dialog_label_active");
        // Labels are cleared first so a reused row does not keep text from a previous combination
        // when a branch below skips setting it.
        leftSide.InitNull();
        centerSide.InitNull();
        rightSide.InitNull();

        //激活
        if (info_.GetIsActivated())
        {
            NGUIUtility.SetAtlas(SHIP_ATLAS, leftSide.shipSprite, info_.GetShipID().ToString());
            NGUIUtility.SetAtlas(SHIP_ATLAS, centerSide.clothShipSprite, info_.GetClothShipID().ToString());

            NGUITools.SetActive(rightSide.activationObj, true);
            NGUIUtility.SetLabelColor(this.ACTIVATED_COLOR, rightSide.propertyTrans);
            NGUIUtility.SetLabelColor(this.ACTIVATED_COLOR, rightSide.numTrans);

            NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, rightSide.propertyTrans);
            NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, rightSide.numTrans);
        }
        else //不激活
        {
            // Ownership is read from the manager's cached lists, which SetCombinIsActivated
            // refreshes, so the grey atlas marks a ship the player lacks.
            if (CombinationShipManager.GetInstance().IsShipHas(info_.GetShipID()))
            {
                NGUIUtility.SetAtlas(SHIP_ATLAS, leftSide.shipSprite, info_.GetShipID().ToString());
            }
            else
            {
                NGUIUtility.SetAtlas(SHIP_GREY_ATLAS, leftSide.shipSprite, info_.GetShipID().ToString());
            }

            if (CombinationShipManager.GetInstance().IsClothShipHas(info_.GetClothShipID()))
            {
                NGUIUtility.SetAtlas(SHIP_ATLAS, centerSide.clothShipSprite, info_.GetClothShipID().ToString());
            }
            else
            {
                NGUIUtility.SetAtlas(SHIP_GREY_ATLAS, centerSide.clothShipSprite, info_.GetClothShipID().ToString());
            }

            NGUITools.SetActive(rightSide.activationObj, false);
            NGUIUtility.SetLabelColor(this.NOT_ACTIVATED_COLOR, rightSide.propertyTrans);
            NGUIUtility.SetLabelColor(this.NOT_ACTIVATED_COLOR, rightSide.numTrans);
        }

        //ship trans
        NGUIUtility.SetSprite(info_.GetShipID().ToString(), leftSide.shipSprite);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(info_.GetShipName()), leftSide.shipName);

        NGUIUtility.SetSprite(info_.GetClothShipID().ToString(), centerSide.clothShipSprite);
        //cloth ship可能为空
        if (info_.GetClothShipID() == 0)
        {
            // Cloth ship ID 0 means the combination has only one ship: the cloth sprite, its name,
            // the name background and the plus sprite are hidden.
            NGUITools.SetActive(centerSide.clothShipName.gameObject, false);
            NGUIUtility.SetAtlas(SHIP_ATLAS, centerSide.clothShipSprite, info_.GetClothShipID().ToString());
            NGUITools.SetActive(centerSide.clothShipSprite.gameObject, false);
            NGUITools.SetActive(centerSide.clothShipNameBg.gameObject, false);
            NGUITools.SetActive(rightSide.addSprite.gameObject, false);
            Vector3 pos = leftPos.localPosition;
            // The original x is captured only once, before it is overwritten with 0, so repeated
            // Init calls on an empty-cloth row do not lose it.
            if (!leftPosSaved_)
            {
                leftPosX_ = pos.x;
                leftPosSaved_ = true;
            }
            pos.x = 0;
            leftPos.localPosition = pos;
        }
        else if (info_.GetClothShipID() > 0)
        {
            NGUITools.SetActive(centerSide.clothShipName.gameObject, true);
            NGUITools.SetActive(centerSide.clothShipSprite.gameObject, true);
            NGUITools.SetActive(centerSide.clothShipNameBg.gameObject, true);
            NGUITools.SetActive(rightSide.addSprite.gameObject, true);
            // Restores the saved x only if an earlier Init had moved this row; a row never moved
            // stays where the prefab put it.
            if (leftPosSaved_)
            {
                Vector3 leftPosition = leftPos.localPosition;
                leftPosition.x = leftPosX_;
                leftPos.localPosition = leftPosition;
            }
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(info_.GetClothShipName()), centerSide.clothShipName);
        }

        // Property 0 means no bonus, so both the property name and the number are hidden.
        if (info_.GetProperty() == 0)
        {
            NGUITools.SetActive(rightSide.propertyTrans.gameObject, false);
            NGUITools.SetActive(rightSide.numTrans.gameObject, false);
        }
        else if (info_.GetProperty() > 0)
        {
            NGUITools.SetActive(rightSide.propertyTrans.gameObject, true);
            NGUITools.SetActive(rightSide.numTrans.gameObject, true);
            // The property id is turned into a language key through the manager, for example id 2
            // gives the armor key.
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(CombinationShipManager.GetInstance().GetLanguageById(info_.GetProperty())), rightSide.propertyTrans);
            // The percent is stored in tenths and divided with integer division, so a stored 55
            // shows as "+5%".
            NGUIUtility.SetLabelText(string.Format(ADD_PERCENT_FORMAT, info_.GetPercentNum() / 10), rightSide.numTrans);
        }
    }
    #endregion
}
