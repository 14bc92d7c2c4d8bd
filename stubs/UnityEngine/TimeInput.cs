// Stand-in for the game engine's Time and Input. Time runs on the frames the loop steps, 60 to a
// second; the touches and keys are the ones the player program queues for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;

		public static int frameCount { get; internal set; }

		public static float deltaTime {
			get { return 1f / 60f; }
		}

		// Game time at the start of the current frame.
		public static float time {
			get { return (float)(frameCount / 60.0); }
		}

		public static float realtimeSinceStartup {
			get { return time; }
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Input
	{
		static bool touchQueued;
		static Touch? queuedTouch;
		static Touch? touch;
		static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		// One finger, from the next frame on: Began and Moved become Stationary after their frame,
		// Ended and Canceled lift it.
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			touchQueued = true;
			queuedTouch = new Touch { position = position, phase = phase };
		}

		public static void ClearTouch()
		{
			touchQueued = true;
			queuedTouch = null;
		}

		// Held from the next frame until set up again.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) {
				queuedKeys.Add(key);
			} else {
				queuedKeys.Remove(key);
			}
		}

		internal static void BeginFrame()
		{
			if (touchQueued) {
				touch = queuedTouch;
				touchQueued = false;
			}
			keys = new HashSet<KeyCode>(queuedKeys);
		}

		internal static void EndFrame()
		{
			if (touch.HasValue) {
				Touch t = touch.Value;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					touch = null;
				} else {
					t.phase = TouchPhase.Stationary;
					touch = t;
				}
			}
		}

		internal static void Reset()
		{
			touchQueued = false;
			queuedTouch = null;
			touch = null;
			queuedKeys.Clear();
			keys = new HashSet<KeyCode>();
		}

		public static int touchCount {
			get { return touch.HasValue ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !touch.HasValue) {
				throw new ArgumentException("Index out of bounds.");
			}
			return touch.Value;
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}
	}
}
