/*
 * When the Escape key, read through AndroidManager.AndroidButton, is pressed, this fills in the
 * inherited dialog fields and opens a quit confirmation. The text is Japanese when the country is
 * "jp" and English otherwise. Positive quits the application.
 */
using UnityEngine;

namespace ObveZa.Android {
    public class AndroidBackButton : ObveZa.Android.Dialog.SimpleDialog {
        void Start () {
            base.Start ();
        }

        void Update() {
            base.Update ();
            // The texts are set just before Open on every press, so inspector values for title and
            // buttons are overwritten.
            if (AndroidManager.AndroidButton(KeyCode.Escape)) {
                if (UserDataManager.GetCountry().ToLower() == "jp") {
                    title = "終了しますか？";
                    positiveText = "はい";
                    negativeText = "いいえ";
                }else{
                    title = "Exit the app?";
                    positiveText = "Yes";
                    negativeText = "No";
                }
                Open ();
            }
        }

        private void Positive() {
            Application.Quit ();
        }

        private void Neutral() {
        }

        private void Negative() {
        }
    }
}
