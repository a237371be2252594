using UnityEngine;

namespace ObveZa.Gulvoid {
    /// <summary>
    /// Saved key-value store on PlayerPrefs; every Write is saved at once. Bools are kept as 1 or 0.
    /// </summary>
    public class ZDatabase : MonoSingleton<ZDatabase> {
        /** 読み込み（なければ空文字） */
        public string ReadString(string key) {
            return PlayerPrefs.GetString (key, "");
        }

        public bool ReadBool(string key, bool defaultValue) {
            return PlayerPrefs.GetInt (key, defaultValue ? 1 : 0) != 0;
        }

        public int ReadInt(string key, int defaultValue) {
            return PlayerPrefs.GetInt (key, defaultValue);
        }

        /** 書き込み（すぐ保存） */
        public void Write(string key, string value) {
            PlayerPrefs.SetString (key, value);
            PlayerPrefs.Save ();
        }

        public void Write(string key, bool value) {
            Write (key, value ? 1 : 0);
        }

        public void Write(string key, int value) {
            PlayerPrefs.SetInt (key, value);
            PlayerPrefs.Save ();
        }
    }
}
