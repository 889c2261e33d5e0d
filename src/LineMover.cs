/*
 * Scrolls a UISprite to the right by moveSpeed local units every frame. It wraps the sprite back
 * to the left once it passes the end of a bar sprite whose width is read in Start.
 */
using UnityEngine;

public class LineMover : MonoBehaviour
{
    UISprite line;
    public UISprite spBar;
    float barLong_;
    public float moveSpeed = 20f;
    void Start()
    {
        line = gameObject.GetComponent<UISprite>();
        barLong_ = spBar.width;
    }

    void Update()
    {
        // Stops moving while the sprite is missing or inactive in the hierarchy.
        if ( line == null || (!line.gameObject.activeInHierarchy))
        {
            BJDebug.Log( "error? " );
            return;
        }

        var temppos = transform.localPosition;
        // The step is per frame, not per second, so the speed depends on frame rate.
        temppos.x += moveSpeed;
        transform.localPosition = temppos;
        if ( line.transform.localPosition.x > barLong_ + line.width / 2 )
        {
            var moveTo = line.transform.localPosition;
            moveTo.x = -line.width / 2;
            line.transform.localPosition = moveTo;
        }
    }
}
