/*
 * Touch handler that casts a ray from the camera on this component's GameObject through the touch
 * point. Every hit object whose tag equals tag_ gets an OnClickSelect message carrying the
 * TouchInfo.
 */
using UnityEngine;

public class EasyCameraSelect : MonoBehaviour {
  public string tag_;

  public void OnTouchBegan(TouchInfo touchInfo)
  {
    Ray ray = camera.ScreenPointToRay(touchInfo.pos);

    // RaycastAll returns all colliders along the ray, in no guaranteed order. Every matching
    // object is notified, not only the nearest.
    RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);
    foreach (RaycastHit hit in hits) {
      GameObject clickObj = hit.transform.gameObject;
      
      if (clickObj != null && clickObj.CompareTag(tag_))
      {
        clickObj.SendMessage("OnClickSelect", touchInfo, SendMessageOptions.DontRequireReceiver);
      }
    }
  }
}
