/*
 * Flipbook animation: every frame it sets the renderer's main texture to the frame that Time.time
 * and framesPerSecond select, wrapping around the textures.
 */
using UnityEngine;

public class TextureAnimation : MonoBehaviour
{
	public Texture[] textures;

	public float framesPerSecond;

	private Material mat_;

	private void Start()
	{
		mat_ = transform.renderer.material;
		mat_.mainTexture = textures[0];
		transform.renderer.material = mat_;
	}

	private void Update()
	{
		int num = (int)(Time.time * framesPerSecond);
		num %= textures.Length;
		mat_.mainTexture = textures[num];
	}
}
