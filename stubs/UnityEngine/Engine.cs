// Stand-in for the Unity engine's player loop: the host side that loads scenes from builders the
// host registers, sends the scripts their messages, runs coroutines and triggers, and keeps the
// log of what a player would see or hear. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static string pendingScene;

        /// <summary>While true, new objects are prefabs: kept out of the scene and never woken.</summary>
        public static bool PrefabMode;
        /// <summary>True while a scene builder runs: fields are set before any Awake.</summary>
        public static bool Loading { get; private set; }
        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        private static int frameCount;
        public static event Action<string> Logged;
        internal static readonly List<string> guiLabels = new List<string>();

        public static IReadOnlyList<string> GuiLabels { get { return guiLabels; } }

        public static void Log(string line)
        {
            if (Logged != null) Logged(line);
        }

        public static void RegisterScene(string sceneName, Action builder) { scenes[sceneName] = builder; }
        public static bool HasScene(string sceneName) { return sceneName != null && scenes.ContainsKey(sceneName); }
        public static void RegisterResource(string path, Object obj) { resources[path] = obj; }

        /// <summary>Every object of the loaded scene, in the order it was made.</summary>
        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void RequestScene(string sceneName) { pendingScene = sceneName; }

        /// <summary>Drops the loaded scene and builds the named one, as the engine loads a level.</summary>
        public static void LoadScene(string sceneName)
        {
            Unload();
            coroutines.Clear();
            touching.Clear();
            Log("scene " + sceneName);
            SceneName = sceneName;
            Loading = true;
            try { scenes[sceneName](); }
            finally { Loading = false; }
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed && go.activeInHierarchy) Activated(go);
            }
        }

        private static void Unload()
        {
            pendingScene = null;
            // Every script hears OnDisable while the rest of the scene still stands.
            foreach (GameObject go in objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList()) Deactivated(go);
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyGameObject(go);
            objects.Clear();
        }

        /// <summary>Unloads the scene and forgets the scenes and state of an earlier run.</summary>
        public static void Reset()
        {
            Unload();
            scenes.Clear();
            resources.Clear();
            coroutines.Clear();
            touching.Clear();
            pendingScene = null;
            SceneName = null;
            QuitRequested = false;
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            Logged = null;
        }

        /// <summary>One frame: Start, Update, coroutines, triggers, OnGUI, then a requested load. A load
        /// asked for between frames (by a click) happens first, so no script of the old scene runs again.</summary>
        public static void Step(float seconds)
        {
            if (pendingScene != null) LoadScene(pendingScene);
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            List<Component> live = LiveComponents();
            foreach (MonoBehaviour b in live.OfType<MonoBehaviour>()) EnsureStarted(b);
            foreach (Component c in live)
            {
                if (!IsLive(c)) continue;
                // Step sends Update only; Unity also sends FixedUpdate and LateUpdate.
                if (c is MonoBehaviour) Invoke(c, "Update", null);
                else if (!(c is Behaviour b) || b.enabled) c.EngineUpdate();
            }

            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (frameCount < co.resumeFrame || Time.time < co.waitUntil) continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);

            // Triggers are checked once per step, after Update and coroutines; Unity reports them
            // in its physics step, before Update.
            UpdateTriggers();

            guiLabels.Clear();
            foreach (Component c in LiveComponents())
            {
                // OnGUI runs once a frame here; Unity calls it at least twice a frame, for layout
                // and repaint, plus once per input event.
                if (c is MonoBehaviour b && EnsureStarted(b)) Invoke(c, "OnGUI", null);
            }

            Input.EndFrame();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        // Start comes before a script's first Update or OnGUI; false when the script is not live.
        private static bool EnsureStarted(MonoBehaviour b)
        {
            if (!IsLive(b)) return false;
            if (!b.started)
            {
                b.started = true;
                Invoke(b, "Start", null);
            }
            return IsLive(b);
        }

        private static List<Component> LiveComponents()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).ToList();
        }

        private static bool IsLive(Component c)
        {
            return !c.destroyed && c.gameObject != null && !c.gameObject.destroyed && c.gameObject.activeInHierarchy
                && (!(c is Behaviour b) || (b.enabled && b.awoken));
        }

        internal static void Activated(GameObject go)
        {
            if (go.isPrefab || Loading) return;
            foreach (Component c in go.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake", null);
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Deactivated(GameObject go)
        {
            if (go.isPrefab) return;
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b) Disable(b);
                StopCoroutines(c, null);
            }
        }

        internal static void Enable(Behaviour b)
        {
            if (b.enableSent) return;
            b.enableSent = true;
            Invoke(b, "OnEnable", null);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Invoke(b, "OnDisable", null);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivated(go);
            foreach (Transform child in go.transform.children.ToList()) DestroyGameObject(child.gameObject);
            // No OnDestroy is sent here; Unity sends it to each script of a destroyed object that
            // had been active.
            foreach (Component c in go.components) { c.destroyed = true; StopCoroutines(c, null); }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        // Calls the named method of the component, private ones too, with or without its argument.
        internal static void Invoke(Component c, string methodName, object value)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == methodName && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length == (value == null ? 0 : 1))
                    .FirstOrDefault();
                if (m == null) continue;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                object result;
                try { result = m.Invoke(c, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
                return;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            string typeName = routine.GetType().Name;
            int open = typeName.IndexOf('<'), close = typeName.IndexOf('>');
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Component owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.done = true;
            }
        }

        // Runs the routine to its next yield: null or a number waits a frame, WaitForSeconds its time.
        private static void Advance(Coroutine co)
        {
            co.waitUntil = 0f;
            co.resumeFrame = frameCount + 1;
            if (!co.routine.MoveNext())
            {
                co.done = true;
            }
            else if (co.routine.Current is WaitForSeconds wait)
            {
                co.waitUntil = Time.time + wait.seconds;
            }
        }

        // Trigger enter and exit between every trigger and every collider that moves.
        private static void UpdateTriggers()
        {
            List<Collider> colliders = LiveComponents().OfType<Collider>().Where(c => c.enabled).ToList();
            List<Collider> triggers = colliders.Where(c => c.isTrigger).ToList();
            // Only non-trigger colliders with a Rigidbody or CharacterController are movers, so
            // two triggers never meet here; Unity also reports a trigger meeting a trigger when
            // one of them has a Rigidbody.
            List<Collider> movers = colliders.Where(c => !c.isTrigger && (c is CharacterController || c.GetComponent<Rigidbody>() != null)).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in triggers)
                foreach (Collider mover in movers)
                    if (trigger.gameObject != mover.gameObject && trigger.Overlaps(mover)) now.Add((trigger, mover));
            foreach ((Collider trigger, Collider mover) in now.Except(touching).ToList())
            {
                trigger.gameObject.SendMessage("OnTriggerEnter", mover);
                mover.gameObject.SendMessage("OnTriggerEnter", trigger);
            }
            foreach ((Collider trigger, Collider mover) in touching.Except(now).ToList())
            {
                if (!IsLive(trigger) || !IsLive(mover)) continue;
                trigger.gameObject.SendMessage("OnTriggerExit", mover);
                mover.gameObject.SendMessage("OnTriggerExit", trigger);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // Deep copy of a hierarchy: components and their public fields, references inside the
        // copied hierarchy pointed at the copy.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = Loading;
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            if (!copy.isPrefab && copy.activeInHierarchy && !wasLoading)
            {
                foreach (GameObject go in copy.transform.Hierarchy().ToList())
                    if (go.activeInHierarchy) Activated(go);
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            bool prefabMode = PrefabMode;
            PrefabMode = false;
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            PrefabMode = prefabMode;
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                copy.transform.parent = parent;
                copy.transform.localPosition = original.transform.localPosition;
                copy.transform.localRotation = original.transform.localRotation;
            }
            foreach (Component c in original.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            // Only public fields and public settable properties are copied; Unity's Instantiate
            // copies serialized fields, private ones marked SerializeField included, and calls no
            // property setters.
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null)
                        p.SetValue(to, Remap(p.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Anything else, an instance of a nested class included, is shared by original and
            // copy; Unity's Instantiate gives the copy its own instances of serializable classes.
            return value;
        }
    }
}
