// Stand-in for Unity's Transform: parent and children, local values, and position, scale and rotation through the parents (rotation is not applied to positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Vector3 m_localScale = Vector3.one;
		internal Vector3 m_localEulerAngles;
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localEulerAngles; } set { m_localEulerAngles = value; } }

		// Setting keeps the local values; activity below may change, with OnEnable/OnDisable.
		public Transform parent {
			get { return m_parent; }
			set {
				for (Transform p = value; p != null; p = p.m_parent) {
					if (p == this) {
						return;
					}
				}
				SetParentRaw (value);
				PlayerLoop.RefreshTree (gameObject);
			}
		}

		internal void SetParentRaw (Transform value)
		{
			if (m_parent != null) {
				m_parent.children.Remove (this);
			}
			m_parent = value;
			if (value != null) {
				value.children.Add (this);
			}
		}

		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale (m_parent.lossyScale, m_localPosition); }
			set {
				if (m_parent == null) {
					m_localPosition = value;
				} else {
					Vector3 s = m_parent.lossyScale, d = value - m_parent.position;
					m_localPosition = new Vector3 (Div (d.x, s.x), Div (d.y, s.y), Div (d.z, s.z));
				}
			}
		}

		static float Div (float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 lossyScale {
			get { return m_parent == null ? m_localScale : Vector3.Scale (m_parent.lossyScale, m_localScale); }
		}

		// The angles added up the chain.
		public Vector3 eulerAngles {
			get { return m_parent == null ? m_localEulerAngles : m_parent.eulerAngles + m_localEulerAngles; }
			set { m_localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
		}

		// Identity when nothing up the chain is rotated.
		public Quaternion rotation {
			get {
				Quaternion q = Quaternion.Euler (m_localEulerAngles);
				return m_parent == null ? q : m_parent.rotation * q;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }
	}
}
