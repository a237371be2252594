using UnityEngine;

namespace ObveZa.Android.Dialog {
    /// <summary>
    /// Forwards dialog requests to native static actions. Button handlers are passed as a
    /// GameObject name plus a method name, together with one parameter string.
    /// </summary>
    public class DialogManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DialogManager> {
        public DialogManager() {
        }

        void Start () {
        }

        /** ダイアログを開く */
        public void OpenDialog(string title, string text, string positiveText, string positiveGameObject, string positiveMethod, string neutralText, string neutralGameObject, string neutralMethod, string negativeText, string negativeGameObject, string negativeMethod, string parameter) {
            // An empty string is placed between negativeMethod and parameter, so the native side
            // receives thirteen arguments in this order.
            CallStaticAction ("openDialog", title, text, positiveText, positiveGameObject, positiveMethod, neutralText, neutralGameObject, neutralMethod, negativeText, negativeGameObject, negativeMethod, string.Empty, parameter);
        }

        /** ダイアログを閉じる */
        public void CloseDialog() {
            CallStaticAction ("closeDialog");
        }

        /** すべてのダイアログを閉じる */
        public void CloseAllDialog() {
            CallStaticAction ("closeAllDialog");
        }
    }
}
