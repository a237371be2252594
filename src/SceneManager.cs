/*
 * Switches between root objects of one Unity scene behind LoadManager's fade. SceneChange records
 * the target and starts a fade-out. When the fade-out ends, FinishFadeOut shows the matching
 * SceneObject and starts the fade-in, and FinishFadeIn then hides the loader. Start first parents
 * every scene object under this manager and deactivates it. It then opens the develop scene if the
 * override is on, otherwise the inspector scene, with None replaced by Title.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	public const Scene INIT_SCENE = Scene.Title;

	public Develop develop;

	public SceneObject[] sceneObject;

	//! 現在表示中のシーン
	public Scene scene;

	public LoadManager load;

	void Awake ()
	{
		// シーンマネージャーへの参照
		Global.scene = gameObject.GetComponent<SceneManager>();
	}

	void Start () {
		InitSceneObject ();
	} 
	
	private void InitSceneObject () {

		if (sceneObject == null) {
			return;
		}

		for (int i = 0; i < sceneObject.Length; i++) {
			if (sceneObject [i] != null) {
				sceneObject [i].gameObject.transform.parent = this.transform;
				sceneObject [i].gameObject.SetActive (false);
			}
		}

		// Neither branch runs when develop is null, so no scene is opened.
		if (develop != null && !develop.isDevelop) {
			if (scene == Scene.None) {
				scene = Scene.Title;
			}
			SceneChange (scene);
		} else if (develop != null && develop.isDevelop) {
			if (develop.scene == Scene.None) {
				develop.scene = Scene.Title;
			}
			SceneChange (develop.scene);
		}
	}

	public void SceneChange (Scene scene)
	{
		if (load == null) {
			return;
		}

		load.gameObject.SetActive (true);
		load.StartFadeOut ();

		// Only the target is stored here; SetScene reads it after the fade-out completes.
		this.scene = scene;
	}
	
	private void SetScene ()
	{
		if (sceneObject == null) {
			return;
		}

		for (int i = 0; i < sceneObject.Length; i++) {
			if (sceneObject [i] != null) {
				// The first SceneObject whose scene matches wins; with no match the current object
				// stays shown.
				GameObject gameObject = sceneObject [i].IsChange (this.scene);
				if (gameObject != null) {
					ChangeSceneObject (gameObject);
					scene = sceneObject [i].scene;
					return;
				}
			}
		}

	}

	private GameObject current;

	void ChangeSceneObject (GameObject gameObject)
	{
		if (current != null) {
			// The outgoing object goes back under this manager, shrunk almost to zero and
			// deactivated.
			current.transform.parent = this.transform;
			current.transform.localScale = Vector3.one * 0.0001f;
			current.SetActive (false);
		}

		// The incoming object is detached to the hierarchy root at unit scale before it is
		// activated.
		gameObject.transform.parent = null;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive (true);
		current = gameObject;
	}

	[System.Serializable]
	public enum Scene {
		None,
		Main,
		Title,
		Game,
		Ranking,
	}

	[System.Serializable]
	public class SceneObject {
		public Scene scene;
		public GameObject gameObject;

		public SceneObject (GameObject gameObject, Scene scene) {
			this.gameObject = gameObject;
			this.scene = scene;
		}

		public GameObject IsChange (Scene scene)
		{
			if (this.scene != scene) {
				return null;
			} 

			return gameObject;
		}
	}

	[System.Serializable]
	public class Develop {
		public bool isDevelop;
		public Scene scene;

		public Develop (bool isDevelop, Scene scene)
		{
			this.isDevelop = isDevelop;
			this.scene = scene;
		}
	}

	public void FinishFadeIn ()
	{
		load.gameObject.SetActive (false);
	}

	public void FinishFadeOut ()
	{
		SetScene ();
		load.StartFadeIn ();
	}

}
