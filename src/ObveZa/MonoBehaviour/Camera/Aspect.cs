/*
 * Fits the target camera to a width:height ratio (9:16 by default), applying it in Start and then
 * in Update only after either value changes.
 */
using UnityEngine;

using ObveZa.Basic.Camera;

namespace ObveZa.MonoBehaviour.Camera {
	/// <summary>
	/// Runs in the editor too, so inspector edits reapply the ratio without entering play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class Aspect : UnityEngine.MonoBehaviour {

		public UnityEngine.Camera target;
		public float width = 9;
		public float height = 16;
		private float oldWidth;
		private float oldHeight;

		void Start() {
			Basic.Camera.Aspect.AdjustAspect(target, width, height);
			//最初に一度調整し、oldWidthとoldHeightを更新する。Updateの呼び出し中に毎回updateすると重すぎるので。
			oldWidth = width;
			oldHeight = height;
		}

		void Update() {
			if (width == oldWidth && height == oldHeight) {
				return;
			}//大きさが変化してるのを確認して
			Basic.Camera.Aspect.AdjustAspect(target, width, height);
			//調整してときいろいろ変えるとこ
			oldWidth = width;
			oldHeight = height;
		}
	}
}
