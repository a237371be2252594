using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the bonus of a finished clear on its label with a small pop.
/// </summary>
public class Effect : MonoBehaviour {

	// ボーナス表示ラベル
	public TextMesh label;

	// ボーナスを表示してアニメ
	public void TweenEffect (int n) {
		label.text = n.ToString ();

		// 大きく出して元のサイズへ戻す
		label.transform.localScale = Vector3.one * 1.5f;
		Hashtable ht = new Hashtable ();
		ht.Add ("x", 1f);
		ht.Add ("y", 1f);
		ht.Add ("time", 0.3f);
		ht.Add ("islocal", true);
		ht.Add ("easetype", iTween.EaseType.easeInOutCubic);
		iTween.ScaleTo (label.gameObject, ht);
	}
}
