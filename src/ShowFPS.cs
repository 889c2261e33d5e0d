using UnityEngine;

public class ShowFPS : MonoBehaviour {
  // Attach this to a label to make a frames/second indicator.
  //
  // It calculates frames/second over each updateInterval,
  // so the display does not keep changing wildly.
  //
  // It is also fairly accurate at very low FPS counts (<10).
  // We do this not by simply counting frames per interval, but
  // by accumulating FPS for each frame. This way we end up with
  // correct overall FPS even if the interval renders something like
  // 5.5 frames.

  void Start() {
    timeleft = updateInterval;
  }

  /// <summary>
  /// Adds each frame's instant rate scaled by timeScale, then averages over the frames counted, so
  /// a paused game reads 0.
  /// </summary>
  void Update() {
    timeleft -= Time.deltaTime;
    accum += Time.timeScale / Time.deltaTime;
    ++frames;

    // Interval ended - update FPS SEdisplay
    if (timeleft <= 0.0) {
      NGUIUtility.SetLabelText(string.Empty + (accum / frames).ToString("f2"), transform);
      timeleft = updateInterval;
      accum = 0.0F;
      frames = 0;
    }
  }
  float accum = 0.0F;   // FPS accumulated over the interval
  int frames = 0; // Frames drawn over the interva
  float timeleft = 0.5F; // Left time for current interval
  public float updateInterval = 0.5f;
}
