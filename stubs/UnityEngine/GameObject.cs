// Stand-in for the game engine's GameObject: components, activation (Awake and OnEnable on the way
// in, OnDisable on the way out), lookups, messages, and the "blank" objects that stand for missing
// prefabs: a blank prefab, its copies and the children made under them make each child and concrete
// component the game looks up. A blank prefab carries the game's script named after it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool blank;
		internal bool asset;
		internal bool lastActive;
		bool dying;

		public int layer;
		public string tag = "Untagged";

		public bool activeSelf { get; internal set; } = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool live)
		{
			this.name = name;
			lastActive = live;
			components.Add(new Transform { go = this });
			Engine.objects.Add(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		// A prefab is not part of the scene: it gets no messages, and it is active in its copies.
		public bool activeInHierarchy {
			get {
				Transform p = transform.parentTransform;
				return !dying && !destroyed && activeSelf && (p == null ? !asset : p.gameObject.activeInHierarchy);
			}
		}

		bool activeInTree {
			get {
				Transform p = transform.parentTransform;
				return activeSelf && (p == null || p.gameObject.activeInTree);
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf != value) {
				activeSelf = value;
				Refresh(this);
			}
		}

		// Brings the behaviours of go and its children in line with their active state: woken as
		// they become active, put to sleep as they stop being.
		internal static void Refresh(GameObject go)
		{
			bool now = go.activeInHierarchy;
			if (now != go.lastActive) {
				go.lastActive = now;
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour b) {
						if (now) {
							b.Wake();
						} else {
							b.Sleep();
						}
					}
				}
			}
			foreach (Transform t in go.transform.children.ToArray()) {
				Refresh(t.gameObject);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (Find(r.type) == null) {
					AddComponent(r.type);
				}
			}
			Component c = AddRaw(type);
			if (lastActive && c is MonoBehaviour b) {
				b.Wake();
			}
			return c;
		}

		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) {
				Engine.behaviours.Add(b);
			}
			return c;
		}

		Component Find(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			if (c == null && blank && !type.IsAbstract && !type.IsInterface) {
				c = AddComponent(type);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		// This object and its descendants, depth first; inactive objects are left out unless asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInTree) {
				Collect(found, includeInactive);
			}
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeSelf) {
				return;
			}
			found.AddRange(components.OfType<T>());
			foreach (Transform t in transform.children) {
				t.gameObject.Collect(found, includeInactive);
			}
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.Send(this, methodName, value, true, options);
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		// OnDisable down the tree, then OnDestroy for every behaviour that woke, children after.
		internal override void DestroyNow()
		{
			if (destroyed) {
				return;
			}
			dying = true;
			Refresh(this);
			transform.AttachTo(null);
			Kill();
		}

		void Kill()
		{
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b && b.awoken) {
					Engine.Call(b, "OnDestroy");
				}
			}
			foreach (Transform t in transform.children.ToArray()) {
				t.gameObject.Kill();
			}
			destroyed = true;
			foreach (Component c in components) {
				c.destroyed = true;
			}
		}

		// A blank prefab: a scene-less object standing for a prefab whose content is missing.
		internal static GameObject MakePrefab(string name)
		{
			GameObject prefab = new GameObject(name, false);
			prefab.asset = true;
			prefab.blank = true;
			// The script at a prefab's root is named after the prefab, as every screen's is.
			Type root = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null && t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract);
			if (root != null) {
				prefab.AddComponent(root);
			}
			return prefab;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}
}
