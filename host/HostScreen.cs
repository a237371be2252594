// The screen as text: the scene, the board, texts, windows, the native dialog, and the device, server and
// Debug lines since the last screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class HostScreen
{
	// The ranking server stand-in, if the host started one; its new posts are shown.
	public static RankingServer server;
	/// <summary>
	/// Index of the first server post not yet printed; Render prints from here to the end of
	/// server.scores and moves it along, so each post is shown once.
	/// </summary>
	static int serverSeen;

	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	/// <summary>
	/// Private fields read by reflection; if one of these names does not match a field, GetField
	/// gives null and Board throws at GetValue.
	/// </summary>
	static readonly FieldInfo plateLife = typeof (Block).GetField ("plateLife", Private);
	static readonly FieldInfo catchBlock = typeof (BlockManager).GetField ("catchBlock", Private);
	static readonly FieldInfo hintA = typeof (BlockManager).GetField ("hintBlockA", Private);
	static readonly FieldInfo hintB = typeof (BlockManager).GetField ("hintBlockB", Private);
	static readonly FieldInfo hintTimer = typeof (BlockManager).GetField ("hintTimer", Private);
	/// <summary>
	/// Indexed by the block's type as an int, so the letters must follow the order of Block's type
	/// enum.
	/// </summary>
	static readonly string typeLetters = "NLSTBC";

	static IEnumerable<T> Active<T> () where T : Component
	{
		// ToList takes a copy, so the list may change while callers are still consuming the lazily
		// yielded components; null and inactive objects are skipped.
		foreach (GameObject go in PlayerLoop.objects.ToList ()) {
			if (go != null && go.activeInHierarchy) {
				T c = go.GetComponent<T> ();
				if (c != null) {
					yield return c;
				}
			}
		}
	}

	static bool InParent<T> (Transform t) where T : Component
	{
		// Starts at t itself, so a component on t counts as well as one on any ancestor.
		for (; t != null; t = t.parent) {
			if (t.GetComponent<T> () != null) {
				return true;
			}
		}
		return false;
	}

	static string F (float f, string format = "0.##")
	{
		return f.ToString (format, CultureInfo.InvariantCulture);
	}

	public static string Render ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append ("== scene " + Application.loadedLevelName);
		if (Global.scene != null) {
			sb.Append (" (SceneManager: " + Global.scene.scene + ")");
		}
		if (SceneManager2.instance != null && SceneManager2.instance.fadeSprite != null && SceneManager2.instance.fadeSprite.color.a > 0f) {
			sb.Append (" fade " + F (SceneManager2.instance.fadeSprite.color.a));
		}
		foreach (LoadManager load in Active<LoadManager> ()) {
			if (load.background.enabled) {
				sb.Append (" load-fade " + F (load.background.color.a));
			}
		}
		sb.AppendLine ();

		foreach (Camera cam in Active<Camera> ()) {
			Rect r = cam.rect;
			sb.AppendLine ("camera " + cam.name + " size " + F (cam.orthographicSize) + " rect " + F (r.x) + "," + F (r.y) + "," + F (r.width) + "," + F (r.height));
		}
		foreach (BlockManager bm in Active<BlockManager> ()) {
			Board (sb, bm);
		}
		foreach (TimeGauge gauge in Active<TimeGauge> ()) {
			sb.AppendLine ("time " + F (gauge.restTime, "0.0") + "/" + F (gauge.maxTime) + " speed " + F (gauge.speed) + (gauge.stop ? " stopped" : " running"));
		}
		StageIcons (sb);
		Ranking (sb);

		foreach (TextMesh t in Active<TextMesh> ()) {
			Transform p = t.transform.parent;
			// Texts on a ranking row are left out because Ranking has already printed them as one
			// line per row.
			if (p == null || p.GetComponent<RankingIndex> () == null) {
				sb.AppendLine ("  " + t.name + ": " + t.text);
			}
		}
		// UI sprites on screen and not transparent (the ranking rows' and stage icons' are shown above).
		Camera view = Active<Camera> ().FirstOrDefault ();
		List<string> sprites = new List<string> ();
		foreach (UISprite s in Active<UISprite> ()) {
			// With no camera every sprite counts as on screen; otherwise the sprite's position
			// must fall within the screen in pixels, origin bottom left.
			Vector3 p = view == null ? Vector3.zero : view.WorldToScreenPoint (s.transform.position);
			bool onScreen = view == null || (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height);
			if (s.enabled && s.alpha > 0f && onScreen && !InParent<RankingIndex> (s.transform) && !InParent<StageIcon> (s.transform)) {
				sprites.Add (s.name + "(" + s.spriteName + (s.alpha < 1f ? " " + F (s.alpha) : "") + ")");
			}
		}
		Line (sb, "sprites:", sprites);
		foreach (BreathMove b in Active<BreathMove> ()) {
			Transform tr = b.transform;
			sb.AppendLine ("breath " + b.name + ": pos " + F (tr.localPosition.x, "0.0") + "," + F (tr.localPosition.y, "0.0") + " scale " + F (tr.localScale.x, "0.000") + " rot " + F (tr.localEulerAngles.z, "0.0"));
		}
		Line (sb, "buttons:", Active<TouchMessage> ().Where (m => m.GetComponent<StageIcon> () == null).Select (m => m.name));
		// A window counts as open only once its y scale is above 0.99, so one still tweening open
		// or closed is not listed.
		Line (sb, "open windows:", Active<Window> ().Where (w => w.transform.localScale.y > 0.99f).Select (w => w.name));

		string[] d = AndroidDevice.dialog;
		if (d != null) {
			// Reads entries 0, 1, 2, 5 and 8, so the dialog array needs at least nine.
			sb.AppendLine ("dialog: " + d [0] + " | " + d [1] + " | positive [" + d [2] + "] neutral [" + d [5] + "] negative [" + d [8] + "]");
		}
		foreach (string call in AndroidDevice.calls) {
			sb.AppendLine ("device: " + call);
		}
		// Cleared after printing, so each device call is shown on one screen only; the same holds
		// for server posts and log lines below.
		AndroidDevice.calls.Clear ();
		if (server != null) {
			// The lock keeps out any code that changes the list under the same lock while it is
			// read.
			lock (server.scores) {
				for (; serverSeen < server.scores.Count; serverSeen++) {
					sb.AppendLine ("server: " + string.Join (" ", server.scores [serverSeen].Select (p => p.Key + "=" + p.Value)));
				}
			}
		}
		lock (UnityEngine.Debug.lines) {
			foreach (string line in UnityEngine.Debug.lines) {
				sb.AppendLine ("log: " + line);
			}
			// Cleared inside the lock, so a line added under the same lock cannot slip in between
			// printing and clearing and be lost.
			UnityEngine.Debug.lines.Clear ();
		}
		// Drops the newline left by the last AppendLine, so the caller's WriteLine adds no blank
		// line.
		return sb.ToString ().TrimEnd ('\n', '\r');
	}

	static void Line (StringBuilder sb, string label, IEnumerable<string> items)
	{
		List<string> list = items.ToList ();
		// An empty list prints nothing, not even the label.
		if (list.Count > 0) {
			sb.AppendLine (label + " " + string.Join (" ", list));
		}
	}

	// Each cell: colour number, type letter (N L S T B C; lower case while swapping or falling), plate life,
	// '*' when hidden.
	static void Board (StringBuilder sb, BlockManager bm)
	{
		// Returns with nothing printed until the board and its camera exist.
		if (bm.blocks == null || bm.blocks [0, 0] == null || bm.eyeCamera == null) {
			return;
		}
		Camera cam = bm.eyeCamera;
		sb.Append ("board" + (bm.stopFlag ? " (stopped)" : "") + "  combo " + bm.comboCount);
		if (bm.plateTotal > 0) {
			sb.Append ("  plates " + bm.plateTotal);
		}
		sb.Append ("  clear a/b/c " + bm.clearBlockATotal + "/" + bm.clearBlockBTotal + "/" + bm.clearBlockCTotal);
		Block caught = (Block)catchBlock.GetValue (bm), a = (Block)hintA.GetValue (bm), b = (Block)hintB.GetValue (bm);
		if (caught != null) {
			sb.Append ("  caught " + Cell (caught));
		}
		// The hint shows only while play runs and after hintTimer has reached hintTime; b is read
		// as set whenever a is.
		if (a != null && !bm.stopFlag && (float)hintTimer.GetValue (bm) >= bm.hintTime) {
			sb.Append ("  hint " + Cell (a) + "-" + Cell (b));
		}
		sb.AppendLine ();
		sb.Append ("  y\\x");
		for (int x = 0; x < bm.blockTotalX; x++) {
			// Column headers are the screen x of each row-0 block and row labels the screen y of
			// each column-0 block, so positions can be typed straight into click and drag; a block
			// at world x -280 under a full-screen camera on a 720-pixel-wide screen prints as 80.
			sb.Append (F (cam.WorldToScreenPoint (bm.blocks [0, x].transform.position).x, "0").PadLeft (3).PadRight (5));
		}
		sb.AppendLine ();
		for (int y = 0; y < bm.blockTotalY; y++) {
			sb.Append (F (cam.WorldToScreenPoint (bm.blocks [y, 0].transform.position).y, "0").PadLeft (5));
			for (int x = 0; x < bm.blockTotalX; x++) {
				Block c = bm.blocks [y, x];
				int life = (int)plateLife.GetValue (c);
				char type = typeLetters [(int)c.type];
				// Example: colour 2, type index 1, status Wait, plate life 3 and hidden gives "
				// 2L3*"; the same block out of Wait status with no plate and not hidden gives " 2l
				// ".
				sb.Append (" " + c.blockColor + (c.status == Block.Status.Wait ? type : char.ToLower (type)) + (life > 0 ? life.ToString () : " ") + (c.hideFlag ? "*" : " "));
			}
			sb.AppendLine ();
		}
	}

	// A block as its screen position, e.g. (360,640).
	static string Cell (Block b)
	{
		Vector3 p = b.blockManager.eyeCamera.WorldToScreenPoint (b.transform.position);
		return "(" + F (p.x, "0") + "," + F (p.y, "0") + ")";
	}

	static void StageIcons (StringBuilder sb)
	{
		List<string> icons = new List<string> ();
		foreach (StageIcon icon in Active<StageIcon> ()) {
			// A star counts as earned when its object is active and shows "star_1".
			int stars = new[] { icon.star1, icon.star2, icon.star3 }.Count (s => s.gameObject.activeSelf && s.spriteName == "star_1");
			// Takes the last character of each active digit sprite in num3, num2, num1 order: with
			// num3 inactive, num2 "num_1" and num1 "num_2" this gives "12".
			string digits = string.Concat (new[] { icon.num3, icon.num2, icon.num1 }.Where (n => n.gameObject.activeSelf).Select (n => n.spriteName.Substring (n.spriteName.Length - 1)));
			icons.Add (icon.name + " [" + digits + "] " + (icon.lockIcon.activeSelf ? "locked" : "open, stars " + stars));
		}
		// Three icons per line.
		for (int i = 0; i < icons.Count; i += 3) {
			sb.AppendLine (string.Join ("   ", icons.Skip (i).Take (3)));
		}
	}

	static void Ranking (StringBuilder sb)
	{
		int shown = 0, rows = 0;
		foreach (RankingIndex r in Active<RankingIndex> ()) {
			rows++;
			// Rows with no rank number are counted as empty rather than printed.
			if (!string.IsNullOrEmpty (r.number.text)) {
				sb.AppendLine ("rank " + r.number.text + ": " + r.name.text + " | " + r.point.text + " | " + r.date.text + " | " + r.country.text + " | flag " + r.flag.spriteName);
				shown++;
			}
		}
		if (rows > 0 && shown < rows) {
			sb.AppendLine ("ranking: " + (rows - shown) + " empty rows");
		}
	}
}
