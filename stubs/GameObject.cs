// Stand-in for Unity's GameObject: components, activity, Find by name and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true;
		internal bool dontDestroyOnLoad;
		Transform tr;

		public GameObject (string name) : this (name, true) { }

		// withTransform false: Instantiate adds the cloned Transform itself.
		internal GameObject (string name, bool withTransform)
		{
			m_name = name;
			PlayerLoop.all.Add (this);
			if (withTransform) {
				AddRaw (typeof (Transform));
			}
		}

		internal Component AddRaw (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			components.Add (c);
			if (c is Transform t) {
				tr = t;
			}
			if (c is Behaviour b) {
				PlayerLoop.behaviours.Add (b);
			}
			return c;
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (active == value) {
				return;
			}
			active = value;
			PlayerLoop.RefreshTree (this);
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) {
					return t;
				}
			}
			return null;
		}

		// Awake and OnEnable at once when the object is active in the hierarchy.
		public T AddComponent<T> () where T : Component
		{
			T c = (T)AddRaw (typeof (T));
			if (c is Behaviour b) {
				b.Refresh ();
			}
			return c;
		}

		// The first active object of that name, in creation order.
		public static GameObject Find (string name)
		{
			foreach (GameObject g in PlayerLoop.all) {
				if (!g.destroyed && g.m_name == name && g.activeInHierarchy) {
					return g;
				}
			}
			return null;
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null); }

		// Calls the method on every component; no receiver at all is an error, as in Unity.
		public void SendMessage (string methodName, object value)
		{
			bool received = false;
			if (!destroyed) {
				foreach (Component c in components.ToArray ()) {
					received |= !c.destroyed && PlayerLoop.Call (c, methodName, value);
				}
			}
			if (!received) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver! (" + m_name + ")");
			}
		}
	}
}
