// Stand-in for the Unity player loop (not Unity's code): scenes, messages, Instantiate and
// Destroy, coroutines, InvokeRepeating, trigger physics, mouse messages and navigation, in
// frames of 0.02 s. The host (example/) registers the scenes and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.UI;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static TextWriter Out = Console.Out;

        internal static double now;
        internal static long frame;
        internal static string sceneName = "", sceneToLoad;
        internal static bool quit, building;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Repeat> repeats = new List<Repeat>();
        static readonly Dictionary<Object, double> doomed = new Dictionary<Object, double>(ReferenceEqualityComparer.Instance);
        static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();
        static GameObject hovered;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        class Routine { public MonoBehaviour owner; public IEnumerator it; public double at; public long afterFrame; public bool done; }
        class Repeat { public MonoBehaviour owner; public MethodInfo method; public double next; public float rate; }

        // ---- the host's side ----

        public static string Scene { get { return sceneName; } }
        public static bool QuitRequested { get { return quit; } }

        public static void Register(string scene, Action build) { builders[scene] = build; }

        /// <summary>Forgets every object and all time and input, as a new run of the player.</summary>
        public static void Reset()
        {
            foreach (var g in objects) MarkDestroyed(g);
            objects.Clear(); behaviours.Clear(); routines.Clear(); repeats.Clear(); doomed.Clear(); touching.Clear();
            hovered = null; now = 0; frame = 0; quit = false; sceneName = ""; sceneToLoad = null;
            Time.timeScale = 1f;
            ClearInput();
            Input.mousePosition = new Vector3(-10000, -10000, 0);
        }

        /// <summary>Takes a hierarchy out of the scene: it is a prefab, only copied by Instantiate.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (var t in Tree(g.transform))
            {
                t.owner.inScene = false;
                objects.Remove(t.owner);
                foreach (var c in t.owner.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            return g;
        }

        /// <summary>Every live object of the scene, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed).ToList(); } }

        public static void PressKey(KeyCode key) { Input.keyDown = key; }
        public static void PressMouse(int button) { Input.buttonDown[button] = Input.button[button] = true; }
        public static void MoveMouse(Vector3 screenPoint) { Input.mousePosition = screenPoint; }

        /// <summary>Runs the calls a button holds, each on its target, as a UI click does.</summary>
        public static void Call(IEnumerable<PersistentCall> calls)
        {
            foreach (var c in calls.ToList())
            {
                if (c.target == null) continue;
                int argc = c.argument == null ? 0 : 1;
                Send(c.target, Method(c.target.GetType(), c.methodName, argc), argc == 0 ? null : new[] { c.argument });
            }
        }

        public static void Load(string scene)
        {
            if (!builders.TryGetValue(scene, out var build))
            {
                Out.WriteLine("Scene '" + scene + "' couldn't be loaded: it is not in the build.");
                return;
            }
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.transform.parentT == null && !g.persistent) DestroyTree(g);
            Sweep();
            sceneName = scene;
            building = true;
            try { build(); } finally { building = false; }
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.activeInHierarchy) AwakeOwn(g);
        }

        /// <summary>One frame: pending Starts, triggers, mouse, Updates, agents, coroutines, then
        /// destruction and scene loading.</summary>
        public static void Frame()
        {
            // Each frame advances time by exactly 0.02 s times timeScale. The loop sends Start and
            // Update but no FixedUpdate or LateUpdate, unlike Unity, whose frames vary in length
            // and which calls both.
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            now += 0.02 * Time.timeScale;

            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.owner.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            var colliders = Colliders();
            Triggers(colliders);
            Mouse(colliders);
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.started && mb.enabled && mb.owner.activeInHierarchy) Send(mb, "Update");
            foreach (var g in Live())
                foreach (var c in g.components)
                    if (c is NavMeshAgent a && a.enabled) a.Move(Time.deltaTime);
            Routines();
            EndOfFrame();
            ClearInput();
        }

        // ---- for the stand-in's own types ----

        internal static void Check(Object o)
        {
            if (o.destroyed)
                throw new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.owner = g;
            g.components.Add(c);
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static void Added(Component c)
        {
            Enlist(c);
            if (c is MonoBehaviour mb && c.owner.inScene && !building && c.owner.activeInHierarchy) Awake(mb);
        }

        static void Enlist(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.owner.inScene) return;
            behaviours.Add(mb);
        }

        internal static void Activated(GameObject g)
        {
            if (building || !g.inScene || g.destroyed || !g.activeInHierarchy) return;
            foreach (var t in Tree(g.transform))
                if (t.owner.activeInHierarchy) AwakeOwn(t.owner);
        }

        internal static IEnumerable<GameObject> Live(string tag = null)
        {
            foreach (var g in objects)
                if (!g.destroyed && (tag == null || g.tag == tag) && g.activeInHierarchy) yield return g;
        }

        /// <summary>The enabled colliders on active objects, placed in the world.</summary>
        internal static List<Collider> Colliders()
        {
            var found = new List<Collider>();
            foreach (var g in Live())
                foreach (var c in g.components)
                    if (c is Collider col && col.enabled && !col.destroyed)
                    {
                        col.Place();
                        found.Add(col);
                    }
            return found;
        }

        /// <summary>Finds an active object by name, or by a path of names.</summary>
        internal static GameObject Find(string name) { return Live().FirstOrDefault(g => Named(g, name)); }

        /// <summary>Whether the object has this name, or ends this path of names (a leading / for a
        /// root).</summary>
        public static bool Named(GameObject g, string path)
        {
            var parts = path.Trim('/').Split('/');
            var t = g.transform;
            int i = parts.Length - 1;
            for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parentT;
            return i < 0 && (!path.StartsWith("/") || t == null);
        }

        internal static MethodInfo Method(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[key] = found;
        }

        static void Send(Object target, string message, params object[] args)
        {
            Send(target, Method(target.GetType(), message, args.Length), args);
        }

        /// <summary>Calls a script's method; an exception is printed with the script's name and the
        /// frame goes on.</summary>
        static void Send(Object target, MethodInfo m, object[] args)
        {
            if (m == null || target.destroyed) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException, target, m.Name); }
            catch (ArgumentException e) { Report(e, target, m.Name); }
        }

        static void Report(Exception e, Object target, string where)
        {
            Out.WriteLine(e.GetType().Name + " in " + target.GetType().Name + "." + where + ": " + e.Message);
        }

        static void SendAll(GameObject g, string message, params object[] args)
        {
            var components = g.components;
            for (int i = 0; i < components.Count; i++)
                if (components[i] is MonoBehaviour mb && mb.awoken) Send(mb, message, args);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        static void AwakeOwn(GameObject g)
        {
            foreach (var c in g.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Awake(mb);
        }

        static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (var c in t.children.ToList())
                foreach (var d in Tree(c)) yield return d;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            Check(original);
            var src = original as GameObject ?? ((Component)original).owner;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src.transform, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = position ?? src.transform.position;
            copy.transform.localRotation = rotation ?? src.transform.rotation;
            foreach (var t in Tree(copy.transform))
            {
                objects.Add(t.owner);
                foreach (var c in t.owner.components) Enlist(c);
            }
            Activated(copy);
            return map[original];
        }

        static GameObject CopyTree(Transform src, Dictionary<Object, Object> map)
        {
            var t = src is RectTransform ? new RectTransform() : new Transform();
            var g = new GameObject(src.name, t) { tag = src.owner.tag, layer = src.owner.layer, active = src.owner.active };
            t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
            map[src.owner] = g;
            map[src] = t;
            foreach (var c in src.owner.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType());
                    Attach(g, copy);
                    map[c] = copy;
                }
            foreach (var child in src.children)
            {
                if (child.destroyed) continue;
                var ct = CopyTree(child, map).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return g;
        }

        /// <summary>Copies what a scene would keep: public and [SerializeField] fields of scripts and
        /// [Serializable] classes, and the stand-in's own fields not marked [NonSerialized].</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    bool own = type.Assembly == typeof(Engine).Assembly;
                    if (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute)))
            {
                var copy = Activator.CreateInstance(v.GetType());
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }

        // ---- Destroy ----

        internal static void Destroy(Object o, float t)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            double when = now + t;
            if (!doomed.TryGetValue(o, out var earlier) || when < earlier) doomed[o] = when;
        }

        internal static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? ((Component)o).owner;
            g.persistent = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var t in Tree(g.transform))
                foreach (var c in t.owner.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (var t in Tree((Transform)g.components[0]))
            {
                t.owner.destroyed = true;
                foreach (var c in t.owner.components) c.destroyed = true;
            }
        }

        static void EndOfFrame()
        {
            foreach (var pair in doomed.Where(p => p.Value <= now + 1e-6).ToList())
            {
                doomed.Remove(pair.Key);
                if (pair.Key.destroyed) continue;
                if (pair.Key is GameObject g) DestroyTree(g);
                else if (pair.Key is Component c)
                {
                    if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                }
            }
            Sweep();
            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (hovered != null && hovered.destroyed) hovered = null;
        }

        static void ClearInput()
        {
            Input.keyDown = KeyCode.None;
            for (int i = 0; i < 3; i++) Input.buttonDown[i] = Input.button[i] = false;
        }

        // ---- coroutines and InvokeRepeating ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            Step(r);
            if (!r.done) routines.Add(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) { r.done = true; return; }
                r.afterFrame = frame;
                // Any yielded value other than WaitForSeconds, a nested Coroutine included,
                // resumes the routine on the next frame. Unity waits for a yielded Coroutine to
                // finish.
                r.at = r.it.Current is WaitForSeconds w ? now + w.seconds : now;
            }
            catch (Exception e)
            {
                Report(e, r.owner, "coroutine");
                r.done = true;
            }
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string name, float time, float rate)
        {
            // When no method of that name without parameters exists, Method gives null and Send
            // later does nothing, where Unity logs an error.
            repeats.Add(new Repeat { owner = owner, method = Method(owner.GetType(), name, 0), next = now + time, rate = rate });
        }

        static void Routines()
        {
            foreach (var r in routines.ToList())
            {
                if (r.done) continue;
                if (r.owner.destroyed || !r.owner.owner.activeInHierarchy) { r.done = true; continue; }
                if (frame > r.afterFrame && now >= r.at - 1e-6) Step(r);
            }
            routines.RemoveAll(r => r.done);
            foreach (var r in repeats.ToList())
            {
                while (!r.owner.destroyed && now >= r.next - 1e-6)
                {
                    Send(r.owner, r.method, null);
                    r.next += Math.Max(r.rate, FrameTime);
                }
            }
            repeats.RemoveAll(r => r.owner.destroyed);
        }

        // ---- physics and the mouse ----

        /// <summary>Each pair of overlapping colliders sends OnTriggerEnter on its first frame,
        /// OnTriggerStay on the later ones and OnTriggerExit when they part, to both objects.</summary>
        static void Triggers(List<Collider> cols)
        {
            var next = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Any two overlapping colliders on different objects count here. Unity sends
                    // trigger messages only when one of the colliders is a trigger and one of the
                    // objects has a Rigidbody.
                    if (a.owner != b.owner && a.Overlaps(b)) next[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = (a, b);
                }
            foreach (var pair in touching)
            {
                var (a, b) = pair.Value;
                if (next.ContainsKey(pair.Key) || a.destroyed || b.destroyed) continue;
                SendAll(a.owner, "OnTriggerExit", b);
                SendAll(b.owner, "OnTriggerExit", a);
            }
            foreach (var pair in next)
            {
                var (a, b) = pair.Value;
                string message = touching.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                SendAll(a.owner, message, b);
                SendAll(b.owner, message, a);
            }
            touching = next;
        }

        /// <summary>The nearest collider under the mouse gets OnMouseOver each frame; the one it
        /// left gets OnMouseExit.</summary>
        static void Mouse(List<Collider> colliders)
        {
            var cam = Camera.main;
            RaycastHit hit = default(RaycastHit);
            if (cam != null) Physics.Raycast(colliders, cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
            var target = hit.collider == null ? null : hit.collider.owner;
            // Only OnMouseOver and OnMouseExit are sent in this stub, while Unity also sends
            // OnMouseEnter, OnMouseDown and OnMouseUp.
            if (!ReferenceEquals(hovered, target))
            {
                if (hovered != null && !hovered.destroyed) SendAll(hovered, "OnMouseExit");
                hovered = target;
            }
            if (target != null) SendAll(target, "OnMouseOver");
        }
    }
}
