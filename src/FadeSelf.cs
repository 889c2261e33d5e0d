/*
 * After the inherited delay, scales the material's alpha each frame by 1 minus fadeSpeed_ times
 * deltaTime, so it tends toward zero.
 */
using UnityEngine;

public class FadeSelf : DelayBehavior {

    public float fadeSpeed_ = 0.1f;

	void Start () {
	
	}

	public override void UpdateEffect ()
	{
        Color color = gameObject.renderer.material.color;

        color.a *= (1.0f - fadeSpeed_ * Time.deltaTime);

        gameObject.renderer.material.color = color;

        
        
	}

}
