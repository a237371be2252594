/*
 * Constant device key and country code strings kept in one place.
 */
using UnityEngine;

public class Test {
	public const string DEVICE_ID = "123456";			//	デバイスキー
	public const string COUNTRY = "JP";						//	国
}
