/*
 * Holds process-wide statics: Awake stores this component as the shared MonoBehaviour and reads
 * the country once through UserDataManager.
 */
using UnityEngine;

public class Global : MonoBehaviour {

	//////////////////////////
	//
	// Static
	//
	//////////////////////////

	public static MonoBehaviour mono;					//	MonoBehaviour

	public static SceneManager scene;

	public static string deviceId;		//	デバイスキー
	public static string country;		//	国

	void Awake ()
	{
		//	起動時に設定
		mono = this;
		country = UserDataManager.GetCountry ();
	}
}
