// Stand-in for Unity's AndroidJavaClass: each static call goes to the device stand-in (AndroidDevice).
using System;

namespace UnityEngine
{
	public class AndroidJavaClass : IDisposable
	{
		readonly string className;

		public AndroidJavaClass (string className)
		{
			this.className = className;
		}

		public void CallStatic (string methodName, params object[] args)
		{
			global::AndroidDevice.Call (className, methodName, args);
		}

		public void Dispose ()
		{
		}
	}
}
