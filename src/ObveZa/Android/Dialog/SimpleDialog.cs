/*
 * Describes a native dialog through inspector fields and opens it through the DialogManager
 * singleton. Setting open triggers one Open from Start, OnEnable or Update, because each of them
 * clears the flag first. With autoClose, the first OnDisable or OnDestroy closes all native
 * dialogs. Button targets are reduced to GameObject names, with an empty string when none is
 * assigned. Every path logs and returns when the manager instance is missing.
 */
using UnityEngine;

namespace ObveZa.Android.Dialog {
    public class SimpleDialog : UnityEngine.MonoBehaviour {
        /** Open */
        public bool open;

        /* 親のDestroy */
        public bool autoClose;

        /** タイトル */
        public string title;
        /** テキスト */
        public string text;
        /** POSITIVE-Button */
        public string positiveText;
        /** POSITIVE-GameObject */
        public GameObject positiveGameObject;
        /** POSITIVE-処理名 */
        public string positiveMethod;
        /** NEUTRAL-Button */
        public string neutralText;
        /** NEUTRAL-GameObject */
        public GameObject neutralGameObject;
        /** NEUTRAL-処理名 */
        public string neutralMethod;
        /** NEGATIVE-Button */
        public string negativeText;
        /** NEGATIVE-GameObject */
        public GameObject negativeGameObject;
        /** NEGATIVE-処理名 */
        public string negativeMethod;
        /** 引数 */
        public string parameter;

        protected void Start () {
            if (open) {
                // Clearing the flag before Open keeps it one-shot; it can be set again at runtime
                // to reopen.
                open = false;
                Open ();
            }
        }

        protected void OnEnable () {
            if (open) {
                open = false;
                Open ();
            }
        }

        protected void Update() {
            if (open) {
                open = false;
                Open ();
            }
        }

        protected void OnDestroy() {
            if (autoClose) {
                // Clearing autoClose here means the OnDisable that precedes OnDestroy closes the
                // dialogs only once.
                autoClose = false;
                CloseAll ();
            }
        }

        protected void OnDisable() {
            if (autoClose) {
                autoClose = false;
                CloseAll ();
            }
        }

        /**
         * Open
         */
        public void Open() {
            // Opening reads the current field values at call time, so a subclass can change title
            // and texts just before calling this.
            Open(ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DialogManager>.Instance, title, text, positiveText, positiveGameObject, positiveMethod, neutralText, neutralGameObject, neutralMethod, negativeText, negativeGameObject, negativeMethod, parameter);
        }

        /**
         * Open
         */
        public void Open(DialogManager instance, string title, string text, string positiveText, GameObject positiveGameObject, string positiveMethod, string neutralText, GameObject neutralGameObject, string neutralMethod, string negativeText, GameObject negativeGameObject, string negativeMethod, string parameter) {
            if (instance == null) {
                Debug.Log ("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
                return;
            }
            // A missing GameObject becomes an empty name rather than null in the native call.
            var pObj = string.Empty;
            var nObj = string.Empty;
            var ngObj = string.Empty;
            if (positiveGameObject != null) {
                pObj = positiveGameObject.name;
            }
            if (neutralGameObject != null) {
                nObj = neutralGameObject.name;
            }
            if (negativeGameObject != null) {
                ngObj = negativeGameObject.name;
            }
            instance.OpenDialog (title, text, positiveText, pObj, positiveMethod, neutralText, nObj, neutralMethod, negativeText, ngObj, negativeMethod, parameter);
        }

        /**
         * Close
         */
        public void Close() {
            // Close closes one dialog through closeDialog, while CloseAll uses closeAllDialog.
            Close(ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DialogManager>.Instance);
        }

        /**
         * Close
         */
        public void Close(DialogManager instance) {
            if (instance == null) {
                Debug.Log ("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
                return;
            }
            instance.CloseDialog ();
        }

        /**
         * CloseAll
         */
        public void CloseAll() {
            CloseAll(ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<DialogManager>.Instance);
        }

        /**
         * CloseAll
         */
        public void CloseAll(DialogManager instance) {
            if (instance == null) {
                Debug.Log ("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
                return;
            }
            instance.CloseAllDialog ();
        }
    }
}
