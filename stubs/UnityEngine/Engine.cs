// Unity engine stand-in (Unity can't be had here): the engine's own part, which the host drives.
// Reset empties the scene, Frame plays one frame: physics and FixedUpdate, Update, coroutines,
// LateUpdate, OnGUI; scripts wake and start as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool running;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        public static void Reset()
        {
            objects.Clear();
            scripts.Clear();
            routines.Clear();
            running = false;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.acceleration = Vector3.zero;
            Input.touches = new Touch[0];
            Input.SetAxis("Horizontal", 0);
            Random.InitState(1);
            AudioListener.pause = false;
            PlayerPrefs.prefs = null;
            Resources.assets.Clear();
            Physics.touching.Clear();
            LeanTween.runner = null;
        }

        // Marks a prefab or Resources asset: it stays out of the scene, never found nor updated.
        public static GameObject Asset(GameObject prefab)
        {
            prefab.asset = true;
            return prefab;
        }

        public static void Frame()
        {
            // Objects made before the first frame get their Awake here, for each root and its
            // children, unlike Unity, where Awake runs as each object is created or loaded.
            if (!running)
            {
                running = true;
                foreach (GameObject g in objects.ToList())
                    if (g.transform.parent == null) Wake(g);
            }
            // Every frame lasts exactly timeScale/60 seconds of game time, unlike Unity, where
            // deltaTime follows the real time each frame took.
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            scripts.RemoveAll(m => m.destroyed);
            Send(null);
            // Physics steps once per frame by that same delta, before FixedUpdate, unlike Unity,
            // which runs physics and FixedUpdate on a fixed timestep, zero or more times per
            // frame.
            Physics.Step(Time.deltaTime);
            Send("FixedUpdate");
            Send("Update");
            foreach (Routine r in routines.ToList())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || (Time.frameCount >= r.frame && Time.time >= r.until && !Advance(r)))
                    routines.Remove(r);
            Send("LateUpdate");
            GUI.labels.Clear();
            GUI.textures.Clear();
            Send("OnGUI");
        }

        internal static void Wake(GameObject g)
        {
            if (!running || !g.activeInHierarchy || !g.inScene) return;
            foreach (MonoBehaviour m in g.GetComponentsInChildren(typeof(MonoBehaviour)))
                if (!m.awoken && m.gameObject.activeInHierarchy)
                {
                    m.awoken = true;
                    Call(m, "Awake");
                }
        }

        internal static void Message(GameObject g, string name, object argument)
        {
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour m && m.live) Call(m, name, argument);
        }

        static void Send(string name)
        {
            foreach (MonoBehaviour m in scripts.ToArray())
            {
                if (!m.live) continue;
                if (!m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                    if (!m.live) continue;
                }
                if (name != null) Call(m, name);
            }
        }

        static void Call(MonoBehaviour m, string name, params object[] arguments)
        {
            if (!methods.TryGetValue((m.GetType(), name), out MethodInfo method))
                methods[(m.GetType(), name)] = method = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                if (method.Invoke(m, method.GetParameters().Length == 0 ? null : arguments) is IEnumerator routine)
                    StartCoroutine(m, routine);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{e.InnerException.GetType().Name} in {m.GetType().Name}.{name}: {e.InnerException.Message}");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            if (!r.body.MoveNext()) return false;
            r.frame = Time.frameCount + 1;
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
        public static int frameCount;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
