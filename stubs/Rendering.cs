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
			float halfH = orthographicSize, halfW = ph == 0f ? 0f : orthographicSize * pw / ph;
			Vector3 d = position - transform.position;
			return new Vector3 (rect.x * Screen.width + (d.x + halfW) / (2f * halfW) * pw,
				rect.y * Screen.height + (d.y + halfH) / (2f * halfH) * ph, d.z);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	// Playing only records that it was asked to play.
	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public int playCount;
		public void Play () { playCount++; }
		public void PlayDelayed (float delay) { playCount++; }
	}

	// A burst plays for duration seconds of game time; a looping one until Stop.
	public class ParticleSystem : Component
	{
		public bool loop;
		public float duration = 1f;
		[SerializeField] bool playing;
		[SerializeField] float startTime;

		public void Play ()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop () { playing = false; }
		public bool isStopped { get { return !playing || (!loop && Time.time - startTime >= duration); } }

		// Its renderer, made on first use when the scene gave it none.
		public new Renderer renderer {
			get {
				Renderer r = GetComponent<Renderer> ();
				return r != null ? r : (Renderer)gameObject.AddRaw (typeof (Renderer));
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object
	{
		public Material () { }
		public Material (Material source) { name = source.name; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
}
