// Stand-in for Unity's Transform: parent and children, local values, and position, scale and rotation through the parents (rotation is not applied to positions).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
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
			get { return m_parent == null ? m_localPosition : m_parent.position + Scale (m_parent.lossyScale, m_localPosition); }
			// Set on root objects only (the host's camera).
			set { m_localPosition = value; }
		}

		static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		public Vector3 lossyScale {
			get { return m_parent == null ? m_localScale : Scale (m_parent.lossyScale, m_localScale); }
		}

		// Identity when nothing up the chain is rotated.
		public Quaternion rotation {
			get {
				Quaternion q = Quaternion.Euler (m_localEulerAngles);
				return m_parent == null ? q : m_parent.rotation * q;
			}
		}
	}
}
