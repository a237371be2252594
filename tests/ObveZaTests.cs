// The maker's ObveZa pieces and the offer wall plug-in: ad placement, the exit dialog, the listener.
using System;
using System.Collections.Generic;
using ObveZa.Android.Ad;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the ad and offer wall pieces through the shared GameTest harness. Each test loads the
/// Title scene, changes fields on a component found there or sets a static hook, and advances
/// frames. It then checks the Android calls that AndroidDevice recorded, the debug log, the prelude
/// JSON or the loop's quit flag. The static event handlers are removed in a finally block, and the
/// constructor clears the quit delegate, so nothing carries over to the next test.
/// </summary>
public class ObveZaTests : GameTest
{
	/// <summary>
	/// Only the last true case places the icon, where Japanese mode meets a ja-JP culture; the
	/// empty id must also log its message.
	/// </summary>
	[Theory]
	[InlineData (false, false, "en-US", "ID", false)]   // not shown
	[InlineData (true, true, "en-US", "ID", false)]     // Japanese mode outside Japan
	[InlineData (true, true, "ja-JP", "ID", true)]      // Japanese mode in Japan
	[InlineData (true, false, "en-US", "", false)]      // no id
	public void TheIconAdIsPlacedOnlyWhenShownWithAnIdAndInJapaneseModeOnlyInJapan (bool show, bool japanese, string culture, string id, bool created)
	{
		Culture (culture);
		PlayerLoop.LoadFirst ("Title");
		DirectTapIconManager icons = Find<DirectTapIconManager> ();
		icons.isShow = show;
		icons.isJapanese = japanese;
		icons.id = id;
		// The fields are set after the scene has loaded, so this test relies on the manager
		// reading them during these 0.1 s of frames.
		PlayerLoop.Wait (0.1f);
		Assert.Equal (created, Called ("DirectTapIconManager.Create(ID, 60, 960, 660, 1080)"));
		Assert.Equal (created, Called ("DirectTapIconManager.Show()"));
		// The message is expected exactly when the id is empty, whatever show is set to.
		Assert.Equal (id == "", Debug.lines.Contains ("IDが設定されていません。"));
		NoExceptions ();
	}

	[Theory]
	[InlineData (true, "en-US", true, true, null, false)]
	[InlineData (true, "ja-JP", true, true, null, true)]
	[InlineData (false, "en-US", false, true, "Targetが指定されていません。", false)]
	[InlineData (false, "en-US", true, false, "Cameraが指定されていません。", false)]
	public void TheBannerNeedsATargetACameraAndInJapaneseModeJapan (bool japanese, string culture, bool target, bool camera, string log, bool created)
	{
		Culture (culture);
		PlayerLoop.LoadFirst ("Title");
		MediationManager banner = Find<MediationManager> ();
		banner.isJapanese = japanese;
		// A true flag keeps the reference the scene wired up, and false clears it, so each missing
		// piece can be checked on its own.
		banner.target = target ? banner.target : null;
		banner.camera = camera ? banner.camera : null;
		PlayerLoop.Wait (0.1f);
		Assert.Equal (created, Called ("MediationManager.Create(MEDIATION-0001, 0, 1180, 720, 1280)"));
		// Only the failing cases name a log line; the two target-and-camera cases check the Create
		// call alone.
		if (log != null) {
			Assert.Contains (log, Debug.lines);
		}
		NoExceptions ();
	}

	[Fact]
	public void RemovingTheIconTargetRemovesTheIconsOnce ()
	{
		Open ("Title");
		DirectTapIconTarget target = Find<DirectTapIconTarget> ();
		// With autoDestroy set, destroying the target should clear the icons, and Assert.Single
		// expects exactly one AllDestroy call.
		target.autoDestroy = true;
		UnityEngine.Object.Destroy (target.gameObject);
		PlayerLoop.Step ();
		Assert.Single (AndroidDevice.calls, c => c.EndsWith ("DirectTapIconManager.AllDestroy()"));
	}

	[Fact]
	public void InJapanTheExitDialogIsInJapanese ()
	{
		Culture ("ja-JP");
		Open ("Title");
		PlayerLoop.PressKey (KeyCode.Escape);
		PlayerLoop.Step ();
		string[] d = AndroidDevice.dialog;
		// Only slots 0, 2 and 8 of the recorded dialog array are compared; the others are not
		// checked.
		Assert.Equal (new[] { "終了しますか？", "はい", "いいえ" }, new[] { d [0], d [2], d [8] });
	}

	[Theory]
	[InlineData ("", "", 0, 0, "{}")]
	[InlineData ("'horizontal'", "'top'", 4, 2, "{'orientation':'horizontal', 'position':'top', 'number':4, 'size':2}")]
	[InlineData ("horizontal", "'bottom-left'", 0, 3, "{'position':'bottom-left', 'size':3}")]
	[InlineData (null, null, 0, 0, "")]
	public void ThePreludeConfigWritesOnlyKnownQuotedValues (string orientation, string position, int number, int size, string json)
	{
		// Empty strings and zeros are left out, and an unquoted value is dropped, as in the third
		// case. Null for both strings gives an empty string, not "{}".
		ExchangerPluginAndroid.PreludeConfig config = new ExchangerPluginAndroid.PreludeConfig ();
		config.Orientation = orientation;
		config.Position = position;
		config.IconNumber = number;
		config.IconSize = size;
		Assert.Equal (json, config.ConvertToJSON ());
	}

	[Fact]
	public void TheListenerPassesCausesOnAndReportsUnreadableOnesAsDefaults ()
	{
		Open ("Title");
		List<string> got = new List<string> ();
		Action shown = () => got.Add ("show");
		Action<int> notPossible = c => got.Add ("np" + c), dismissed = c => got.Add ("d" + c);
		ExchangerPluginAndroid.onShow += shown;
		ExchangerPluginAndroid.onShowNotPossible += notPossible;
		ExchangerPluginAndroid.onDismiss += dismissed;
		// The events are static, so the handlers are removed even if a SendMessage throws.
		try {
			GameObject listener = GameObject.Find ("ExchangerPluginAndroid");
			listener.SendMessage ("ExchangerListenerOnShow");
			listener.SendMessage ("ExchangerListenerOnShowNotPossible", "2");
			listener.SendMessage ("ExchangerListenerOnShowNotPossible", "x");
			listener.SendMessage ("ExchangerListenerOnDismiss", "4");
			listener.SendMessage ("ExchangerListenerOnDismiss", "abc");
		} finally {
			ExchangerPluginAndroid.onShow -= shown;
			ExchangerPluginAndroid.onShowNotPossible -= notPossible;
			ExchangerPluginAndroid.onDismiss -= dismissed;
		}
		// Unreadable causes fall back to a default for each event: "x" gives 0 for not-possible,
		// and "abc" gives 1 for dismiss.
		Assert.Equal (new[] { "show", "np2", "np0", "d4", "d1" }, got);
		ExchangerPluginAndroid.ShowPrelude (true, null);
		// ShowPrelude should be forwarded as the last recorded call, with null written out as
		// null.
		Assert.Equal ("com.metaps.UnityWrapper.showPrelude(true, null)", AndroidDevice.calls [AndroidDevice.calls.Count - 1]);
	}

	[Theory]
	[InlineData (0, "3", true)]    // no delegate
	[InlineData (1, "3", false)]   // the delegate says stay
	[InlineData (1, "x", true)]    // an unreadable cause
	[InlineData (2, "3", true)]    // a throwing delegate
	public void WhenTheFinishScreenCannotShowTheAppQuitsUnlessTheDelegateSaysNo (int rule, string cause, bool quits)
	{
		Open ("Title");
		// Rule 0 sets no delegate, rule 1 asks to stay, and rule 2 throws. Only case 1, with its
		// readable cause "3", expects the app to keep running.
		ExchangerPluginAndroid.isQuitOnShowNotPossible = rule == 0 ? null : rule == 1 ? c => false : c => throw new Exception ();
		GameObject.Find ("ExchangerPluginAndroid").SendMessage ("ExchangerListenerOnShowNotPossibleOnFinish", cause);
		Assert.Equal (quits, PlayerLoop.quitCalled);
	}
}
