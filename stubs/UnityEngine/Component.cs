// Stand-in for the game engine's Component, Behaviour and MonoBehaviour (the game's scripts: their
// messages, coroutines and Invoke), and the things a coroutine may yield.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public abstract class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return go.transform; }
		}

		public override string name {
			get { return go.name; }
			set { go.name = value; }
		}

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		public Collider collider {
			get { return go.collider; }
		}

		public Camera camera {
			get { return go.camera; }
		}

		public Animation animation {
			get { return go.animation; }
		}

		public Renderer renderer {
			get { return go.renderer; }
		}

		public AudioSource audio {
			get { return go.audio; }
		}

		// A transform goes only with its object.
		internal override void DestroyNow()
		{
			if (!destroyed && !(this is Transform)) {
				go.components.Remove(this);
				destroyed = true;
			}
		}
	}

	public abstract class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled != value) {
					_enabled = value;
					EnabledChanged();
				}
			}
		}

		internal virtual void EnabledChanged()
		{
		}
	}

	public abstract class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		// Awake once, then OnEnable if enabled (the engine calls them together as an object wakes).
		internal void Wake()
		{
			if (!awoken) {
				awoken = true;
				Engine.Call(this, "Awake");
			}
			if (enabled && !destroyed && go.lastActive) {
				Engine.Call(this, "OnEnable");
			}
		}

		// The object stops being active: OnDisable, and its coroutines end.
		internal void Sleep()
		{
			if (awoken && enabled) {
				Engine.Call(this, "OnDisable");
			}
			Engine.StopCoroutines(this);
		}

		internal override void EnabledChanged()
		{
			if (awoken && go.lastActive) {
				Engine.Call(this, enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal override void DestroyNow()
		{
			if (destroyed) {
				return;
			}
			if (go.lastActive) {
				Sleep();
			}
			if (awoken) {
				Engine.Call(this, "OnDestroy");
			}
			base.DestroyNow();
		}

		// The first step runs at once, up to the first yield, as the engine does.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy) {
				Console.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) {
				Console.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.invokes.Exists(i => i.owner == this && i.method == methodName);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}

		public void CancelInvoke()
		{
			Engine.invokes.RemoveAll(i => i.owner == this);
		}
	}

	public class YieldInstruction
	{
	}

	// Waits that many seconds of game time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// A running coroutine; yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Coroutine waitingFor;
		internal object wait;
		internal float resumeAt;
		internal int yieldFrame;
	}

	// Work the engine does in the background; here it is always already done.
	public class AsyncOperation : YieldInstruction
	{
	}
}
