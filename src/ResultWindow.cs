/*
 * Drives the end-of-game popup. Open activates the popup and its filter and starts fading in the
 * result logo, and Update raises the logo's alpha by elapsed seconds. Once the logo is opaque,
 * ResultFadeFinish shows the final score, optionally records it in the rankings and opens the
 * inner window.
 */
using UnityEngine;


// ポップアップのみの制御を全て行うオブジェクト
public class ResultWindow : MonoBehaviour {

	// スコアインスタンス
	public Score score;
	// スコア表示ラベル
	public TextMesh scoreLabel;
	// リザルトロゴ
	public UISprite resultLogo;
	public bool resultLogoFade;

	// ランキングにスコアを送るかどうか
	public bool rankingSendFlag;

	public Window window;
	
	public GameObject Filter;

    public TouchMessage retryButton;
    public UISprite retryLogo;

	// Awake
	void Awake () {
		Init();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(resultLogoFade){
			resultLogo.alpha += Time.deltaTime;
			if(resultLogo.color.a >= 1f){
				resultLogoFade = false;
				ResultFadeFinish();
			}
		}
	}

	// 初期化
	public void Init(){
		// Hides the popup and its filter; since Awake calls this, the popup starts out inactive.
		if(gameObject.activeSelf){
			gameObject.SetActive(false);
			Filter.gameObject.SetActive(false);
		}
			resultLogo.alpha = 0f;
			resultLogoFade = false;
		window.Init();
	}

	// 開く
	public void Open(){
		// A fade already in progress means the popup is opening, so repeated calls are ignored.
		if(resultLogoFade){
			return;
		}
		resultLogoFade = true;
		if(gameObject.activeSelf == false){
			gameObject.SetActive(true);
			Filter.gameObject.SetActive(true);
		}

		// 広告表示
		ObveZa.Android.MetapsManager.Instance.Show();
	}

	void ResultFadeFinish(){
		// スコア更新
		scoreLabel.text = score.currentValue.ToString();
		
		// ランキングにスコアを送る    
		if(rankingSendFlag){

			// ローカルランキングは必ず送る
        	RankingManager.SaveLocalScore(RankingManager.LoadName(), score.currentValue.ToString(), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.country);
		
			// サーバーランキングも送る   
			RankingManager.RegistScoreServer(RankingManager.LoadName(), score.currentValue, 0);
		}

		// ウィンドウを開きリザルトを見せる
		window.Open();
	}
}
