/*
 * Runs classic mode on top of GameManager. Each frame it lets a mouse release restart a paused
 * timer, opens the result window when time runs out, and starts a level-up once the score reaches
 * the current threshold. A level-up is a chain of iTween callbacks: LevelUp freezes play and
 * slides the board away, LevelUp_flow2 rebuilds the board, raises the level and timer speed and
 * sets the next threshold, and LevelUp_flow3 unfreezes the blocks but leaves the timer waiting for
 * a click.
 */
using UnityEngine;
using System.Collections;

public class ClassicModeManager : GameManager {

	public TextMesh levelLabel; // Textオブジェクト割り当て
	public UISprite ClearLogo;

    public int[] levelUpScore;
    public float levelUpAddTimerSpeed;
    public float maxTimerSpeed;

	// 次に上がるレベルのスコア
	int nextScore;
	// レベル
	int level = 1;

	void Start () {
		Init();
		InitLevel();
	}

	void Update () {
		UpdateTimer();
		UpdateBlockManager();
		UpdateLevel();
	}

	void UpdateBlockManager (){
		// 終わりに来たときゲームオーバーに変える
		if(timeGauge.restTime <= 0f && resultWindow.gameObject.activeSelf == false){

			resultWindow.Open();
			
			// Freezing the blocks also keeps UpdateTimer from restarting the timer after the game
			// ends.
			blockManager.stopFlag = true;
		}
	}
	
	void UpdateTimer () {
		if(timeGauge.stop && blockManager.stopFlag == false && Input.GetMouseButtonUp(0)){
			timeGauge.stop = false;
		}
	}

	// レベルの初期化
	void InitLevel(){
		// 次のレベルに上がる時のスコア
		nextScore = levelUpScore[0];
	}

	// レベルの更新
	void UpdateLevel(){
		if(nextScore <= score.currentValue){
			LevelUp();
		}
	}

	// LVを上げる
	// Tween利用
	void LevelUp(){
		// タイマーの一時停止
		timeGauge.stop = true;
		blockManager.stopFlag = true;
		// ブロックマネージャの上移動
		Hashtable hash = new Hashtable();
		hash.Add("oncompletetarget", gameObject);
        // iTween invokes this method by name on oncompletetarget when the 3-second slide ends, so
        // renaming LevelUp_flow2 silently breaks the chain.
        hash.Add("oncomplete", "LevelUp_flow2"); 
		hash.Add("time", 3);
		hash.Add("y", -800);
		hash.Add("islocal", true);
		iTween.MoveTo(blockManager.gameObject, hash);
		// クリアロゴの出現
		hash = new Hashtable();
		hash.Add("time", 1);
		hash.Add("y", 0);
		hash.Add("islocal", true);
		iTween.MoveTo(ClearLogo.gameObject, hash);
	}
	void LevelUp_flow2(){
		// ブロック整形
		blockManager.Init();
		level++;
		levelLabel.text = level.ToString(); // レベルを増やす

		timeGauge.speed += levelUpAddTimerSpeed; // 速さを増やす
		if (timeGauge.speed > maxTimerSpeed) {
			timeGauge.speed = maxTimerSpeed;
		}
		timeGauge.AddTime(timeGauge.maxTime);

        // Thresholds accumulate. With three entries, level 2 adds entry [1] and level 3 adds entry
        // [2]. Level 4 adds 10000 + (4-3)*1000 = 11000.
        if (level <= levelUpScore.Length) {      
		    nextScore += levelUpScore[level -1];
        } else {
            nextScore += 10000 + (level-levelUpScore.Length) * 1000;
        }

	      // ブロックマネージャの戻し
		Hashtable hash = new Hashtable();
		hash.Add("oncompletetarget", gameObject);
        hash.Add("oncomplete", "LevelUp_flow3");
		hash.Add("time", 2);
		hash.Add("y", 0);
		hash.Add("islocal", true);
		iTween.MoveTo(blockManager.gameObject, hash);
		// クリアロゴの退場
		hash = new Hashtable();
		hash.Add("time", 1.5f);
		hash.Add("y", 800);
		hash.Add("islocal", true);
		iTween.MoveTo(ClearLogo.gameObject, hash);

	}
    void LevelUp_flow3() {
        timeGauge.stop = true;
        blockManager.stopFlag = false;
    }
}
