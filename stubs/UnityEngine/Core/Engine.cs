// The stand-in's own API, which no Unity script calls: scene builders, prefabs, the frame loop (the
// player's part of Unity) and the input language that stands in for keyboard, mouse and inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        static bool loading;
        static string requestedScene;
        static TextWriter output = TextWriter.Synchronized(Console.Out);

        public static TextWriter Output
        {
            get => output;
            set => output = TextWriter.Synchronized(value);
        }

        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// The host's start: input released, then the scene loaded.
        public static void LoadScene(string name)
        {
            Input.held.Clear();
            Input.axes.Clear();
            Load(name);
        }

        /// Unloads every object, runs the scene's builder, then wakes what it built, as Unity does
        /// when a scene has loaded.
        static void Load(string name)
        {
            foreach (var go in objects.ToList())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = name;
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (var go in objects.ToList())
            {
                Reconcile(go);
            }
        }

        /// A GameObject kept out of the scene, as a prefab asset: never updated or found, only
        /// instantiated.
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        internal static void RequestScene(string name)
        {
            if (scenes.ContainsKey(name))
            {
                requestedScene = name;
            }
            else
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        /// A project file (a setting or an asset) found by walking up from the current folder, then
        /// from the program's.
        internal static string FindFile(string relativePath) =>
            new[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory }.SelectMany(Ancestors)
                .Select(dir => Path.Combine(dir, relativePath)).FirstOrDefault(File.Exists);

        static IEnumerable<string> Ancestors(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                yield return dir.FullName;
            }
        }

        static bool Live(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var g = t.gameObject;
                if (g.destroyed || g.pending || g.asset)
                {
                    return false;
                }
            }
            return !loading;
        }

        internal static IEnumerable<T> Find<T>(bool includeInactive) =>
            objects.ToList().Where(go => Live(go) && (includeInactive || go.activeInHierarchy))
                .SelectMany(go => go.components.ToList()).OfType<T>().Where(c => (c as Object));

        public static GameObject FindGameObject(string name, bool includeInactive) =>
            objects.Where(go => Live(go) && go.name == name).OrderBy(go => go.activeInHierarchy ? 0 : 1)
                .FirstOrDefault(go => includeInactive || go.activeInHierarchy);

        static IEnumerable<Type> Bases(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                yield return type;
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go) => go.components.OfType<MonoBehaviour>();

        static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Subtree(t.gameObject)));

        /// Sends Awake, OnEnable and OnDisable so that each behaviour's messages match whether its
        /// object is now active.
        internal static void Reconcile(GameObject root)
        {
            if (!Live(root))
            {
                return;
            }
            foreach (var go in Subtree(root).ToList())
            {
                foreach (var b in Behaviours(go).ToList())
                {
                    if (go.activeInHierarchy)
                    {
                        Wake(b);
                    }
                    else
                    {
                        Sleep(b);
                        b.StopAllCoroutines();
                    }
                }
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken && !b.destroyed)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledField && !b.enabledSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledSent = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.enabledSent)
            {
                b.enabledSent = false;
                Call(b, "OnDisable");
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour b && Live(b.gameObject) && b.gameObject.activeInHierarchy)
            {
                Wake(b);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour b && Live(b.gameObject) && b.gameObject.activeInHierarchy)
            {
                if (b.enabledField)
                {
                    Wake(b);
                }
                else
                {
                    Sleep(b);
                }
            }
        }

        internal static void Activate(GameObject cloneRoot)
        {
            foreach (var go in Subtree(cloneRoot))
            {
                go.pending = false;
            }
            Reconcile(cloneRoot);
        }

        /// Serialized fields of a script are never null in Unity: strings, lists, arrays, events and
        /// serializable classes start empty.
        internal static void FillSerializedDefaults(Component component)
        {
            if (component.GetType().Assembly == typeof(Object).Assembly)
            {
                return;
            }
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var t = field.FieldType;
                    if (!Cloner.Serialized(field) || field.GetValue(component) != null || typeof(Object).IsAssignableFrom(t))
                    {
                        continue;
                    }
                    if (t == typeof(string))
                    {
                        field.SetValue(component, "");
                    }
                    else if (t.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (t.IsClass && t.GetConstructor(Type.EmptyTypes) != null && (t.IsSerializable || t.Namespace == "UnityEngine.Events" || t.Namespace == "UnityEngine" || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        field.SetValue(component, Activator.CreateInstance(t));
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        static void Call(MonoBehaviour b, string message)
        {
            var method = FindMethod(b.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                // A message method declared as IEnumerator, such as IEnumerator Start, only has
                // its iterator created and dropped here, so its body never runs, whereas Unity
                // runs such a Start as a coroutine.
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void QueueDestroy(Object obj) => destroyQueue.Add(obj);

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var g in Subtree(go).Reverse().ToList())
                    {
                        foreach (var c in g.components.ToList())
                        {
                            DestroyComponent(c, false);
                        }
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    go.transform.Detach();
                    break;
                // Destroying a Transform is silently ignored in this stub, whereas Unity refuses
                // it with an error telling you to destroy the GameObject instead.
                case Transform _:
                    break;
                case Component c:
                    DestroyComponent(c, true);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c, bool remove)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour b)
            {
                Sleep(b);
                b.StopAllCoroutines();
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            c.destroyed = true;
            if (remove)
            {
                c.gameObject.components.Remove(c);
            }
        }

        static List<MonoBehaviour> Running() =>
            objects.Where(go => Live(go) && go.activeInHierarchy).SelectMany(Behaviours).Where(b => b.enabledField).ToList();

        static void RunMessage(string message)
        {
            foreach (var b in Running())
            {
                if (!b.destroyed && b.isActiveAndEnabled)
                {
                    if (!b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                    if (message != null)
                    {
                        Call(b, message);
                    }
                }
            }
        }

        /// One frame: time, Start, the fixed steps with physics, Update, coroutines, LateUpdate,
        /// then the destroys and the scene load asked for during the frame.
        public static void Frame()
        {
            // Each frame advances by a fixed 1/targetFrameRate, or 1/60 s when none is set, not by
            // measured real time as in Unity; for example, a targetFrameRate of 30 makes every
            // frame last 0.0333 s.
            float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
            Time.frameCount++;
            Time.frameDelta = dt;
            Time.unscaledTimeField += dt;
            Time.timeField += dt * Time.timeScale;
            RunMessage(null);
            while (Time.timeScale > 0 && Time.fixedTimeField + Time.fixedDeltaTime <= Time.timeField + 1e-5f)
            {
                Time.inFixedStep = true;
                Time.fixedTimeField += Time.fixedDeltaTime;
                RunMessage("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunMessage("Update");
            foreach (var b in objects.Where(go => Live(go) && go.activeInHierarchy).SelectMany(Behaviours).ToList())
            {
                foreach (var coroutine in b.coroutines.ToList())
                {
                    coroutine.Step();
                }
                b.coroutines.RemoveAll(c => c.done);
            }
            RunMessage("LateUpdate");
            foreach (var obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            Input.down.Clear();
            Input.up.Clear();
            if (requestedScene != null)
            {
                var scene = requestedScene;
                requestedScene = null;
                Load(scene);
            }
        }

        /// Runs the input language: each line is one frame (see README).
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.StartsWith("#"))
            {
                return;
            }
            var command = line.Split(new[] { ' ' }, 2);
            var rest = command.Length > 1 ? command[1].Trim() : "";
            switch (command[0])
            {
                case "wait":
                    for (int i = int.Parse(rest, inv); i > 0; i--)
                    {
                        Frame();
                    }
                    return;
                case "print":
                    Frame();
                    Print(rest);
                    return;
                case "click":
                case "enable":
                case "disable":
                case "menu":
                case "set":
                    Command(command[0], rest);
                    break;
                default:
                    foreach (var token in line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Token(token);
                    }
                    break;
            }
            Frame();
        }

        static void Token(string token)
        {
            if (token.StartsWith("-"))
            {
                Input.held.Remove(token.Substring(1));
                Input.up.Add(token.Substring(1));
            }
            else if (token.StartsWith("mouse="))
            {
                var xy = token.Substring(6).Split(',');
                Input.mousePosition = new Vector3(float.Parse(xy[0], inv), float.Parse(xy[1], inv), 0);
            }
            else if (token.Contains("="))
            {
                var pair = token.Split('=');
                Input.axes[pair[0].Replace('_', ' ')] = float.Parse(pair[1], inv);
            }
            else
            {
                Input.held.Add(token);
                Input.down.Add(token);
            }
        }

        static void Command(string command, string rest)
        {
            var parts = rest.Split(new[] { " / " }, 2, StringSplitOptions.None);
            var go = FindGameObject(parts[0].Trim(), true);
            if (go == null)
            {
                Debug.Log($"{command}: no object named {parts[0]}");
                return;
            }
            switch (command)
            {
                case "enable":
                case "disable":
                    go.SetActive(command == "enable");
                    break;
                case "click":
                    var button = go.GetComponent<UnityEngine.UI.Button>();
                    if (button != null && button.isActiveAndEnabled && button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    else
                    {
                        Debug.Log($"click: {go.name} is not an active, interactable button");
                    }
                    break;
                case "menu":
                    // Private items of base classes (Persistable's) too, as Unity's menu lists them.
                    var item = go.components.SelectMany(c => Bases(c.GetType()).SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == parts[1].Trim())).Select(m => (c, m))).FirstOrDefault();
                    if (item.m == null)
                    {
                        Debug.Log($"menu: {go.name} has no item {parts[1]}");
                        return;
                    }
                    item.m.Invoke(item.c, null);
                    break;
                case "set":
                    var assignment = parts[1].Split(new[] { '=' }, 2);
                    var path = assignment[0].Trim().Split('.');
                    var component = go.components.FirstOrDefault(c => c.GetType().Name == path[0]);
                    var field = component?.GetType().GetField(path[1], BindingFlags.Instance | BindingFlags.Public);
                    if (field == null)
                    {
                        Debug.Log($"set: {go.name} has no field {assignment[0].Trim()}");
                        return;
                    }
                    var type = field.FieldType;
                    var text = assignment[1].Trim();
                    var xyz = type == typeof(Vector3) ? text.Split(',').Select(v => float.Parse(v, inv)).ToArray() : null;
                    field.SetValue(component, xyz != null ? new Vector3(xyz[0], xyz[1], xyz[2]) : type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, inv));
                    break;
            }
        }

        /// The print command: the object's world pose, parent and active box, then each component:
        /// a script's public fields, a stand-in component what it shows.
        public static void Print(string name)
        {
            var go = FindGameObject(name, true);
            if (go == null)
            {
                Debug.Log($"print: no object named {name}");
                return;
            }
            var t = go.transform;
            Output.WriteLine($"[{go.name}] position {t.position} rotation {t.eulerAngles} parent {(t.parent == null ? "none" : t.parent.name)} active {go.activeSelf}");
            foreach (var c in go.components.Where(c => !(c is Transform)))
            {
                string shown;
                if (c.GetType().Assembly == typeof(Object).Assembly)
                {
                    shown = c.Show() ?? "";
                }
                else
                {
                    var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                        .Where(f => f.FieldType.Namespace != "UnityEngine.Events")
                        .Select(f => f.Name + "=" + Format(f.GetValue(c)));
                    shown = string.Join(", ", fields);
                }
                Output.WriteLine($"  {c.GetType().Name}: {shown}");
            }
        }

        static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case Object o:
                    return o ? o.name : "null";
                case float f:
                    return f.ToString("0.###", inv);
                case string s:
                    return "\"" + s + "\"";
                case IEnumerable list:
                    return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
                default:
                    return Convert.ToString(value, inv);
            }
        }
    }
}
