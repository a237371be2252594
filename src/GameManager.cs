/*
 * Shared base for the game modes. Init resets the board, windows and logos, registers the scoring
 * callback with the block manager, and copies the special-block settings into Block's static
 * fields. Each block release then adds score, time and an effect, and an app pause freezes play
 * and opens the menu.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	// ブロックマネージャ割り当て
	public BlockManager blockManager;
	// リザルトウィンドウ割り当て
	public ResultWindow resultWindow;
	// リザルトロゴのスプライト
	public UISprite resultLogo;
	// クリアロゴのスプライト
	public UISprite clearLogo;
	// ゲームオーバーロゴのスプライト
	public UISprite gameOverLogo;
	// メニューウィンドウ割り当て
	public Window menuWindow;

	// Stop時間保存用
	bool timeStopTemp;

	// タイマーゲージ割り当て
	public TimeGauge timeGauge;
	// スコア割り当て
	public Score score;
	// エフェクト割り当て
	public Effect effect;
	// 爆発ブロック出現確率
	public int bombBlockProbability;
    // 時間ボーナス
    public float timeBonus = 0.175f;

    public int lineReleaseBlockProbability = 80;
    public int sameColorReleaseBlockProbability = 500;
    public int addTimeBlockProbability = 250;
    public float addTimeBlockBonus = 20;

	// Enable時
	void OnEnable () {
		Init();
	}

	void Start () {
		Init();
	}
	
	// 初期化
	protected void Init(){
		InitBlockManager();
		InitWindow();
		InitBlockReleaseBonus();
		InitSpecialBlock();
	}
	
	void Update () {
	}


	// ブロックマネージャ初期化
	void InitBlockManager(){
		blockManager.Init();
	}

	// ウィンドウ初期化
	void InitWindow(){
		// リザルトウィンドウ
		resultWindow.Init();
		// メニューウィンドウ
		menuWindow.Init();
		// リザルトロゴ
		if(resultLogo.gameObject.activeSelf == false){
			resultLogo.gameObject.SetActive(true);
		}
		// クリアロゴ
		if(clearLogo.gameObject.activeSelf == false){
			clearLogo.gameObject.SetActive(true);
		}
		// ゲームオーバーロゴ
		if(gameOverLogo.gameObject.activeSelf == false){
			gameOverLogo.gameObject.SetActive(true);
		}
		// The logos are activated but made fully transparent, so they exist for later fades
		// without being visible.
		resultLogo.alpha = 0f;
		clearLogo.alpha = 0f;
		gameOverLogo.alpha = 0f;
	}

	// 操作停止
	void Stop(){
		blockManager.stopFlag = true;
		// Remembers whether the timer was already stopped, so StopFinish restores that state
		// rather than always restarting it.
		timeStopTemp = timeGauge.stop;
		timeGauge.stop = true;
	}

	void StopFinish(){
		// 停止処理解除
		blockManager.stopFlag = false;
		timeGauge.stop = timeStopTemp;
	}

	// アプリがポーズに入るとき
	void OnApplicationPause () {
		// 時間表示がある場合
		if(timeGauge.restTime > 0f && timeGauge.stop == false){

			Stop();
			// メニューウィンドウ
			menuWindow.Open();
		}
	}
	
	void InitBlockReleaseBonus(){
		// Removing before adding keeps a single registration when Init runs again, as both
		// OnEnable and Start call it.
		blockManager.blockReleaseFuncs.Remove(BlockReleaseBonus);
		blockManager.blockReleaseFuncs.Add(BlockReleaseBonus);
		score.currentValue = 0;
		timeGauge.stop = true;
	}
	
	/// <summary>
	/// Score grows with the square of the released blocks times the combo. For example, 5 blocks at
	/// combo 2 give 5*5*2 = 50 points, and with the default bonus they add 5*0.175*2 = 1.75
	/// seconds.
	/// </summary>
	void BlockReleaseBonus(){
		// スコア蓄積
		score.currentValue += blockManager.releaseTotal * blockManager.releaseTotal * blockManager.comboCount;
		// 残り時間増加
		timeGauge.AddTime(blockManager.releaseTotal * timeBonus * blockManager.comboCount);
		// エフェクト
		effect.TweenEffect(blockManager.releaseTotal * blockManager.comboCount);
	}

	void InitSpecialBlock(){
		Block.lineReleaseBlockProbability = lineReleaseBlockProbability;
		Block.sameColorReleaseBlockProbability = sameColorReleaseBlockProbability;
		Block.bombBlockProbability = bombBlockProbability;
		Block.addTimeBlockProbability = addTimeBlockProbability;
		Block.addTimeBlockBonus = addTimeBlockBonus;
	}
}
