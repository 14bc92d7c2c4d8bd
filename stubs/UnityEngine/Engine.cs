// The engine's frame loop, as the stand-in runs it for the player program and the tests (not an
// engine class): Start, Update, coroutines and Invoke, LateUpdate, OnGUI, then the destroys queued
// during the frame. Messages are found by name, private ones included, on the most derived type
// that declares them. An exception thrown by the game's code is reported and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		class Pending
		{
			public Object target;
			public float due;
		}

		// Up to this much early counts as on time: times are sums of floats.
		const float Slack = 1e-4f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Pending> pending = new List<Pending>();
		static bool stepping;
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// Prints as the engine's console does: type, message and the top stack frame.
		public static Action<Exception> OnError = e => {
			string top = e.StackTrace == null ? null : e.StackTrace.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => !l.StartsWith("at System."));
			Console.WriteLine(e.GetType().Name + ": " + e.Message + (top != null ? "\n  " + top : ""));
		};

		// The live scene root objects (not prefabs), in creation order.
		public static List<GameObject> Roots {
			get { return objects.Where(o => !o.destroyed && !o.asset && o.transform.parentTransform == null).ToList(); }
		}

		// Destroys every object at once and starts time, input and the loaded resources afresh.
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray()) {
				if (!o.destroyed && o.transform.parentTransform == null) {
					o.DestroyNow();
				}
			}
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			pending.Clear();
			Resources.Clear();
			RenderTexture.active = null;
			Time.frameCount = 0;
			Input.Reset();
		}

		// One frame of 1/60 s.
		public static void Step()
		{
			stepping = true;
			Input.BeginFrame();
			StartNew();
			Each("Update");
			RunCoroutines();
			RunInvokes();
			StartNew();
			Each("LateUpdate");
			GUI.BeginPass();
			Each("OnGUI");
			GUI.EndPass();
			RunDestroys();
			Input.EndFrame();
			stepping = false;
			Time.frameCount++;
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) {
				Step();
			}
		}

		// To every woken behaviour of every active object, e.g. ("OnApplicationPause", true).
		public static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.awoken && !b.destroyed && b.go.lastActive) {
					Invoke(b, message, arg, arg != null);
				}
			}
		}

		static void StartNew()
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started && b.awoken && b.enabled && !b.destroyed && b.go.lastActive) {
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.started && b.enabled && !b.destroyed && b.go.lastActive) {
					Call(b, message);
				}
			}
		}

		// The method a message reaches: on the most derived type declaring one by that name that
		// fits (with an argument, one taking a parameter first, else one taking none).
		public static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo m)) {
				return m;
			}
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo[] declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethod).ToArray();
				m = (hasArg ? declared.FirstOrDefault(x => x.GetParameters().Length == 1) : null)
					?? declared.FirstOrDefault(x => x.GetParameters().Length == 0);
			}
			methods[(type, name, hasArg)] = m;
			return m;
		}

		internal static bool Call(MonoBehaviour b, string message)
		{
			return Invoke(b, message, null, false);
		}

		// Calls the message if the behaviour has it; an IEnumerator result runs as a coroutine.
		internal static bool Invoke(MonoBehaviour b, string message, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(b.GetType(), message, hasArg);
			if (m == null) {
				return false;
			}
			try {
				object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine) {
					b.StartCoroutine(routine);
				}
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			} catch (Exception e) {
				Report(e);
			}
			return true;
		}

		static void Report(Exception e)
		{
			if (OnError != null) {
				OnError(e);
			}
		}

		// Every behaviour of an active object that has the method; a disabled one too.
		internal static void Send(GameObject go, string message, object arg, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy) {
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
					received |= Invoke(b, message, arg, hasArg);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Console.WriteLine("SendMessage " + message + " has no receiver!");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine to its next wait. A nested IEnumerator starts as a coroutine of the same
		// behaviour and is waited for; one already over does not wait.
		static void Advance(Coroutine c)
		{
			while (true) {
				bool more;
				try {
					more = c.routine.MoveNext();
				} catch (Exception e) {
					Report(e);
					more = false;
				}
				if (c.done) {
					return;
				}
				if (!more) {
					Finish(c);
					return;
				}
				object y = c.routine.Current;
				if (y is IEnumerator nested) {
					y = StartCoroutine(c.owner, nested);
				}
				c.wait = y;
				c.yieldFrame = stepping ? Time.frameCount : Time.frameCount - 1;
				c.waitingFor = y as Coroutine;
				if (y is WaitForSeconds w) {
					c.resumeAt = Time.time + w.seconds;
				}
				if (c.waitingFor == null || !c.waitingFor.done) {
					return;
				}
			}
		}

		// The routines waiting for this one go on at once.
		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine w in coroutines.ToArray()) {
				if (w.waitingFor == c && !w.done) {
					w.waitingFor = null;
					Advance(w);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.FindAll(c => c.owner == owner)) {
				c.done = true;
				coroutines.Remove(c);
			}
		}

		// null, an AsyncOperation or anything else waits one frame; WaitForSeconds its time.
		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) {
					continue;
				}
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) {
					StopCoroutines(c.owner);
				} else if (c.waitingFor == null && Time.frameCount > c.yieldFrame && (!(c.wait is WaitForSeconds) || Time.time + Slack >= c.resumeAt)) {
					Advance(c);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray()) {
				if (i.owner.destroyed) {
					invokes.Remove(i);
				} else if (Time.time + Slack >= i.due && invokes.Remove(i)) {
					Call(i.owner, i.method);
				}
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			pending.Add(new Pending { target = target, due = Time.time + delay });
		}

		// Destroys queued by OnDestroy handlers are done in the same frame.
		static void RunDestroys()
		{
			List<Pending> due;
			while ((due = pending.FindAll(p => Time.time + Slack >= p.due)).Count > 0) {
				pending.RemoveAll(due.Contains);
				foreach (Pending p in due) {
					p.target.DestroyNow();
				}
			}
		}
	}
}
