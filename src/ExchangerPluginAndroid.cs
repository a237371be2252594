/*
 * Bridges a Unity scene to an Android Java wrapper class through AndroidJavaClass. Static methods
 * forward start, show and dismiss requests as static Java calls, and the Java side reports back by
 * sending messages to this component's GameObject by name. Awake registers that name as the
 * handler. Each listener method logs the call, turns the string cause into an int and raises the
 * matching static event, and the finish-screen failure path can also quit the application.
 */
using UnityEngine;
using System;
using System.Linq;

public class ExchangerPluginAndroid : MonoBehaviour
{
	public static event Action onStartWaiting;
	public static event Action onShow;
	public static event Action<int> onShowNotPossible;
	public static event Action<int> onDismiss;

	public class PreludeConfig
	{
		public string Orientation = string.Empty;
		public string Position = string.Empty ;
		public int IconNumber;
		public int IconSize;

		private const string JsonKeyOrientation = "'orientation'";
		private const string JsonKeyPosition    = "'position'";
		private const string JsonKeyIconSize    = "'size'";
		private const string JsonKeyIconNumber  = "'number'";
		public const string OrientationHorizontal = "'horizontal'";
		public const string OrientationVertical   = "'vertical'";
		public const string PositionTop         = "'top'";
		public const string PositionBottom      = "'bottom'";
		public const string PositionLeft        = "'left'";
		public const string PositionRight       = "'right'";
		public const string PositionTopLeft     = "'top-left'";
		public const string PositionTopRight    = "'top-right'";
		public const string PositionBottomLeft  = "'bottom-left'";
		public const string PositionBottomRight = "'bottom-right'";

		/// <summary>
		/// Builds an object literal with single-quoted keys and values; for example, Orientation
		/// "'vertical'" with IconNumber 4 gives {'orientation':'vertical', 'number':4}. Strings
		/// outside the allowed constants and zero ints are skipped.
		/// </summary>
		public string ConvertToJSON ()
		{
			string result = string.Empty;
			// Both string fields start as string.Empty, not null, so a fresh config passes this
			// test and yields "{}". The empty string comes back only when both strings are null
			// and both ints are zero.
			if (Orientation != null || Position != null || IconNumber != 0 || IconSize != 0)
			{
				result += "{";
				if (Orientation != null)
				{
					if (Orientation.Equals (OrientationHorizontal) || Orientation.Equals (OrientationVertical)) {
						result += (JsonKeyOrientation + ":" + Orientation);
					}
				}
				if (Position != null)
				{
					string[] available_positions = {
						PositionTop, PositionBottom, PositionLeft, PositionRight,
						PositionTopLeft, PositionTopRight, PositionBottomLeft, PositionBottomRight};
					if (available_positions.Contains (Position)) {
						// A length above 1 means an entry already follows the "{", so ", " is
						// placed only between entries.
						result += (result.Length > 1 ? ", " : string.Empty) + (JsonKeyPosition + ":" + Position);
					}
				}
				if (IconNumber != 0) {
					result += (result.Length > 1 ? ", " : string.Empty) + (JsonKeyIconNumber + ":" + IconNumber);
				}
				if (IconSize != 0) {
					result += (result.Length > 1 ? ", " : string.Empty) + (JsonKeyIconSize + ":" + IconSize);
				}
				result += "}";
			}
			return result;
		}
	}

	public const int OrientationAuto = 1;
	public const int OrientationPortrait = 2;
	public const int OrientationLandscape = 3;
	public const int ShowErrorNoApplication = 0;
	public const int ShowErrorGUI = 1;
	public const int ShowNoticeAppliAllInstalled = 2;
	public const int ShowNoticeNotLoaded = 3;
	public const int DismissBackButton = 0;
	public const int DismissCloseButton = 1;
	public const int DismissFinishButton = 2;
	public const int DismissOutside = 3;
	public const int DismissOpenUrl = 4;
	public const int DismissDownload = 5;
	
	private static AndroidJavaClass exchanger;
	/// <summary>
	/// Consulted only on the finish-screen failure path, to decide whether the application quits.
	/// </summary>
	public static Func<int, bool> isQuitOnShowNotPossible;

	/// <summary>
	/// Creates the Java class on first access and reuses the cached instance afterwards.
	/// </summary>
	static AndroidJavaClass Exchanger {
		get {
			if (exchanger == null) {
				Debug.Log ("EXCHANGER_UNITY Loading Exchanger Unity wrapper");
				exchanger = new AndroidJavaClass ("com.metaps.UnityWrapper");
			}
			return exchanger;
		}
	}

	void Awake () {
		// Renaming the object to the class name gives the Java side a fixed message target, which
		// is then registered as the handler.
		this.gameObject.name = GetType ().ToString ();
		SetCallbackHandler (this.gameObject.name); 
		Debug.Log ("EXCHANGER_UNITY Wrapper sends message to " + this.gameObject.name);
		// Keeps the message receiver alive across scene loads, so callbacks still find it by name.
		DontDestroyOnLoad (this);
	}

	private static void SetCallbackHandler (string handlerName)
	{
		Exchanger.CallStatic ("setHandlerName", handlerName);
	}

	public static void Start (string applicationCode, int orientation, bool testMode)
	{
		Exchanger.CallStatic ("start", applicationCode, orientation, testMode);
	}
	
	public static void ShowFullScreen(bool useListener, bool noWait)
	{
		Exchanger.CallStatic ("showFullScreen", useListener, noWait);
	}
	
	public static void ShowFinishScreen(bool useListener, bool noWait)
	{
		Exchanger.CallStatic ("showFinishScreen", useListener, noWait);
	}

	public static void ShowPrelude(bool useListener, PreludeConfig config)
	{
		// A null config sends a null string to showPrelude instead of "{}".
		string config_string = null;
		if (config != null) {
			config_string = config.ConvertToJSON();
		}
		Exchanger.CallStatic ("showPrelude", useListener, config_string);
	}

	public static void DismissPrelude()
	{
		Exchanger.CallStatic ("dismissPrelude");
	}

	public void ExchangerListenerOnStartWaiting() {
		Debug.Log ("EXCHANGER_UNITY Wrapper called onStartWaiting");
		if (onStartWaiting != null) {
			onStartWaiting();
		}
	}
	
	public void ExchangerListenerOnShow() {
		Debug.Log ("EXCHANGER_UNITY Wrapper called onShow");
		if (onShow != null) {
			onShow();
		}
	}
	
	public void ExchangerListenerOnShowNotPossible(string cause)
	{
		Debug.Log ("EXCHANGER_UNITY Wrapper called onShowNotPossible : cause [" + cause + "]");
		if (onShowNotPossible != null)
		{
			// Only the cause is read inside the try, so a subscriber's exception is not taken for
			// an unreadable cause.
			int value;
			// Only the cause is parsed inside the try, so an exception from a subscriber is not
			// mistaken for an unreadable cause.
			try {
				value = Convert.ToInt32 (cause);
			}
			catch {
				Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
				// An unparsable cause is reported to subscribers as ShowErrorNoApplication.
				value = ShowErrorNoApplication;
			}
			onShowNotPossible (value);
		}
	}

	public void ExchangerListenerOnShowNotPossibleOnFinish(string cause)
	{
		Debug.Log ("EXCHANGER_UNITY Wrapper called onShowNotPossible in finish context : cause [" + cause + "]");
		if (onShowNotPossible != null)
		{
			int value;
			try {
				value = Convert.ToInt32 (cause);
			}
			catch {
				Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
				// Same fallback as the non-finish path: an unreadable cause becomes
				// ShowErrorNoApplication.
				value = ShowErrorNoApplication;
			}
			onShowNotPossible (value);
		}

		// Quitting is the default, so the application quits when no decision callback is set. It
		// also quits when the cause does not parse or the callback throws, because the catch
		// leaves quit unchanged.
		bool quit = true;
		if (isQuitOnShowNotPossible != null)
		{
			try {
				// The callback receives the parsed cause; returning false keeps the application
				// running. This runs after the onShowNotPossible subscribers.
				quit = isQuitOnShowNotPossible (Convert.ToInt32 (cause));
			}
			catch {
				Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
			}
		}

		if (quit) {
			// Quitting happens only after subscribers and the decision callback have run.
			Application.Quit ();
		}
	}

	public void ExchangerListenerOnDismiss(string cause)
	{
		Debug.Log ("EXCHANGER_UNITY Wrapper called onDismiss : cause [" + cause + "]");
		if (onDismiss != null)
		{
			int value;
			try {
				value = Convert.ToInt32 (cause);
			}
			catch {
				// An unparsable dismiss cause is reported as DismissCloseButton.
				Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
				value = DismissCloseButton;
			}
			onDismiss (value);
		}
	}
}
