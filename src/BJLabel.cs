/*
 * Lays out text mixed with face tokens (a slash, digits and a bar, as in "/12|") as rows of NGUI
 * labels cloned from preLb and preFc under mountObj. Setting text drives the whole path: Reset
 * clears old children and counters, ParseSymbol splits the string into runs, Add measures and
 * wraps each run against MaxLineLength and records its line in list_, and ShowSymbol places the
 * clones and shifts mountObj for the pivot. Init must run first, because measuring and wrapping
 * use the temp and clamp labels it clones under staticObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[ExecuteInEditMode]
public class BJLabel : MonoBehaviour
{
    /// <summary>
    /// TEMP_LB and CLAMP_LB are static, so each BJLabel that initialises replaces them for every
    /// instance; setting text points them back at this instance's own labels.
    /// </summary>
    public static UILabel TEMP_LB;
    /// <summary>
    /// CLAMP_LB is cut to the room left on a line; Add reads back the part that fits through its
    /// processedText.
    /// </summary>
    public static UILabel CLAMP_LB;

    private UILabel tempLb_;
    private UILabel clampLb_;

    
    /// <summary>
    /// Runs in the order ParseSymbol produced them, each tagged with its line by Add; ShowSymbol
    /// walks it to place the clones.
    /// </summary>
    private List<LabelType> list_ = new List<LabelType>();
    private string text_;
    private Color color_;
    private float alpha_;

    //新参数
    private int curLineLength_;

    /// <summary>
    /// curLineLength_ sums run widths since the last wrap and is what triggers a wrap, while
    /// curUsedLineLength_ tracks the width already taken on the current line and sets how much room
    /// the clamp label gets.
    /// </summary>
    private int curUsedLineLength_;

    public Color frontColor = Color.white;
    public int lbSize = 24;
    public int faceSize = 24;
    /// <summary>
    /// Row width limit, in the same units as the measured label widths; also the starting width of
    /// the clamp label.
    /// </summary>
    public int MaxLineLength = 50;
    private int curLineCount_;
    //2个空格的宽度
    public int imageSpace = 1;
    /// <summary>
    /// Row height: the larger of lbSize and faceSize while placing, then cut back to lbSize when no
    /// face was placed, which changes the vertical offset of the pivot step.
    /// </summary>
    private int lineSize_;

    /// <summary>
    /// Mirrors the last text set; Init applies it again, so a value entered in the Inspector is
    /// laid out on load and on Refresh.
    /// </summary>
    public string content;

    public int depth;

    //change outline 
    public bool IsOutline;
    public Vector2 outlineDis;
    public Color outlineColor;

    private enum InfoType
    {
        Text,
        Face
    }
    public enum LabelPivot
    {        
        left,        
        center,       
        right,       
    }
    /// <summary>
    /// Chooses how ShowSymbol shifts mountObj horizontally: left keeps x at 0, center moves it back
    /// half the laid-out width, right a full width.
    /// </summary>
    public LabelPivot pivot;

    /// <summary>
    /// One-shot flag read by Update: re-centres mountObj with the center formula whatever pivot is
    /// set, then clears itself.
    /// </summary>
    public bool bReset;
    public GameObject mountObj;
    public GameObject staticObj;

    /// <summary>
    /// 用来作为翻译的标准（用来量符号的宽度）
    /// </summary>
    public GameObject preLb;
    public GameObject preFc;

    /// <summary>
    /// One-shot flag read by Update to run Refresh and then clear itself; as the class also runs in
    /// edit mode, ticking it in the Inspector rebuilds the layout there.
    /// </summary>
    public bool isRefresh;


    /// <summary>
    /// Discards every child under mountObj and staticObj and runs Init again, which clones fresh
    /// temp and clamp labels and lays content out anew.
    /// </summary>
    public void Refresh()
    {
        HTUtility.PurgeChildren(mountObj, true, true);
        HTUtility.PurgeChildren(staticObj, true, true);
        Init();
    }

    void Awake()
    {
        // The two branches differ only in the second argument passed to PurgeChildren; in both,
        // old clones go before Init adds new ones, so temp labels do not pile up under staticObj.
        if (!Application.isPlaying)
        {
            HTUtility.PurgeChildren(mountObj, true, true); 
            HTUtility.PurgeChildren(staticObj, true, true); 
        }
        else
        {
            HTUtility.PurgeChildren(mountObj, false, true); 
            HTUtility.PurgeChildren(staticObj, false, true); 
        }
        Init();
    }

    private void Init()
    {

        // The templates stay inactive so they never render themselves; ShowSymbol turns them on
        // only while cloning.
        this.preLb.active = false;
        this.preFc.active = false;

        UILabel lb = this.preLb.GetComponent<UILabel>();
        UILabel fc = this.preFc.GetComponent<UILabel>();

        // Style is set on the templates before AddTempLb and AddClampLb clone them, so the
        // measuring labels share the visible runs' font size and their widths match.
        lb.fontSize = this.lbSize;
        lb.height = this.lbSize;
        lb.color = this.frontColor;

        lb.effectStyle = (this.IsOutline ? UILabel.Effect.Outline : UILabel.Effect.None);
        lb.effectColor = outlineColor;
        lb.effectDistance = outlineDis;

        lb.depth = this.depth;

        fc.fontSize = this.faceSize;
        fc.height = this.faceSize;
        fc.depth = this.depth;

        this.AddTempLb();
        this.AddClampLb();

        // Assigning text runs the whole parse and layout; an empty content leaves nothing laid
        // out.
        if (!string.IsNullOrEmpty(content))
        {
            text = content;
        }

        //read property 
        color_ = frontColor;
        // Read after text is set, because the setter's Reset puts color_ to white and alpha_ to 0.
        alpha_ = frontColor.a;
    }
    void AddTempLb()
    {
        GameObject obj = NGUITools.AddChild(staticObj, this.preLb);
        // TEMP_LB is the label LabelType writes each text run into to read back its width.
        TEMP_LB = obj.GetComponent<UILabel>();
        tempLb_ = TEMP_LB;
        TEMP_LB.gameObject.active = true;
    }
    void AddClampLb()
    {
        GameObject obj = NGUITools.AddChild(staticObj,this.preLb);
        CLAMP_LB = obj.GetComponent<UILabel>();
        CLAMP_LB.gameObject.active = true;
        CLAMP_LB.gameObject.name = "clampLB";
        // ClampContent keeps only the part of the text that fits this width.
        CLAMP_LB.overflowMethod = UILabel.Overflow.ClampContent;
        CLAMP_LB.width = this.MaxLineLength;
        clampLb_ = CLAMP_LB;
    }
	

    public string text
    {
        get
        {
            return text_;
        }
        set
        {
            // Order matters: Reset clears old children, list_ and counters first, the statics are
            // restored before ParseSymbol measures anything, and ShowSymbol runs only once list_
            // holds every run with its line.
            Reset();
            if (tempLb_ != null) TEMP_LB = tempLb_;
            if (clampLb_ != null) CLAMP_LB = clampLb_;
            this.content = value;

            this.text_ = value;

            this.ParseSymbol(value);
            this.ShowSymbol(this.list_);
        }
    }

    public Color color
    {

        get
        {
            return color_;
        }
        set
        {
            color_ = value;
            frontColor = color_;
            // Applies to every UILabel under mountObj, face clones included.
            foreach (UILabel child in mountObj.GetComponentsInChildren<UILabel>())
            {
                child.color = this.color_;
            }
        }
    }

    public float alpha
    {
        get
        {
            return alpha_;
        }
        set
        {

            alpha_ = value;
            // frontColor keeps the alpha so that the next Init passes it to the text template.
            frontColor.a = alpha_;

            foreach (UILabel child in mountObj.GetComponentsInChildren<UILabel>())
            {
                child.alpha = alpha_;
            }
        }
    }

    private void Reset()
    {
        this.curLineLength_ = 0;
        this.curUsedLineLength_ = 0;
        this.curLineCount_ = 0;

        content = string.Empty;
        text_ = string.Empty;
        color_ = Color.white;
        alpha_ = 0;

        //清除child
        foreach (UILabel img in mountObj.GetComponentsInChildren<UILabel>())
        {
            // Destroy is deferred and cannot be used in edit mode, so the editor path uses
            // DestroyImmediate.
            if (!Application.isPlaying)
            {
                DestroyImmediate(img.gameObject);
            }
            else
            {
                Destroy(img.gameObject);
            }
        }

        //clear list info
        this.list_.Clear();
    }

    /// <summary>
    /// Example: "hi/3|yo/3|" gives Text "hi", Face "/3|", Text "yo", Face "/3|". Each lookup
    /// searches temp, the part left after the previous token, so a repeated token is found at its
    /// next occurrence. A string with no token becomes one Text run; null or empty adds nothing.
    /// </summary>
    private void ParseSymbol(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        int startIndex = 0;
        int endIndex = 0;
        string text = string.Empty;
        string temp = value;

        // A slash, one or more digits, then a bar; the whole token, slash and bar included,
        // becomes one face run.
        string pattern = @"\/\d\d*\|";

        MatchCollection mc = Regex.Matches(value, pattern);
        //符号处理
        if (mc.Count > 0)
        {
            foreach (Match mm in mc)
            {
                string str = mm.Value;
                startIndex = temp.IndexOf(str);
                endIndex = startIndex + str.Length;

                if (startIndex > -1)
                {
                    // Text between the previous token and this one; empty when two tokens are
                    // adjacent or the string starts with one, and then no text run is added.
                    text = temp.Substring(0, startIndex);

                    //添加文本
                    if (!string.IsNullOrEmpty(text))
                    {
                        this.Add(new LabelType(text, InfoType.Text, this.lbSize));
                    }

                    //添加表情
                    if (!string.IsNullOrEmpty(str))
                    {
                        this.Add(new LabelType(str, InfoType.Face, this.faceSize));
                    }

                    temp = temp.Substring(endIndex);
                }
            }

            if (!string.IsNullOrEmpty(temp))
            {
                this.Add(new LabelType(temp, InfoType.Text, this.lbSize));
            }

        }
        else
        {
            this.Add(new LabelType(temp, InfoType.Text, this.lbSize));
        }
    }

    private void ShowSymbol(List<LabelType> list)
    {

        // Every row gets the same height, the taller of text and faces, so rows line up even when
        // a row holds no face.
        this.lineSize_ = Math.Max(lbSize, faceSize);

        this.preLb.active = true;
        this.preFc.active = true;

        int lastCell = 0;
        int lastLineCount = 0;
        bool hasFace = false;
        bool hasImage = false;

        foreach (LabelType lb in list)
        {
            // lastCell is the x position on the current row; it returns to 0 when a run starts a
            // new line.
            if (lb.lineCount != lastLineCount)
            {
                lastCell = 0;
                lastLineCount = lb.lineCount;
            }

            switch (lb.type)
            {
                case InfoType.Text:
                    GameObject lo = NGUITools.AddChild(this.mountObj, this.preLb);
                    lo.GetComponent<UILabel>().text = lb.info;
                    lo.GetComponent<UILabel>().width = lb.length;
                    lo.transform.localPosition = new Vector3(lastCell, -lb.lineCount * this.lineSize_,0);
                    break;
                case InfoType.Face:
                    hasFace = true;
                    GameObject fo = NGUITools.AddChild(this.mountObj, this.preFc);
                    fo.GetComponent<UILabel>().text = lb.info;
                    fo.GetComponent<UILabel>().width = lb.length;
                    //增加角色图片的空格(2格)
                    fo.transform.localPosition = new Vector3(lastCell + this.imageSpace, -lb.lineCount * this.lineSize_,0);
                    hasImage = true;
                    break;
                default:
                    break;
            }

            //图片增加左右空隙
            if (hasImage)
            {
                // A face advances the cursor by its width plus 6 × imageSpace: with faceSize 24
                // and imageSpace 1 the next run starts 30 units on, while the face itself is drawn
                // 1 unit in.
                lastCell += lb.length + 6 * this.imageSpace;
                hasImage = false;
            }
            else
            {
                lastCell += lb.length;
            }
        }

        this.preLb.active = false;
        this.preFc.active = false;

        // From here lineSize_ is used only for the pivot offset, so text-only content is centred
        // on its own line height.
        this.lineSize_ = (hasFace ? this.lineSize_ : this.lbSize);

        // The measuring labels are hidden once every run is measured; LabelType turns the temp one
        // back on in edit mode before the next measurement.
        if (TEMP_LB != null)
        {
            TEMP_LB.gameObject.SetActive(false);
        }

        if (CLAMP_LB != null)
        {
            CLAMP_LB.gameObject.SetActive(false);
        }

        //pivot change
        if (this.pivot == LabelPivot.center )
        {
            Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
            mountObj.transform.localPosition = new Vector3(-bound.size.x / 2, bound.size.y / 2 - this.lineSize_ / 2,0);
        }
        else if( this.pivot == LabelPivot.left )
        {
             Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
            mountObj.transform.localPosition = new Vector3(0, bound.size.y / 2 - this.lineSize_ / 2,0);
        }
        else {
            Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
            mountObj.transform.localPosition = new Vector3(-bound.size.x , bound.size.y / 2 - this.lineSize_ / 2, 0);
        }
        
        // Starts a follow-up pass that can repeat this placement on later frames.
        StartCoroutine(DelayCenterAgain());
        
    }
    IEnumerator DelayCenterAgain()
    {
        // Runs while mountObj's x is still 0 and text is non-empty, redoing the placement, as when
        // the first pass measured zero-width bounds; yielding a plain value resumes on the next
        // frame.
        while (mountObj.transform.localPosition.x == 0 && !string.IsNullOrEmpty(text))
        {
            yield return 5;
            if (this.pivot == LabelPivot.center)
            {
                Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
                mountObj.transform.localPosition = new Vector3(-bound.size.x / 2, bound.size.y / 2 - this.lineSize_ / 2, 0);
            }
            else if (this.pivot == LabelPivot.left)
            {
                Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
                mountObj.transform.localPosition = new Vector3(0, bound.size.y / 2 - this.lineSize_ / 2, 0);
            }
            else
            {
                Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
                mountObj.transform.localPosition = new Vector3(-bound.size.x, bound.size.y / 2 - this.lineSize_ / 2, 0);
            }
        }
    }

    void Update()
    {
        if (bReset)
        {
            Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
            mountObj.transform.localPosition = new Vector3(-bound.size.x / 2, bound.size.y / 2 - this.lineSize_ / 2, 0);
            bReset = false;
        }

        if (isRefresh)
        {
            Refresh();
            isRefresh = false;
        }

    }

    /// <summary>
    /// One run: its kind, its width in length, and the line Add assigns. A text run's width is what
    /// TEMP_LB reports after taking the text; a face is one faceSize cell wide.
    /// </summary>
    private class LabelType
    {
        public InfoType type;
        public int length;
        public int cellLength;
        public int lineCount;
        public string info_;

        public string info
        {
            set
            {
                info_ = value;
                if (type == InfoType.Text)
                {
                    // Setting info again recomputes length from the character count: 5 characters
                    // at a cellLength of 24 give 120. Add relies on this when it swaps a run's
                    // text for the clamped part.
                    length = info_.Length * cellLength;
                }
                else
                {
                    length = cellLength;
                }
            }
            get
            {
                return info_;
            }
        }


        public LabelType(string text, InfoType tp, int celllg)
        {
            this.info = text;
            this.type = tp;
            this.cellLength = celllg;

            if (tp == InfoType.Text)
            {
                // In edit mode TEMP_LB was hidden by the last ShowSymbol, so it is switched on
                // before measuring.
                if (!Application.isPlaying)
                {
                    BJLabel.TEMP_LB.gameObject.active = true;
                }
                if (BJLabel.TEMP_LB != null)
                {
                    BJLabel.TEMP_LB.text = text;
                }
                this.length = BJLabel.TEMP_LB.width;
            }
            else
            {
                this.length = this.cellLength;
            }
        }
    }

    /// <summary>
    /// Example with MaxLineLength 50: a run of width 40 after 30 already used gives curLineLength_
    /// 70 and surplus 20, so the clamp label gets width 20; the part it keeps stays on this line
    /// and the rest is measured again and added on the next line by recursion, until a piece fits.
    /// </summary>
    private void Add(LabelType lb)
    {
        this.curLineLength_ += lb.length;

        string temp = lb.info;

        int surplus = this.curLineLength_ - this.MaxLineLength;

        //资源文字超出一行，需要分割到下一行
        if (surplus > 0)
        {
            // Cleared before the recursive Add so the remainder is measured against an empty line.
            this.curLineLength_ = 0;
            switch (lb.type)
            {
                case InfoType.Text:
                    CLAMP_LB.width = this.MaxLineLength - this.curUsedLineLength_;
                    CLAMP_LB.text = temp;

                    string finalTxt = CLAMP_LB.processedText;
                    lb.info = finalTxt;
                    lb.lineCount = this.curLineCount_;
                    this.list_.Add(lb);
                    this.curLineCount_++;
                    this.curUsedLineLength_ = 0;

                    // The remainder is cut from the original string after as many characters as
                    // the clamp label kept.
                    string nextLine = temp.Substring(finalTxt.Length, temp.Length - finalTxt.Length);
                    LabelType nextLb = new LabelType(nextLine, InfoType.Text, this.lbSize);
                    nextLb.lineCount = this.curLineCount_;
                    Add(nextLb);
                    break;
                default:
                    //表情不应该出现超出一行
                    this.curLineCount_++;
                    lb.lineCount = this.curLineCount_;
                    this.curLineLength_ += lb.length;
                    this.curUsedLineLength_ = lb.length;
                    this.list_.Add(lb);
                    break;
            }
        }
        else
        {
            // The run fits and stays on the current line.
            this.curUsedLineLength_ += lb.length;
            lb.lineCount = this.curLineCount_;
            this.list_.Add(lb);
        }
    }
}
