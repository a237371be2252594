/*
 * Stores the last instance to run Awake in a static field for global lookup.
 */
using UnityEngine;

public class UnityObjectSingleton : MonoBehaviour 
{
	private static Object instance;
		
	public static Object GetInstance ()
	{
		// Null until some instance's Awake has run.
		return instance;
	}
	
	void Awake ()
	{
		instance = this;
	}
}
