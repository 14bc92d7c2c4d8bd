/*
 * Sets up an arrow button that pulses in scale back and forth without stopping and shows or hides
 * its visual, color feedback and collider together. Awake fetches the required color and scale
 * components, adding them if absent, and configures them. Show and Hide act only when the state
 * actually changes, tracked by isShow.
 */
using UnityEngine;

[RequireComponent(typeof(UIButtonColor))]
[RequireComponent(typeof(TweenScale))]
public class CommonArrow : MonoBehaviour
{
	public UIButtonColor buttonColor;
	public TweenScale tweenScale;
	public bool isShow;
	
	private void Awake()
	{
		// Set button color
		buttonColor = gameObject.GetComponent<UIButtonColor>();
		if (buttonColor == null) {
			buttonColor = gameObject.AddComponent<UIButtonColor>();
		}

		buttonColor.hover = Color.white;
		buttonColor.pressed = Color.white * 0.9f;
		buttonColor.duration = 0.05f;
		
		// Set tween scale
		tweenScale = gameObject.GetComponent<TweenScale>();
		if (tweenScale == null) {
			tweenScale = gameObject.AddComponent<TweenScale>();
		}

		tweenScale.method = UITweener.Method.Linear;
		tweenScale.style = UITweener.Style.PingPong;
		tweenScale.duration = 0.5f;
		tweenScale.to = Vector3.one * 1.2f;
		// Starts true, so a first Show does nothing and a first Hide takes effect.
		isShow = true;
	}
	
	public void Show()
	{
		// Show and enable the button color and button collider
		if (!isShow) {
			isShow = true;
			buttonColor.tweenTarget.SetActive(true);
			buttonColor.enabled = true;
			collider.enabled = true;
		}
	}
	
	public void Hide()
	{
		// Hide and disable the button color and button collider
		if (isShow) {
			isShow = false;
			buttonColor.tweenTarget.SetActive(false);
			buttonColor.enabled = false;
			collider.enabled = false;
		}
	}
}
