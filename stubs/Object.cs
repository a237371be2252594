// Stand-in for Unity's UnityEngine.Object: names, Unity's null (a destroyed object equals null), Destroy, Instantiate, DontDestroyOnLoad.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name = "";
		internal bool destroyed;

		// A component's name is its GameObject's name.
		internal virtual Object NameOwner { get { return this; } }

		public string name {
			get { return NameOwner.m_name; }
			set { NameOwner.m_name = value; }
		}

		static bool IsNull (Object o)
		{
			return ReferenceEquals (o, null) || o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			return an || bn ? an && bn : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }

		public override bool Equals (object other) { return (other == null || other is Object) && this == (Object)other; }

		public override int GetHashCode () { return RuntimeHelpers.GetHashCode (this); }

		// At the end of the frame: a component alone, or a GameObject with its children.
		public static void Destroy (Object obj)
		{
			PlayerLoop.QueueDestroy (obj);
		}

		// Clones a GameObject with its children and components.
		public static Object Instantiate (Object original)
		{
			return Cloner.Clone ((GameObject)original);
		}

		// Keeps the object (a component keeps its GameObject) when a scene is loaded.
		public static void DontDestroyOnLoad (Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).dontDestroyOnLoad = true;
		}
	}
}
