// Unity engine stand-in (Unity can't be had here): objects, components, scripts and the transform
// hierarchy, with the members the game's scripts call and what the example needs to build a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get { return objectName; } set { objectName = value; } }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.Copy(map, null);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Copies are shallow field copies, so arrays and lists are shared with the original,
            // unlike Unity, which copies only serialized fields, arrays and lists included, by
            // value.
            foreach (Object clone in map.Values.ToList())
                foreach (FieldInfo f in Fields(clone.GetType()))
                    if (f.GetValue(clone) is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(clone, mapped);
            Engine.Wake(copy);
            return map[original];
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        /// <summary>
        /// Only components are handled, and at once: a GameObject passed in is left as it is,
        /// unlike Unity, which destroys the object with its children and components at the end of
        /// the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        GameObject() { }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => transform.parent == null ? !asset : transform.parent.gameObject.inScene;
        public AudioSource audio => GetComponent<AudioSource>();

        /// <summary>
        /// Changing activity calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                Engine.scripts.Add(m);
                Engine.Wake(this);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        /// <summary>
        /// Inactive children are included, unlike Unity's GetComponentsInChildren(Type), which
        /// skips them by default.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type) =>
            components.Where(type.IsInstanceOfType).Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren(type))).ToArray();

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject g in Engine.objects)
            {
                if (g.name != path[0] || !g.activeInHierarchy || !g.inScene) continue;
                Transform found = path.Length == 1 ? g.transform : g.transform.Find(string.Join("/", path.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject { name = name, tag = tag, active = active };
            map[this] = copy;
            Engine.objects.Add(copy);
            foreach (Component c in components)
            {
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
                if (cc is Transform t)
                {
                    copy.transform = t;
                    t.children = new List<Transform>();
                    t.parentTransform = parent;
                    parent?.children.Add(t);
                }
                if (cc is MonoBehaviour m)
                {
                    m.awoken = m.started = false;
                    Engine.scripts.Add(m);
                }
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(map, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag => gameObject.tag;
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
        public AudioSource audio => gameObject.GetComponent<AudioSource>();
        public Animation animation => gameObject.GetComponent<Animation>();
        public Renderer renderer => gameObject.GetComponent<Renderer>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal bool live => enabled && !destroyed && gameObject.activeInHierarchy && gameObject.inScene;
        public static void print(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value.normalized : Quaternion.Inverse(parentTransform.rotation) * value.normalized; }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Translate(Vector3 translation) { position += TransformDirection(translation); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
    }
}
