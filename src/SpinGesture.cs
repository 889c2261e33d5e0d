/*
 * Turns a drag into a spin trigger: while pressed, a drag step whose direction-weighted length
 * exceeds threshold sends funcName to target, once per press.
 */
using UnityEngine;

public class SpinGesture : MonoBehaviour {

    public GameObject target;
    public string funcName;
    public Vector2 dir;
    public float threshold;
    Vector3 startPos;

    bool isPressed = false;

    public void Start()
    {
        startPos = gameObject.transform.localPosition;
    }


    public void OnPress(bool isDown)
    {
        isPressed = isDown;
    }

    public void OnDrag(Vector2 delta)
    {
        if (isPressed)
        {
            // Compares squared lengths; with dir (0,1), delta (5,-20) and threshold 15, 400
            // exceeds 225 and the message fires.
            if (new Vector2(dir.x * delta.x, dir.y * delta.y).sqrMagnitude > threshold * threshold)
            {
                target.SendMessage(funcName, gameObject, SendMessageOptions.DontRequireReceiver);
                isPressed = false;
            }
        }
    }
}
