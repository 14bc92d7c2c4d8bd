// Stand-in for the game engine's base Object: a name, destruction (at the end of the frame, or at
// once), cloning, and the engine's null test (a destroyed object equals null and tests false).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name = "";
		internal bool destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object other ? this == other : o == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Queued and done at the end of the frame (after the delay, in game time).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj)) {
				Engine.QueueDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj)) {
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		// A game object is copied with its children and components; a component brings its whole
		// object and the copy's matching component is returned.
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) {
				return CloneTree(go);
			}
			if (original is Component c) {
				GameObject copy = CloneTree(c.gameObject);
				return copy.GetComponents<Component>()[Array.IndexOf(c.gameObject.GetComponents<Component>(), c)];
			}
			Object clone = (Object)original.MemberwiseClone();
			clone.name = original.name + "(Clone)";
			return clone;
		}

		// The copy is built whole first, every reference into the original's own hierarchy is
		// pointed at the copy, and only then is it woken (Awake, OnEnable) as a new object.
		static GameObject CloneTree(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject root = CopyObject(source, null, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component from in sources) {
				CopyFields(from, (Component)map[from], map);
			}
			GameObject.Refresh(root);
			return root;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.activeSelf = source.activeSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.blank = source.blank;
			map[source] = copy;
			if (parent != null) {
				copy.transform.AttachTo(parent);
			}
			foreach (Component c in source.components) {
				Component made = c is Transform ? copy.transform : copy.AddRaw(c.GetType());
				map[c] = made;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children) {
				CopyObject(child.gameObject, copy.transform, map, sources);
			}
			return copy;
		}

		// Copied as the engine keeps them: values, strings, object references, and arrays and lists
		// of those. Other references (delegates, caches, arrays of more than one dimension, which
		// the engine does not keep) keep the new component's own value.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform t) {
				Transform d = (Transform)to;
				d.localPosition = t.localPosition;
				d.localRotation = t.localRotation;
				d.localScale = t.localScale;
				return;
			}
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType) {
				if (type == typeof(MonoBehaviour)) {
					continue;
				}
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Type ft = f.FieldType;
					bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					if (!(ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || (ft.IsArray && ft.GetArrayRank() == 1) || list)) {
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) {
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array) {
				Array a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++) {
					a.SetValue(Remap(a.GetValue(i), map), i);
				}
				return a;
			}
			if (value is IList list && !(value is Array)) {
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					l.Add(Remap(item, map));
				}
				return l;
			}
			return value;
		}
	}
}
