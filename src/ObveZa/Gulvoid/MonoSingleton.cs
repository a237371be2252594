using UnityEngine;

namespace ObveZa.Gulvoid {
    /// <summary>
    /// One instance of T, made on a new GameObject kept across loads the first time it is asked for.
    /// </summary>
    public class MonoSingleton<T> : UnityEngine.MonoBehaviour where T : MonoSingleton<T> {
        private static T _instance;

        /** インスタンス（なければ作る） */
        public static T instance {
            get {
                if (_instance == null) {
                    GameObject obj = new GameObject (typeof(T).Name);
                    DontDestroyOnLoad (obj);
                    _instance = obj.AddComponent<T> ();
                }
                return _instance;
            }
        }
    }
}
