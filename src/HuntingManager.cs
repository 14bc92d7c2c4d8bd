/*
 * Clones the Hunting prefab at zero position, identity rotation and unit scale on Start; Destroy
 * switches to the Title scene.
 */
using UnityEngine;

public class HuntingManager : MonoBehaviour
{
	public GameObject m_Obj;

	private void Start()
	{
		GameObject prefab = Resources.Load("Prefabs/Hunting") as GameObject;

		m_Obj = prefab.Clone(gameObject, Vector3.zero, Quaternion.identity, Vector3.one);

	}


	public void Destroy()
	{
		AppMain.GetInstance().ChangeScene(AppMain.Scene.Title);
	}
}
