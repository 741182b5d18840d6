// Small working replacement for the iTween plug-in: tweens of position, rotation, scale and material alpha run
// over game time by a component on the target, written from the game's callers.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Rotate, Scale, Fade, PunchPosition, PunchRotation }
	enum Mode { To, From, By, Punch }

	Kind kind;
	Mode mode;
	Hashtable args;
	Vector3 from, to, applied;
	float fromAlpha, toAlpha;
	float time = 1f, wait, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop;
	Space space = Space.Self;
	bool begun, stopped, reverse;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, Mode.To, args); }
	public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, Kind.Move, Mode.From, args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.Move, Mode.By, args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, Mode.By, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, Mode.To, args); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, Kind.Fade, Mode.To, Hash("alpha", alpha, "time", time)); }
	public static void FadeFrom(GameObject target, float alpha, float time) { Launch(target, Kind.Fade, Mode.From, Hash("alpha", alpha, "time", time)); }
	public static void PunchPosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.PunchPosition, Mode.Punch, Hash("amount", amount, "time", time)); }
	public static void PunchRotation(GameObject target, Vector3 amount, float time) { PunchRotation(target, Hash("amount", amount, "time", time)); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, Kind.PunchRotation, Mode.Punch, args); }

	/// <summary>Stops every tween on the object (and its children when asked); they stop at once and are destroyed.</summary>
	public static void Stop(GameObject target) { Stop(target, false); }
	public static void Stop(GameObject target, bool includeChildren)
	{
		var tweens = includeChildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>();
		foreach (var t in tweens) t.Finish();
	}
	public static int Count(GameObject target) { return target.GetComponents<iTween>().Count(t => !t.stopped); }

	static void Launch(GameObject target, Kind kind, Mode mode, Hashtable args)
	{
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.mode = mode;
		t.args = (Hashtable)args.Clone();
		t.time = Number("time", t.time, args);
		t.wait = Number("delay", 0f, args);
		if (args["easetype"] != null) t.ease = args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
		if (args["looptype"] != null) t.loop = args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
		if (args["space"] is Space s) t.space = s;
		if (t.wait <= 0) t.Begin();
	}
	static float Number(string key, float fallback, Hashtable args) { return args[key] != null ? Convert.ToSingle(args[key]) : fallback; }
	// A vector from the given key, or from x, y and z over the fallback.
	Vector3 Vector(string key, Vector3 fallback)
	{
		if (args[key] is Vector3 v) return v;
		return new Vector3(Number("x", fallback.x, args), Number("y", fallback.y, args), Number("z", fallback.z, args));
	}

	// Start values are taken when the delay is over; an earlier To, From or By tween of the same kind on the object gives way.
	// By tweens take the change from "amount" or x, y, z (rotations in whole turns); punches take it in degrees or units.
	void Begin()
	{
		begun = true;
		if (mode != Mode.Punch)
			foreach (var other in GetComponents<iTween>())
				if (other != this && other.begun && !other.stopped && other.kind == kind && other.mode != Mode.Punch) other.Finish();
		switch (kind)
		{
			case Kind.Move: from = transform.position; to = mode == Mode.By ? Vector("amount", Vector3.zero) : Vector("position", from); break;
			case Kind.Rotate: to = Vector("amount", Vector3.zero) * 360f; break;
			case Kind.Scale: from = transform.localScale; to = Vector("scale", from); break;
			case Kind.Fade: fromAlpha = Alpha; toAlpha = Number("alpha", fromAlpha, args); break;
			default: to = Vector("amount", Vector3.zero); break;
		}
		if (mode == Mode.From)
		{
			(from, to) = (to, from);
			(fromAlpha, toAlpha) = (toAlpha, fromAlpha);
		}
		Apply(0f);
	}

	void Update()
	{
		if (stopped) return;
		if (!begun)
		{
			wait -= Time.deltaTime;
			if (wait > 0) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		if (elapsed < time) { Apply(elapsed / time); return; }
		Apply(1f);
		if (loop == LoopType.none)
		{
			var message = args["oncomplete"] as string;
			Finish();
			if (!string.IsNullOrEmpty(message)) gameObject.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			return;
		}
		// A loop starts again from the start values; a ping-pong runs back the other way.
		elapsed = 0;
		if (loop == LoopType.pingPong) reverse = !reverse;
		else Apply(0f);
	}

	void Finish()
	{
		stopped = true;
		Destroy(this);
	}

	// Sets the target at fraction p of the tween: To and From set values, By and Punch add the change since the last frame.
	void Apply(float p)
	{
		if (reverse) p = 1f - p;
		float e = mode == Mode.Punch ? Punch(p) : Ease(ease, p);
		switch (kind)
		{
			case Kind.Move:
				if (mode == Mode.By) Add(to * e, d => transform.Translate(d, space));
				else transform.position = Vector3.LerpUnclamped(from, to, e);
				break;
			case Kind.Rotate: Add(to * e, d => transform.Rotate(d, space)); break;
			case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(from, to, e); break;
			case Kind.Fade: Alpha = Mathf.LerpUnclamped(fromAlpha, toAlpha, e); break;
			case Kind.PunchPosition: Add(to * e, d => transform.Translate(d, space)); break;
			case Kind.PunchRotation: Add(to * e, d => transform.Rotate(d, space)); break;
		}
	}
	void Add(Vector3 total, Action<Vector3> step)
	{
		step(total - applied);
		applied = total;
	}

	// The alpha of the materials of the object's renderers and its children's.
	float Alpha
	{
		get { var r = GetComponentsInChildren<Renderer>(true).FirstOrDefault(x => x.material != null); return r != null ? r.material.color.a : 1f; }
		set
		{
			foreach (var r in GetComponentsInChildren<Renderer>(true))
				if (r.material != null) { var c = r.material.color; c.a = value; r.material.color = c; }
		}
	}

	// A shake that swings three times toward the amount and back, dying away to nothing at the end.
	static float Punch(float p) { return Mathf.Sin(p * Mathf.PI * 6f) * (1f - p); }
	static float Ease(EaseType type, float p)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return p * p;
			case EaseType.easeOutQuad: return p * (2f - p);
			case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case EaseType.easeInSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(p * Mathf.PI)) / 2f;
			case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
			default: return p;
		}
	}
}
