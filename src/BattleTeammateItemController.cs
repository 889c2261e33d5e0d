/*
 * Drives one teammate slot in a battle roster strip. Init records the side, position and count,
 * looks up whether the matching fighter is alive, and names the GameObject. SetIcon picks the
 * portrait. RefreshUI or ChooesBackground then choose the gray or colored atlas, plus the cap
 * sprite, width and mirroring of the background. Init must run before the others, because they
 * read isAttack_ and isAlive_.
 */
using UnityEngine;

public class BattleTeammateItemController : MonoBehaviour 
{
    #region fix
    private const string grayIconAtlas_ = "Atlas/RoundPlayerGrayAtlas";
    private const string normalIconAtlas = "Atlas/PlayerRoundIconAtlas";

    private string withoutFix_ = "yuan1g";
    private string doubleFix_ = "yuan1g2";
    private string singleFix_ = "yuan1g1";
    #endregion

    private const char ATTACK_SIGN = 'y';
    private const char DEFEND_SIGN = '-';

    private int maxCount_;
    private int index_ = -1;

    private bool isAttack_;
    private bool isAlive_;

    public UISprite icon;
    public UISprite backGround;

    public void SetIcon(int iconID)
    {
        // An icon id of -99999 leaves the current sprite untouched.
        if (iconID == -99999)
        {
            return;
        }
        NGUIUtility.SafeSetSprite(icon, "player_icon_" + iconID);
        if (isAttack_)
        {
            Vector3 localScale = icon.transform.localScale;
            // Attack-side portraits are mirrored by forcing the x scale to -1.
            localScale.x = -1;
            icon.transform.localScale = localScale;
        }
    }

    public void Init(bool isAttack, int index, int count, int length)
    {
        isAttack_ = isAttack;
        // The alive lookup uses the reversed position; for example, with length 5, index 0 queries
        // slot 5.
        isAlive_ = TBBattleContext.GetInstance().IsAlive(isAttack, length - index);
        maxCount_ = count;
        index_ = index;

        SetObjName();
    }

    public void RefreshUI(BGState bgState)
    {
        if(icon != null)
        {
            string atlasName = isAlive_ ? normalIconAtlas : grayIconAtlas_;

            // Loads the atlas from Resources on every call. Dead fighters get the gray atlas.
            UIAtlas atlas = (UIAtlas)Resources.Load(atlasName, typeof(UIAtlas));
            icon.atlas = atlas;
        }

        Vector3 localScale = Vector3.one;
        Vector3 localPosition = Vector3.zero;

        backGround.width = 48;
        NGUIUtility.SafeSetSprite(backGround, singleFix_);

        // All and None keep whatever scale and position the background already had; only Left and
        // Right set them.
        if (bgState == BGState.All)
        {
            NGUIUtility.SafeSetSprite(backGround, doubleFix_);
            backGround.width = 52;
        }
        else if (bgState == BGState.Left)
        {
            localScale.x = 1;
            localPosition.x = -2;

            backGround.transform.localScale = localScale;
            backGround.transform.localPosition = localPosition;
        }
        else if (bgState == BGState.Right)
        {
            localScale.x = -1;
            localPosition.x = 2;

            backGround.transform.localScale = localScale;
            backGround.transform.localPosition = localPosition;
        }
        else if (bgState == BGState.None)
        {
            backGround.width = 42;
            NGUIUtility.SafeSetSprite(backGround, withoutFix_);
        }
    }

    private void SetObjName()
    {
        // The defend side counts from the other end; for example, maxCount 5 with index 0 gives
        // "04". The {0:00} format pads to two digits.
        int index = isAttack_ ? index_ : maxCount_ - index_ - 1;
        gameObject.name = string.Format("{0:00}", index);
        if (!isAlive_)
        {
            // Dead slots get a side prefix, for example "y03" for attack or "-03" for defend.
            char sing = isAttack_ ? ATTACK_SIGN : DEFEND_SIGN;
            gameObject.name = sing + string.Format("{0:00}", index);
        }
    }

    public void ChooesBackground(int realIdx, int length)
    {
        // A last slot that also falls on a multiple of 10 takes the double cap; for example, with
        // length 1, index 0 qualifies.
        if (realIdx == length - 1 && realIdx % 10 == 0)
        {
            NGUIUtility.SafeSetSprite(backGround, doubleFix_);
            backGround.width = 52;
        }
        else
        {
            NGUIUtility.SafeSetSprite(backGround, singleFix_);
            backGround.width = 48;
            Vector3 localScale = Vector3.one;
            Vector3 localPosition = Vector3.zero;
            if (realIdx % 10 == 0)
            {
                localScale.x = 1;
                localPosition.x = -2;
                backGround.transform.localScale = localScale;
                backGround.transform.localPosition = localPosition;
            }
            else if (realIdx == length - 1 || realIdx % 9 == 0)
            {
                localScale.x = -1;
                localPosition.x = 2;

                backGround.transform.localScale = localScale;
                backGround.transform.localPosition = localPosition;
            }
            else
            {
                backGround.width = 42;
                NGUIUtility.SafeSetSprite(backGround, withoutFix_);
            }
        }
    }
}
