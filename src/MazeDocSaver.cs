/*
 * Snapshots the running maze into MazeManager.Doc and writes it to disk after each player step and
 * on box rewards. Time and reward totals come from the control panel, position and facing from the
 * player. When the run ends either way, the save file is emptied.
 */
using UnityEngine;

public class MazeDocSaver : MonoBehaviour {
    public MazePlayer player { get; set; }
    public MazeControlPanel controller;
    /// <summary>
    /// Set in Awake; MazeControlPanel reaches SaveOnce through it.
    /// </summary>
    public static MazeDocSaver Instance { get; set; }
    public void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// player and controller must be assigned before Start and SaveOnce run.
    /// </summary>
    void Start()
    {
        player.OnNextMoveEventHandler += delegate()
        {
            SaveOnce();
        };
        player.OnPassEventHandler += delegate(bool ok)
        {
            MazeManager.Instance.Doc.Empty();
        };
    }
    public void SaveOnce()
    {
        MazeManager.Instance.Doc.CurTime = controller.TimeTick;
        MazeManager.Instance.Doc.CurPos = player.curPosIndex;
        MazeManager.Instance.Doc.CurForward = player.gameObject.transform.forward;
        MazeManager.Instance.Doc.CurMazeID = MazeManager.Instance.CurMazeID;
        MazeManager.Instance.Doc.CurSailorID = MazeManager.Instance.CurSailorID;
        MazeManager.Instance.Doc.TreasureIds = MazeManager.Instance.TreasureIds;
        MazeManager.Instance.Doc.TreasureData = MazeManager.Instance.TreasureData;

        MazeManager.Instance.Doc.CurCoin = controller.curAddCoin;
        MazeManager.Instance.Doc.CurExp = controller.curAddExp;
        MazeManager.Instance.Doc.CurMat = controller.curAddMat;

        MazeManager.Instance.Doc.TreasurePoses = MazeManager.Instance.usedPos;
        MazeManager.Instance.Doc.Save();

    }
}
