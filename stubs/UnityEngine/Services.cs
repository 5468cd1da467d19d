// Unity engine stand-in (Unity can't be had here): input and screen set by the host, PlayerPrefs in
// a text file, Resources registered by the host, a GUI that records what a frame draws, and plain
// audio, animation and renderer state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 acceleration;
        public static Touch[] touches = new Touch[0];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields the host sets, unlike Unity's read-only screen size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> prefs;
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                return prefs;
            }
        }

        public static int GetInt(string key) => Prefs.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() { File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) Engine.Asset(g);
            assets[path] = asset;
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();
        public static readonly List<string> textures = new List<string>();
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        /// <summary>
        /// Label and DrawTexture only record the text or texture name and draw nothing, unlike
        /// Unity's GUI.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
        public static void DrawTexture(Rect position, Texture image) { textures.Add(image?.name); }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This does nothing here, unlike Unity, where it rotates GUI.matrix.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public AudioClip clip, lastPlayed;
        /// <summary>
        /// This only records the clip and plays no sound, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        internal bool playing;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public bool IsPlaying(string name) => states.Any(s => s.name == name && s.playing);
        public IEnumerator GetEnumerator() => states.GetEnumerator();

        /// <summary>
        /// A name with no state gets a new one here, whereas Unity plays nothing for a clip it
        /// lacks.
        /// </summary>
        public void Play(string name)
        {
            AnimationState state = states.FirstOrDefault(s => s.name == name);
            if (state == null) states.Add(state = new AnimationState { name = name });
            foreach (AnimationState s in states) s.playing = s == state;
        }
    }
}
