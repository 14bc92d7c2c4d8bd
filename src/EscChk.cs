/*
 * Each frame Escape is held, sends OnClick to this object, unless TouchWall's disable count is
 * positive or AppMain reports a screen change.
 */
using UnityEngine;

public class EscChk : MonoBehaviour {

	void Update ()
	{
		if (TouchWall.GetInstance().m_DisableCount > 0) {
			return;
		}
		
		// 画面遷移中 毎フレームで送られてくる場合があるので時間稼ぎ
		if (AppMain.GetInstance().isChange) {
			return;
		}
		
		if (Input.GetKey(KeyCode.Escape))
		{
			SendMessage("OnClick", this.gameObject);
		}
	}
}
