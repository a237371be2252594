// Stand-in for Unity's Component and Behaviour: the owner GameObject, lookups, enabled, and each behaviour's life-cycle state.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal override Object NameOwner { get { return go != null ? (Object)go : this; } }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public T GetComponent<T> () where T : Component { return go.GetComponent<T> (); }
		public void SendMessage (string methodName) { go.SendMessage (methodName); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool awoken;   // Awake has run
		internal bool on;       // OnEnable has run and OnDisable not since
		internal bool started;  // Start has run

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled != value) {
					m_enabled = value;
					Refresh ();
				}
			}
		}

		// Awake when first active in the hierarchy, then OnEnable/OnDisable to match activity and enabled.
		internal void Refresh ()
		{
			if (destroyed || PlayerLoop.building > 0) {
				return;
			}
			if (!awoken && go.activeInHierarchy) {
				awoken = true;
				PlayerLoop.Call (this, "Awake");
				if (destroyed) {
					return;
				}
			}
			bool want = awoken && m_enabled && go.activeInHierarchy;
			if (want != on) {
				on = want;
				if (!want && !go.activeInHierarchy) {
					PlayerLoop.StopCoroutines (this);
				}
				PlayerLoop.Call (this, want ? "OnEnable" : "OnDisable");
			}
		}
	}
}
