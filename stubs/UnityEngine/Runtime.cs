// Stand-in for the Unity engine's player loop: lifecycle messages found by reflection, coroutines,
// the frame order, deferred destroys and scene loads. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(GameObject target, double due)> destroys = new List<(GameObject, double)>();
        private static readonly Stack<List<MonoBehaviour>> builds = new Stack<List<MonoBehaviour>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string sceneToLoad;

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            var list = new List<MonoBehaviour>(root.components.OfType<MonoBehaviour>());
            foreach (var child in root.transform.children.ToArray()) list.AddRange(Behaviours(child.gameObject));
            return list;
        }

        private static IEnumerable<MonoBehaviour> Live => Objects.ToArray().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out var found))
            {
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Runs a script method; an exception is logged, as the engine does, and play goes on.</summary>
        internal static object Call(MonoBehaviour target, MethodInfo method, object[] args = null)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"Exception in {target.GetType().Name}.{method.Name}: {e.InnerException}");
                return null;
            }
        }

        private static void Message(MonoBehaviour target, string name)
        {
            var method = FindMethod(target.GetType(), name, 0);
            if (method == null) return;
            // Any zero-argument message that returns IEnumerator runs as a coroutine here, whereas
            // Unity allows that for Start, but Awake and Update cannot be coroutines.
            if (method.ReturnType == typeof(IEnumerator))
            {
                var routine = (IEnumerator)Call(target, method);
                if (routine != null) target.StartCoroutine(routine);
            }
            else
            {
                Call(target, method);
            }
        }

        // === Lifecycle ===

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour mb)) return;
            if (builds.Count > 0)
            {
                mb.deferred = true;
                builds.Peek().Add(mb);
            }
            else if (mb.gameObject.activeInHierarchy)
            {
                Awake(mb);
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Message(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Message(mb, "OnEnable");
        }

        /// <summary>Builds a scene or a prefab: every Awake waits until all its objects and fields are set.</summary>
        internal static GameObject Build(Func<GameObject> build)
        {
            builds.Push(new List<MonoBehaviour>());
            GameObject root;
            List<MonoBehaviour> pending;
            try
            {
                root = build();
            }
            finally
            {
                pending = builds.Pop();
            }
            pending.ForEach(mb => mb.deferred = false);
            foreach (var mb in pending.Where(m => !m.awoken && m.gameObject.activeInHierarchy)) Awake(mb);
            return root;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var mb in Behaviours(go).Where(m => m.gameObject.activeInHierarchy == active))
            {
                if (active && !mb.awoken && !mb.deferred) Awake(mb);
                else if (active && mb.awoken && mb.enabled) Message(mb, "OnEnable");
                else if (!active && mb.awoken)
                {
                    if (mb.enabled) Message(mb, "OnDisable");
                    StopCoroutines(c => c.owner == mb);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.awoken && mb.gameObject.activeInHierarchy) Message(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(GameObject go, float delay)
        {
            destroys.Add((go, Time.now + delay));
        }

        /// <summary>OnDisable, then OnDestroy, for whole trees at once; then the objects are gone.</summary>
        private static void DestroyNow(IEnumerable<GameObject> roots)
        {
            var trees = roots.Where(r => !r.destroyed).ToList();
            var all = trees.SelectMany(Behaviours).ToList();
            foreach (var mb in all.Where(m => m.awoken && m.enabled && m.gameObject.activeInHierarchy)) Message(mb, "OnDisable");
            foreach (var mb in all.Where(m => m.awoken)) Message(mb, "OnDestroy");
            foreach (var root in trees)
            {
                root.transform.parent?.children.Remove(root.transform);
                MarkDestroyed(root);
            }
            StopCoroutines(c => c.owner.destroyed);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            Objects.Remove(go);
            go.transform.children.ForEach(c => MarkDestroyed(c.gameObject));
        }

        /// <summary>Destroys every object, kept ones too, and clears the loop's state.</summary>
        internal static void Reset()
        {
            DestroyNow(Objects.Where(g => g.transform.parent == null).ToList());
            Coroutines.Clear();
            destroys.Clear();
            sceneToLoad = null;
        }

        // === Coroutines ===

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var c in Coroutines.Where(match).ToList())
            {
                c.done = true;
                Coroutines.Remove(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.waitingFor is WaitForEndOfFrame)
            {
                return endOfFrame && (!c.yieldedAtEndOfFrame || Time.frameCount > c.yieldFrame);
            }
            if (endOfFrame || Time.frameCount <= c.yieldFrame) return false;
            switch (c.waitingFor)
            {
                case WaitForSeconds _: return Time.now >= c.resumeAt;
                case WaitUntil until: return until.predicate();
                case Coroutine inner: return inner.done;
                case AsyncOperation operation: return operation.isDone;
                default: return true;
            }
        }

        internal static void Resume(Coroutine c, bool endOfFrame)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    Coroutines.Remove(c);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Exception in coroutine of {c.owner.GetType().Name}: {e}");
                c.done = true;
                Coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            c.yieldedAtEndOfFrame = endOfFrame;
            if (current is WaitForSeconds wait) c.resumeAt = Time.now + wait.seconds;
            if (current is IEnumerator nested) current = c.owner.StartCoroutine(nested);
            c.waitingFor = current;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (!c.done && c.owner.gameObject.activeInHierarchy && Ready(c, endOfFrame)) Resume(c, endOfFrame);
            }
        }

        // === The frame ===

        private static void Tick(MonoBehaviour mb, string name)
        {
            if (mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, name);
        }

        internal static void Frame()
        {
            foreach (var mb in Live.Where(m => m.awoken && !m.started && m.enabled))
            {
                mb.started = true;
                Message(mb, "Start");
            }
            var running = Live.Where(m => m.started);
            // FixedUpdate runs once per frame whatever the frame length, while Unity runs it on a
            // fixed timestep, zero or several times a frame.
            if (Time.timeScale > 0f) foreach (var mb in running) Tick(mb, "FixedUpdate");
            foreach (var mb in running) Tick(mb, "Update");
            RunCoroutines(false);
            foreach (var go in Objects.Where(g => g.activeInHierarchy).ToArray())
            {
                foreach (var animation in go.GetComponents<Animation>()) if (animation.enabled) animation.Advance(Time.deltaTime);
                foreach (var agent in go.GetComponents<NavMeshAgent>()) if (agent.enabled) agent.Advance(Time.deltaTime);
            }
            foreach (var mb in running) Tick(mb, "LateUpdate");
            RunCoroutines(true);

            var due = destroys.Where(d => d.due <= Time.now).ToList();
            destroys.RemoveAll(d => d.due <= Time.now);
            DestroyNow(due.Select(d => d.target).Distinct().ToList());
            SceneManager.Advance();
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                DestroyNow(Objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList());
                SceneManager.Build(scene);
            }
        }
    }
}
