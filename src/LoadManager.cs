/*
 * Drives a full-screen black sprite fade as a per-frame state machine. StartFadeOut or StartFadeIn
 * selects a Set mode; the next Update builds a Fade, and later Updates advance it until it reports
 * done. A finished fade-out calls SceneManager.FinishFadeOut, which swaps the scene and calls
 * StartFadeIn. A finished fade-in hides the sprite, calls SceneManager.FinishFadeIn and goes idle.
 */
using UnityEngine;

public class LoadManager : MonoBehaviour {

	public const float FADE_TIME = 0.5f;

	public UISprite background;

	public SceneManager scene;

	public Fade fade;

	/// <summary>
	/// The initial mode has no Fade built, so the null check in FadeIn keeps it waiting until a
	/// Start method is called.
	/// </summary>
	public Mode mode = LoadManager.Mode.FadeIn;
	public enum Mode {
		None,
		FadeInSet,
		FadeIn,
		FinishFadeIn,
		FadeOutSet,
		FadeOut,
		FinishFadeOut,
	}

	void Update() {
		switch (mode) {
		case Mode.None:
			None();
			break;
		case LoadManager.Mode.FadeInSet:
			FadeInSet ();
			break;
		case LoadManager.Mode.FadeIn:
			FadeIn ();
			break;
		case LoadManager.Mode.FinishFadeIn:
			FinishFadeIn ();
			break;
		case LoadManager.Mode.FadeOutSet:
			FadeOutSet ();
			break;
		case LoadManager.Mode.FadeOut:
			FadeOut ();
			break;
		case LoadManager.Mode.FinishFadeOut:
			FinishFadeOut ();
			break;
		}
	}

	private void None ()
	{

	}

	private void FadeInSet ()
	{
		background.enabled = true;

		fade = new Fade (background, FADE_TIME, new Color (0f, 0f, 0f, 1f), new Color (0f, 0f, 0f, 0f));

		mode = LoadManager.Mode.FadeIn;
	}

	private void FadeIn ()
	{
		if (fade != null && fade.Update ()) {
			mode = LoadManager.Mode.FinishFadeIn;
		}
	}

	private void FinishFadeIn ()
	{
		background.enabled = false;

		scene.FinishFadeIn ();

		mode = Mode.None;
	}

	private void FadeOutSet ()
	{
		background.enabled = true;

		fade = new Fade (background, FADE_TIME, new Color (0f, 0f, 0f, 0f), new Color (0f, 0f, 0f, 1f));

		mode = LoadManager.Mode.FadeOut;
	}

	private void FadeOut ()
	{
		if (fade != null && fade.Update ()) {
			mode = LoadManager.Mode.FinishFadeOut;
		}
	}

	private void FinishFadeOut ()
	{
		// The mode stays FinishFadeOut, so this repeats each frame until
		// SceneManager.FinishFadeOut switches it through StartFadeIn.
		scene.FinishFadeOut ();
	}
	
	public void StartFadeOut ()
	{
		mode = Mode.FadeOutSet;
	}

	public void StartFadeIn ()
	{
		mode = Mode.FadeInSet;
	}


	/// <summary>
	/// Blends the sprite from startColor to endColor over time seconds of
	/// Time.realtimeSinceStartup, so it ignores Time.timeScale.
	/// </summary>
	public class Fade {

		public UISprite sprite;
		public float time;
		public Color startColor;
		public Color endColor;

		public float startTime;
		public float progressTime;
		
		public Fade (UISprite sprite, float time, Color startColor, Color endColor) {
			
			this.sprite = sprite;
			this.time = time;
			this.startColor = startColor;
			this.endColor = endColor;

			this.sprite.color = this.startColor;
			
			progressTime = Time.realtimeSinceStartup;
		}
		
		public bool Update () {

			// Color.Lerp clamps t to 0..1, so late frames hold endColor; with time 0.5, 0.25 s
			// elapsed gives alpha 0.5 in either direction.
			sprite.color = Color.Lerp (startColor, endColor, (Time.realtimeSinceStartup - progressTime) / time);
			
			if (time <= Time.realtimeSinceStartup - progressTime) {
				return true;
			}
			return false;
		}
	}

}
