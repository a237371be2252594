using UnityEngine;

/// <summary>
/// Time limit gauge. restTime runs down at speed while not stopped; the bar's x scale shows
/// restTime / maxTime.
/// </summary>
public class TimeGauge : MonoBehaviour {

	// 最大時間
	public float maxTime = 60;
	// 残り時間
	public float restTime;
	// 時間の進む速さ（レベルアップで上がる）
	public float speed = 1;
	// 一時停止
	public bool stop;
	// ゲージのバー
	public Transform bar;

	void Awake () {
		// 満タンから始める
		restTime = maxTime;
	}

	void Update () {
		if (!stop) {
			restTime -= speed * Time.deltaTime;
			if (restTime < 0f) {
				restTime = 0f;
			}
		}

		// バーの長さを反映
		Vector3 scale = bar.localScale;
		scale.x = restTime / maxTime;
		bar.localScale = scale;
	}

	// 時間を足す（最大時間まで）
	public void AddTime (float t) {
		restTime += t;
		if (restTime > maxTime) {
			restTime = maxTime;
		}
	}
}
