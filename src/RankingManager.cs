using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Local ranking kept in PlayerPrefs (one entry a line: name, score, date, country, tab-separated,
/// best first) and scores sent to the ranking server. The component fills the ranking screen's rows.
/// </summary>
public class RankingManager : MonoBehaviour {

	// ローカルランキングの件数
	public const int RANKING_MAX = 10;

	// ランキングサーバーのURL（設定）
	public static string serverUrl;

	private const string NameSaveName = "Ranking_Name";
	private const string LocalRankingSaveName = "Ranking_Local";

	// ランキングの行
	public List<RankingIndex> rankingIndex;

	void OnEnable () {
		List<string[]> ranking = LoadLocalScore ();

		for (int i = 0; i < rankingIndex.Count; i++) {
			// 記録のない行は空にする
			string[] entry = i < ranking.Count ? ranking [i] : new string[] { "", "", "", "" };
			rankingIndex [i].number.text = i < ranking.Count ? (i + 1).ToString () : "";
			rankingIndex [i].name.text = entry [0];
			rankingIndex [i].point.text = entry [1];
			rankingIndex [i].date.text = entry [2];
			rankingIndex [i].country.text = entry [3];
			rankingIndex [i].flag.spriteName = entry [3];
		}
	}

	// 保存された名前
	public static string LoadName () {
		return PlayerPrefs.GetString (NameSaveName, "Player");
	}

	// ローカルランキング（name, score, date, country）
	static List<string[]> LoadLocalScore () {
		List<string[]> ranking = new List<string[]> ();
		// The trailing newline leaves an empty last piece, which the check below drops; an unset
		// key gives no entries.
		string[] lines = PlayerPrefs.GetString (LocalRankingSaveName, "").Split ('\n');
		for (int i = 0; i < lines.Length; i++) {
			if (lines [i] != "") {
				ranking.Add (lines [i].Split ('\t'));
			}
		}
		return ranking;
	}

	// ローカルランキングに追加（同点は先の記録が上）
	public static void SaveLocalScore (string name, string score, string date, string country) {
		List<string[]> ranking = LoadLocalScore ();

		int rank = 0;
		// The new entry goes after every score at least as high, so 100 inserted into 120, 100, 90
		// lands at index 2. A score that is not an integer throws FormatException.
		while (rank < ranking.Count && int.Parse (ranking [rank] [1]) >= int.Parse (score)) {
			rank++;
		}
		ranking.Insert (rank, new string[] { name, score, date, country });
		if (ranking.Count > RANKING_MAX) {
			// One insert makes at most eleven entries, so one removal keeps ten.
			ranking.RemoveAt (RANKING_MAX);
		}

		string str = "";
		for (int i = 0; i < ranking.Count; i++) {
			// Fields must hold no tab or newline, because those are the separators on load.
			str += string.Join ("\t", ranking [i]) + "\n";
		}
		PlayerPrefs.SetString (LocalRankingSaveName, str);
		PlayerPrefs.Save ();
	}

	// サーバーランキングに送る
	public static void RegistScoreServer (string name, int score, int type) {
		Global.mono.StartCoroutine (RegistScoreServerCoroutine (name, score, type));
	}

	static IEnumerator RegistScoreServerCoroutine (string name, int score, int type) {
		WWWForm form = new WWWForm ();
		form.AddField ("name", name);
		form.AddField ("score", score);
		form.AddField ("type", type);

		WWW www = new WWW (serverUrl, form);
		yield return www;

		if (www.error != null) {
			Debug.LogError ("RegistScoreServer: " + www.error);
		}
	}
}
