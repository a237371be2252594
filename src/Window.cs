/*
 * Animates a panel open and closed by tweening its local Y scale with iTween, between a near-zero
 * value and 1 over openCloseTime. Awake activates the object and collapses it.
 * tweenInvisibleObjects stay hidden while the panel moves and appear only when opening ends. When
 * a tween ends, iTween calls OpenTweenFinish or CloseTweenFinish here, which sends each configured
 * method name to its SendGameObject target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Window : MonoBehaviour {

	public float openCloseTime;

	public List<GameObject> tweenInvisibleObjects;
	public List<SendGameObject> sendGameObjects;

	private void Awake () {
		Init ();
	}

	private void Start () {
	}

	private void Update () {
	}

	public void Init () {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		// Only Y collapses, so the window opens as a vertical stretch from a flat line.
		transform.localScale = new Vector3 (1f, 0.00001f, 1f);
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects [i].gameObject.SetActive (false);
		}
	}

	public void Open () {

		// Open always restarts from collapsed, even when the window is already open.
		transform.localScale = new Vector3 (1f, 0.00001f, 1f);

		Hashtable ht = new Hashtable ();
		ht.Add ("y", 1f);
		ht.Add ("time", openCloseTime);
		ht.Add ("islocal", true);
		ht.Add ("easetype", iTween.EaseType.linear);
		// iTween calls the finish method by name on oncompletetarget, so renaming OpenTweenFinish
		// or CloseTweenFinish breaks the callback.
		ht.Add ("oncomplete", "OpenTweenFinish");
		ht.Add ("oncompletetarget", this.gameObject);

		iTween.ScaleTo (this.gameObject, ht);
	}

	private void OpenTweenFinish () {
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects [i].gameObject.SetActive (true);
		}

		for (int i = 0; i < sendGameObjects.Count; i++) {
			// Entries with a null or empty name are skipped; SendMessage calls the named method on
			// each MonoBehaviour of the target object.
			if (!string.IsNullOrEmpty (sendGameObjects [i].openCompleteSendMethod)) {
				sendGameObjects[i].gameObject.SendMessage (sendGameObjects [i].openCompleteSendMethod);
			}
		}
	}

	public void Close () {
		Hashtable ht = new Hashtable ();
		ht.Add ("y", 0.00001f);
		ht.Add ("time", openCloseTime);
		ht.Add ("islocal", true);
		ht.Add ("easetype", iTween.EaseType.linear);
		ht.Add ("oncomplete", "CloseTweenFinish");
		ht.Add ("oncompletetarget", this.gameObject);
		
		iTween.ScaleTo (this.gameObject, ht);
		
		// Children hide as soon as closing starts and again in CloseTweenFinish; the window object
		// itself stays active.
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects [i].gameObject.SetActive (false);
		}
	}

	private void CloseTweenFinish () {
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < sendGameObjects.Count; i++) {
			if (!string.IsNullOrEmpty (sendGameObjects [i].closeCompleteSendMethod)) {
				sendGameObjects[i].gameObject.SendMessage (sendGameObjects [i].closeCompleteSendMethod);
			}
		}
	}


	[System.Serializable]
	public class SendGameObject {
		public GameObject gameObject;
		public string openCompleteSendMethod;
		public string closeCompleteSendMethod;
	}

}
