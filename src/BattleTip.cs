/*
 * Floating combat number that plays once and then removes itself. Create instantiates the tip
 * prefab under a parent and calls Init. Init aims the billboard at the 3D camera, shows the one
 * label that matches the tip type, sizes it and starts the countdown coroutine. The
 * PAUSE_EFFECT_EVENT listener shares isPause_ with that coroutine, so a paused tip freezes both
 * its animation and its lifetime.
 */
using UnityEngine;
using System.Collections;

public class BattleTip : MonoBehaviour {
	public UILabel lab;
	public UILabel critLab;
	public UILabel dodgeLab;

	private bool isPause_;
	public string tipAnimationName = "Tip";
    public BillBoard billboard;

    private BattleTipType type_;
    private bool isPositive_;//是否正

    private bool isDragon_;

    public static BattleTip Create(GameObject parent, string content, BattleTipType type, bool isDragon = false) 
    {
		GameObject go = (GameObject) GameObject.Instantiate(TBMagellanData.GetInstance().preTip);
		NGUIUtility.SetParent(go, parent);
		BattleTip tip = go.GetComponent<BattleTip> ();
        tip.Init(content, type, isDragon);

		return tip;
	}

    #region init

    private void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<bool>("PAUSE_EFFECT_EVENT", PauseEffects);
    }

    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<bool>("PAUSE_EFFECT_EVENT", PauseEffects);
    }
    #endregion

    private void Init(string content, BattleTipType type, bool isDragon)
    {
        isDragon_ = isDragon;
        type_ = type;

        billboard.targetCamera = CameraManager.GetInstance().camera3D;
        // Multiplies the clip speed by the battle speed rate, so faster battles finish their tips
        // sooner.
        animation[tipAnimationName].speed *= TBBattleContext.GetInstance().GetSpeedRate();

        lab.gameObject.SetActive(false);
        critLab.gameObject.SetActive(false);
        dodgeLab.gameObject.SetActive(false);

        UILabel targetLabel = null;

        switch (type)
        {
            // Hurt and heal share the plain label but get different gradient colors from
            // SetLabColor. SetLabColor reads type_, so type_ must be set first.
            case BattleTipType.hurt:
                lab.gameObject.SetActive(true);
                SetLabColor();
                targetLabel = lab;
                break;
            case BattleTipType.heal:
                lab.gameObject.SetActive(true);
                SetLabColor();
                targetLabel = lab;
                break;
            case BattleTipType.crit:
                critLab.gameObject.SetActive(true);
                targetLabel = critLab;
                break;
            case BattleTipType.dodge:
                dodgeLab.gameObject.SetActive(true);
                targetLabel = dodgeLab;
                break;
            default:
                lab.gameObject.SetActive(true);
                targetLabel = lab;
                break;
        }
        NGUIUtility.SafeSetLabelText(targetLabel, content);
        int size = TBMagellanData.GetInstance().GetTipSize(targetLabel.fontSize, transform.parent);
        int preSize = targetLabel.fontSize;
        targetLabel.fontSize = size;
        // If the computed size differs from the original, the outline and font shrink to 65% of
        // the ratio. For example, preSize 20, size 40 and outline 2 give an outline of 2 (2.6
        // truncated) and a font size of 26.
        float sizeRate = size == preSize ? 1 : ((float)size / (float)preSize) * 0.65f;
        float dist = targetLabel.effectDistance.x * sizeRate;
        Vector2 effectDistance = targetLabel.effectDistance;
        effectDistance.x = (int)dist;
        effectDistance.y = (int)dist;
        targetLabel.effectDistance = effectDistance;
        targetLabel.fontSize = preSize == size ? size : (int)( size * 0.65f);

        // Every label is then rescaled again, by ×1.5 for dragons or ×0.8 otherwise, so the 26
        // above becomes 20 after int truncation.
        int gameSize = (int)(lab.fontSize * (isDragon ? 1.5f : 0.8f));
        lab.fontSize = gameSize;

        int gameCrit = (int)(critLab.fontSize * (isDragon ? 1.5f : 0.8f));
        critLab.fontSize = gameCrit;

        int gameDoage = (int)(dodgeLab.fontSize * (isDragon ? 1.5f : 0.8f));
        dodgeLab.fontSize = gameDoage;

        StartCoroutine(DestoryTip(animation[tipAnimationName].length));
    }

    public void SetLabColor()
    {
        bool isHeal = type_ == BattleTipType.heal;
        TBMagellanData data = TBMagellanData.GetInstance();
        // Heal uses the po* colors; every other type uses the na* colors.
        lab.gradientTop = isHeal ? data.poTopColor : data.naTopColor;
        lab.gradientBottom = isHeal ? data.poBottomColor : data.naBottomColor;
        lab.effectColor = isHeal ? data.poEffectColor : data.naEffectColor;
    }

    IEnumerator DestoryTip(float animLength)
    {
        // Counts down the clip length in 0.1 s steps of scaled time and skips steps while paused.
        // For example, a 1 s clip takes about ten unpaused steps.
        while (isPause_ || animLength > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (!isPause_)
            {
                animLength -= 0.1f;
            }
        }
        Destroy(gameObject);
    }

    #region event channel

    private void PauseEffects(bool isPause)//事件回调
    {
        isPause_ = isPause;
        if (isPause_)
        {
            animation[tipAnimationName].speed = 0;
        }
        else
        {
            // On resume, sets the speed to the integer battle speed from the context.
            animation[tipAnimationName].speed = TBBattleContext.GetInstance().GetIntSpeed();
        }
    }
    #endregion

}
