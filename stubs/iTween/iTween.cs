// Stand-in for the iTween tweening library: MoveTo/RotateTo/ScaleTo/FadeTo run over frames as a component on the target; oncomplete is sent by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	private enum Kind { Move, Rotate, Scale, Fade }

	private static bool paused_;

	private Kind kind_;
	private float time_ = 1f;
	private float delay_;
	private float elapsed_;
	private bool linear_;
	private string loop_ = "none";
	private bool reverse_;
	private Vector3 from_, to_;
	private Vector3[] path_;
	private float fromAlpha_, toAlpha_;
	private string onComplete_;
	private GameObject onCompleteTarget_;
	private object onCompleteParams_;

	public static Hashtable Hash(params object[] args) {
		var table = new Hashtable();
		// Keys are lowercased, a trailing key with no value is dropped and a repeated key
		// overwrites the earlier one. In iTween, Hash logs an error and returns null for an odd
		// argument count, and Hashtable.Add throws on a duplicate key.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		var tween = Launch(target, args, Kind.Move);
		Vector3 start = target.transform.position;
		if (args.Contains("path")) {
			Vector3[] points = ToPoints(args["path"]);
			bool moveToPath = !args.Contains("movetopath") || (bool)args["movetopath"];
			if (moveToPath) {
				var withStart = new Vector3[points.Length + 1];
				withStart[0] = start;
				points.CopyTo(withStart, 1);
				points = withStart;
			}
			tween.path_ = ControlPoints(points);
		} else {
			tween.from_ = start;
			object pos = args["position"];
			tween.to_ = pos is Transform ? ((Transform)pos).position : (Vector3)pos;
		}
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		var tween = Launch(target, args, Kind.Rotate);
		tween.from_ = target.transform.eulerAngles;
		object rot = args["rotation"];
		tween.to_ = rot is Transform ? ((Transform)rot).eulerAngles : (Vector3)rot;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		var tween = Launch(target, Hash("time", time), Kind.Scale);
		tween.from_ = target.transform.localScale;
		tween.to_ = scale;
	}

	public static void FadeTo(GameObject target, Hashtable args) {
		var tween = Launch(target, args, Kind.Fade);
		Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
		tween.fromAlpha_ = renderers.Length > 0 ? renderers[0].material.color.a : 1f;
		tween.toAlpha_ = System.Convert.ToSingle(args["alpha"]);
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.enabled = false;
			Destroy(tween);
		}
	}

	public static void Pause() {
		paused_ = true;
	}

	public static void Resume() {
		paused_ = false;
	}

	public static Vector3 PointOnPath(Transform[] path, float percent) {
		return Interp(ControlPoints(ToPoints(path)), percent);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent) {
		return Interp(ControlPoints(path), percent);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent) {
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(Transform target, Transform[] path, float percent) {
		target.position = PointOnPath(path, percent);
	}

	public static void DrawPath(Transform[] path, Color color) {
		// Editor gizmo drawing: nothing is drawn here.
	}

	private static iTween Launch(GameObject target, Hashtable args, Kind kind) {
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (old.kind_ == kind) {
				old.enabled = false;
				Destroy(old);
			}
		}
		var tween = target.AddComponent<iTween>();
		tween.kind_ = kind;
		if (args.Contains("time")) tween.time_ = System.Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.delay_ = System.Convert.ToSingle(args["delay"]);
		tween.linear_ = "linear".Equals(args["easetype"] as string);
		if (args.Contains("looptype")) tween.loop_ = args["looptype"].ToString().ToLowerInvariant();
		tween.onComplete_ = args["oncomplete"] as string;
		tween.onCompleteTarget_ = (args["oncompletetarget"] as GameObject) ?? target;
		tween.onCompleteParams_ = args["oncompleteparams"];
		return tween;
	}

	public void Update() {
		if (paused_) return;
		if (delay_ > 0f) {
			delay_ -= Time.deltaTime;
			return;
		}
		elapsed_ += Time.deltaTime;
		float t = time_ <= 0f ? 1f : Mathf.Clamp01(elapsed_ / time_);
		Apply(reverse_ ? 1f - t : t);
		if (t < 1f) return;
		if (loop_ == "loop") {
			elapsed_ = 0f;
		} else if (loop_ == "pingpong") {
			elapsed_ = 0f;
			reverse_ = !reverse_;
		} else {
			enabled = false;
			Destroy(this);
			if (!string.IsNullOrEmpty(onComplete_) && onCompleteTarget_ != null) {
				if (onCompleteParams_ != null) {
					onCompleteTarget_.SendMessage(onComplete_, onCompleteParams_, SendMessageOptions.DontRequireReceiver);
				} else {
					onCompleteTarget_.SendMessage(onComplete_, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	private void Apply(float t) {
		// Any easetype except the string "linear" gives ease-out expo here: 1 - 2^(-10t), with an
		// exact 1 at t = 1. iTween also reads its other named curves and EaseType enum values.
		float e = linear_ ? t : (t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t));
		switch (kind_) {
		case Kind.Move:
			transform.position = path_ != null ? Interp(path_, e) : Vector3.LerpUnclamped(from_, to_, e);
			break;
		case Kind.Rotate:
			transform.eulerAngles = new Vector3(Mathf.LerpAngle(from_.x, to_.x, e), Mathf.LerpAngle(from_.y, to_.y, e),
			                                    Mathf.LerpAngle(from_.z, to_.z, e));
			break;
		case Kind.Scale:
			transform.localScale = Vector3.LerpUnclamped(from_, to_, e);
			break;
		case Kind.Fade:
			float alpha = Mathf.LerpUnclamped(fromAlpha_, toAlpha_, e);
			foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
				Color c = r.material.color;
				c.a = alpha;
				r.material.color = c;
			}
			break;
		}
	}

	private static Vector3[] ToPoints(object path) {
		var transforms = path as Transform[];
		if (transforms == null) return (Vector3[])((Vector3[])path).Clone();
		var points = new Vector3[transforms.Length];
		for (int i = 0; i < transforms.Length; i++) points[i] = transforms[i].position;
		return points;
	}

	// Catmull-Rom control points: the path with one extrapolated point added at each end.
	private static Vector3[] ControlPoints(Vector3[] path) {
		var pts = new Vector3[path.Length + 2];
		path.CopyTo(pts, 1);
		int n = path.Length;
		pts[0] = n > 1 ? path[0] + (path[0] - path[1]) : path[0];
		pts[n + 1] = n > 1 ? path[n - 1] + (path[n - 1] - path[n - 2]) : path[n - 1];
		return pts;
	}

	private static Vector3 Interp(Vector3[] pts, float t) {
		int sections = pts.Length - 3;
		if (sections < 1) return pts[1];
		t = Mathf.Clamp01(t);
		int cur = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		float u = t * sections - cur;
		Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
