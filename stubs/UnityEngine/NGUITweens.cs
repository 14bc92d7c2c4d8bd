// Stand-in for the NGUI interface plug-in's tweens: each runs its factor between 0 and 1 over
// `duration` seconds of game time, applies the value to its object, and when it ends disables
// itself and reports to `onFinished` and to `eventReceiver` by `callWhenFinished`.
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
	}

	public enum Style
	{
		Once,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;
	public AnimationOrTween.Direction direction = AnimationOrTween.Direction.Forward;

	private float factor;

	// Back to the start of the current direction, with the start value applied.
	public void Reset()
	{
		factor = direction == AnimationOrTween.Direction.Forward ? 0f : 1f;
		OnUpdate(factor);
	}

	// Runs toward the end (forward) or back toward the start, from where the factor is now.
	public void Play(bool forward)
	{
		direction = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
		enabled = true;
	}

	protected void Update()
	{
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * (int)direction;
		if (style == Style.PingPong) {
			if (factor > 1f) {
				factor = 2f - factor;
				direction = AnimationOrTween.Direction.Reverse;
			} else if (factor < 0f) {
				factor = -factor;
				direction = AnimationOrTween.Direction.Forward;
			}
			OnUpdate(factor);
			return;
		}
		if (factor > 0f && factor < 1f) {
			OnUpdate(factor);
			return;
		}
		factor = Mathf.Clamp01(factor);
		OnUpdate(factor);
		enabled = false;
		if (onFinished != null) {
			onFinished(this);
		}
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Applies the value at factor f (0 = from, 1 = to).
	protected abstract void OnUpdate(float f);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f)
	{
		transform.localScale = from * (1f - f) + to * f;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f)
	{
		transform.localPosition = from * (1f - f) + to * f;
	}
}

// Fades the widget on its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = from + (to - from) * f;
		}
	}
}

// Colours the widget on its object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
				from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
		}
	}
}
