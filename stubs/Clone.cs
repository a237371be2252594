// Stand-in for Unity's Instantiate: a deep clone of a GameObject tree with Unity's serialization rules (public and [SerializeField] fields; references inside the tree point at the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone (Object original)
		{
			if (!original) {
				throw new ArgumentException ("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			if (source == null) {
				throw new NotSupportedException ("Instantiate takes a GameObject or a component here.");
			}
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree (source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component from) {
					CopyFields (from, pair.Value, from.GetType (), map, 0);
				}
			}
			PlayerLoop.RefreshTree (root);   // Awake and OnEnable once the whole tree is built
			return (Object)map [original];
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

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Up the class hierarchy, stopping at the engine's own base classes.
		static void CopyFields (object from, object to, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; !PlayerLoop.IsBase (t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (Fields)) {
					if ((f.IsPublic || f.IsDefined (typeof (SerializeField), false)) && !f.IsInitOnly && !f.IsDefined (typeof (NonSerializedAttribute), false) && Serializable (f.FieldType)) {
						f.SetValue (to, Copy (f.GetValue (from), map, depth));
					}
				}
			}
		}

		// The field types Unity stores: others keep the new object's initialiser.
		static bool Serializable (Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t) || (t.IsValueType && !t.IsGenericType)) {
				return true;
			}
			if (t.IsArray) {
				return t.GetArrayRank () == 1 && Serializable (t.GetElementType ());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				return Serializable (t.GetGenericArguments () [0]);
			}
			return t.IsClass && !t.IsAbstract && !typeof (Delegate).IsAssignableFrom (t) && !t.IsGenericType
				&& t.IsDefined (typeof (SerializableAttribute), false) && !t.FullName.StartsWith ("System.");
		}

		static object Copy (object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType ().IsValueType) {
				return value;
			}
			if (value is Object o) {
				return map.TryGetValue (o, out object clone) ? clone : o;
			}
			if (depth > 7) {
				return null;
			}
			if (value is Array array) {
				Array copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue (Copy (array.GetValue (i), map, depth + 1), i);
				}
				return copy;
			}
			if (value is IList list) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) {
					copy.Add (Copy (item, map, depth + 1));
				}
				return copy;
			}
			Type type = value.GetType ();
			object plain = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance (type, true) : RuntimeHelpers.GetUninitializedObject (type);
			CopyFields (value, plain, type, map, depth + 1);
			return plain;
		}
	}
}
