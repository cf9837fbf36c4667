// Stand-in for the Unity engine's value types, maths, random numbers, time, screen, input, player
// prefs, application and log (UnityEngine): the members the scripts call. Input, Screen and Time
// are set by the Engine frame driver from what the host gives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

public struct Vector2 {
  public float x, y;
  public Vector2(float x, float y) { this.x = x; this.y = y; }
  public static Vector2 zero { get { return new Vector2(0, 0); } }
  public float sqrMagnitude { get { return x * x + y * y; } }
  public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
  public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
  public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
}

public struct Vector3 {
  public float x, y, z;
  public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
  public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
  public static Vector3 one { get { return new Vector3(1, 1, 1); } }
  public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
  public static Vector3 right { get { return new Vector3(1, 0, 0); } }
  public static Vector3 down { get { return new Vector3(0, -1, 0); } }
  public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
  public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
  public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
  public static Vector3 operator *(float d, Vector3 a) { return a * d; }
}

public struct Quaternion {
  public static Quaternion identity { get { return new Quaternion(); } }
}

public struct Color {
  public float r, g, b, a;
  public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Mathf {
  public static float Sin(float f) { return (float)Math.Sin(f); }
  public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
  public static float Abs(float f) { return Math.Abs(f); }
  public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
  public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
  /// <summary>Halves round to the even number, as in Unity.</summary>
  public static int RoundToInt(float f) { return (int)Math.Round(f); }
}

public static class Random {
  private static System.Random o_random = new System.Random();
  public static void InitState(int seed) { o_random = new System.Random(seed); }
  /// <summary>The int max is left out.</summary>
  public static int Range(int min, int max) { return max <= min ? min : o_random.Next(min, max); }
  /// <summary>The float max is kept.</summary>
  public static float Range(float min, float max) { return (float)(min + (max - min) * (o_random.Next() / (double)(int.MaxValue - 1))); }
}

public static class Time {
  public static float deltaTime;
  public static float time { get { return (float)Engine.d_time; } }
}

/// <summary>Set by the host.</summary>
public static class Screen {
  public static int width;
  public static int height;
  public static float dpi;
}

public enum KeyCode { A, S, UpArrow, DownArrow, Escape, Mouse0 }

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
  public TouchPhase phase;
  public Vector2 position;
}

public static class Input {
  internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
  internal static HashSet<KeyCode> last = new HashSet<KeyCode>();
  /// <summary>Set by the host, in screen pixels.</summary>
  public static Vector3 mousePosition;
  /// <summary>Set by the host: the fingers on the screen this frame.</summary>
  public static Touch[] touches = new Touch[0];
  public static int touchCount { get { return touches.Length; } }
  public static bool GetKey(KeyCode key) { return held.Contains(key); }
  public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !last.Contains(key); }
  public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && last.Contains(key); }
}

/// <summary>Kept in memory, and written to the host's file when it names one.</summary>
public static class PlayerPrefs {
  private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
  private static string s_file;

  /// <summary>For the host: keep the prefs in this file, reading what it already holds.</summary>
  public static void UseFile(string path) {
    s_file = path;
    values.Clear();
    if (File.Exists(path)) {
      foreach (string line in File.ReadAllLines(path)) {
        string[] parts = line.Split('\t');
        values[parts[0]] = parts[1];
      }
    }
  }

  public static bool HasKey(string key) { return values.ContainsKey(key); }
  public static int GetInt(string key) { return HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
  public static string GetString(string key) { return HasKey(key) ? values[key] : string.Empty; }
  public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

  public static void SetString(string key, string value) {
    values[key] = value;
    if (s_file != null) File.WriteAllLines(s_file, values.Select(kv => kv.Key + "\t" + kv.Value));
  }

  /// <summary>
  /// Clears every key as Unity does, but also drops the host's file, so later sets stay in memory
  /// only and the file keeps its old lines.
  /// </summary>
  public static void DeleteAll() {
    values.Clear();
    s_file = null;
  }
}

public static class Application {
  /// <summary>
  /// Fixed at false, unlike Unity, which gives true while the game runs inside the editor.
  /// </summary>
  public static bool isEditor { get { return false; } }
  public static void LoadLevel(int index) { Engine.RequestLevel(index); }
  /// <summary>
  /// Only logs the URL; Unity opens it in the device's browser or matching app.
  /// </summary>
  public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

  /// <summary>
  /// Unity closes the player here; this stub only logs and sets the quit flag of the Engine frame
  /// driver.
  /// </summary>
  public static void Quit() {
    Debug.Log("Application.Quit");
    Engine.quit = true;
  }
}

public static class Debug {
  public static void Log(object message) { Console.WriteLine(message); }
}
}
