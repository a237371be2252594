/*
 * Turns its own GameObject into the placement rectangle for the icon manager. It hides the
 * object's renderer and collider so only its transform matters. With autoStart, Start and OnEnable
 * raise a flag that LateUpdate consumes, which creates the icon. With autoDestroy, disabling or
 * destroying the object asks the manager to remove every icon.
 */
using UnityEngine;

namespace ObveZa.Android.Ad {
    public class DirectTapIconTarget : UnityEngine.MonoBehaviour {
        /** 自動で作成 */
        public bool autoStart;
        /** 自動で削除 */
        public bool autoDestroy;
        /** ロードレベルの際に削除 */
        public bool autoDestroyInLoadLevel;

        /** Createを呼んだか */
        private bool isCreate;

        /** 初期化 */
        void Start () {
            // Rendererを無効にする
            if (gameObject.renderer != null) {
                gameObject.renderer.enabled = false;
            }
            // Colliderを無効にする
            if (gameObject.collider != null) {
                gameObject.collider.enabled = false;
            }
            // フラグがONなら作成フラグを立てる
            if (autoStart) {
                // Start and OnEnable can both set this flag in the same frame. LateUpdate clears
                // it, so they collapse into a single Create.
                isCreate = true;
            }
        }

        /** 終了時 */
        void OnDestroy() {
            // フラグがONなら削除する
            if (autoDestroy) {
                // This goes through the manager's own guard, so icons are removed only if a Create
                // was issued since the last removal.
                AllDestroy ();
            }
        }

        /** 活性時 */
        void OnEnable() {
            // フラグがONなら作成フラグを立てる
            if (autoStart) {
                isCreate = true;
            }
        }

        /** 非活性時 */
        void OnDisable() {
            // フラグがONなら削除する
            if (autoDestroy) {
                AllDestroy ();
            }
        }

        /** 初期化2 */
        void LateUpdate() {
            // 作成したならCreateする
            if (isCreate) {
                isCreate = false;
                Create();
            }
        }

        /** 作成 */
        public void Create() {
            // Judge returns false when no manager instance exists, so the Instance access below
            // never dereferences null.
            if (!DirectTapIconManager.Judge ()) {
                return;
            }
            ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance.Create (gameObject);
        }

        /** DirectTapIconを全て削除 */
        public void AllDestroy() {
            if (!DirectTapIconManager.Judge ()) {
                return;
            }
            ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance.AllDestroy ();
        }
    }
}
