// Stand-in for the SpriteStudio animation player plug-in: SsSprite plays an SsAnimation in time
// (frame range, play count, speed, parts shown or hidden), plus the types the game's
// SsInterpolation.cs and SsKeyAttr.cs name. No mesh is built: nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

// An animation asset. A blank one (missing art) has no parts and frames 0 to 29 at 30 fps.
public class SsAnimation : Object
{
	public int FPS = 30;
	public int EndFrame = 29;
	public List<SsPartRes> PartList = new List<SsPartRes>();

	public SsAnimation() {}
}

// A part's resource, as the animation holds it.
public class SsPartRes
{
	public string Name;
}

// A part of the playing animation, made from its resource when the animation is set.
public class SsPart
{
	public SsPartRes _res;
	public bool visible = true;

	public SsPart(SsPartRes res)
	{
		_res = res;
	}

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}
}

// Plays its animation from StartFrame to EndFrame (inclusive) at the animation's fps times Speed,
// PlayCount times (0 loops forever). The frame advances in the public LateUpdate only: the game's
// subclasses declare their own Awake and Update.
public class SsSprite : MonoBehaviour
{
	public float _animeFrame;
	public int StartFrame;
	public int EndFrame;
	public int PlayCount;
	public float Speed = 1f;
	public bool hFlip;
	public bool DestroyAtEnd;

	private SsAnimation _animation;
	private List<SsPart> _parts = new List<SsPart>();
	private bool _playing;
	private bool _finished;
	private int _played;

	// Setting it rebuilds the parts and sets the frame range to the animation's; the current frame
	// is kept.
	public SsAnimation Animation {
		get { return _animation; }
		set {
			_animation = value;
			_parts = new List<SsPart>();
			StartFrame = 0;
			EndFrame = value != null ? value.EndFrame : 0;
			if (value != null) {
				foreach (SsPartRes res in value.PartList) {
					_parts.Add(new SsPart(res));
				}
			}
		}
	}

	public float AnimFrame {
		get { return _animeFrame; }
		set { _animeFrame = value; }
	}

	public void Play()
	{
		_playing = true;
		_finished = false;
		_played = 0;
	}

	public void Pause()
	{
		_playing = false;
	}

	public bool IsPlaying()
	{
		return _playing;
	}

	// True once the play count has run out; a looping animation never finishes.
	public bool IsAnimationFinished()
	{
		return _finished;
	}

	// The player would rebuild its mesh here; no mesh is kept, so there is nothing to rebuild.
	public void UpdateVertex()
	{
	}

	public SsPart GetPart(string name)
	{
		return _parts.Find(p => p._res.Name == name);
	}

	public void LateUpdate()
	{
		if (!_playing) {
			return;
		}
		if (_animeFrame < StartFrame) {
			_animeFrame = StartFrame;
		}
		_animeFrame += Time.deltaTime * (_animation != null ? _animation.FPS : 30) * Speed;
		int length = System.Math.Max(1, EndFrame - StartFrame + 1);
		while (_animeFrame >= EndFrame + 1) {
			if (PlayCount != 0 && ++_played >= PlayCount) {
				_animeFrame = EndFrame;
				_playing = false;
				_finished = true;
				if (DestroyAtEnd) {
					Destroy(gameObject);
				}
				return;
			}
			_animeFrame -= length;
		}
	}
}

// The interpolation curves of the keys SsInterpolation reads.
public enum SsInterpolationType
{
	None,
	Linear,
	Hermite,
	Bezier,
}

public class SsCurveParams
{
	public SsInterpolationType Type;
	public float StartT;
	public float StartV;
	public float EndT;
	public float EndV;

	public bool IsNone {
		get { return Type == SsInterpolationType.None; }
	}
}

// A key frame: its time, value and curve to the next key.
public interface SsKeyFrameInterface
{
	int Time { get; }
	object ObjectValue { get; }
	SsCurveParams Curve { get; }
}

// A key value that interpolates itself.
public interface SsInterpolatable
{
	SsInterpolatable GetInterpolated(SsCurveParams curve, float time, SsInterpolatable start, SsInterpolatable end, int startTime, int endTime);
}

// The attribute a key animates. The game names no attribute.
public enum SsKeyAttr
{
}
