/*
 * Shows unlock details for one recipe item: a progress line per unlock source, the item
 * description and the element amounts the recipe requires. Create instantiates the prefab and
 * calls Init, which reads the recipe config from MetallManager and fills the labels before
 * InitElements builds the element icons; the close button ends the panel's UIComponent.
 */
using System;
using UnityEngine;

/// <summary>
/// 转换详细界面
/// </summary>
[RequireComponent(typeof(UIComponent))]
public class MetallReceipeUnlockDetailPanel : MonoBehaviour {
    public const string UI_PATH = "GUI/Metallurgy/MetallRecipeUnlockDetailPanel";
    private static string FORMAT = "{1}/{0}";

    public UnityEngine.GameObject closeObj;

    public LanguageMetallTextPair unlockLabel;
    public UILabel unlockTxt;
    public LanguageMetallTextPair finalKnapsackLabel;
    public UILabel detailTxt;
    public LanguageMetallTextPair requireElementsLabel;
    public InnerElementItem airMountObj;
    public InnerElementItem fireMountObj;
    public InnerElementItem waterMountObj;
    public InnerElementItem soilMountObj;

    [System.Serializable]
    public class InnerElementItem {
        public GameObject mountObj;
        public UILabel numText;
       
    }

    private KnapsackItem item_;
    private MetallConfig config_;

    /// <summary>
    /// Returns the UIComponent on the same instantiated object, whose End is also what OnClose
    /// calls.
    /// </summary>
    public static UIComponent Create(KnapsackItem item) {
        var go = (GameObject)GameObject.Instantiate(Resources.Load(UI_PATH));
        var com = go.GetComponent<MetallReceipeUnlockDetailPanel>();
        com.Init(item);
        return go.GetComponent<UIComponent>();
    }

    void Init(KnapsackItem item) {
        item_ = item;

        unlockLabel.Refresh();
        //获取表格转换数据
		config_ = MetallManager.GetInstance().GetConfig(item_.GetID(),true);
        string finalText = string.Empty;

        // Each source adds one newline-terminated line; the detail text is set on every pass but
        // depends only on the item, so every pass writes the same text.
        foreach (var it in config_.GetSourceList()) {
            
            string unlockStr = string.Empty;
            string finalUnlockText = string.Empty;
            // Fragment items take their unlock text from a key built from the decoded item type;
            // other items use a key built from the source ID.
            if (MetallManager.GetInstance().IsFragmentMetal(item_.GetItemType())) {//碎片类型
                unlockStr = MetallManager.GetInstance().GetFragmentUnlockText(item_.GetItemType());
                finalUnlockText = string.Format(unlockStr, it.CurValue, it.TargetValue);                

                string desc = MetallManager.GetInstance().GetItemDesc(item_.GetItemType());
                detailTxt.text = desc;
            }
            else {         
                unlockStr = LanguageManager.GetInstance().GetText(string.Format("recipe_task_id_{0}", it.ID));
                finalUnlockText = string.Format(unlockStr, it.CurValue, it.TargetValue); ;

                string desc = KnapsackManager.GetInstance().GetItemDesc(item_.GetItemType());
                detailTxt.text = desc;
            }
            finalText += finalUnlockText+"\n";
        }
        unlockTxt.text = finalText;

        finalKnapsackLabel.Refresh();
        requireElementsLabel.Refresh();

        InitElements();
        UIEventListener.Get(closeObj).onClick = OnClose;
    }


    void InitElements() {                      
        foreach (var key in Enum.GetNames(typeof(MetallElementType))) {
            // Each element enum value is reused as the knapsack type with the same number, so
            // element and item numbers must line up.
            int iType = (int)Enum.Parse(typeof(MetallElementType), key);

            KnapsackType ktype = (KnapsackType)iType;

            var element = KnapsackManager.GetInstance().Get(ktype).Copy();
            InnerElementItem i = null;
            switch (ktype) {
                case KnapsackType.MetallAir:
                    i = airMountObj;
                    break;
                case KnapsackType.MetallFire:
                    i = fireMountObj;
                    break;
                case KnapsackType.MetallWater:
                    i = waterMountObj;
                    break;
                case KnapsackType.MetallSoil:
                    i = soilMountObj;
                    break;
                default:
                    break;
            }
            // Element types without a mount field are skipped.
            if (i == null) continue;

            if (config_ != null) {
                var factor = config_.GetElementNumByKnapsackType(ktype);
                // When a config exists, the shown count becomes the recipe's required amount of
                // this element.
                element.SetNum(factor);
            }

            var go = GUIHelpManager.GetInstance().CreateKnapsackInfoItem(element, i.mountObj);
            go.BroadcastMessage("SetNumActive");
            // Removing the colliders stops NGUI from delivering clicks to the icons, leaving them
            // display-only.
            var colliders = go.transform.GetComponentsInChildren<BoxCollider>();
            foreach (var c in colliders) {
                if (c != null)
                    Destroy(c);
            }
        }
    }

   #region 操作按钮
    void OnClose(GameObject go) {
        var com = this.gameObject.GetComponent<UIComponent>();
        com.End();
    }
   #endregion

    void Start() {
    }
}
