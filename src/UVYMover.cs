/*
 * Plays a one-shot vertical texture scroll: DoAnim resets the y offset to startPos and starts it,
 * Update moves it by uvOffsetSpeed per second until it leaves range, and IsFinish then reports
 * true.
 */
using UnityEngine;
using System.Collections;

public class UVYMover : MonoBehaviour
{
    public float uvOffsetSpeed;

    public Vector2 range;
    public float startPos;
    
    private float curY_;

    Material mat_;

    private bool isAnim_;

	// Use this for initialization
	void Start () {
        mat_ = renderer.material;
        renderer.material = mat_;

        curY_ = startPos;
        mat_.mainTextureOffset = new Vector2(0, curY_);
	}

    /// <summary>
    /// Uses mat_, so it needs Start to have run first.
    /// </summary>
    public void DoAnim()
    {
        isAnim_ = true;
        curY_ = startPos;
        mat_.mainTextureOffset = new Vector2(0, curY_);
    }
	
	// Update is called once per frame
	void Update () {
        if (!isAnim_)
        {
            return;
        }

        // Checked before stepping, so the final offset sits slightly past the range; a startPos
        // outside range stops on the first frame.
        if (IsOver())
        {
            isAnim_ = false;
            return;
        }

        curY_ += Time.deltaTime * uvOffsetSpeed;
        mat_.mainTextureOffset = new Vector2(0, curY_);
	}

    IEnumerator delayTestDoAnim()
    {
        yield return 5;
        DoAnim();
    }

    public bool IsFinish()
    {
        return !isAnim_;
    }

    void OnDestroy()
    {
        Object.Destroy(mat_);
    }

    private bool IsOver()
    {
        if (curY_ < range.x || curY_ > range.y)
        {
            return true;
        }

        return false;
    }
}
