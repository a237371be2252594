using UnityEngine;

namespace ObveZa.MonoBehaviour.Singleton {
    /// <summary>
    /// DontDestroySingleton that calls the static methods of its Android plug-in class, named as T's
    /// full type name.
    /// </summary>
    public class DontDestroyAndroidSingleton<T> : DontDestroySingleton<T> where T : DontDestroyAndroidSingleton<T> {
        /** プラグインのstaticメソッドを呼ぶ。呼べたらtrue */
        protected bool CallStaticAction(string method, params object[] args) {
            try {
                using (AndroidJavaClass plugin = new AndroidJavaClass (typeof(T).FullName)) {
                    plugin.CallStatic (method, args);
                }
                return true;
            } catch (System.Exception e) {
                Debug.LogError (typeof(T).FullName + "." + method + ": " + e.Message);
                return false;
            }
        }
    }
}
