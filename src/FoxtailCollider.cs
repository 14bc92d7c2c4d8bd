/*
 * Catches the toy when its trigger touches a cat's CatchArea while that cat's catch has started:
 * it disables itself, sets the cat to jumpedWait and the toy to wait, and turns off the toy's own
 * collider.
 */
using UnityEngine;

public class FoxtailCollider : MonoBehaviour {
	void OnTriggerEnter(Collider hit) {
		checkCollision(hit);
	}

	void OnTriggerStay(Collider hit) {
		checkCollision(hit);
	}

	// 猫の掴みエリアに入ったら掴まれた状態にする
	private void checkCollision(Collider hit) {
		if (hit.gameObject.name == "CatchArea") {
			GameObject catObject = hit.gameObject.transform.parent.gameObject;
			Neko neko = catObject.transform.parent.GetComponent<Neko>();
			if (neko.m_IsCatchStart && collider.enabled) {
				collider.enabled = false;
				neko.SetState(Neko.StateType.jumpedWait);
				neko.hunting.foxtail.SetState(Foxtail.State.wait);
				neko.hunting.foxtail.collider.enabled = false;
				AppDebug.Log("ID:" + neko.m_Id + " の猫が掴んだ！");
			}
		}
	}
}
