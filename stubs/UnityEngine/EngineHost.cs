// Stand-in for the Unity engine's player loop and scene system. EngineHost is this stand-in's own API
// (not Unity's), for the host program and the tests: a scene table in place of the scene files, scene
// loading, frames (Start, FixedUpdate, Update, coroutines, LateUpdate, destroy, time), a reset, and
// lookups of live components and visible texts. It also does the engine's work behind the object model:
// lifecycle messages by reflection, blank placeholders for scene content that no file holds, and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static void Log(string message) => Console.WriteLine(message);
        /// <summary>Exceptions thrown by game code the engine called (each distinct one logged once).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string CurrentScene { get; private set; } = "";
        /// <summary>The UI object last selected (Button.Select), as Unity's EventSystem keeps it.</summary>
        public static GameObject Selected { get; internal set; }

        sealed class Entry { public string Path; public string[] Types; }
        static readonly Dictionary<string, List<Entry>> scenes = new Dictionary<string, List<Entry>>();
        static readonly Dictionary<string, List<Entry>> prefabs = new Dictionary<string, List<Entry>>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly HashSet<string> templateNames = new HashSet<string>();
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<object> pending = new List<object>();
        static readonly HashSet<string> reported = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static int batch, frameCount;
        const int MaxFillDepth = 3;
        const float Step = 0.05f;

        // ---- host API ------------------------------------------------------------------------

        /// <summary>Reads scene table lines ('#' starts a comment):
        ///   "scene Name: Path = Comp, Comp; Path = Comp; Path" (a part without '=' is an object with no components);
        ///   "prefab Resources/Path: Comp, Comp; Path = Comp" (a Resources prefab; its first part may be "Comp, Comp" or
        ///   "= Comp, Comp", the root's components, the second form needed when a value holds '=').
        /// A path is "Name/Child/..."; a segment "!Name" starts inactive (a hidden panel, a template), "Name[Tag]" gets that tag.
        /// "Comp(field=value field=value)" sets Inspector fields: a number, bool, string or enum name; an object field takes a
        /// sprite name, a table prefab's path or a scene object's path (a component field: that object's component); an array
        /// field "a|b|c" of those; "steps.N.field=value" a field of element N of an array field; a value in double quotes may
        /// hold spaces (no ';' ',' '(' ')' '#'). "{1-15}" in a part repeats the part for each number. A scene or prefab named
        /// on two lines (two files) gets the parts of both.
        /// "Transform(position=x|y|z)" sets the object's place.</summary>
        public static void LoadTable(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                int sp = line.IndexOf(' '), colon = line.IndexOf(':');
                string kind = sp > 0 ? line.Substring(0, sp) : "";
                if (colon < sp || (kind != "scene" && kind != "prefab")) throw new FormatException("scene table: cannot read line: " + raw);
                bool prefab = kind == "prefab";
                var entries = new List<Entry>();
                foreach (string part in line.Substring(colon + 1).Split(';').SelectMany(Expand))
                {
                    if (part.Trim().Length == 0) continue;
                    int eq = part.IndexOf('=');
                    string path = eq >= 0 ? part.Substring(0, eq) : prefab ? "" : part;
                    string comps = eq >= 0 ? part.Substring(eq + 1) : prefab ? part : "";
                    entries.Add(new Entry { Path = path.Trim(), Types = comps.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray() });
                }
                Dictionary<string, List<Entry>> table = prefab ? prefabs : scenes;
                string key = line.Substring(sp + 1, colon - sp - 1).Trim();
                // Parts already held (the same file read again) are not added twice.
                if (table.TryGetValue(key, out List<Entry> had))
                    had.AddRange(entries.Where(e => !had.Any(h => h.Path == e.Path && h.Types.SequenceEqual(e.Types))));
                else table[key] = entries;
            }
        }

        /// <summary>"Activity{1-15}/Ball = ..." stands for one part a number, Activity1 to Activity15.</summary>
        static IEnumerable<string> Expand(string part)
        {
            Match range = Regex.Match(part, @"\{(\d+)-(\d+)\}");
            if (!range.Success) return new[] { part };
            int from = int.Parse(range.Groups[1].Value), to = int.Parse(range.Groups[2].Value);
            return Enumerable.Range(from, to - from + 1).Select(n => part.Replace(range.Value, n.ToString()));
        }

        /// <summary>Loads a scene now: ends the old scene's objects (not DontDestroyOnLoad ones), builds the
        /// new one from the table and runs Awake/OnEnable; Start follows on the next frame.</summary>
        public static void LoadScene(string name)
        {
            foreach (Transform t in roots.ToArray()) if (!t.go.persistent) DestroyNow(t.go);
            CurrentScene = name;
            if (scenes.TryGetValue(name, out List<Entry> entries)) Build(null, entries);
            else Log("EngineHost: the scene table has no scene '" + name + "'; an empty scene is loaded");
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>The application quits: live behaviours get OnApplicationQuit, as Unity sends it.</summary>
        public static void Quit() => Each("OnApplicationQuit");

        static void Frame()
        {
            frameCount++;
            if (loads.Count > 0)
            {
                AsyncOperation op = loads[0];
                if (op.allowSceneActivation) { loads.RemoveAt(0); LoadScene(op.sceneName); op.progress = 1; op.isDone = true; }
                else op.progress = 0.9f;
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            Each("FixedUpdate");
            Each("Update");
            StepCoroutines(false);
            Each("LateUpdate");
            StepCoroutines(true);
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            Time.time += Step;
        }

        /// <summary>Ends everything (also DontDestroyOnLoad objects) and clears scene, time, touches and the
        /// PlayerPrefs cache, so a test starts from scratch. The scene table stays.</summary>
        public static void Reset()
        {
            foreach (Transform t in roots.ToArray()) DestroyNow(t.go);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); loads.Clear(); pending.Clear();
            prefabCache.Clear(); templateNames.Clear(); reported.Clear(); Exceptions.Clear();
            batch = frameCount = 0;
            Time.time = 0;
            CurrentScene = "";
            Selected = null;
            Input.touches = new Touch[0];
            PlayerPrefs.Forget();
        }

        /// <summary>Components in the current scene and DontDestroyOnLoad objects, active ones first.</summary>
        public static IEnumerable<Component> LiveComponents()
        {
            var all = new List<Component>();
            foreach (Transform r in roots.ToArray()) all.AddRange(Tree(r.go, true));
            return all.Where(IsActive).Concat(all.Where(c => !IsActive(c))).ToList();
        }

        public static Component FindComponent(string typeName) => LiveComponents().FirstOrDefault(c => c.GetType().Name == typeName);

        /// <summary>Every non-empty UI Text on active objects, in hierarchy order, as "Path/To/Object: text".</summary>
        public static List<string> VisibleTexts()
        {
            var lines = new List<string>();
            foreach (Transform r in roots.ToArray())
                foreach (UI.Text t in Tree(r.go, false).OfType<UI.Text>())
                    if (t.enabled && !string.IsNullOrEmpty(t.text)) lines.Add(PathOf(t.transform) + ": " + t.text);
            return lines;
        }

        public static void SetTouch(float x, float y) => Input.touches = new[] { new Touch { position = new Vector2(x, y) } };

        // ---- objects and hierarchy --------------------------------------------------------------

        static bool IsActive(Component c) => c.go.activeInHierarchy && !(c is Behaviour b && !b.enabled);

        static string PathOf(Transform t) => t.parentField == null ? t.go.objName : PathOf(t.parentField) + "/" + t.go.objName;

        internal static IEnumerable<Component> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (Component c in go.components.ToArray()) yield return c;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (Component c in Tree(child.go, includeInactive)) yield return c;
        }

        internal static bool IsLive(GameObject go)
        {
            if (go.destroyed) return false;
            Transform t = go.transform;
            while (t.parentField != null) t = t.parentField;
            return t.go.inScene;
        }

        internal static void AddRoot(Transform t)
        {
            t.go.inScene = true;
            roots.Add(t);
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            if (t.parentField == parent && (parent != null || t.go.inScene)) return;
            for (Transform a = parent; a != null; a = a.parentField)
                if (a == t) throw new InvalidOperationException("SetParent: an object cannot be its own ancestor");
            Detach(t);
            t.parentField = parent;
            if (parent != null) parent.children.Add(t);
            else AddRoot(t);
            Sync(t.go);
        }

        static void Detach(Transform t)
        {
            if (t.parentField != null) t.parentField.children.Remove(t);
            else if (t.go.inScene) { roots.Remove(t); t.go.inScene = false; }
        }

        /// <summary>A blank active object of scene content under parent (a scene root if parent is null).</summary>
        internal static Transform Placeholder(string name, Transform parent)
        {
            var go = new GameObject(name, false) { sceneContent = true };
            Reparent(go.transform, parent);
            return go.transform;
        }

        static GameObject Template(string name)
        {
            templateNames.Add(name);
            return new GameObject(name, false) { sceneContent = true };
        }

        internal static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (Transform r in roots.ToArray())
            {
                GameObject hit = FindIn(r, parts);
                if (hit != null) return hit;
            }
            // Scene content: a blank object of that name, unless the name is a prefab's (the copy is not made yet).
            string last = parts[parts.Length - 1];
            if (templateNames.Contains(last) || prefabs.Keys.Any(p => p.Split('/').Last() == last)) return null;
            Transform t = null;
            foreach (string part in parts) t = Child(t, part, true) ?? Placeholder(part, t);
            return t.go;
        }

        /// <summary>The child of that name; with no parent, the scene's root of that name (an active one if activeRoot).</summary>
        static Transform Child(Transform parent, string name, bool activeRoot) => parent != null ? parent.children.Find(c => c.go.objName == name)
            : roots.FirstOrDefault(r => !r.go.persistent && r.go.objName == name && (!activeRoot || r.go.activeSelf));

        /// <summary>The first active object at or below t whose path ends in parts.</summary>
        static GameObject FindIn(Transform t, string[] parts)
        {
            if (!t.go.activeSelf) return null;
            Transform a = t;
            int i = parts.Length - 1;
            while (i >= 0 && a != null && a.go.objName == parts[i]) { a = a.parentField; i--; }
            if (i < 0) return t.go;
            foreach (Transform child in t.children.ToArray())
            {
                GameObject hit = FindIn(child, parts);
                if (hit != null) return hit;
            }
            return null;
        }

        internal static void KeepOnLoad(Object target)
        {
            Transform t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            if (t == null) return;
            while (t.parentField != null) t = t.parentField;
            t.go.persistent = true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null || obj is Transform) return;
            // "whole" is kept, not tested with "!= null": a GameObject equals null once it is marked destroyed.
            bool whole = obj is GameObject;
            Component[] all = whole ? Tree((GameObject)obj, true).ToArray() : obj is Component one ? new[] { one } : new Component[0];
            foreach (MonoBehaviour mb in all.OfType<MonoBehaviour>()) Disable(mb);
            foreach (MonoBehaviour mb in all.OfType<MonoBehaviour>()) if (mb.awoken) Call(mb, "OnDestroy");
            foreach (Component c in all)
            {
                c.destroyed = true;
                if (whole) c.go.destroyed = true;
                else c.go.components.Remove(c);
            }
            if (whole) Detach(((GameObject)obj).transform);
            obj.destroyed = true;
            foreach (Coroutine co in coroutines) if (co.owner.destroyed) co.done = true;
        }

        // ---- components, lifecycle and scene content ------------------------------------------

        internal static Component Add(GameObject go, Type type, bool sceneContent)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type that can be added");
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (sceneContent) c.OnPlaceholder();
            if (c is MonoBehaviour mb) { behaviours.Add(mb); Sync(mb); }
            return c;
        }

        static bool Addable(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);

        /// <summary>GetComponent on scene content: the component the scene would have had, made blank once.</summary>
        internal static Component AddPlaceholder(GameObject go, Type type)
        {
            if (!Addable(type)) return null;
            batch++;
            try { return AddFilled(go, type, 0); }
            finally { EndBatch(); }
        }

        static Component AddFilled(GameObject go, Type type, int depth)
        {
            Component c = Add(go, type, true);
            Fill(c, depth);
            return c;
        }

        /// <summary>Inspector fields no scene file sets: blank objects named after the field (a template
        /// outside the scene for "prefab" fields), empty arrays and lists, empty strings.</summary>
        static void Fill(Component c, int depth)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (ft == typeof(GameObject) || Addable(ft) && (depth < MaxFillDepth || ft.Assembly == typeof(Object).Assembly))
                    {
                        GameObject holder = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? Template(f.Name)
                            : (Descendant(c.transform, f.Name) ?? Placeholder(f.Name, c.transform)).go;
                        value = ft == typeof(GameObject) ? holder : holder.Existing(ft) ?? AddFilled(holder, ft, depth + 1);
                    }
                    if (value != null) f.SetValue(c, value);
                }
        }

        /// <summary>The first object of that name below t (the table may place an Inspector object deeper).</summary>
        static Transform Descendant(Transform t, string name)
        {
            foreach (Transform child in t.children)
                if (child.go.objName == name) return child;
            foreach (Transform child in t.children)
                if (Descendant(child, name) is Transform found) return found;
            return null;
        }

        static void Build(GameObject root, List<Entry> entries)
        {
            batch++;
            try
            {
                var made = new List<Component>();
                foreach (Entry e in entries)
                {
                    Transform t = root?.transform;
                    if (e.Path.Length > 0)
                        foreach (string segment in e.Path.Split('/')) t = TableObject(t, segment.Trim());
                    foreach (string item in e.Types)
                    {
                        // "Type(field=value field=value)": the object's component of that type (made once) and its values.
                        string[] parts = item.Split('(', ')');
                        Type type = ResolveType(parts[0].Trim());
                        if (type == null) { Log("EngineHost: no component type '" + parts[0].Trim() + "' (scene table, " + e.Path + ")"); continue; }
                        Component c = t.go.Existing(type) ?? Add(t.go, type, true);
                        if (parts.Length > 1)
                            foreach (Match pair in Regex.Matches(parts[1], "[^ \"]+(\"[^\"]*\")?")) SetValue(c, type, pair.Value);
                        made.Add(c);
                    }
                }
                foreach (Component c in made) Fill(c, 0);
            }
            finally { EndBatch(); }
        }

        /// <summary>A path segment, "Name", "!Name" (starts inactive) or "Name[Tag]": the object, made if missing.</summary>
        static Transform TableObject(Transform parent, string name)
        {
            string tag = null;
            bool inactive = name.StartsWith("!");
            if (inactive) name = name.Substring(1);
            int b = name.IndexOf('[');
            if (b > 0 && name.EndsWith("]")) { tag = name.Substring(b + 1, name.Length - b - 2); name = name.Substring(0, b).Trim(); }
            Transform t = Child(parent, name, false) ?? Placeholder(name, parent);
            if (tag != null) t.go.tag = tag;
            if (inactive) t.go.SetActive(false);
            return t;
        }

        /// <summary>An Inspector value, "field=value"; "steps.N.field=value" sets a field of element N of an array of a
        /// [Serializable] class (elements made as needed).</summary>
        static void SetValue(object target, Type type, string pair)
        {
            int eq = pair.IndexOf('=');
            string[] names = pair.Substring(0, eq).Split('.');
            FieldInfo field = type.GetField(names[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // An object's place, "Transform(position=x|y|z)", is a property of its Transform.
            if (field == null && type.GetProperty(names[0]) is PropertyInfo place && place.PropertyType == typeof(Vector3))
            {
                float[] xyz = pair.Substring(eq + 1).Split('|').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                place.SetValue(target, new Vector3(xyz[0], xyz[1], xyz[2]));
                return;
            }
            for (int k = 1; k + 1 < names.Length; k += 2)
            {
                Type et = field.FieldType.GetElementType();
                Array a = (Array)field.GetValue(target) ?? Array.CreateInstance(et, 0);
                int n = int.Parse(names[k]);
                if (n >= a.Length)
                {
                    Array grown = Array.CreateInstance(et, n + 1);
                    a.CopyTo(grown, 0);
                    for (int j = a.Length; j <= n; j++) grown.SetValue(Activator.CreateInstance(et), j);
                    field.SetValue(target, a = grown);
                }
                target = a.GetValue(n);
                field = target.GetType().GetField(names[k + 1]);
            }
            string value = pair.Substring(eq + 1).Trim('"');
            Type ft = field.FieldType;
            if (ft.IsArray)
            {
                object[] items = value.Split('|').Select(name => Named(ft.GetElementType(), name)).ToArray();
                Array a = Array.CreateInstance(ft.GetElementType(), items.Length);
                Array.Copy(items, a, items.Length);
                field.SetValue(target, a);
            }
            else field.SetValue(target, typeof(Object).IsAssignableFrom(ft) ? Named(ft, value)
                : ft.IsEnum ? Enum.Parse(ft, value) : Convert.ChangeType(value, ft, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>An Inspector value naming an object: a string as it is, a blank sprite of that name, else the table's
        /// prefab of that path or else the scene object of that path (for a component type, its component).</summary>
        static object Named(Type type, string name)
        {
            if (type == typeof(string)) return name;
            if (type == typeof(Sprite)) return new Sprite { name = name };
            GameObject go = LoadPrefab(name) ?? Find(name);
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }

        static Type ResolveType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            found = SearchType(name);
            if (found == null)
            {
                // Assemblies beside the program that nothing has touched yet are not loaded; load them.
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                found = SearchType(name);
            }
            if (found != null) types[name] = found;
            return found;
        }

        static Type SearchType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (!a.IsDynamic)
                    foreach (string prefix in new[] { "", "UnityEngine.", "UnityEngine.UI." })
                    {
                        Type t = a.GetType(prefix + name);
                        if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
                    }
            return null;
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabCache.TryGetValue(path, out GameObject cached) && cached != null) return cached;
            if (!prefabs.TryGetValue(path, out List<Entry> entries)) return null;
            GameObject go = Template(Path.GetFileName(path));
            Build(go, entries);
            return prefabCache[path] = go;
        }

        /// <summary>Instantiate (of a GameObject or a component): a deep copy of the object's hierarchy and components;
        /// references inside the copied hierarchy point at the copies. The copy is live scene content if the original was.</summary>
        internal static Object Copy(Object original, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).go;
            batch++;
            try
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject copy = CopyTree(src, map);
                copy.objName = src.objName + "(Clone)";
                foreach (Component c in map.Values.OfType<Component>().ToArray()) Remap(c, map);
                place?.Invoke(copy.transform);
                Reparent(copy.transform, null);
                return map[original];
            }
            finally { EndBatch(); }
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.objName, false) { sceneContent = src.sceneContent, activeField = src.activeField, tag = src.tag };
            go.components.Clear();
            foreach (Component c in src.components)
            {
                var k = (Component)c.CloneRaw();
                k.go = go;
                k.OnCopied();
                go.components.Add(k);
                map[c] = k;
                if (k is MonoBehaviour mb) behaviours.Add(mb);
            }
            go.transform = (Transform)go.components[0];
            map[src] = go;
            foreach (Transform child in src.transform.children)
            {
                Transform t = CopyTree(child.go, map).transform;
                t.parentField = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            object Swap(object v) => v is Object o && map.TryGetValue(o, out Object n) ? n : v;
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object) f.SetValue(c, Swap(v));
                    else if (v is Array a)
                    {
                        var b = (Array)a.Clone();
                        for (int i = 0; i < b.Length; i++) b.SetValue(Swap(b.GetValue(i)), i);
                        f.SetValue(c, b);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var l = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) l.Add(Swap(e));
                        f.SetValue(c, l);
                    }
                }
        }

        /// <summary>Brings a behaviour (or every behaviour under a GameObject) in line with its state:
        /// Awake once when first live and active, OnEnable/OnDisable as it turns on/off.</summary>
        internal static void Sync(object target)
        {
            if (batch > 0) { pending.Add(target); return; }
            if (target is MonoBehaviour one) { SyncOne(one); return; }
            foreach (MonoBehaviour mb in Tree((GameObject)target, true).OfType<MonoBehaviour>()) SyncOne(mb);
        }

        static void SyncOne(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool run = IsLive(mb.go) && mb.go.activeInHierarchy;
            if (run && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            bool on = run && mb.enabled && mb.go.activeInHierarchy;
            if (on && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!on) Disable(mb);
            if (!run) StopCoroutines(mb, null);
        }

        static void Disable(MonoBehaviour mb) { if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); } }

        static void EndBatch()
        {
            if (--batch > 0) return;
            while (pending.Count > 0)
            {
                object[] list = pending.ToArray();
                pending.Clear();
                foreach (object p in list) Sync(p);
            }
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && mb.onEnabled) Call(mb, method);
        }

        static object Call(MonoBehaviour mb, string method)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, method)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Report(e, type.Name + "." + method); return null; }
        }

        static void Report(Exception e, string where)
        {
            if (!reported.Add(where + ": " + e.GetType().Name + ": " + e.Message)) return;
            Exceptions.Add(e);
            IEnumerable<string> frames = (e.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd())
                .Where(l => l.Length > 0 && !l.Contains("System.Reflection") && !l.Contains("InvokeStub_") && !l.Contains("UnityEngine.EngineHost"));
            Log("Exception in " + where + ": " + e.GetType().FullName + ": " + e.Message + "\n" + string.Join("\n", frames));
        }

        // ---- coroutines and scene loads ----------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: the routine is null");
            if (!IsLive(owner.go) || !owner.go.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, method = routine.GetType().Name, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner) && (method == null || co.method.Contains("<" + method + ">"))) co.done = true;
        }

        /// <summary>Runs the routine to its next yield (the game yields no nested IEnumerator, so none is run as one).</summary>
        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex) { Report(ex, co.owner.GetType().Name + " coroutine " + co.method); co.done = true; return; }
            if (!more) { co.done = true; return; }
            co.wait = co.routine.Current;
            co.waitFrame = frameCount;
            if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool ready = co.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && frameCount > co.waitFrame && (co.wait switch
                {
                    WaitForSeconds _ => Time.time >= co.until - 1e-4f,
                    Coroutine other => other.done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                });
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static AsyncOperation QueueLoad(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            loads.Add(op);
            return op;
        }
    }
}
