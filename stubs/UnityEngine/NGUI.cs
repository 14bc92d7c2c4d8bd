// Stand-in for the NGUI interface plug-in's widgets, panels and buttons: they keep the properties
// the game sets. Nothing is drawn; a widget's size is its transform's local scale, as in this
// NGUI generation.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	// Sizes the widget to its texture, one unit a pixel.
	public void MakePixelPerfect()
	{
		if (mainTexture != null) {
			transform.localScale = new Vector3(mainTexture.width, mainTexture.height, 1f);
		}
	}
}

public class UIPanel : MonoBehaviour
{
	// Clipping area: centre x, y, width, height.
	public Vector4 clipRange;
}

public class UIScrollBar : MonoBehaviour
{
	public float barSize = 1f;
	public float scrollValue;
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	public UIPanel panel {
		get { return GetComponent<UIPanel>(); }
	}

	// Scrolls by a share of the content: a positive amount moves toward the top (scroll value 0).
	public void Scroll(float delta)
	{
		verticalScrollBar.scrollValue = Mathf.Clamp01(verticalScrollBar.scrollValue - delta);
	}
}

// A button can be tapped while its collider is on; without a collider it keeps the flag itself.
public class UIButton : MonoBehaviour
{
	private bool _isEnabled = true;

	public bool isEnabled {
		get { return collider != null ? collider.enabled : _isEnabled; }
		set {
			_isEnabled = value;
			if (collider != null) {
				collider.enabled = value;
			}
		}
	}
}

// Press and hover scales of a button, with the time to reach them.
public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = Vector3.one;
	public Vector3 pressed = Vector3.one;
	public float duration = 0.2f;
}

// Press and hover colours of a button's target (its own object unless set).
public class UIButtonColor : MonoBehaviour
{
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public float duration = 0.2f;
	private GameObject _tweenTarget;

	public GameObject tweenTarget {
		get { return _tweenTarget != null ? _tweenTarget : gameObject; }
		set { _tweenTarget = value; }
	}
}

// A click sound; nothing is played.
public class UIButtonSound : MonoBehaviour
{
}
