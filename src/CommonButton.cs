/*
 * Fetches the required scale component, adding it if absent, so the button keeps its size on hover
 * and shrinks to 90% while pressed.
 */
using UnityEngine;

[RequireComponent(typeof(UIButtonScale))]
public class CommonButton : MonoBehaviour
{
	public UIButtonScale buttonScale;
	
	private void Awake()
	{
		// Set button scale
		buttonScale = gameObject.GetComponent<UIButtonScale>();
		if (buttonScale == null) {
			buttonScale = gameObject.AddComponent<UIButtonScale>();
		}
		buttonScale.hover = Vector3.one;
		buttonScale.pressed = Vector3.one * 0.9f;
		buttonScale.duration = 0.05f;
	}
}
