// Stand-in for Unity's engine, written for this project: the scenes, the frame loop, physics
// steps, trigger messages, deferred destruction and Instantiate. Not part of Unity's API: the
// example uses it to register its scene builders, make prefabs and start the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class StandIn
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        static List<GameObject> _order;

        internal static int activeScene = -1;
        internal static int pendingScene = -1;
        internal static bool quitRequested;

        public static bool QuitRequested { get { return quitRequested; } }

        // A fresh engine: no objects, no scenes, time, input and random numbers from the start.
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray()) MarkDestroyed(go);
            _objects.Clear();
            _behaviours.Clear();
            _toDestroy.Clear();
            _scenes.Clear();
            _touching.Clear();
            _order = null;
            activeScene = -1;
            pendingScene = -1;
            quitRequested = false;
            Time.timeScale = 1f;
            Time.time = 0;
            Time.unscaledTime = 0;
            Screen.fullScreen = true;
            Input.Reset();
            Random.generator = new System.Random(1);
            Application.ClearListeners();
        }

        public static void AddScene(int buildIndex, Action build) { _scenes[buildIndex] = build; }

        public static void Start(int buildIndex)
        {
            activeScene = buildIndex;
            _scenes[buildIndex]();
        }

        // Takes a laid-out object and its children out of the scene: never found, updated,
        // triggered or unloaded, only copied by Instantiate.
        public static GameObject Prefab(GameObject root)
        {
            SetInScene(root, false);
            return root;
        }

        // A pointer event, like the EventSystem's, reaches the scene after this frame's Starts
        // and before its Updates.
        public static void Frame(Action pointerEvent = null)
        {
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Input.BeginFrame();

            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started || !Runs(b)) continue;
                b.started = true;
                Resolve(b);
                if (b.startCall != null) Call(b.startCall);
            }
            if (pointerEvent != null) pointerEvent();
            foreach (MonoBehaviour b in behaviours)
                if (b.started && b.updateCall != null && Runs(b)) Call(b.updateCall);

            StepPhysics();

            foreach (Object obj in _toDestroy.ToArray()) DestroyNow(obj);
            _toDestroy.Clear();
            _behaviours.RemoveAll(b => b.destroyed);

            if (pendingScene >= 0) LoadNow();
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;
        }

        // Runs once for each behaviour, when it starts.
        static void Resolve(MonoBehaviour b)
        {
            // Only parameterless Start and Update are looked up. Awake, OnEnable, FixedUpdate,
            // LateUpdate and Unity's other messages are never called by this stub.
            MethodInfo start = Method(b.GetType(), "Start", Type.EmptyTypes);
            MethodInfo update = Method(b.GetType(), "Update", Type.EmptyTypes);
            if (start != null) b.startCall = (Action)Delegate.CreateDelegate(typeof(Action), b, start);
            if (update != null) b.updateCall = (Action)Delegate.CreateDelegate(typeof(Action), b, update);
        }

        static MethodInfo Method(Type type, string name, Type[] parameters)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameters, null);
                if (found != null) break;
            }
            _methods[(type, name)] = found;
            return found;
        }

        // A script's exception is written to standard error and the frame goes on, as in Unity.
        public static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Application.Report(e.GetType().FullName + ": " + e.Message, e.StackTrace, LogType.Exception);
            }
        }

        static void StepPhysics()
        {
            // Physics takes one step a frame with the frame's Time.deltaTime. Unity steps physics
            // at fixed intervals of Time.fixedDeltaTime, which can mean several steps in a frame
            // or none.
            float deltaTime = Time.deltaTime;
            foreach (GameObject go in SceneOrder())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody body)
                    {
                        body.velocity *= Mathf.Clamp01(1 - body.drag * deltaTime);
                        go.transform.position += body.velocity * deltaTime;
                    }
                    else if (c is NavMeshAgent agent && agent.enabled) agent.Move(deltaTime);
                    else if (c is Animator animator && animator.enabled) animator.Advance(deltaTime);
                }
            }

            List<Collider> colliders = ActiveColliders();
            var touching = new HashSet<(Collider, Collider)>();
            var messages = new List<(string, Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair with a trigger gets messages. Unity also requires a
                    // Rigidbody on at least one of the two, which this stub does not check.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (IsAncestor(a.transform, b.transform) || IsAncestor(b.transform, a.transform)) continue;
                    float reach = a.WorldRadius + b.WorldRadius;
                    if ((a.WorldCenter - b.WorldCenter).sqrMagnitude > reach * reach) continue;
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    touching.Add(pair);
                    messages.Add((_touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.Item1, pair.Item2));
                }
            }
            var alive = new HashSet<Collider>(colliders);
            foreach (var pair in _touching)
                if (!touching.Contains(pair) && alive.Contains(pair.Item1) && alive.Contains(pair.Item2))
                    messages.Add(("OnTriggerExit", pair.Item1, pair.Item2));
            _touching = touching;

            foreach (var (message, a, b) in messages)
            {
                Send(message, a, b);
                Send(message, b, a);
            }
        }

        static void Send(string message, Collider self, Collider other)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo method = Method(c.GetType(), message, new[] { typeof(Collider) });
                if (method != null) Call(() => method.Invoke(c, new object[] { other }));
            }
        }

        static bool IsAncestor(Transform ancestor, Transform t)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
                if (p == ancestor) return true;
            return false;
        }

        internal static List<Collider> ActiveColliders()
        {
            var found = new List<Collider>();
            foreach (GameObject go in SceneOrder())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider collider && collider.enabled && !c.destroyed) found.Add(collider);
            }
            return found;
        }

        // Every scene object, depth first from the roots in the order they were made.
        internal static List<GameObject> SceneOrder()
        {
            if (_order != null) return _order;
            var order = new List<GameObject>();
            foreach (GameObject go in _objects)
                if (go.transform.parent == null) AddTree(go, order);
            _order = order;
            return order;
        }

        static void AddTree(GameObject go, List<GameObject> order)
        {
            order.Add(go);
            foreach (Transform child in go.transform.children) AddTree(child.gameObject, order);
        }

        static long _nextId;
        internal static long NextId() { return ++_nextId; }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            _objects.Add(go);
            _order = null;
        }

        internal static Component Attach(GameObject go, Component component)
        {
            component.owner = go;
            go.components.Add(component);
            if (component is MonoBehaviour b) _behaviours.Add(b);
            return component;
        }

        internal static void SetInScene(GameObject go, bool inScene)
        {
            _order = null;
            if (go.inScene != inScene)
            {
                go.inScene = inScene;
                if (inScene) _objects.Add(go);
                else _objects.Remove(go);
            }
            foreach (Transform child in go.transform.children) SetInScene(child.gameObject, inScene);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                MarkDestroyed(go);
                _order = null;
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            _objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void LoadNow()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in _objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            _behaviours.RemoveAll(b => b.destroyed);
            _touching.Clear();
            activeScene = index;
            _scenes[index]();
        }

        // Copies a game object with its children and components: fields copied, arrays and lists
        // as copies, references into the copied hierarchy pointed at the copy.
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // This copies every instance field not marked NonSerialized, private ones
                    // included. Unity's Instantiate copies only serialized fields: public ones or
                    // those marked SerializeField.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsNotSerialized) field.SetValue(to, Remap(field.GetValue(from), map));
                }
                to.OnCloned();
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component made = Attach(copy, (Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
