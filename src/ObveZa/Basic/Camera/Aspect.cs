using UnityEngine;

namespace ObveZa.Basic.Camera {
    /// <summary>
    /// Fits a camera's viewport to a width:height picture, centred, with bars at the sides or at top
    /// and bottom.
    /// </summary>
    public static class Aspect {
        /** 縦横比を合わせる */
        public static void AdjustAspect(UnityEngine.Camera camera, float width, float height) {
            // 画面に対する目標の横長さの比
            float scale = (width / height) / ((float)Screen.width / Screen.height);
            if (scale < 1f) {
                // 画面の方が横長なので左右に帯
                camera.rect = new Rect ((1f - scale) / 2f, 0f, scale, 1f);
            } else {
                // 画面の方が縦長なので上下に帯
                camera.rect = new Rect (0f, (1f - 1f / scale) / 2f, 1f, 1f / scale);
            }
        }
    }
}
