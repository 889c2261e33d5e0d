/*
 * Scrolls this renderer's texture offset by uvOffsetVel per second from startVel, wrapping each
 * axis inside -0.5 to 0.5.
 */
using UnityEngine;

public class StartBtnUVMover : MonoBehaviour {

    public Vector2 uvOffsetVel;
    public Vector2 startVel;

    Material mat_;
    void Start()
    {
        // Reading renderer.material creates a per-object copy, which OnDestroy destroys.
        mat_ = renderer.material;
        renderer.material = mat_;

        mat_.mainTextureOffset = startVel;
    }

    void OnDestroy()
    {
        Object.Destroy(mat_);
    }

    void Update()
    {
        Vector2 pos = mat_.mainTextureOffset;
        pos += Time.deltaTime * uvOffsetVel;
        pos.x = adjust(pos.x);
        pos.y = adjust(pos.y);
        mat_.mainTextureOffset = pos;
    }

    float adjust(float p)
    {
        // The overshoot is dropped, not carried: 0.52 becomes -0.5.
        if (p < -0.5f) return 0.5f;
        if (p > 0.5f) return -0.5f;
        return p;
    }
}
