/*
 * Detail view for a player icon, built on the require-detail panel, that adds a sailor requirement
 * for icons needing one. RefreshDetail writes that requirement into the label at the given index
 * and either counts it as met or marks it red. GetRequireCount adds one row for this requirement.
 */
using UnityEngine;

public class IconDetailPanel : RequireDetailPanel {
    IconConfig iconConfig_;

    public static IconDetailPanel Create(GameObject prePanel, RequireConfig iconConfig, IconSelectItemController iconSelectItem) {
        GameObject panel = (GameObject)GameObject.Instantiate(prePanel);
        IconDetailPanel iconPanel = panel.GetComponent<IconDetailPanel>();
        iconPanel.Init(iconConfig, iconSelectItem);
        return iconPanel;
    }

    public void Init(RequireConfig iconConfig, IconSelectItemController iconSelectItem) {
        // The config has to be an IconConfig: the as cast yields null otherwise, and both
        // overrides read iconConfig_.
        iconConfig_ = iconConfig as IconConfig;
        base.Init(iconConfig);
    }

    protected override void RefreshDetail(int curIndex, UILabel[] labelArray) {
        IconConfigHelper helper = new IconConfigHelper();

        if (iconConfig_.needSailor_) {
            SailorInfo sailorItem = SailorTokenManager.GetInstance().GetSailorByIcon(iconConfig_.id_);
            string needSailorString = LanguageManager.GetInstance().GetText("dialog_icon_need_sailor");
            needSailorString = string.Format(needSailorString, sailorItem.GetLocalName());
            labelArray[curIndex].text = needSailorString;
            // A met requirement raises availCount_; an unmet one only turns the label red.
            if (!helper.CheckNeedSailor(iconConfig_)) {
                labelArray[curIndex].color = Color.red;
            } else {
                availCount_++;
            }
        }
    }

    protected override int GetRequireCount(RequireConfig config) {
        if (iconConfig_.needSailor_)
            return base.GetRequireCount(config) + 1;
        else
            return base.GetRequireCount(config);
    }

}
