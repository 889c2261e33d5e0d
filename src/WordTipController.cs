/*
 * Shows a tip panel with text. Init sets the text, sets the wrap width from a per-language
 * character width and hides the panel at alpha 0. Start moves it to the top layer, and NextFrame
 * sizes the background around the label and keeps targetTrans on screen. A fade-in follows.
 * OnClick fades the panel out, then End destroys it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class WordTipController : UIComponent
{
    const string GUI_PATH = "GUI/Global/WordTipPanel";

    /// <summary>
    /// Approximate width of one character. The wrap width is this times lineCount, so 10 Chinese
    /// characters give 220.
    /// </summary>
    const float CH_FONT_WIDTH = 22;
    const float EN_FONT_WIDTH = 14.5f;
    const int DEFAULT_LINE_COUNT = 400;

    /// <summary>
    /// Padding on each side, added twice to the label size for the background.
    /// </summary>
    const int BACKGROUND_GAP = 20;
    const int BACKGROUND_MIN_WIDTH = 160;
    const int BACKGROUND_MIN_HEIGHT = 70;
    
    public Transform targetTrans;
    public UILabel descLabel;
    public UISprite backgroundSprite;

    private int lineCount_;

    /// <summary>
    /// Makes OnClick start the fade-out only once.
    /// </summary>
    bool isClose_ = false;

    Camera camera_;

    public static WordTipController Create(string content)
    {
        return Create(content, DEFAULT_LINE_COUNT);
    }

    public static WordTipController Create(string content, int lineCount)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH) as GameObject);
        WordTipController controller = obj.GetComponent<WordTipController>();

        controller.Init(content, lineCount);

        return controller;
    }

    public void Init(string content, int lineCount)
    {
        lineCount_ = lineCount;

        float descLabelWidth = 0;
        if (LanguageManager.GetInstance().IsChinese())
        {
            descLabelWidth = CH_FONT_WIDTH * lineCount_;
        }
        else
        {
            descLabelWidth = EN_FONT_WIDTH * lineCount_;
        }

        isClose_ = false;
        descLabel.text = content;
        // The cast truncates: 14.5 × 7 = 101.5 becomes 101.
        descLabel.lineWidth = (int)descLabelWidth;
        descLabel.alpha = 0;
        backgroundSprite.alpha = 0;

        camera_ = UIManager.GetInstance().GetUICamera().camera;
    }

    public override void Start()
    {
        UIManager.GetInstance().CreateTopLayer(transform);

        NextFrame();
    }

    public override void NextFrame()
    {        
        Vector2 labelSize = descLabel.relativeSize;

        Vector3 backgroundSize = backgroundSprite.transform.localScale;
        // Scaled label size plus 40, but never below the minimum. A 100-wide label at scale 1
        // gives 140, which becomes 160.
        backgroundSize.x = Mathf.Max(labelSize.x * descLabel.cachedTransform.localScale.x + (BACKGROUND_GAP * 2), BACKGROUND_MIN_WIDTH);
        backgroundSize.y = Mathf.Max(labelSize.y * descLabel.cachedTransform.localScale.y + (BACKGROUND_GAP * 2), BACKGROUND_MIN_HEIGHT);
        backgroundSprite.width = (int)backgroundSize.x;
        backgroundSprite.height = (int)backgroundSize.y;

        Vector3 descPostion = descLabel.transform.localPosition;
        // Puts the label's x at minus half its scaled width.
        descPostion.x = -labelSize.x * descLabel.cachedTransform.localScale.x / 2;
        descLabel.transform.localPosition = descPostion;

        //固定位置
        float screenWidth = camera_.pixelWidth / UIManager.GetInstance().GetScale();
        float screenHeight = camera_.pixelHeight / UIManager.GetInstance().GetScale();

        // How far the background's edge would pass the half-screen. With a half-width of 500, x
        // 450 and width 200: 450 + 100 − 500 = 50.
        float xDiff = Mathf.Abs(targetTrans.localPosition.x) + backgroundSprite.width / 2f - screenWidth / 2;
        float yDiff = Mathf.Abs(targetTrans.localPosition.y) + backgroundSprite.height / 2f - screenHeight / 2;

        // Moves the target toward the centre by that overflow, so x 450 becomes 400; y below is
        // handled the same way.
        if (xDiff > 0)
        {
            descPostion = targetTrans.localPosition;

            if (targetTrans.localPosition.x > 0)
            {
                descPostion.x = targetTrans.localPosition.x - xDiff;
            }
            else
            {
                descPostion.x = targetTrans.localPosition.x + xDiff;
            }
            targetTrans.localPosition = descPostion;
        }

        if (yDiff > 0)
        {
            descPostion = targetTrans.localPosition;

            if (targetTrans.localPosition.y > 0)
            {
                descPostion.y = targetTrans.localPosition.y - yDiff;
            }
            else
            {
                descPostion.y = targetTrans.localPosition.y + yDiff;
            }
            targetTrans.localPosition = descPostion;
        }

        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        // Yielding a plain value waits one frame, so the sizes are set before the fade starts.
        yield return 2;

        Color labelSpriteColor = descLabel.color;
        labelSpriteColor.a = 1;

        // Fades the label to full alpha in 0.3 s while the background tweens to opaque white.
        HOTween.To(descLabel, 0.3f, new TweenParms().Prop("color", labelSpriteColor)).Play();


        HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", Color.white)).Play();
    }    

    public void OnClick()
    {
        if (isClose_) return;
        isClose_ = true;

        Color labelSpriteColor = descLabel.color;
        labelSpriteColor.a = 0;

        HOTween.To(descLabel, 0.3f, new TweenParms().Prop("color", labelSpriteColor));
        // End runs when the background fade finishes.
        HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).OnComplete(End));
    }

    /// <summary>
    /// Detaches the object from its parent at once, since Destroy only takes effect at the end of
    /// the frame.
    /// </summary>
    public override void End()
    {
        transform.parent = null;
        Destroy(gameObject);
    }
}
