/*
 * Starts the exchanger plugin in Start with applicationCode and portrait orientation. Show then
 * asks it for its full-screen view.
 */
using UnityEngine;

namespace ObveZa.Android {
    public class MetapsManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<MetapsManager> {
        /** Metaps用 アプリケーションコード */
        public string applicationCode;

        void Start () {
			ExchangerPluginAndroid.Start(applicationCode, ExchangerPluginAndroid.OrientationPortrait, false);
        }

        void Update () {
        }

        /** 表示させる */
        public void Show() {
            ExchangerPluginAndroid.ShowFullScreen (false, false);
        }
    }
}
