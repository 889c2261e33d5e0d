// Stand-in for the touch-gesture library (Gesture events, Tap, DragInfo, TapDetector): the start feeds touches through the Raise* methods.
using UnityEngine;

public struct Tap {
	public Vector2 pos;

	public Tap(Vector2 p) {
		pos = p;
	}
}

public struct DragInfo {
	public Vector2 pos;
	public Vector2 delta;

	public DragInfo(Vector2 p, Vector2 d) {
		pos = p;
		delta = d;
	}
}

public class TapDetector : MonoBehaviour {
}

public static class Gesture {
	public delegate void TouchHandler(Vector2 pos, int fingerId);
	public delegate void MouseHandler(Vector2 pos);
	public delegate void MultiTapHandler(Tap tap);
	public delegate void PinchHandler(float val);
	public delegate void DraggingHandler(DragInfo drag);

	public static event TouchHandler onTouchDownE;
	public static event TouchHandler onTouchE;
	public static event MouseHandler onMouse1DownE;
	public static event MultiTapHandler onMultiTapE;
	public static event PinchHandler onPinchE;
	public static event DraggingHandler onDraggingStartE;
	public static event DraggingHandler onDraggingE;
	public static event DraggingHandler onDraggingEndE;

	/// <summary>A one-finger tap at a screen position: touch down, held, then the tap.</summary>
	public static void RaiseTap(Vector2 pos) {
		if (onTouchDownE != null) onTouchDownE(pos, 0);
		if (onTouchE != null) onTouchE(pos, 0);
		if (onMultiTapE != null) onMultiTapE(new Tap(pos));
	}

	/// <summary>A one-finger drag from one screen position to another, in the given number of moves.</summary>
	public static void RaiseDrag(Vector2 from, Vector2 to, int steps) {
		if (onTouchDownE != null) onTouchDownE(from, 0);
		if (onDraggingStartE != null) onDraggingStartE(new DragInfo(from, Vector2.zero));
		Vector2 step = (to - from) / Mathf.Max(1, steps);
		Vector2 pos = from;
		for (int i = 0; i < Mathf.Max(1, steps); i++) {
			pos += step;
			if (onTouchE != null) onTouchE(pos, 0);
			if (onDraggingE != null) onDraggingE(new DragInfo(pos, step));
		}
		if (onDraggingEndE != null) onDraggingEndE(new DragInfo(to, Vector2.zero));
	}

	/// <summary>A two-finger pinch; a positive value zooms in.</summary>
	public static void RaisePinch(float val) {
		if (onPinchE != null) onPinchE(val);
	}
}
