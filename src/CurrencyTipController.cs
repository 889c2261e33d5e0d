/*
 * Shows a floating currency-change tip: a prefab from Resources is cloned, Init picks sign, colour
 * and icon from the tip's type, and a coroutine fades the widgets in, drifts the panel upward and
 * destroys it. Instantiate runs Awake, which starts PlayAnimation, before Create calls Init;
 * PlayAnimation waits a frame first, so Init's text, icon and zeroed alpha are set when the fade
 * begins. The callback fires 0.2 seconds in, the fade-out starts at 0.7, and End destroys the
 * object when the one-second rise finishes.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class CurrencyTipController : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Global/CurrencyTipPanel";
    /// <summary>
    /// With a value of 150 the add format gives "+ 150" and the other "- 150".
    /// </summary>
    private const string ADD_VALUE_FORMAT = "+ {0}";
    private const string DEC_VALUE_FORMAT = "- {0}";

    public UILabel labelSprite;
    public UISprite iconSprite;
    /// <summary>
    /// Widgets that Init sets to zero alpha and FadeAllWidgets tweens in and out.
    /// </summary>
    public UIWidget[] fadeWidgets;

    public Color addColor;
    public Color decColor;

    private SystemDelegate.GoDelegate callback_;
    /// <summary>
    /// The rising sequence, kept so OnDestroy can kill it if the object goes away first.
    /// </summary>
    private Sequence action_;

    public static CurrencyTipController Create(WeakTip weakTip, SystemDelegate.GoDelegate callback)
    {
        var obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        var ctrl = obj.GetComponent<CurrencyTipController>();
        ctrl.Init(weakTip, callback);
        return ctrl;
    }

    public void Init(WeakTip weakTip, SystemDelegate.GoDelegate callback)
    {
        callback_ = callback;
        var content = string.Empty;
        var color = new Color(1f, 1f, 1f);
        var icon = string.Empty;

        // Every Add case uses the plus format and addColor, every Dec or Cost case the minus
        // format and decColor, and the icon comes from the matching KnapsackType. A type with no
        // case keeps empty text, an empty icon and white.
        switch (weakTip.GetWeakType())
        {
            case WeakTip.WeakType.AddCoin:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin);
                break;

            case WeakTip.WeakType.AddMoney:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Money);
                break;

            case WeakTip.WeakType.AddFriendshipPoint:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.FriendshipPoint);
                break;

            case WeakTip.WeakType.AddEng:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PhysicalPower);
                break;

            case WeakTip.WeakType.AddScore:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.SlotScore);
                break;

            case WeakTip.WeakType.AddFame:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Fame);
                break;

            case WeakTip.WeakType.DecCoin:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin);
                break;

            case WeakTip.WeakType.DecMoney:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Money);
                break;

            case WeakTip.WeakType.DecFriendshipPoint:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.FriendshipPoint);
                break;

            case WeakTip.WeakType.DecEng:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PhysicalPower);
                break;

            case WeakTip.WeakType.CostScore:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.SlotScore);
                break;

            case WeakTip.WeakType.CostFame:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Fame);
                break;

            case WeakTip.WeakType.AddPirateCoin:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PirateCoin);
                break;

            case WeakTip.WeakType.DecPirateCoin:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PirateCoin);
                break;

            case WeakTip.WeakType.AddFameCoin:
                content = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
                color = addColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.FameCoin);
                break;

            case WeakTip.WeakType.DecFameCoin:
                content = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
                color = decColor;
                icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.FameCoin);
                break;
        }
        labelSprite.color = color;
        NGUIUtility.SetLabelText(content, labelSprite.transform);
        NGUIUtility.SetSprite(icon, iconSprite.transform,true);

        // Alpha starts at 0 so the widgets stay invisible until FadeAllWidgets(1) fades them in.
        for (var i = 0; i < fadeWidgets.Length; ++i)
        {
            var tempColor = fadeWidgets[i].color;
            tempColor.a = 0;
            fadeWidgets[i].color = tempColor;
        }
    }

    #region mono

    public void Awake()
    {
        // 重置rotationx，不然整体会错位
        var iconTrans = transform;
        Vector3 iconAngle = iconTrans.localEulerAngles;
        iconAngle.x = 0;
        iconTrans.localEulerAngles = iconAngle;

        UIManager.GetInstance().CreateTopLayer(transform);

        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        // One frame's wait; the x rotation is then cleared again, after Init and the top-layer
        // setup have run.
        yield return 2;
        // 重置rotationx，不然整体会错位
        var theTransform = transform;
        Vector3 angle = theTransform.localEulerAngles;
        angle.x = 0;
        theTransform.localEulerAngles = angle;

        // 重置z值，不然会被覆盖
        Vector3 pos = theTransform.localPosition;
        pos.z = -600;
        theTransform.localPosition = pos;

        // Three timers start together: callback at 0.2 s, fade-in now over 0.3 s, fade-out from
        // 0.7 s over 0.3 s, so the tip is fully visible from 0.3 to 0.7 s.
        StartCoroutine(RunCallback());
        FadeAllWidgets(1);
        StartCoroutine(FadeOutCallback());

        var originPos = theTransform.localPosition;

        // The panel rises 90 units in local y over one second, and End runs on completion.
        var playAction = new Sequence(new SequenceParms().OnComplete(End));
        playAction.Append(HOTween.To(theTransform, 1, new TweenParms().Prop("localPosition",
                                                                            new Vector3(originPos.x, originPos.y + 90,
                                                                                        originPos.z))));
        playAction.Play();
        action_ = playAction;
    }

    public IEnumerator FadeOutCallback()
    {
        yield return new WaitForSeconds(0.7f);
        FadeAllWidgets(0);
    }

    /// <summary>
    /// Tweens each widget's alpha to val over 0.3 s linearly, keeping its colour; callers pass only
    /// 0 or 1.
    /// </summary>
    private void FadeAllWidgets(int val)
    {
        for (var i = 0; i < fadeWidgets.Length; ++i)
        {
            var tempColor = fadeWidgets[i].color;
            tempColor.a = val;
            HOTween.To(fadeWidgets[i], 0.3f, new TweenParms().Prop("color", tempColor).Ease(EaseType.Linear)).Play();
        }
    }


    public IEnumerator RunCallback()
    {
        yield return new WaitForSeconds(0.2f);
        if (callback_ != null)
        {
            // The callback is given null rather than this object.
            callback_(null);
        }
    }

    public void End()
    {
        // action_ is cleared so that OnDestroy, which the deferred Destroy runs later, does not
        // kill the sequence that is just finishing.
        transform.parent = null;
        Destroy(gameObject);
        action_ = null;
    }

    public void OnDestroy()
    {
        // Kills the rising sequence if the object is destroyed before it completed.
        if (action_ != null)
        {
            action_.Kill();
            action_ = null;
        }
    }

    #endregion
}
