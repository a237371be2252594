// Stand-in for Unity's MonoBehaviour and coroutines: StartCoroutine runs to the first yield at once, then resumes once a frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine co = new Coroutine (this, routine);
			PlayerLoop.coroutines.Add (co);
			co.Advance ();
			return co;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal object waitFor;
		internal bool done;
		internal int frame;   // the frame it last ran in; it runs again in a later one

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// yield return null waits a frame; an AsyncOperation or a WWW waits until it is done.
		internal bool Ready { get { return waitFor is AsyncOperation op ? op.isDone : !(waitFor is WWW www) || www.isDone; } }

		internal void Advance ()
		{
			frame = PlayerLoop.frame;
			try {
				if (routine.MoveNext ()) {
					waitFor = routine.Current;
				} else {
					done = true;
				}
			} catch (Exception e) {
				done = true;
				Debug.LogException (e);
			}
		}
	}
}
