/*
 * Adds a scale component at wake, so the button shrinks to 90% when pressed, over 0.05 seconds.
 */
using UnityEngine;

public class ButtonClick : MonoBehaviour
{
	public UIButtonScale buttonScale;

	private void Awake()
	{
		// Set button scale
		buttonScale = gameObject.AddComponent<UIButtonScale>();
		buttonScale.hover = Vector3.one;
		buttonScale.pressed = Vector3.one * 0.9f;
		buttonScale.duration = 0.05f;
	}
}
