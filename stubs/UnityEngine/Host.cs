// Stands in for the Unity engine: the player loop and scene loading, plus the host API that example/ and tests/ drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, bool>> pending = new List<KeyValuePair<string, bool>>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;

        /// <summary>Exceptions thrown by game code inside engine calls; each is printed and the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string name, bool additive = false)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("no scene registered as " + name);
            // Every root object is destroyed here, including ones Unity would keep through
            // DontDestroyOnLoad.
            if (!additive)
                foreach (var go in objects.ToArray())
                    if (go && go.transform.parent == null) DestroyObject(go);
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            // Every deferred component gets Awake before any of them gets OnEnable, whereas Unity
            // calls each script's OnEnable right after its own Awake.
            foreach (var c in list)
                if (c && !c.awoken && c.gameObject.activeInHierarchy) { c.awoken = true; Send(c, "Awake"); }
            foreach (var go in list.Where(c => c).Select(c => c.gameObject).Distinct().ToArray()) Sync(go);
            StartPass();
        }

        internal static void RequestLoad(string name, bool additive) { pending.Add(new KeyValuePair<string, bool>(name, additive)); }

        public static T Fill<T>(T component) where T : Component
        {
            for (var t = component.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(component) != null) continue;
                    if (ft != typeof(GameObject) && ft != typeof(Transform) && ft != typeof(RectTransform) && ft != typeof(Button) && ft != typeof(Text)
                        && ft != typeof(Toggle) && ft != typeof(Slider) && ft != typeof(Animation) && ft != typeof(Animator) && ft != typeof(CanvasGroup)) continue;
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(component.transform, false);
                    f.SetValue(component, ft == typeof(GameObject) ? go : (object)go.AddComponent(ft));
                }
            return component;
        }

        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            int cut = path.IndexOf('/');
            string first = cut < 0 ? path : path.Substring(0, cut);
            GameObject found = null;
            foreach (var go in objects)
            {
                if (go.transform.parent != null || go.name != first) continue;
                var t = cut < 0 ? go.transform : go.transform.Find(path.Substring(cut + 1));
                if (t == null) continue;
                if (t.gameObject.activeInHierarchy) return t.gameObject;
                if (found == null) found = t.gameObject;
            }
            return found;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.frameCount++;
                Time.time += Time.deltaTime;
                Time.realtimeSinceStartup += Time.Frame;
                var loads = pending.ToArray();
                pending.Clear();
                foreach (var l in loads) Try(() => LoadScene(l.Key, l.Value));
                StartPass();
                foreach (var m in Behaviours().OfType<MonoBehaviour>().ToArray())
                    if (m.live && m.started && !m.destroyed) Send(m, "Update");
                foreach (var co in coroutines.ToArray())
                    if (!co.done && !co.endOfFrame && co.waitFor == null && Time.frameCount >= co.frame && Time.time + 1e-4f >= co.until) Advance(co);
                foreach (var co in coroutines.ToArray())
                    if (!co.done && co.endOfFrame && Time.frameCount >= co.frame) Advance(co);
            }
        }

        public static void Wait(float seconds) { Step(Math.Max(1, (int)Math.Ceiling(seconds / Time.Frame - 1e-3))); }

        public static bool Click(string path)
        {
            var go = Find(path);
            if (!go || !go.activeInHierarchy) return false;
            var b = go.GetComponent<Button>();
            if (!b || !b.enabled || !b.interactable) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var g = t.gameObject.GetComponent<CanvasGroup>();
                if (g && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
            }
            Try(b.onClick.Invoke);
            return true;
        }

        public static void Back()
        {
            Input.backDown = true;
            try { Step(1); } finally { Input.backDown = false; }
        }

        public static bool Drag(string path, float dx)
        {
            var go = Find(path);
            if (!go || !go.activeInHierarchy) return false;
            var e = new PointerEventData();
            foreach (var h in go.GetComponents<IBeginDragHandler>()) Try(() => h.OnBeginDrag(e));
            e.delta = new Vector2(dx, 0);
            foreach (var h in go.GetComponents<IDragHandler>()) Try(() => h.OnDrag(e));
            Step(1);
            e.delta = new Vector2(0, 0);
            foreach (var h in go.GetComponents<IEndDragHandler>()) Try(() => h.OnEndDrag(e));
            return true;
        }

        public static bool Touch(string path, string tag)
        {
            var go = Find(path);
            if (!go || !go.activeInHierarchy) return false;
            var other = new GameObject(tag) { tag = tag };
            var col = other.AddComponent<Collider2D>();
            foreach (var c in go.GetComponents<MonoBehaviour>()) Send(c, "OnTriggerEnter2D", col);
            DestroyObject(other);
            return true;
        }

        public static void Quit()
        {
            foreach (var b in Behaviours().Where(b => b.awoken).ToArray()) Send(b, "OnApplicationQuit");
            // Sends no OnDestroy and leaves the objects in place, whereas Unity destroys every
            // object after quitting.
            foreach (var b in Behaviours().Where(b => b.live).ToArray()) { b.live = false; Send(b, "OnDisable"); }
            coroutines.Clear();
        }

        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyObject(go);
            objects.Clear(); coroutines.Clear(); pending.Clear(); deferred.Clear(); scenes.Clear(); Exceptions.Clear();
            building = 0;
            Time.frameCount = 0; Time.time = Time.realtimeSinceStartup = 0; Time.timeScale = 1;
            Input.backDown = false; Input.multiTouchEnabled = true;
            Random.rng = new System.Random(1);
            Resources.Clear();
        }

        // ---- printing ----

        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (path == null) { foreach (var go in objects.ToArray()) if (go.transform.parent == null && go.activeSelf) ShowTree(go, 0, sb); }
            else
            {
                var go = Find(path);
                if (!go) return "no object " + path;
                ShowTree(go, 0, sb);
            }
            return sb.ToString().TrimEnd('\n');
        }

        static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.activeInHierarchy) sb.Append(" (inactive)");
            foreach (var c in go.components) { var d = Describe(c); if (d != null) sb.Append(" [").Append(d).Append(']'); }
            sb.Append('\n');
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) ShowTree(ch.gameObject, depth + 1, sb);
        }

        static string Describe(Component c)
        {
            switch (c)
            {
                case Text t: return "Text \"" + (t.text ?? "").Replace("\n", "\\n") + "\"";
                case Button b: return b.interactable ? "Button" : "Button off";
                case Toggle t: return "Toggle " + (t.isOn ? "on" : "off");
                case Slider s: return "Slider " + Format(s.value, 0);
                case Animator a: return ("Animator " + string.Join(" ", a.parameters.Select(p => (Animator.names.TryGetValue(p.Key, out var n) ? n : p.Key.ToString()) + "=" + p.Value))).Trim();
                case Animation a: return a.clip == null ? null : "Animation " + a.clip + (a.isPlaying ? " playing" : "");
                case CanvasGroup g: return g.alpha == 1 && g.interactable && g.blocksRaycasts ? null : "CanvasGroup alpha=" + Format(g.alpha, 0) + (g.interactable ? "" : " locked");
                default: return null;
            }
        }

        public static string Inspect(string path)
        {
            var go = Find(path);
            if (!go) return "no object " + path;
            var sb = new StringBuilder();
            foreach (var c in go.components)
            {
                sb.Append(c.GetType().Name).Append(':');
                if (c is Transform tr) sb.Append(" position=").Append(tr.position).Append(", active=").Append(go.activeInHierarchy).Append(", tag=").Append(go.tag);
                else if (c.GetType().Assembly == typeof(Host).Assembly) sb.Append(' ').Append(Describe(c) ?? "");
                else sb.Append(' ').Append(Fields(c, 0));
                sb.Append('\n');
            }
            return sb.ToString().TrimEnd('\n');
        }

        static string Fields(object o, int depth)
        {
            var parts = new List<string>();
            for (var t = o.GetType(); t != null && t.Assembly != typeof(Host).Assembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) parts.Add(f.Name + "=" + Format(f.GetValue(o), depth));
            return string.Join(", ", parts);
        }

        static string Format(object v, int depth)
        {
            switch (v)
            {
                case null: return "null";
                case Object o: return !o ? "null" : o is ScriptableObject ? o.GetType().Name : o.name;
                case string s: return "\"" + s + "\"";
                case bool b: return b ? "true" : "false";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                case Events.UnityEventBase e: return "(" + e.listeners.Count + " listeners)";
                case Delegate _: return "(delegate)";
                case IDictionary d: return "{" + d.Count + " entries}";
                case IEnumerable items:
                    var list = items.Cast<object>().ToList();
                    return list.Count > 12 ? "[" + list.Count + " items]" : "[" + string.Join(", ", list.Select(x => Format(x, depth + 1))) + "]";
                default:
                    if (v.GetType().IsValueType && v.GetType().Namespace == "UnityEngine") return v.ToString();
                    return depth >= 2 ? v.GetType().Name : "{" + Fields(v, depth + 1) + "}";
            }
        }

        // ---- lifecycle ----

        static IEnumerable<Behaviour> Behaviours()
        {
            return objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<Behaviour>();
        }

        internal static void Added(Component c)
        {
            if (building > 0) deferred.Add(c); else Sync(c.gameObject);
        }

        internal static void Sync(GameObject go)
        {
            if (building > 0 || !go) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && go.activeInHierarchy) { c.awoken = true; Send(c, "Awake"); }
                if (!(c is Behaviour b)) continue;
                bool want = b.awoken && b.enabled && go.activeInHierarchy && !b.destroyed;
                if (want && !b.live) { b.live = true; Send(b, "OnEnable"); }
                else if (!want && b.live) { b.live = false; Send(b, "OnDisable"); }
                if (!go.activeInHierarchy) foreach (var co in coroutines.Where(x => x.owner == b).ToArray()) co.Stop();
            }
            foreach (var ch in go.transform.children.ToArray()) Sync(ch.gameObject);
        }

        static void StartPass()
        {
            foreach (var m in Behaviours().OfType<MonoBehaviour>().ToArray())
                if (m.live && !m.started && !m.destroyed) { m.started = true; Send(m, "Start"); }
        }

        internal static void DestroyObject(Object o)
        {
            // Acts at once, so the object and its children are dead before this returns, whereas
            // Unity's Object.Destroy waits for the end of the frame.
            if (!o) return;
            if (o is GameObject go)
            {
                Kill(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); o.destroyed = true; }
        }

        static void Kill(GameObject go)
        {
            foreach (var ch in go.transform.children.ToArray()) Kill(ch.gameObject);
            foreach (var c in go.components.ToArray()) KillComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            if (c is Behaviour b && b.live) { b.live = false; Send(b, "OnDisable"); }
            foreach (var co in coroutines.Where(x => x.owner == c).ToArray()) co.Stop();
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Calls the engine message NAME (public or private) on the target if its class declares it.</summary>
        internal static void Send(object target, string name, params object[] args)
        {
            var type = target.GetType();
            var key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; m == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            var where = (e.StackTrace ?? "").Split('\n').Take(3).Select(l => l.Trim());
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n  " + string.Join("\n  ", where));
        }

        static void Try(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                var y = co.routine.Current;
                co.endOfFrame = false; co.waitFor = null; co.until = float.NegativeInfinity; co.frame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.frame = Time.frameCount; }
                else if (y is IEnumerator inner) y = StartCoroutine(co.owner, inner);
                if (y is Coroutine c) { if (c.done) continue; co.waitFor = c; }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (var w in coroutines.Where(x => x.waitFor == co).ToArray()) { w.waitFor = null; Advance(w); }
        }
    }
}
