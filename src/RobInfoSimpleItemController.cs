/*
 * Fills a compact one-line rob log entry with verb, enemy name, result and time, each written to a
 * Transform label. It then asks labelSort to lay out the labels again. Create clones the prefab
 * under parent at z = -1 and calls Init with the log.
 */
using UnityEngine;

public class RobInfoSimpleItemController : MonoBehaviour
{
    /// <summary>
    /// The format "{0}" passes the enemy name through unchanged.
    /// </summary>
    private static string NAME_FORMAT = "{0}";
    public Transform verbLabel;
    public Transform nameLabel;
    public Transform resultLabel;
    public Transform robLabel;
    public Transform timeLabel;

    public WidgetsSequence labelSort;

    private RobLogInfo robLogInfo_;

    public static RobInfoSimpleItemController Create( GameObject preItemObj, RobLogInfo robLogInfo, GameObject parent)
    {
        GameObject itemObj = ( GameObject)Instantiate( preItemObj);
        NGUIUtility.SetParent( itemObj, parent);

        Vector3 localPos = itemObj.transform.localPosition;
        localPos.z = -1;
        itemObj.transform.localPosition = localPos;

        RobInfoSimpleItemController controller = itemObj.GetComponent<RobInfoSimpleItemController>();

        controller.Init( robLogInfo);
        return controller;
    }

    private void Init( RobLogInfo robLogInfo)
    {
        robLogInfo_ = robLogInfo;
        RefreshContent();
        // labelSort is refreshed only after all label texts are set.
        labelSort.Refresh();
    }

    void RefreshContent()
    {
        if ( robLogInfo_.IsAttack())
        {
            SetLabelText( "rob_info_attack", verbLabel);
            
        }
        else
        {
            SetLabelText( "rob_info_defend", verbLabel);
        }
        NGUIUtility.SetLabelText( string.Format( NAME_FORMAT, robLogInfo_.GetEnemy().GetUserName()), nameLabel);

        // IsWinForMe picks the success or fail key, which is then localized.
        string str = robLogInfo_.IsWinForMe()? "basic_success": "basic_fail";
        str = LanguageManager.GetInstance().GetText( str);
        NGUIUtility.SetLabelText( str, resultLabel);
        // robLabel is always cleared to an empty string.
        NGUIUtility.SetLabelText( string.Empty, robLabel);
        // A comma is put in front of the time text so it follows the result label.
        string timeStr = "," + TimeUtility.GetTimeInfoText( robLogInfo_.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime());
        NGUIUtility.SetLabelText( timeStr, timeLabel);
    }

    void SetLabelText( string key, Transform label)
    {
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( key), label);
    }
}
