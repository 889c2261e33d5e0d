/*
 * Scrolls the texture's x offset, stored in curY, by uvOffsetSpeed per second from startPosY, on a
 * per-object material copy that OnDestroy destroys.
 */
using UnityEngine;


[AddComponentMenu("Effects/torretix /UVMover")]
public class UVMover : MonoBehaviour
{
	public float uvOffsetSpeed;
    public float startPosY = 0.0f;
    protected float curY;
    protected Material mat_;
	// Use this for initialization
	void Start ()
    {
        curY = startPosY;
        mat_ = renderer.material;
        renderer.material = mat_;

        mat_.mainTextureOffset = new Vector2(curY, 0);
	}
	
	// Update is called once per frame
    public virtual void Update ()
    {
        curY += Time.deltaTime * uvOffsetSpeed;
        curY = adjust(curY);

        mat_.mainTextureOffset = new Vector2(curY, 0);
	}

    void OnDestroy()
    {
        Object.Destroy(mat_);
    }

    float adjust(float p)
    {
        // Only negative values wrap, to 1.0, so a negative speed cycles through 1 to 0 while a
        // positive one keeps growing.
        if (p<0)return 1.0f;
       
        return p;
    }
}
