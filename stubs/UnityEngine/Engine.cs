// Plain stand-in for the engine's own part that the host drives: the player loop (Step), prefabs,
// the event system's dispatch of pointer and drag events, and a reset between scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly HashSet<GameObject> allObjects = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // GameObjects created while this is on are prefabs: not in the scene, so they and everything
        // under them never get Awake, Start, Update or coroutines. Instances made from them do.
        public static bool PrefabMode;

        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            Refresh(go);
            return go;
        }

        // One frame: advance time, Start for new behaviours, Update, resume coroutines, then destroy.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            Time.frameCount++;
            foreach (var mb in behaviours.ToArray())
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (var mb in behaviours.ToArray())
                if (Runs(mb) && mb.started) Send(mb, "Update");
            foreach (var c in coroutines.ToArray()) c.Advance();
            coroutines.RemoveAll(c => c.done);
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in queue) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        // Forgets every object, behaviour, coroutine, pending destroy, the time and the log.
        public static void Reset()
        {
            foreach (var go in allObjects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            allObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            PrefabMode = false;
            Time.now = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Debug.logLines.Clear();
        }

        // Event system: the event goes to the nearest object from target up its parents that has an
        // active and enabled handler, to all its handlers; returns that object, or null if none.
        public static GameObject PointerDown(GameObject target, PointerEventData data) => Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        public static GameObject PointerClick(GameObject target, PointerEventData data) => Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        public static GameObject BeginDrag(GameObject target, PointerEventData data) => Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
        public static GameObject Drag(GameObject target, PointerEventData data) => Execute<IDragHandler>(target, h => h.OnDrag(data));
        public static GameObject EndDrag(GameObject target, PointerEventData data) => Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));

        static GameObject Execute<T>(GameObject target, Action<T> call) where T : class
        {
            for (var go = target; go; go = go.transform.parent ? go.transform.parent.gameObject : null)
            {
                var handlers = new List<T>();
                foreach (var c in go.components)
                    if (c is T h && !(c is Behaviour b && !b.isActiveAndEnabled)) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) Guard(() => call(h));
                return go;
            }
            return null;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.live;

        // Brings the tree's behaviours in line with whether each object is now active in the scene.
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.live)
            {
                go.live = now;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now) Wake(mb);
                    else
                    {
                        if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.live) Send(mb, "OnEnable");
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.live = false;
                go.transform.Attach(null);
                allObjects.Remove(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.live) Send(mb, "OnDisable");
                mb.StopAllCoroutines();
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Calls the behaviour's own message method (Awake, Start, Update, ...) if its class has one;
        // an IEnumerator Start runs as a coroutine. Exceptions are logged, as the engine does.
        internal static void Send(MonoBehaviour mb, string message)
        {
            var type = mb.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method != null) Guard(() => { if (method.Invoke(mb, null) is IEnumerator routine) mb.StartCoroutine(routine); });
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
