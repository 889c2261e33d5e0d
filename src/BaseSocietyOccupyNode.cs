/*
 * Base behaviour for occupy nodes: subclasses override StartOccupied and Resume and set the two
 * flags that the getters read.
 */
using UnityEngine;

public class BaseSocietyOccupyNode : MonoBehaviour {

    protected bool IsMySocietyOccupy_;
    protected bool canOccupy_;
	// Use this for initialization
	public virtual void Start () {
	
	}

    public virtual void StartOccupied(int chapterId)
    {
        
    }

    public virtual void Resume()
    {

    }

    public bool IsMySocietyOccupy()
    {
        return IsMySocietyOccupy_;
    }

    public bool IsCanOccupy()
    {
        return canOccupy_;
    }

    /// <summary>
    /// True only when canOccupy_ is false and IsMySocietyOccupy_ is true; the log prints this
    /// result followed by both flags.
    /// </summary>
    public bool IsOccupyAdd()
    {
        BJDebug.Log("object IsOccupyAdd -----" + (!canOccupy_ && IsMySocietyOccupy_) + canOccupy_ + IsMySocietyOccupy_);
        return !canOccupy_ && IsMySocietyOccupy_;
    }
}
