/*
 * Extension helpers for Transform that destroy all children, set the layer on a hierarchy, and
 * replace one or two components of the local position or scale while keeping the others.
 */
using UnityEngine;

public static class TransformExtentions {
	
	public static void DestroyChildren(this Transform transform)
	{		
		// Counts down because DestroyImmediate removes each child at once and would shift a
		// forward index.
		for (int i = transform.childCount-1; i >= 0; i--) {
			Object.DestroyImmediate(transform.GetChild(i).gameObject);
		}
	}
	
	public static void SetLayer(this Transform transform, int layer)
	{		
		// The result includes this transform itself, but inactive descendants are skipped because
		// includeInactive defaults to false.
		Transform[] children = transform.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			child.gameObject.layer = layer;
		}
	}
	
	public static void SetPosX(this Transform transform, float x)
	{
		// localPosition returns a copy of a struct, so assigning a single component on it directly
		// is not allowed; a new Vector3 is built and assigned back.
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}
	
	public static void SetPosY(this Transform transform, float y)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
	}
	
	public static void SetPosZ(this Transform transform, float z)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
	}
	
	public static void SetPosXY(this Transform transform, float x, float y)
	{
		// Example: on (1, 2, 3), SetPosXY(10, 20) gives (10, 20, 3).
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}
	
	public static void SetPosXZ(this Transform transform, float x, float z)
	{
		transform.localPosition = new Vector3(x, transform.localPosition.y, z);
	}
	
	public static void SetScaleX(this Transform transform, float x)
	{
		// Scale is rebuilt the same way as position, since localScale is also returned as a struct
		// copy.
		transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
	}
	
	public static void SetScaleY(this Transform transform, float y)
	{
		transform.localScale = new Vector3(transform.localScale.x, y, transform.localScale.z);
	}
	
	public static void SetScaleZ(this Transform transform, float z)
	{
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, z);
	}
	
	public static void SetScaleXY(this Transform transform, float x, float y)
	{
		// Example: on scale (1, 1, 1), SetScaleXY(2, 3) gives (2, 3, 1).
		transform.localScale = new Vector3(x, y, transform.localScale.z);
	}

	public static void SetScaleXZ(this Transform transform, float x, float z)
	{
		transform.localScale = new Vector3(x, transform.localScale.y, z);
	}
}
