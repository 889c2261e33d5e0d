/*
 * Forwards each trigger entry to target by calling its functionName method, doing nothing if no
 * receiver exists.
 */
using UnityEngine;

/// <summary>
/// 返回碰撞信息
/// </summary>
[AddComponentMenu("Effects/BUDO /PassCollission")]
public class PassCollission : MonoBehaviour {
    public string functionName;
    public GameObject target;
    public void OnTriggerEnter(Collider collision) {
        target.SendMessage(functionName, collision, SendMessageOptions.DontRequireReceiver);
    }
}
