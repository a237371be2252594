/*
 * Shows the score counting up toward currentValue at addSpeed units per second, clamped so the
 * display never passes it and drops at once if the value is lowered.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	
	// スコア表示ラベルインスタンス
	public TextMesh numberLabel;
	// 現在地
	public int currentValue;
	
	// 表示上のスコア値
	private float workValue;
	// 増えるスピード
	public float addSpeed = 100;
	
	void Start () {
	}
	
	//更新
	void Update () {
		// 表示を上げる
		workValue += addSpeed * Time.deltaTime;
		
		// オーバーフロー
		if(currentValue < workValue){
			workValue = currentValue;
		}
		
		// テキスト反映
		numberLabel.text = ((int)workValue).ToString();
	}
}
