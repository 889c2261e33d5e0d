/*
 * Creates a text tip, either from a resource path or from an existing object, and attaches it to a
 * parent at a local position. Each frame the tip is turned to face the same way as the main
 * camera.
 */
using UnityEngine;

/// <summary>
/// 向上飘动的小字介绍
/// </summary>
public class TipController : MonoBehaviour
{
    GameObject parent_;

    public UILabel coinLabel;

	static string kDefaultTipPath = "GUI/Tip";

    public static GameObject Create(GameObject parent, Vector3 position, string text, float fontSize)
    {
		return Create(kDefaultTipPath, parent, position, text, fontSize);
	}

	public static GameObject Create(string tipPath, GameObject parent, Vector3 position, string text, float fontSize)
    {
		GameObject tip = Instantiate(Resources.Load(tipPath) as GameObject) as GameObject;
        TipController tipCon = tip.GetComponent<TipController>();
        tipCon.Init(parent, position, text, fontSize);
        return tip;
    }

	public static GameObject Create(GameObject preTipObj, GameObject parent, Vector3 position, string text, float fontSize)
	{
		GameObject tip = Instantiate(preTipObj) as GameObject;
		TipController tipCon = tip.GetComponent<TipController>();
		tipCon.Init(parent, position, text, fontSize);
		return tip;
	}

    void Init(GameObject parent, Vector3 position, string text, float fontSize)
    {
		if (fontSize == 0)
		{
			fontSize = transform.localScale.x;
		}
        // The parent is set before localPosition, so the position is taken in the parent's space.
        // The label text is written only when coinLabel is assigned.
        transform.parent = parent.transform;
		transform.localPosition = position;

		if (coinLabel != null)
		{
			coinLabel.text = text;
		}
        parent_ = parent;
    }

    public void Start()
    {
    }

	void Update()
	{
		if (Camera.main == null)
		{
			return;
		}
		// Copies the camera's forward direction rather than pointing at the camera, so every tip
		// stays parallel to the view. Nothing happens while no camera is tagged as main.
		Vector3 forward = Camera.main.transform.forward;
		transform.forward = forward;
	}

	void Complete()
	{
		Destroy(gameObject);
	}
}
