// Stand-in for the Unity player loop (Unity engine), for running the game without Unity: the
// example and the tests call Frame() once per frame. Unity messages (Awake, Start, Update,
// OnDestroy, OnApplicationPause/Focus/Quit) are found by reflection on each behaviour's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame advances time by this fixed step, unlike Unity, where the step follows real
        /// elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        /// <summary>
        /// Only these messages are sent, so behaviours never receive OnEnable, OnDisable,
        /// FixedUpdate or LateUpdate, all of which Unity sends.
        /// </summary>
        private static readonly string[] messageNames = { "Awake", "Start", "Update", "OnDestroy", "OnApplicationQuit", "OnApplicationFocus", "OnApplicationPause" };
        private const int Awake = 0, Start = 1, Update = 2, OnDestroy = 3, OnApplicationQuit = 4, OnApplicationFocus = 5, OnApplicationPause = 6;
        private static int frame;

        public static bool QuitRequested { get; internal set; }

        // Every live GameObject, in creation order.
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed).ToArray(); }
        }

        public static void Frame()
        {
            frame++;
            Time.now += FrameTime;
            Input.BeginFrame();
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    // A Start declared as an IEnumerator is invoked here, but nothing steps the
                    // enumerator it returns, so its body never runs; Unity runs such a Start as a
                    // coroutine.
                    Send(b, Start);
                }
            }
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && Runs(b))
                    Send(b, Update);
            }
            count = coroutines.Count;
            for (int i = 0; i < count; i++)
                Resume(coroutines[i]);
            coroutines.RemoveAll(c => c.done);
            while (toDestroy.Count > 0)
            {
                Object[] pending = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in pending)
                    DestroyNow(o);
            }
            Input.EndFrame();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        public static void SendFocus(bool hasFocus)
        {
            foreach (MonoBehaviour b in Live())
                Send(b, OnApplicationFocus, hasFocus);
            foreach (MonoBehaviour b in Live())
                Send(b, OnApplicationPause, !hasFocus);
        }

        public static void SendQuit()
        {
            foreach (MonoBehaviour b in Live())
                Send(b, OnApplicationQuit);
        }

        // A fresh scene: every object is dropped (and compares equal to null) without messages.
        public static void Reset()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                foreach (Component c in o.components)
                    c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            Camera.all.Clear();
            frame = 0;
            Time.now = 0;
            Input.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Screen.dpi = 96f;
            QuitRequested = false;
            PlayerPrefs.Forget();
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static MonoBehaviour[] Live()
        {
            return behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToArray();
        }

        // Awake for every behaviour not yet awoken in an active object and its active children.
        internal static void Awaken(GameObject o)
        {
            if (o.destroyed || !o.activeInHierarchy)
                return;
            foreach (Component c in o.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b != null && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Send(b, Awake);
                }
            }
            foreach (Transform child in o.transform.children.ToArray())
                Awaken(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed)
                return;
            GameObject go = o as GameObject;
            Component component = o as Component;
            if ((object)go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyNow(c);
                Transform t = go.transform;
                if ((object)t.parentTransform != null)
                    t.parentTransform.children.Remove(t);
                t.destroyed = true;
                go.destroyed = true;
            }
            else if ((object)component != null)
            {
                // Destroying a Transform is silently ignored here, whereas Unity logs an error.
                if (component is Transform)
                    return;
                MonoBehaviour b = component as MonoBehaviour;
                if ((object)b != null && b.awoken)
                    Send(b, OnDestroy);
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
                o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.steppedFrame = frame;
            Run(co);
            return co;
        }

        private static void Resume(Coroutine co)
        {
            if (co.done)
                return;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            if (co.steppedFrame == frame)
                return;
            object wait = co.waitFor;
            if (wait is WaitForSeconds && Time.now < co.resumeAt)
                return;
            if (wait is Coroutine && !((Coroutine)wait).done)
                return;
            if (wait is WWW && !((WWW)wait).isDone)
                return;
            co.steppedFrame = frame;
            Run(co);
        }

        // Steps the routine to its next yield; a yielded IEnumerator runs nested.
        private static void Run(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                co.waitFor = current;
                if (current is WaitForSeconds)
                    co.resumeAt = Time.now + ((WaitForSeconds)current).seconds;
                return;
            }
        }

        // As in Unity, an exception in a message is logged and the loop goes on.
        private static void Send(MonoBehaviour b, int message, params object[] args)
        {
            MethodInfo m = Messages(b.GetType())[message];
            if (m == null)
                return;
            try
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo[] Messages(Type type)
        {
            MethodInfo[] found;
            if (messageCache.TryGetValue(type, out found))
                return found;
            found = new MethodInfo[messageNames.Length];
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (int i = 0; i < found.Length; i++)
            {
                Type[] parameters = i >= OnApplicationFocus ? new[] { typeof(bool) } : Type.EmptyTypes;
                for (Type t = type; found[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found[i] = t.GetMethod(messageNames[i], flags, null, parameters, null);
            }
            messageCache[type] = found;
            return found;
        }
    }
}
