using UnityEngine;

/// <summary>
/// Shared static references visible from any scene.
/// </summary>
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
}
