// Stand-in for the Unity engine: Time, Debug, Application (levels, paths, log callbacks), Screen, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; realtimeSinceStartup += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, string text, string stack)
        {
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Dispatch(text, stack ?? "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", null);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", null);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", null);
        public static void LogException(Exception exception)
        {
            string stack = exception.StackTrace ?? "";
            string top = string.Join("\n", System.Linq.Enumerable.Take(System.Linq.Enumerable.TakeWhile(stack.Split('\n'), l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_")), 3));
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (top.Length > 0 ? "\n" + top : ""), stack);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
        Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback registered;
        public static void RegisterLogCallback(LogCallback handler) => registered = handler;
        [ThreadStatic] static bool dispatching;
        static readonly System.Collections.Concurrent.ConcurrentQueue<(string, string, LogType)> fromWorkers = new System.Collections.Concurrent.ConcurrentQueue<(string, string, LogType)>();
        // The callbacks run on the main thread; logs from worker threads reach them at the next frame.
        internal static void Dispatch(string text, string stack, LogType type)
        {
            if (!PlayerLoop.OnMainThread) { fromWorkers.Enqueue((text, stack, type)); return; }
            if (dispatching) return;   // a callback that logs does not come back in
            dispatching = true;
            try { registered?.Invoke(text, stack, type); }
            catch (Exception e) { Console.Out.WriteLine("Exception in log callback: " + e.Message); }
            finally { dispatching = false; }
        }
        internal static void DispatchQueued() { while (fromWorkers.TryDequeue(out var m)) Dispatch(m.Item1, m.Item2, m.Item3); }

        /// <summary>
        /// Always Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.SaveDirectory); return Engine.SaveDirectory; } }
        public static string dataPath { get { string p = Path.Combine(Engine.SaveDirectory, "Data"); Directory.CreateDirectory(p); return p; } }
        public static string streamingAssetsPath => Path.Combine(Engine.AssetsDirectory, "StreamingAssets");

        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) => PlayerLoop.RequestLevel(name, null);
        public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); PlayerLoop.RequestLevel(name, op); return op; }
        /// <summary>
        /// Only prints here; in a Unity player Quit ends the application.
        /// </summary>
        public static void Quit() { Console.Out.WriteLine("Application.Quit"); }
    }

    public class AsyncOperation : YieldInstruction, IPendingYield
    {
        bool done;
        public bool isDone => done;
        /// <summary>
        /// Only 0 or 1 here; Unity's progress also takes values in between while a level loads.
        /// </summary>
        public float progress => done ? 1f : 0f;
        internal void Finish() { done = true; }
        bool IPendingYield.IsDone => done;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, while Unity reports the current screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    // Saved as one JSON file under the save directory.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string File => Path.Combine(Engine.SaveDirectory, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data != null) return data;
                try { data = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)) : null; }
                catch (Exception) { data = null; }
                return data ??= new Dictionary<string, JsonElement>();
            }
        }
        /// <summary>
        /// Every set writes the whole file at once; Unity writes PlayerPrefs to disk only on Save
        /// or when the application quits.
        /// </summary>
        static void Set(string key, object v) { Data[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.SaveDirectory);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
        }
        internal static void Forget() { data = null; }
    }
}
