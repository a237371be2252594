/*
 * Places a native icon ad over a screen rectangle taken from a world-space object or from two
 * corner points. Judge gates every call: it needs an instance in the scene, isShow on, a country
 * of "jp" when isJapanese is set, a non-empty id and a camera. Create projects the corners through
 * the camera into pixel coordinates with a top-left origin and sends them to the native "Create"
 * action. It then sets show, so the next LateUpdate calls Show. It also sets isDestroy, so one
 * later AllDestroy is forwarded to the native side.
 */
using UnityEngine;

namespace ObveZa.Android.Ad {
    public class DirectTapIconManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager> {
        /** 表示状態 */
        public bool isShow;
        /** 日本語モード */
        public bool isJapanese;
        /** アプリケーションID */
        public string id;
        /** Create用カメラ */
        public Camera camera;

        /** Destroyが呼ばれているか */
        private bool isDestroy;
        /** create呼ぶフラグ */
        private bool show;

        /** コンストラクタ */
        public DirectTapIconManager() {
        }

        /** 初期化 */
        new void Awake() {
            base.Awake();
        }

        /** 初期化2 */
        void LateUpdate() {
            // Show runs at the LateUpdate after a Create call, not inside Create. Clearing show
            // first means one Create gives one Show.
            if (show) {
                show = false;
                Show ();
            }
        }

        /** 判定 */
        public static bool Judge() {
            // シーンにいないと判定しない
            if (ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance == null) {
                return false;
            }
            // 表示がOFFなら表示しない
            if (!ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance.isShow) {
                return false;
            }
            // フラグがONで国が日本以外なら表示しない
            if (ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance.isJapanese) {
                // ToLower makes the comparison case-insensitive, so a country of "JP" passes the
                // check as well.
                if(UserDataManager.GetCountry().ToLower() != "jp"){
                    return false;
                }
            }
            // IDが設定されていない場合は表示しない
            if (string.IsNullOrEmpty(ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance.id)) {
                Debug.Log ("IDが設定されていません。");
                return false;
            }
            // カメラが設定されていない場合は表示しない
            if (ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DirectTapIconManager>.Instance.camera == null) {
                Debug.Log ("カメラが設定されていません。");
                return false;
            }
            return true;
        }

        /** ゲームオブジェクトに対して */
        public void Create(GameObject target) {
            if (!Judge ()) {
                return;
            }
            // The corners are computed as if the object were axis-aligned. Any rotation is ignored
            // and only logged.
            if (target.transform.rotation != Quaternion.identity) {
                Debug.Log ("結果が正しくない可能性があります。");
            }
            // This treats the object as one unit wide and tall before scaling, as with a unit
            // quad. For example, position (0,0,5) and lossyScale (2,1,1) give topLeft (-1,0.5,5)
            // and bottomRight (1,-0.5,5).
            Vector3 topLeft = new Vector3(target.transform.position.x - target.transform.lossyScale.x * 0.5f, target.transform.position.y + target.transform.lossyScale.y * 0.5f, target.transform.position.z);
            Vector3 bottomRight = new Vector3(target.transform.position.x + target.transform.lossyScale.x * 0.5f, target.transform.position.y - target.transform.lossyScale.y * 0.5f, target.transform.position.z);
            Create (topLeft, bottomRight);
        }

        /** 作成 */
        public void Create(Vector3 topLeft, Vector3 bottomRight) {
            if (!Judge ()) {
                return;
            }
            if (camera == null) {
                Debug.Log ("Cameraが指定されていません。");
                return;
            }
            topLeft = camera.WorldToScreenPoint (topLeft);
            bottomRight = camera.WorldToScreenPoint (bottomRight);

            var left = (int)topLeft.x;
            // WorldToScreenPoint measures y from the bottom of the screen, so subtracting it from
            // Screen.height flips it to a top origin. On a 1280-pixel-high screen, y 1000 becomes
            // top 280.
            var top = (int)(Screen.height - topLeft.y);
            var right = (int)bottomRight.x;
            var bottom = (int)(Screen.height - bottomRight.y);
            CallStaticAction ("Create", id, left, top, right, bottom);
            // Marks that a native Create has been issued, which is what allows AllDestroy to
            // forward.
            isDestroy = true;
            show = true;
        }

        /** 表示 */
        public void Show() {
            CallStaticAction ("Show");
        }

        /** 全て削除 */
        public void AllDestroy() {
            // Without a prior Create this is a no-op. After one Create, only the first AllDestroy
            // reaches the native side.
            if (!isDestroy) {
                return;
            }
            isDestroy = false;
            CallStaticAction ("AllDestroy");
        }
    }
}
