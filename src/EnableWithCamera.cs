/*
 * Turns off the renderers of this object and its children when the main camera is at most near or
 * more than far away, and turns them on in between; with the defaults, 50 hides them and 500 shows
 * them.
 */
using UnityEngine;

public class EnableWithCamera : MonoBehaviour {
    public float near = 50.0f;
    public float far = 500.0f;
    
    private Camera camera_;

    void Start() {
        camera_ = Camera.current;
    }

    void Update() {
        // Camera.main is read every frame. The camera_ cached in Start is not used here.
        float dis = Vector3.Distance(transform.position, Camera.main.transform.position);
        bool is_render = true;
        if (dis <= near || dis > far) {
            is_render = false;
        }
        SetRender(transform, is_render);
    }

    /// <summary>
    /// Recurses through the hierarchy; when a renderer already has the wanted state, its children
    /// are not visited.
    /// </summary>
    private void SetRender(Transform parent, bool is_render) {
        if (null != parent.renderer) {
            if (is_render == parent.renderer.enabled) {
                return;
            }
            parent.renderer.enabled = is_render;
        }
        for (int i = 0; i < parent.childCount; i++) {
            Transform child = parent.GetChild(i);
            this.SetRender(child, is_render);
        }
    }
}
