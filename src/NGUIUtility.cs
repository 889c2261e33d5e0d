/*
 * Static helpers that drive NGUI widgets through the Transform or GameObject carrying them; most
 * setters fetch one component (UISprite, UILabel, UIWidget, UIButtonMessage, UISlider, UIInput)
 * and write a single property. Sprite changes funnel through the SetAtlas overloads, which load an
 * atlas from Resources by path, assign it together with the sprite name and can resize the widget
 * pixel-perfect. The player, pet and background icon helpers only choose an atlas path and a
 * sprite name before delegating there. Other methods measure NGUI list containers, build
 * color-tagged label text, pick the deepest panel under a transform and swap sprites for the
 * current language suffix.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NGUIUtility
{
    /// <summary>
    /// Sprite names for tab and title button states, paired as normal and selected; they are public
    /// static and not readonly, so any code can reassign them at runtime.
    /// </summary>
    public static string SPRITE_TAB_NORMAL = "dialog_button_4";
    public static string SPRITE_TAB_SELECTED = "dialog_button_4_pressed";
    public static string NEW_SPRITE_TAB_NORMAL = "btn01";
    public static string NEW_SPRITE_TAB_SELECTED = "btn02";
    public static string NORMAL_SPRITE_NAME = "btn_title02";
    public static string SELECT_SPRITE_NAME = "btn_title01";

    public static string TAB_NORMAL_SPRITE = "btn03";
    public static string TAB_SELECT_SPRITE = "btn04";

    public static string TAB_SELECT_NAME = "qiehuananniu02";
    public static string TAB_NORMAL_NAME = "qiehuananniu01";

    private static Comparison<UIPanel> vc;

    public static void SetSpriteColor(Color color, Transform parent)
    {
        // The UISprite is read from parent itself, not its children; an object without one makes
        // the next line throw a NullReferenceException, as in the other single-component setters
        // here.
        UISprite imageSprite = parent.GetComponent<UISprite>(); ;
        imageSprite.color = color;
    }

	public static void SetParent(GameObject target, GameObject parent)
	{
        // Assigning transform.parent keeps the world position, which changes the local position
        // and scale relative to the new parent; saving both beforehand and restoring them
        // afterwards keeps the child's local offset and scale as they were under the old parent.
        Vector3 oldV = target.transform.localPosition;
		Vector3 oldScale = target.transform.localScale;
        target.transform.parent = parent.transform;
		target.transform.localScale = oldScale;
        target.transform.localPosition = oldV;
	}

    public static UISprite AddSprite(GameObject target, string atlas, string spriteName)
    {
        // The atlas path is relative to a Resources folder, for example "Atlas/PetIconAtlas";
        // MakePixelPerfect then sizes the new sprite to the native size of spriteName.
        UIAtlas uiAtlas = (UIAtlas)Resources.Load(atlas, typeof(UIAtlas));
        UISprite smallSprite = NGUITools.AddSprite(target, uiAtlas, spriteName);
        smallSprite.MakePixelPerfect();
        return smallSprite;
    }

    public static void SetLabelText(string text, Transform parent)
    {
        // Only the label on parent itself is used; SetButtonText searches children instead.
        UILabel label = parent.GetComponent<UILabel>();
        label.text = text;
    }

    public static void SetLabelColor(Color color, Transform parent)
    {
        UILabel label = parent.GetComponent<UILabel>();
        label.color = color;
    }

    public static void SetLabelEffect(UILabel.Effect effect, Transform parent)
    {
        UILabel label = parent.GetComponent<UILabel>();
        label.effectStyle = effect;
    }

    public static UIAtlas GetAtlas(Transform parent)
    {
        UISprite imageSprite = parent.GetComponent<UISprite>(); ;
        return imageSprite.atlas;
    }

    public static void SetSprite(string spriteName, Transform parent)
    {
        // Only the sprite name changes and the current atlas is kept, so spriteName must exist in
        // that atlas; the SetAtlas overloads change both.
        SetSprite(spriteName, parent, false);
    }

    public static void SetSprite(string spriteName, Transform parent, bool isMakePerfect)
    {
        UISprite imageSprite = parent.GetComponent<UISprite>(); ;
        UIAtlas atlas = imageSprite.atlas;
        imageSprite.spriteName = spriteName;
        imageSprite.GetAtlasSprite();
        if (isMakePerfect)
        {
            imageSprite.MakePixelPerfect();
        }
    }

    public static UISprite SetAtlas(String atlasName, Transform parent, string spriteName)
    {
        return SetAtlas(atlasName, parent, spriteName, false);
    }

    public static UISprite SetAtlas(String atlasName, Transform parent, string spriteName, bool isMakePerfect)
    {
        // The atlas is loaded by Resources path on every call; a path that does not resolve passes
        // a null atlas on.
        return SetAtlas((UIAtlas)Resources.Load(atlasName, typeof(UIAtlas)), parent, spriteName, isMakePerfect);
    }

    public static UISprite SetAtlas(UIAtlas atlas, Transform parent, string spriteName, bool isMakePerfect)
    {
        // The atlas is assigned before spriteName so the name is looked up in the new atlas; the
        // sprite is returned so callers can adjust it further.
        UISprite imageSprite = parent.GetComponent<UISprite>();
        imageSprite.atlas = atlas;
        imageSprite.spriteName = spriteName;
        imageSprite.GetAtlasSprite();
        if (isMakePerfect)
        {
            imageSprite.MakePixelPerfect();
        }
        return imageSprite;
    }

    public static UISprite SetPlayerIcon(Transform parent, int icon, bool isMakePerfect = false)
    {
        // Player icons are split over two atlases by id: ids up to and including 135 use the
        // first, larger ids the second, so id 135 loads PlayerIcon1Atlas and id 136
        // PlayerIcon2Atlas; GlobalConfig maps the id to the sprite name.
        if (icon <= 135)
        {
            return SetAtlas("Atlas/PlayerIcon1Atlas", parent, GlobalConfig.GetPhotoNameById(icon), isMakePerfect);
        }
        else
        {
            return SetAtlas("Atlas/PlayerIcon2Atlas", parent, GlobalConfig.GetPhotoNameById(icon), isMakePerfect);
        }
    }

    public static UISprite SetPlayerIconGray(Transform parent, int icon, bool isMakePerfect = false)
    {
        // The same id split as SetPlayerIcon, but into the gray counterparts of both atlases.
        if (icon <= 135)
        {
            return SetAtlas("Atlas/PlayerIcon1GrayAtlas", parent, GlobalConfig.GetPhotoNameById(icon), isMakePerfect);
        }
        else
        {
            return SetAtlas("Atlas/PlayerIcon2GrayAtlas", parent, GlobalConfig.GetPhotoNameById(icon), isMakePerfect);
        }
    }

    /// <summary>
    /// 设置进入系统的背景图片
    /// </summary>
    public static UISprite SetEnterGameBg(Transform parent, string spriteName, bool isMakePerfect = false)
    {
        return SetAtlas("Atlas/new/NewEnterBgAtlas", parent, spriteName, isMakePerfect);
    }

    public static string GetTextWithColor(Color color, string text)
    {
        // NGUI inline color markup: EncodeColor gives a hex RGB code, so red and "Hi" give
        // "[FF0000]Hi[-]", where "[-]" returns to the previous color.
        String format = "[{0}]{1}[-]";
        return string.Format(format, NGUITools.EncodeColor(color), text);
    }

    public static void SetButtonText(string text, Transform parent)
    {
        // GetComponentInChildren checks parent itself first and then its active descendants, so it
        // finds a caption label nested under a button.
        UILabel label = parent.GetComponentInChildren<UILabel>();
        label.text = text;
    }

    public static void SetButtonColor(Color color, Transform parent)
    {
        UILabel label = parent.GetComponentInChildren<UILabel>();
        label.color = color;
    }

    public static void EnableButton(bool isEnable, Transform parent)
    {
        // Only the UIButtonMessage component is toggled; the button's other components, such as
        // its collider, are left as they are.
        UIButtonMessage buttonMessage = parent.GetComponent<UIButtonMessage>();
        buttonMessage.enabled = isEnable;
    }

    public static void SetInputText(string text, Transform parent)
    {
        UIInput input = parent.GetComponentInChildren<UIInput>();
        input.label.text = text;
    }

    public static void SetSliderValue(float val, Transform parent)
	{
		UISlider slider = parent.GetComponent<UISlider>();
		slider.sliderValue = val;
	}

    public static void SetWidgetColor(Color newColor, Transform parent)
    {
        UIWidget widget = parent.GetComponent<UIWidget>();
        widget.color = newColor;
    }

    public static void SetWidgetAlpha(float newAlpha, Transform parent)
    {
        UIWidget widget = parent.GetComponent<UIWidget>();
        widget.alpha = newAlpha;
    }

    public static void RemoveBoxCollider(Transform target)
    {
        // Colliders on target itself and on its active descendants are collected; Destroy is
        // deferred to the end of the frame, so they still exist for the rest of this frame.
        BoxCollider[] colliderList = target.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider collider in colliderList)
        {
            UnityEngine.GameObject.Destroy(collider);
        }
    }

    public static void RefreshSprite(UISprite imageSprite)
    {
        if (imageSprite == null)
        {
            return;
        }
        // The method tries a localized variant named after the current sprite plus the language
        // suffix, with "_r2_en" folded into "_en"; for example, sprite "title" with suffix
        // "_r2_en" becomes "title_en".
        string oldSpriteName = imageSprite.spriteName;
        string suffix = LanguageManager.GetInstance().GetLanguageSuffix();
        if (LanguageManager.GetInstance().GetLanguageSuffix() == "_r2_en" || LanguageManager.GetInstance().GetLanguageSuffix() == "_en")
        {
            suffix = "_en";
        }
        string newSpriteName = oldSpriteName + suffix;

        // If the atlas has no such variant, the sprite keeps its current name.
        if (imageSprite.atlas.GetSprite(newSpriteName) != null)
        {
            imageSprite.spriteName = newSpriteName;
            imageSprite.GetAtlasSprite();
        }


    }

    /// <summary>
    /// 获得UIGrid的总行数。
    /// </summary>
    public static int GetGridRowCount(UIGrid grid)
    {
        // The row count is the child count divided by maxPerLine, rounded up: 7 children with
        // maxPerLine 3 give ceil(2.33) = 3. A maxPerLine below 1 counts each child as its own row.
        List<Transform> tempList = grid.GetChildList();
        int childSize = tempList.Count;
        int maxPerLine = grid.maxPerLine;
        if (maxPerLine < 1)
        {
            return childSize;
        }
        else
        {
            return Mathf.CeilToInt((float)childSize / maxPerLine);
        }
    }

    /// <summary>
    /// 获得UIWrapContent总行数。
    /// </summary>
    public static int GetWrapContentRowCount(UIWrapContent wrapContent)
    {
        // Both indices are inclusive, hence the +1: minIndex -2 and maxIndex 5 give 8 rows.
        return wrapContent.maxIndex - wrapContent.minIndex + 1;
    }

    public static int GetListRowCount(GameObject container)
    {
        int rowCount=0;
        // UIWrapContent takes priority when both components are present; a container with neither
        // gives 0.
        UIWrapContent uiWrapContent = container.GetComponent<UIWrapContent>();
        if (uiWrapContent != null) 
        {
            rowCount = NGUIUtility.GetWrapContentRowCount(uiWrapContent);
            return rowCount;
        }

        UIGrid uiGird = container.GetComponent<UIGrid>();
        if (uiGird != null)
        {
            rowCount = NGUIUtility.GetGridRowCount(uiGird);
        }
        return rowCount;
    }

    /// <summary>
    /// 只支持UIWrapContent与UIGrid
    /// </summary>
    public static float GetItemSize(GameObject container)
    {
        float itemSize = 0f;
        // As in GetListRowCount, UIWrapContent wins over UIGrid; a Horizontal grid reports
        // cellWidth, any other arrangement cellHeight, and a container with neither gives 0.
        UIWrapContent uiWrapContent = container.GetComponent<UIWrapContent>();
        if (uiWrapContent != null)
        {
            itemSize = uiWrapContent.itemSize;
            return itemSize;
        }

        UIGrid uiGrid = container.GetComponent<UIGrid>();
        if (uiGrid != null)
        {
            if (uiGrid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                itemSize = uiGrid.cellWidth;
            }
            else
            {
                itemSize = uiGrid.cellHeight;
            }
        }

        return itemSize;
    }

    public static Vector3 GetRefineVec(Vector3 origin, Vector3Flag flag, float value)
    {
        // Vector3 is a struct, so origin is a copy: one axis is overwritten and the copy returned
        // while the caller's vector stays unchanged, so (1,2,3) with flag y and 9 gives (1,9,3);
        // any other flag value returns origin as it was.
        switch (flag)
        {
            case Vector3Flag.x:
                origin.x = value;
                break;
            case Vector3Flag.y:
                origin.y = value;
                break;
            case Vector3Flag.z:
                origin.z = value;
                break;
        }
        return origin;
    }

    public static void SafeSetLabelText(UILabel label, string text)
    {
        if (label != null)
        {
            // Null or empty text clears the label without MarkAsChanged; other text is set and the
            // widget is then marked as changed. A null label only logs.
            if (string.IsNullOrEmpty(text))
            {
                BJDebug.Log("text is null or empty");
                label.text = string.Empty;
            }
            else
            {
                label.text = text;
                label.MarkAsChanged();
            }
        }
        else
        {
            BJDebug.Log("label is a nullreference");
        }
    }

    public static void SafeSetSprite(UISprite sprite,string spriteName)
    {
        if (sprite != null)
        {
            // Unlike SafeSetLabelText, an empty name leaves the sprite showing its previous image
            // rather than clearing it.
            if (!string.IsNullOrEmpty(spriteName))
            {
                sprite.spriteName = spriteName;
                sprite.MarkAsChanged();
            }
            else
            {
                BJDebug.Log("spriteName is null or empty");
            }
        }
        else
        {
            BJDebug.Log("sprite is a nullreference");
        }
    }

    /// <summary>
    /// 取得最顶层面板
    /// </summary>
    public static UIPanel FindTopPanelInChildren(Transform trans)
    {
        // GetComponentsInChildren includes trans itself and skips inactive objects.
        UIPanel[] panels = trans.GetComponentsInChildren<UIPanel>();
        List<UIPanel> list= HTUtility.ArrayToList<UIPanel>(panels);
        // The sort is ascending by depth, so the last entry has the greatest depth; List.Sort
        // keeps no fixed order among equal depths, so which of two tied panels is returned is not
        // determined.
        list.Sort(delegate(UIPanel panel1, UIPanel panel2)
        {
            if (panel1.depth > panel2.depth)
            {
                return 1;
            }
            else if (panel1.depth == panel2.depth)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });
        if (list.Count > 0)
        {
            BJDebug.LogCR("Top panel depth is :" + list[list.Count - 1].depth.ToString());
            return list[list.Count - 1];
        }
        else
        {
            return null;
        }
    }

    public static UISprite SetPetIcon(Transform parent, int id, bool isMakePerfect = false)
    {
        // All pet icons come from one atlas; GlobalConfig maps the id to the sprite name.
        return SetAtlas("Atlas/PetIconAtlas", parent, GlobalConfig.GetPetPhotoNameById(id), isMakePerfect);
    }

    public static void SetPetName(Transform parent, int id,int star)
    {
        // Text, color and effect color all go to the same UILabel on parent, and star selects both
        // colors from ColorsFactory.
        string petName = GlobalConfig.GetPetName(id);
        SetLabelText(petName,parent);
        //取得宠物颜色
        Color nameColor = ColorsFactory.GetInstance().GetPetNameColor(star);
        Color nameEffectColor=ColorsFactory.GetInstance().GetPetNameEffectColor(star);
        SetLabelColor(nameColor,parent);
        SetLabelEffectColor(nameEffectColor,parent);
    }

    public static void SetLabelEffectColor(Color color, Transform parent)
    {
        UILabel label = parent.GetComponent<UILabel>();
        label.effectColor = color;
    }
}
