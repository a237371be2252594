using UnityEngine;

namespace ObveZa.Android.Analytics {
    /// <summary>
    /// On the UI's "OnClick" sends its event to the analytics plug-in, named as this class's full name.
    /// </summary>
    public class AnalyticsButton : UnityEngine.MonoBehaviour {
        /** カテゴリ */
        public string category;
        /** アクション */
        public string action;
        /** ラベル */
        public string label;

        void OnClick() {
            using (AndroidJavaClass analytics = new AndroidJavaClass (typeof(AnalyticsButton).FullName)) {
                analytics.CallStatic ("sendEvent", category, action, label);
            }
        }
    }
}
