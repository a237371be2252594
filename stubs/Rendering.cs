// Stand-in for Unity's scene components: Camera (orthographic screen mapping), TextMesh, AudioSource, ParticleSystem, Renderer, Material, Collider.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Rect rect = new Rect (0f, 0f, 1f, 1f);   // viewport, 0..1 of the screen

		// Orthographic: the camera's view (orthographicSize high, the viewport's aspect wide) mapped onto its pixel rectangle.
		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			float pw = rect.width * Screen.width, ph = rect.height * Screen.height;
			float halfH = orthographicSize, halfW = orthographicSize * pw / ph;
			Vector3 d = position - transform.position;
			return new Vector3 (rect.x * Screen.width + (d.x + halfW) / (2f * halfW) * pw,
				rect.y * Screen.height + (d.y + halfH) / (2f * halfH) * ph, d.z);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	// No sound here: playing does nothing.
	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public void PlayDelayed (float delay) { }
	}

	// A burst plays for one second of game time.
	public class ParticleSystem : Component
	{
		bool playing;
		float startTime;

		public void Play ()
		{
			playing = true;
			startTime = (float)Time.gameTime;
		}

		public void Stop () { playing = false; }
		public bool isStopped { get { return !playing || (float)Time.gameTime - startTime >= 1f; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
}
