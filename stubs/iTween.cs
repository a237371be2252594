// Stand-in for the iTween plug-in: MoveTo, ScaleTo, RotateTo and ScaleFrom over game time, with the keys and EaseTypes src uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeInOutCubic, easeInBack, easeOutExpo }

	enum Kind { Move, Scale, Rotate }

	class Tween
	{
		public GameObject target;
		public Kind kind;
		public bool from;
		public Hashtable args;	// a copy of the caller's table, to tell a repeated call
		public Vector3 start, end;
		public float time, elapsed;
		public EaseType ease;
	}

	static readonly List<Tween> tweens = new List<Tween> ();

	static iTween ()
	{
		PlayerLoop.onFrame += OnFrame;
	}

	public static void MoveTo (GameObject target, Hashtable args) { Begin (target, args, Kind.Move, false); }
	public static void ScaleTo (GameObject target, Hashtable args) { Begin (target, args, Kind.Scale, false); }
	public static void RotateTo (GameObject target, Hashtable args) { Begin (target, args, Kind.Rotate, false); }
	// Starts at the given values and goes back to the current scale.
	public static void ScaleFrom (GameObject target, Hashtable args) { Begin (target, args, Kind.Scale, true); }

	static void Begin (GameObject target, Hashtable args, Kind kind, bool from)
	{
		Hashtable copy = new Hashtable (args);
		Tween running = tweens.Find (t => ReferenceEquals (t.target, target) && t.kind == kind);
		if (running != null) {
			if (running.from == from && Same (running.args, copy)) {
				return;	// the same call again while it runs: dropped
			}
			tweens.Remove (running);
		}

		Tween tween = new Tween ();
		tween.target = target;
		tween.kind = kind;
		tween.from = from;
		tween.args = copy;
		tween.time = Number (copy ["time"]);
		tween.ease = copy.ContainsKey ("easetype") ? (EaseType)copy ["easetype"] : EaseType.easeOutExpo;

		Vector3 current = Get (tween);
		Vector3 given = new Vector3 (Axis (copy, "x", current.x), Axis (copy, "y", current.y), Axis (copy, "z", current.z));
		if (kind == Kind.Rotate) {
			// Turns the short way round to each given angle.
			given = new Vector3 (current.x + DeltaAngle (current.x, given.x), current.y + DeltaAngle (current.y, given.y),
				current.z + DeltaAngle (current.z, given.z));
		}
		tween.start = from ? given : current;
		tween.end = from ? current : given;
		if (from) {
			Set (tween, given);
		}
		tweens.Add (tween);
	}

	static void OnFrame (float deltaTime)
	{
		foreach (Tween tween in tweens.ToArray ()) {
			if (!tweens.Contains (tween)) {
				continue;	// replaced by an oncomplete earlier in this frame
			}
			if (tween.target == null) {
				tweens.Remove (tween);	// destroyed: the tween goes with it
				continue;
			}
			tween.elapsed += deltaTime;
			bool finished = tween.elapsed >= tween.time - 0.0001f;
			float k = finished ? 1f : Ease (tween.ease, tween.elapsed / tween.time);
			Set (tween, finished ? tween.end : tween.start + (tween.end - tween.start) * k);
			if (finished) {
				tweens.Remove (tween);
				Complete (tween);
			}
		}
	}

	// oncomplete goes to oncompletetarget, or to the tweened object when no target is given.
	static void Complete (Tween tween)
	{
		if (tween.args ["oncomplete"] is string method) {
			((GameObject)tween.args ["oncompletetarget"] ?? tween.target).SendMessage (method);
		}
	}

	// Every caller tweens local values (islocal true).
	static Vector3 Get (Tween tween)
	{
		Transform t = tween.target.transform;
		switch (tween.kind) {
		case Kind.Move: return t.localPosition;
		case Kind.Scale: return t.localScale;
		default: return t.localEulerAngles;
		}
	}

	static void Set (Tween tween, Vector3 value)
	{
		Transform t = tween.target.transform;
		switch (tween.kind) {
		case Kind.Move: t.localPosition = value; break;
		case Kind.Scale: t.localScale = value; break;
		default: t.localEulerAngles = value; break;
		}
	}

	static float Ease (EaseType ease, float t)
	{
		switch (ease) {
		case EaseType.easeInOutCubic:
			return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow (2f - 2f * t, 3) / 2f;
		case EaseType.easeInBack:
			const float s = 1.70158f;
			return t * t * ((s + 1f) * t - s);
		case EaseType.easeOutExpo:
			return 1f - (float)Math.Pow (2, -10 * t);
		default:
			return t;
		}
	}

	static float DeltaAngle (float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	static float Axis (Hashtable args, string key, float current)
	{
		return args.ContainsKey (key) ? Number (args [key]) : current;
	}

	static float Number (object value)
	{
		return Convert.ToSingle (value, CultureInfo.InvariantCulture);
	}

	static bool Same (Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) {
			return false;
		}
		foreach (DictionaryEntry e in a) {
			if (!b.ContainsKey (e.Key) || !Equals (e.Value, b [e.Key])) {
				return false;
			}
		}
		return true;
	}
}
