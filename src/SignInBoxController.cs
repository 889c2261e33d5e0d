/*
 * Shows a sign-in reward box as a text label plus an icon whose sprite and tint follow the state
 * of a TaskInfo.
 */
using UnityEngine;

public class SignInBoxController : MonoBehaviour {
    public Transform labelTrans;
    public Transform boxIconTrans;
    private const string OPEN_BG = "boxOpen";
    private const string CLOSE_BG = "boxClose";

    public SignInBoxController() { }

    public void SetLabel(string val) {
        NGUIUtility.SetLabelText(val, labelTrans);
    }

    /// <summary>
    /// IsFinish is tested first, so a finished task shows a closed white box even if it has also
    /// ended. An ended but unfinished task shows an open white box. Any other task shows a closed
    /// grey box.
    /// </summary>
    public void DisplayBox(TaskInfo info) {
        if (info.IsFinish()) {
            NGUIUtility.SetWidgetColor(Color.white, boxIconTrans);
            NGUIUtility.SetSprite(CLOSE_BG, boxIconTrans);
        } else if (info.IsEnd()) {
            NGUIUtility.SetWidgetColor(Color.white, boxIconTrans);
            NGUIUtility.SetSprite(OPEN_BG, boxIconTrans);
        } else {
            NGUIUtility.SetWidgetColor(Color.grey, boxIconTrans);
            NGUIUtility.SetSprite(CLOSE_BG, boxIconTrans);
        }
    }
}
