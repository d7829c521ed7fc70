// Stand-in for the Unity engine's player loop (UnityEngine), written for this project: scenes and
// prefabs built by the example, frames of a fixed length, the messages sent to scripts by name,
// coroutines, deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameLength = 0.02f;
        internal static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        internal static event Action FrameBegin;
        internal static readonly List<GameObject> Objects = new List<GameObject>();       // live, creation order
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static bool BuildingScene, BuildingPrefab;
        internal static string PendingScene;
        internal static Scene ActiveScene = new Scene(null, -1);
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        // Stand-in only, also the example's view: every live object, active or not, in creation order.
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                for (int i = 0; i < Objects.Count; i++)
                {
                    if (!Objects[i].destroyed)
                    {
                        yield return Objects[i];
                    }
                }
            }
        }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        public static GameObject MakePrefab(Func<GameObject> build)
        {
            bool was = BuildingPrefab;
            BuildingPrefab = true;
            try
            {
                GameObject prefab = build();
                FillLists(prefab, true);
                return prefab;
            }
            finally
            {
                BuildingPrefab = was;
            }
        }

        public static void RunFrame()
        {
            FrameCount++;
            Input.NextFrame();
            StartNew();                // a new scene's scripts start before the network's callbacks reach them
            FrameBegin?.Invoke();
            StartNew();
            // FixedUpdate runs exactly once per frame here, unlike Unity, where the fixed step
            // runs zero or more times per frame as real time passes.
            SendToStarted(m => m.FixedUpdate);
            Physics.Step(FrameLength);
            StartNew();
            SendToStarted(m => m.Update);
            for (int i = 0, n = Coroutines.Count; i < n; i++)
            {
                Coroutine c = Coroutines[i];
                if (c.done || c.steppedFrame == FrameCount)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                else if (Time.time >= c.wakeAt - 1e-4f)
                {
                    Step(c);
                }
            }
            DestroyPending();
            if (PendingScene != null)
            {
                string name = PendingScene;
                PendingScene = null;
                LoadScene(name);
                DestroyPending();      // what the new scene's Awake destroyed is gone before its scripts start
            }
        }

        // A message (FixedUpdate, Update) to each script that is on and has started; those added meanwhile wait.
        static void SendToStarted(Func<Messages, MethodInfo> message)
        {
            for (int i = 0, n = Behaviours.Count; i < n; i++)
            {
                MonoBehaviour b = Behaviours[i];
                if (b.isOn && b.started)
                {
                    Call(b, message(Script(b)), null);
                }
            }
        }

        static void DestroyPending()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            Compact();
        }

        // Start, once, for each script that is on and has not had it.
        static void StartNew()
        {
            for (int i = 0; i < Behaviours.Count; i++)
            {
                MonoBehaviour b = Behaviours[i];
                if (b.isOn && !b.started)
                {
                    b.started = true;
                    Call(b, Script(b).Start, null);
                }
            }
        }

        static void Compact()
        {
            Objects.RemoveAll(o => o.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
            Coroutines.RemoveAll(c => c.done);
        }

        static void LoadScene(string name)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            Compact();
            int index = SceneIndex(name);
            ActiveScene = new Scene(name, index);
            int first = Objects.Count;
            BuildingScene = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                BuildingScene = false;
            }
            for (int i = first; i < Objects.Count; i++)
            {
                FillLists(Objects[i], false);
            }
            for (int i = 0; i < Behaviours.Count; i++)
            {
                Refresh(Behaviours[i]);
            }
            SceneManager.Loaded(ActiveScene);
        }

        // A serialized list or array field left null is an empty one, as the engine's loader gives.
        static void FillLists(GameObject go, bool withChildren)
        {
            foreach (Component c in go.components)
            {
                if (!(c is MonoBehaviour))
                {
                    continue;
                }
                for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type ft = f.FieldType;
                        bool list = ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>));
                        if (list && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null)
                        {
                            f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                        }
                    }
                }
            }
            if (withChildren)
            {
                foreach (Transform child in go.transform.children)
                {
                    FillLists(child.gameObject, true);
                }
            }
        }

        // Awake (once, when active) and OnEnable/OnDisable as the script's state now asks.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || BuildingScene || b.gameObject.IsPrefab)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, Script(b).Awake, null);
                active = !b.destroyed && b.gameObject.activeInHierarchy;
            }
            if (!active)
            {
                StopCoroutines(b);
            }
            bool on = active && b.isEnabled;
            if (on != b.isOn)
            {
                b.isOn = on;
                Call(b, on ? Script(b).OnEnable : Script(b).OnDisable, null);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.IsPrefab || BuildingScene)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Refresh(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in Coroutines)
            {
                if (c.owner == (object)b)
                {
                    c.done = true;
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                Kill(go);
            }
            else if (o is Component c)
            {
                // A Transform is silently left alone here, unlike Unity, which logs an error when
                // a Transform is destroyed.
                if (c is Transform)
                {
                    return;
                }
                Disable(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
            }
            go.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                if (b.isOn)
                {
                    b.isOn = false;
                    Call(b, Script(b).OnDisable, null);
                }
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = FrameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // Coroutine or WaitForEndOfFrame included, resumes it on the next frame, unlike Unity,
            // where yielding a coroutine waits until that coroutine ends.
            c.wakeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        // Messages by name (public or not, inherited too), looked up once per type.
        internal sealed class Messages
        {
            /// <summary>
            /// OnDestroy is never looked up, so a destroyed script gets only OnDisable here, unlike
            /// Unity, which also sends OnDestroy.
            /// </summary>
            internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, OnDisable;
        }

        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static Messages Script(MonoBehaviour b)
        {
            Type t = b.GetType();
            if (!messages.TryGetValue(t, out Messages m))
            {
                messages[t] = m = new Messages
                {
                    Awake = Method(t, "Awake", 0), OnEnable = Method(t, "OnEnable", 0), Start = Method(t, "Start", 0),
                    FixedUpdate = Method(t, "FixedUpdate", 0), Update = Method(t, "Update", 0), OnDisable = Method(t, "OnDisable", 0)
                };
            }
            return m;
        }

        // The method of that name taking that many arguments.
        static MethodInfo Method(Type type, string name, int count)
        {
            if (!methods.TryGetValue((type, name, count), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == count)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name, count)] = found;
            }
            return found;
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static readonly HashSet<string> reported = new HashSet<string>();

        // A script's exception is logged (once per kind and place) and the frame goes on, as in the engine.
        internal static void Report(Exception e)
        {
            string where = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            string text = $"{e.GetType().Name}: {e.Message} {where}";
            // A repeat of the same text is dropped, so a script that throws every frame is logged
            // once, unlike Unity, which logs each exception.
            if (reported.Add(text))
            {
                Debug.LogError(text);
            }
        }

        // Sends a message to every script of the object, disabled ones too.
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    MethodInfo m = Method(b.GetType(), message, 1);
                    if (m != null)
                    {
                        Call(b, m, new[] { arg });
                    }
                    else
                    {
                        Call(b, Method(b.GetType(), message, 0), null);
                    }
                }
            }
        }

        // Calls the method of that name taking these arguments.
        internal static object Invoke(MonoBehaviour b, string method, object[] args)
        {
            MethodInfo m = Method(b.GetType(), method, args.Length);
            if (m == null)
            {
                Debug.LogError($"{b.GetType().Name} has no method {method}");
                return null;
            }
            return Call(b, m, args);
        }
    }
}
