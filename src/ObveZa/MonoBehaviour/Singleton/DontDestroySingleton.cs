using UnityEngine;

namespace ObveZa.MonoBehaviour.Singleton {
    /// <summary>
    /// The first instance to wake is kept across scene loads; a later one removes its object.
    /// </summary>
    public class DontDestroySingleton<T> : UnityEngine.MonoBehaviour where T : DontDestroySingleton<T> {
        /** インスタンス（最初のAwakeまではnull） */
        public static T Instance { get; private set; }

        /** 初期化 */
        protected void Awake() {
            // 既にあるなら自分を消す
            if (Instance != null) {
                Destroy (gameObject);
                return;
            }
            Instance = (T)this;
            DontDestroyOnLoad (gameObject);
        }
    }
}
