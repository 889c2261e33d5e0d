using UnityEngine;

/// <summary>
/// A cannon shell: it flies from the cannon to the point the player touched and casts a net there.
/// </summary>
public class FishBullet : MonoBehaviour
{
	public GameObject preFishNet;
	public float speed = 10f;

	private Vector3 target_;

	public static void Create(GameObject preBullet, GameObject cannon)
	{
		GameObject obj = (GameObject)Object.Instantiate(preBullet);
		obj.GetComponent<FishBullet>().Init(cannon);
	}

	private void Init(GameObject cannon)
	{
		transform.parent = FishManager.GetInstance().GetToolHolder();
		transform.position = cannon.transform.position;
		transform.rotation = cannon.transform.rotation;
		target_ = FishManager.GetInstance().GetCamera().ScreenToWorldPoint(
			new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0));
		target_.z = transform.position.z;
	}

	public void Update()
	{
		Vector3 diff = target_ - transform.position;
		float step = speed * Time.deltaTime;
		if (diff.magnitude > step)
		{
			transform.position += diff.normalized * step;
			return;
		}
		transform.position = target_;
		FishNet.Create(preFishNet, this);
		Destroy(gameObject);
	}
}
