// Stand-in helper for the phone and Facebook SDK stand-ins: runs their answers on the main thread in a later frame, as native callbacks arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SdkCallbacks : MonoBehaviour
{
    private static SdkCallbacks instance_;
    private static readonly List<KeyValuePair<int, Action>> pending_ = new List<KeyValuePair<int, Action>>();

    /// <summary>Queues an answer; it runs in a frame after the current one.</summary>
    public static void Post(Action answer)
    {
        if (instance_ == null)
        {
            var go = new GameObject("SdkCallbacks");
            DontDestroyOnLoad(go);
            instance_ = go.AddComponent<SdkCallbacks>();
        }
        lock (pending_) pending_.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    public void Update()
    {
        var due = new List<Action>();
        lock (pending_)
        {
            for (int i = 0; i < pending_.Count; i++)
            {
                if (pending_[i].Key < Time.frameCount) due.Add(pending_[i].Value);
            }
            pending_.RemoveAll(p => p.Key < Time.frameCount);
        }
        foreach (Action answer in due) answer();
    }
}
