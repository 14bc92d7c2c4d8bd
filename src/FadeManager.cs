/*
 * Fades a full-screen black UITexture between alphas. FadeIn, FadeOut and FadeAlpha enable this
 * component and disable TouchWall. LateUpdate then waits out any delay, interpolates the alpha
 * and, when the fade is done, re-enables TouchWall and calls onFinished.
 */
using UnityEngine;

public class FadeManager : MonoBehaviour {

	public delegate void OnFinished();
	public  OnFinished onFinished;
	
	private UITexture uiTexture;
	
	private float alpha;
	private float invTime;
	private float elapsedTime;
	
	private float fromAlpha;
	private float toAlpha;

	private float wait;
	private float fadeTime;

	/// <summary>
	/// Set in Awake, so GetInstance returns the FadeManager that woke most recently.
	/// </summary>
	private static FadeManager instance = null;

	void Awake() {
		instance = this;
		uiTexture = transform.Find("Texture").GetComponent<UITexture>();
		uiTexture.transform.localScale = new Vector3(AppMain.BASE_SCREEN_WIDTH, AppMain.BASE_SCREEN_HEIGHT, 1f);
		uiTexture.color = Color.black;
		// Kept disabled until a fade is requested, so LateUpdate runs only while a fade is in
		// progress and IsFade can read this flag.
		this.enabled = false;
	}
	
	void LateUpdate()
	{
		// The delay is spent before elapsedTime starts to count. Any time left over when wait
		// drops below zero is discarded rather than added to the fade.
		if (wait > 0f) {
			wait -= Time.deltaTime;
			if (wait < 0f) {
				wait = 0f;
			}
			return;
		}
		elapsedTime += Time.deltaTime;
		// Example: FadeOut(0.5) starting from alpha 0 gives invTime 2; after 0.25 s the factor is
		// 0.5 and the texture alpha is 0.5.
		alpha = elapsedTime * invTime;
		if (alpha < 1) {
			uiTexture.alpha = fromAlpha + ((toAlpha - fromAlpha) * alpha);
		}		
		else
		{
			uiTexture.alpha = toAlpha;
			// The collider stays on only while the texture is not fully transparent.
			uiTexture.collider.enabled = uiTexture.alpha > 0.0f;
			this.enabled = false;
			
			TouchWall.GetInstance().Enable();
			
			if (onFinished != null) {
				onFinished();
			}
		}
	}

	public float GetAlpha()
	{
		return uiTexture.alpha;
	}
	
	public void SetColor(Color color)
	{
		color.a = uiTexture.color.a;

		uiTexture.color = color;
	}
	
	public void FadeIn(float time, float wait = 0.05f)
	{
		// Reports the delay plus the duration; FadeIn(0.5) with the default wait gives 0.55.
		fadeTime = time + wait;
		this.wait = wait;
		FadeAlpha(0f, time);
	}
	
	public void FadeOut(float time)
	{
		fadeTime = time;
		FadeAlpha(1f, time);
	}

	public void FadeAlpha(float a, float time)
	{
		this.enabled = true;
		TouchWall.GetInstance().Disable();
		
		fromAlpha = uiTexture.alpha;
		toAlpha = a;
		
		invTime = 1f / time;
		elapsedTime = 0;
	}
	
	public bool IsFade()
	{
		return this.enabled;
	}

	public float GetFadeTime()
	{
		return fadeTime;
	}

	public static FadeManager GetInstance()
	{
		return instance;
	}
}
