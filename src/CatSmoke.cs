/*
 * A sprite that plays a looping smoke animation, loaded from resources only once and then cached,
 * and can turn black by swapping every material to a shader cached at wake.
 */
using UnityEngine;

public class CatSmoke : SsSprite {

	private Shader secret;					// Cache shader
	private SsAnimation smoke;				// Smoke

	private void Awake()
	{
		secret = Shader.Find ("GUI/Text Shader");
	}

	public void ResetSmoke() {
		// Set smoke
		if (smoke == null) {
			// Later resets reuse this cached animation instead of loading it again.
			smoke = (SsAnimation) Resources.Load ("Sprites/Neko/munchkin29/assets/munchkin29_smoke_01_ssa");
		}
		Animation = null;				// Work around think-ss unity Bug
		Animation = smoke;
		UpdateVertex ();
		AnimFrame = 0.0f;
		PlayCount = 0;					// Loop
		Speed = 1.0f;
		Play ();
	}

	public void Silhouette() {
		for(int i=0; i<renderer.materials.Length; ++i) {
			renderer.materials[i].shader = secret;
			renderer.materials[i].color = Color.black;
		}
	}
}
