// Stand-in for the game engine's Transform: the hierarchy (parent, children, lookups by "/" path)
// and the local position, rotation and scale, composed up the parent chain for the world position.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Setting the parent keeps the world position, rotation and scale, as the engine does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = WorldRotation();
				Vector3 s = WorldScale();
				AttachTo(value);
				if (value == null) {
					localPosition = p;
					localRotation = r;
					localScale = s;
				} else {
					localPosition = value.InversePoint(p);
					localRotation = Multiply(Conjugate(value.WorldRotation()), r);
					localScale = Divide(s, value.WorldScale());
				}
				GameObject.Refresh(gameObject);
			}
		}

		internal void AttachTo(Transform newParent)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Over a copy, so children may be added or destroyed while the caller walks them.
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		// Each step takes the first child of that name, inactive ones included. Under a blank object
		// a missing child is made (blank too), as the missing prefab would have held it.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = t.children.Find(c => c.name == part);
				if (next == null && t.gameObject.blank) {
					GameObject made = new GameObject(part, false);
					made.blank = true;
					made.transform.AttachTo(t);
					GameObject.Refresh(made);
					next = made.transform;
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
		}

		Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + Rotate(localRotation, Scale(localScale, p));
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		Vector3 InversePoint(Vector3 p)
		{
			if (parentTransform != null) {
				p = parentTransform.InversePoint(p);
			}
			return Divide(Rotate(Conjugate(localRotation), p - localPosition), localScale);
		}

		Quaternion WorldRotation()
		{
			return parentTransform == null ? localRotation : Multiply(parentTransform.WorldRotation(), localRotation);
		}

		Vector3 WorldScale()
		{
			return parentTransform == null ? localScale : Scale(parentTransform.WorldScale(), localScale);
		}

		static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		static Quaternion Conjugate(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// v rotated by q: v + w t + u x t, with u the vector part of q and t = 2 u x v.
		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}
	}
}
