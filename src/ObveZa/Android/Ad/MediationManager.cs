/*
 * Shows a native mediation ad inside the screen rectangle covered by a target object, as seen
 * through a camera. The parameterless Create uses the inspector fields id, camera and target. The
 * overloads then narrow this step by step, from object to corner points to pixel rectangle, and
 * each overload repeats the id and country checks. autoStart defers creation to LateUpdate after
 * Start or OnEnable, and autoDestroy calls Destroy on disable or destroy. The static CreateAd and
 * DestroyAd wrap the singleton and return false when no instance exists.
 */
using UnityEngine;

namespace ObveZa.Android.Ad {
    public class MediationManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<MediationManager> {
        /** アプリケーションID */
        public string id;
        /** 自動で作成 */
        public bool autoStart;
        /** 自動で削除 */
        public bool autoDestroy;
        /** 日本語モード */
        public bool isJapanese;
        /** Create用カメラ */
        public Camera camera;
        /** Create用オブジェクト */
        public GameObject target;

        /** Createを呼んだか */
        private bool isCreate;

        /** コンストラクタ */
        public MediationManager() {
        }

        /** 初期化 */
        new void Awake() {
            base.Awake ();
        }

        /** 初期化 */
        void Start () {
            // フラグがONなら作成フラグを立てる
            if (autoStart) {
                // Only a flag is set here; the actual Create happens in LateUpdate, where the flag
                // is cleared, so it runs once.
                isCreate = true;
            }
        }

        /** 終了時 */
        void OnDestroy() {
            // フラグがONなら削除する
            if (autoDestroy) {
                Destroy ();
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
                Destroy ();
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

        /** 初期設定されてる値で作成 */
        public static bool CreateAd() {
            if (ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<MediationManager>.Instance == null) {
                return false;
            }
            // The result is the native call's result, or false from any failed check along the
            // overload chain.
            return ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<MediationManager>.Instance.Create ();
        }

        /** 初期設定されてる値で作成 */
        public bool Create() {
            if (string.IsNullOrEmpty (id)) {
                return false;
            }
            // When isJapanese is set, any country other than "jp" (compared case-insensitively)
            // stops creation.
            if (isJapanese) {
                if(UserDataManager.GetCountry().ToLower() != "jp"){
                    return false;
                }
            }
            return Create (id, camera, target);
        }

        /** 作成 */
        public bool Create(string id, Camera camera, GameObject target) {
            if (string.IsNullOrEmpty (id)) {
                return false;
            }
            if (isJapanese) {
                if(UserDataManager.GetCountry().ToLower() != "jp"){
                    return false;
                }
            }
            if (target == null) {
                Debug.Log ("Targetが指定されていません。");
                return false;
            }
            // Rotation is not applied to the corners and is only logged.
            if (target.transform.rotation != Quaternion.identity) {
                Debug.Log ("結果が正しくない可能性があります。");
            }
            // The corners assume a one-unit object scaled by lossyScale. Position (0,0,5) with
            // scale (2,1,1) gives corners (-1,0.5) and (1,-0.5) at z 5.
            Vector3 topLeft = new Vector3(target.transform.position.x - target.transform.lossyScale.x * 0.5f, target.transform.position.y + target.transform.lossyScale.y * 0.5f, target.transform.position.z);
            Vector3 bottomRight = new Vector3(target.transform.position.x + target.transform.lossyScale.x * 0.5f, target.transform.position.y - target.transform.lossyScale.y * 0.5f, target.transform.position.z);
            return Create (id, camera, topLeft, bottomRight);
        }

        /** 作成 */
        private bool Create(string id, Camera camera, Vector3 topLeft, Vector3 bottomRight) {
            if (string.IsNullOrEmpty (id)) {
                return false;
            }
            if (isJapanese) {
                if(UserDataManager.GetCountry().ToLower() != "jp"){
                    return false;
                }
            }
            if (camera == null) {
                Debug.Log ("Cameraが指定されていません。");
                return false;
            }
            topLeft = camera.WorldToScreenPoint (topLeft);
            bottomRight = camera.WorldToScreenPoint (bottomRight);

            var left = (int)topLeft.x;
            // Screen y is flipped to a top origin. With height 1280, screen y 1000 gives top 280.
            var top = (int)(Screen.height - topLeft.y);
            var right = (int)bottomRight.x;
            var bottom = (int)(Screen.height - bottomRight.y);
            // Unlike the icon manager, this returns the native call's result to the caller.
            return CallStaticAction ("Create", id, left, top, right, bottom);
        }

        /** 初期設定されてる値で削除 */
        public static bool DestroyAd() {
            if (ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<MediationManager>.Instance == null) {
                return false;
            }
            return ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<MediationManager>.Instance.Destroy ();
        }

        /** 削除 */
        public bool Destroy() {
            // Only the country rule can block removal. There is no id check, and the method
            // returns true whatever the native call does.
            if (isJapanese) {
                if (UserDataManager.GetCountry().ToLower() != "jp") {
                    return false;
                }
            }
            CallStaticAction ("Destroy");
            return true;
        }
    }
}
