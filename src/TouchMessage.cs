using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Touchable button. On the UI's "OnClick" it sends each entry's method to its object, then loads
/// the next scene through SceneManager2.
/// </summary>
public class TouchMessage : MonoBehaviour {

	[System.Serializable]
	public class SendObject {
		public GameObject sendObject;
		public string methodName;
	}

	// メッセージの送り先
	public List<SendObject> sendObjects = new List<SendObject> ();
	// 次のシーン
	public string nextSceneName;
	// 同じシーンをもう一度読む
	public bool nextSceneSame;

	void OnClick () {
		for (int i = 0; i < sendObjects.Count; i++) {
			sendObjects [i].sendObject.SendMessage (sendObjects [i].methodName);
		}

		// シーン移動
		if (nextSceneSame) {
			SceneManager2.instance.Load (Application.loadedLevelName);
		} else if (!string.IsNullOrEmpty (nextSceneName)) {
			SceneManager2.instance.Load (nextSceneName);
		}
	}
}
