// Stand-in for Unity's Instantiate: a deep clone of a GameObject tree with Unity's serialization rules (public and [SerializeField] fields; references inside the tree point at the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static GameObject Clone (GameObject source)
		{
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree (source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component from) {
					CopyFields (from, pair.Value, from.GetType (), map);
				}
			}
			PlayerLoop.RefreshTree (root);   // Awake and OnEnable once the whole tree is built
			return root;
		}

		// The objects and components first (no life cycle yet), the fields after, when every clone is known.
		static GameObject CloneTree (GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject (source.name, false) { active = source.active };
			map [source] = clone;
			foreach (Component c in source.components) {
				Component copy = clone.AddRaw (c.GetType ());
				map [c] = copy;
				if (c is Transform t) {
					Transform ct = (Transform)copy;
					ct.m_localPosition = t.m_localPosition;
					ct.m_localScale = t.m_localScale;
					ct.m_localEulerAngles = t.m_localEulerAngles;
				}
				if (c is Behaviour b) {
					((Behaviour)copy).m_enabled = b.m_enabled;
				}
			}
			foreach (Transform child in source.transform.children) {
				CloneTree (child.gameObject, map).transform.SetParentRaw (clone.transform);
			}
			return clone;
		}

		// Public and [SerializeField] fields, up the class hierarchy, stopping at the engine's own base classes; the others keep the new object's initialiser.
		static void CopyFields (object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; !PlayerLoop.IsBase (t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsPublic || f.IsDefined (typeof (SerializeField))) {
						f.SetValue (to, Copy (f.GetValue (from), map));
					}
				}
			}
		}

		// Values as they are, objects of the tree as their clones, lists and [Serializable] plain classes deep-copied.
		static object Copy (object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType ().IsValueType) {
				return value;
			}
			if (value is Object o) {
				return map.TryGetValue (o, out object clone) ? clone : o;
			}
			if (value is IList list) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) {
					copy.Add (Copy (item, map));
				}
				return copy;
			}
			object plain = Activator.CreateInstance (value.GetType ());
			CopyFields (value, plain, value.GetType (), map);
			return plain;
		}
	}
}
