/*
 * Extension helpers for GameObject. They destroy children, load a prefab from Resources and clone
 * it under a parent, copy or set the local transform of a clone, and set the layer on a whole
 * hierarchy.
 */
using UnityEngine;

public static class GameObjectExtentions {
	
	public static void DestroyChildren(this GameObject gameObject)
	{		
		// Runs from the last index down because DestroyImmediate removes each child at once, which
		// would shift the indices of a forward loop.
		for (int i = gameObject.transform.childCount-1; i >= 0; i--) {
			Object.DestroyImmediate(gameObject.transform.GetChild(i).gameObject);
		}
	}

	public static T Load<T>(this GameObject gameObject, string path, GameObject parent) where T : MonoBehaviour
	{
		GameObject newGameObject = Load(gameObject, path, parent);
		if (newGameObject != null) {
			return newGameObject.GetComponent<T>();
		}
		return null;
	}
	
	public static GameObject Load(this GameObject gameObject, string path, GameObject parent)
	{
		// Returns null when nothing exists at the path or the asset is not a GameObject; Load<T>
		// also returns null when the clone has no T.
		GameObject prefabGameObject = Resources.Load(path) as GameObject;
		if (prefabGameObject != null) {
			return Clone(prefabGameObject, parent);
		}
		return null;
	}


	public static GameObject Clone(this GameObject gameObject, GameObject parent)
	{
		// Gives the clone the prefab's own local position, rotation and scale under the new
		// parent.
		return Clone(gameObject, parent, gameObject.transform.localPosition, gameObject.transform.localRotation, gameObject.transform.localScale);
	}
	
	public static GameObject Clone(this GameObject gameObject, GameObject parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
	{
		GameObject newGameObject = (GameObject)Object.Instantiate(gameObject);
		if (parent != null) {
			// With a null parent the clone stays at the scene root. The local values below are
			// applied after parenting, so they are in the parent's space.
			newGameObject.transform.parent = parent.transform;
		}
		newGameObject.transform.localPosition = localPosition;
		newGameObject.transform.localRotation = localRotation;
		newGameObject.transform.localScale    = localScale;
		return newGameObject;
	}

	public static void SetLayer(this GameObject gameObject, int layer)
	{
		// The list includes this object itself; because includeInactive defaults to false,
		// inactive descendants keep their layer.
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			child.gameObject.layer = layer;
		}
	}
}
