// Stand-in for the Unity engine: the player loop. Engine.RunFrame runs one frame: Start, OnMouseUp,
// Update, coroutines and Invoke, LateUpdate, OnGUI, end-of-frame coroutines, Destroy, then a
// pending scene load, and the clock advances one fixed step. An exception in a script message is
// logged as Unity logs it and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time that one frame advances the clock.</summary>
        public const float FrameStep = 0.02f;

        /// <summary>
        /// Called by the host (the start, or a test) when a scene loads, to create the objects the
        /// scene file would hold; scenes themselves are not written.
        /// </summary>
        public static Action<string> BuildScene;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static float time;
        internal static int frameCount;
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;
        private static bool inEndPhase;

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>Runs one frame of the player loop.</summary>
        public static void RunFrame()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> toStart = Scripts().Where(m => m.awoken && !m.started && m.isActiveAndEnabled).ToList();
                if (toStart.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour script in toStart)
                {
                    if (!script.destroyed && !script.started && script.isActiveAndEnabled)
                    {
                        script.started = true;
                        object result = Send(script, "Start");
                        if (result is IEnumerator)
                        {
                            StartCoroutine(script, (IEnumerator)result);
                        }
                    }
                }
            }
            // Of Unity's mouse messages, this loop sends only OnMouseUp. OnMouseDown,
            // OnMouseEnter, OnMouseOver, OnMouseDrag and the rest are never sent by it.
            SendMouseUp();
            // FixedUpdate runs exactly once per frame here, since each frame moves the clock by
            // one fixed step. Unity runs it zero or more times a frame, depending on how much time
            // has passed.
            SendToRunning("FixedUpdate");
            SendToRunning("Update");
            RunCoroutines(false);
            RunInvocations();
            SendToRunning("LateUpdate");
            SendToRunning("OnGUI");
            RunCoroutines(true);
            ProcessDestroyQueue();
            ProcessSceneLoad();
            Input.EndFrame();
            frameCount++;
            // The clock advances a fixed 0.02 s per frame, scaled by timeScale, so game time
            // depends on the frame count alone. In Unity, Time.time follows the real time each
            // frame takes.
            time += FrameStep * Time.timeScale;
        }

        /// <summary>The object whose collider was under the pointer when the left button went down.</summary>
        private static GameObject pressedObject;

        /// <summary>Unity's OnMouseUp: when the left button goes up, to the scripts of the collider's object it went down on.</summary>
        private static void SendMouseUp()
        {
            RaycastHit hit;
            if (Input.GetMouseButtonDown(0))
            {
                // The ray is a default Ray, not the camera ray through the pointer that Unity
                // casts, so what counts as pressed depends on this stub's Physics.Raycast.
                pressedObject = Physics.Raycast(new Ray(), out hit) ? hit.collider.gameObject : null;
            }
            if (Input.GetMouseButtonUp(0) && pressedObject != null)
            {
                foreach (MonoBehaviour script in pressedObject.ComponentList.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToArray())
                {
                    Send(script, "OnMouseUp");
                }
                pressedObject = null;
            }
        }

        /// <summary>
        /// Runs frames until the condition holds or the frame budget is used up. While a web
        /// request is out, each frame takes its step of real time, so the scripts' time-outs
        /// measure real waiting as on a device.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 5000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
                if (WWW.inFlight > 0)
                {
                    System.Threading.Thread.Sleep((int)(FrameStep * 1000));
                }
            }
            return condition();
        }

        /// <summary>True while a web request or a scene load is under way.</summary>
        public static bool Busy
        {
            get { return WWW.inFlight > 0 || pendingScene != null; }
        }

        /// <summary>Destroys every object, drops all waits and sets the clock back, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => ReferenceEquals(g.transform.parent, null)).ToArray())
            {
                DestroyNow(go);
            }
            objects.Clear();
            kept.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            pendingSceneOperation = null;
            pressedObject = null;
            time = 0f;
            frameCount = 0;
            Time.timeScale = 1f;
            Input.Reset();
            SceneManager.SetActive(0);
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>A blank prefab: an object that is not in the scene and only serves as a copy source.</summary>
        internal static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            objects.Remove(go);
            go.inScene = false;
            go.blank = true;
            return go;
        }

        /// <summary>A blank child of blank content: scene content that the code asks for.</summary>
        internal static GameObject BlankChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.blank = true;
            if (!parent.inScene)
            {
                objects.Remove(child);
                child.inScene = false;
            }
            return child;
        }

        /// <summary>A script or engine component that blank content can be asked for.</summary>
        internal static bool CanStandIn(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed).ToArray();
        }

        /// <summary>The object and all objects under it, parents before children.</summary>
        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(root.transform, list);
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, list);
            }
        }

        private static IEnumerable<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed)
                {
                    scripts.AddRange(go.ComponentList.OfType<MonoBehaviour>());
                }
            }
            return scripts;
        }

        private static void SendToRunning(string message)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.started && !script.destroyed && script.isActiveAndEnabled)
                {
                    Send(script, message);
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool sceneContent)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            AddRequired(go, type);
            Component component = AddRaw(go, type);
            FillSerialized(component, go, sceneContent, 0);
            if (sceneContent && type.Assembly == typeof(Engine).Assembly)
            {
                FillArt(component);
            }
            MonoBehaviour script = component as MonoBehaviour;
            if (script != null && go.activeInHierarchy)
            {
                Wake(script);
            }
            return component;
        }

        private static void AddRequired(GameObject go, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && go.GetComponent(needed) == null)
                    {
                        AddComponent(go, needed, false);
                    }
                }
            }
        }

        private static Component AddRaw(GameObject go, Type type)
        {
            // A script whose only constructors take arguments is made without running one.
            Component component = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Component)Activator.CreateInstance(type, true)
                : (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            component.Attach(go);
            go.ComponentList.Add(component);
            return component;
        }

        /// <summary>
        /// Creates a script as a scene holds it: on its own object, with its serialized references
        /// filled with blank placeholders, as a scene with no content would give them.
        /// </summary>
        public static Component CreateSceneObject(Type type)
        {
            return AddSceneComponent(CreateBlankObject(type.Name), type);
        }

        /// <summary>A scene object with nothing on it yet: the components asked of it are supplied.</summary>
        public static GameObject CreateBlankObject(string name)
        {
            GameObject go = new GameObject(name);
            go.blank = true;
            return go;
        }

        /// <summary>
        /// Loads a scene's scripts as Unity loads a scene: all are created first, then their
        /// references are filled (one to a script the scene holds points at it, other content is a
        /// blank placeholder), then the host sets what the scene's inspectors hold (inspector),
        /// then each wakes.
        /// </summary>
        public static void LoadSceneScripts(IList<KeyValuePair<GameObject, Type>> scripts, Action inspector = null)
        {
            List<Component> created = new List<Component>();
            foreach (KeyValuePair<GameObject, Type> script in scripts)
            {
                script.Key.blank = true;
                AddRequired(script.Key, script.Value);
                created.Add(AddRaw(script.Key, script.Value));
            }
            sceneScripts = created;
            foreach (Component component in created)
            {
                FillSerialized(component, component.gameObject, true, 0);
            }
            sceneScripts = new List<Component>();
            if (inspector != null)
            {
                inspector();
            }
            foreach (MonoBehaviour script in created.OfType<MonoBehaviour>())
            {
                if (script.gameObject.activeInHierarchy)
                {
                    Wake(script);
                }
            }
        }

        private static List<Component> sceneScripts = new List<Component>();

        /// <summary>A script (or the camera) that the loading scene or the running game holds.</summary>
        private static Object FromScene(Type type)
        {
            if (type.Assembly == typeof(Engine).Assembly && type != typeof(Camera))
            {
                return null;
            }
            Component found = sceneScripts.FirstOrDefault(c => type.IsInstanceOfType(c));
            return found != null ? found : Object.FindObjectOfType(type);
        }

        /// <summary>Adds a script to an object as a scene holds it (see CreateSceneObject).</summary>
        public static Component AddSceneComponent(GameObject go, Type type)
        {
            return AddComponent(go, type, true);
        }

        private static void Wake(MonoBehaviour script)
        {
            if (!script.gameObject.inScene)
            {
                return;
            }
            if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            if (script.enabled && !script.destroyed && script.gameObject.activeInHierarchy)
            {
                Send(script, "OnEnable");
            }
        }

        /// <summary>
        /// Objects whose activeInHierarchy changed get OnEnable (and Awake the first time) or
        /// OnDisable, parents before children.
        /// </summary>
        internal static void ActiveChanged(List<GameObject> subtree, Dictionary<GameObject, bool> before)
        {
            foreach (GameObject go in subtree)
            {
                bool now = go.activeInHierarchy;
                if (now != before[go])
                {
                    if (now)
                    {
                        Activated(go);
                    }
                    else
                    {
                        Deactivated(go);
                    }
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour script in go.ComponentList.OfType<MonoBehaviour>().ToArray())
            {
                Wake(script);
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (MonoBehaviour script in go.ComponentList.OfType<MonoBehaviour>().ToArray())
            {
                if (script.awoken && script.enabled)
                {
                    Send(script, "OnDisable");
                }
                StopAllCoroutines(script);
            }
        }

        internal static void EnabledChanged(MonoBehaviour script, bool enabled)
        {
            if (!script.awoken)
            {
                return;
            }
            Send(script, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null && !ReferenceEquals(go.transform.parent, null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
            else if (go != null)
            {
                kept.Add(go);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null))
            {
                return;
            }
            if (obj is GameObject || obj is Component)
            {
                destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + delay));
            }
            else
            {
                // Any other Object is marked destroyed at once. Unity defers every Destroy until
                // after the current update loop.
                obj.destroyed = true;
            }
        }

        private static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= time + FrameStep / 2)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        /// <summary>OnDisable and OnDestroy for each script, then the object is gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> subtree = Subtree(go);
                foreach (GameObject part in subtree)
                {
                    bool active = part.activeInHierarchy;
                    foreach (Component c in part.ComponentList.ToArray())
                    {
                        EndComponent(c, active);
                    }
                }
                foreach (GameObject part in subtree)
                {
                    part.destroyed = true;
                    objects.Remove(part);
                    kept.Remove(part);
                }
                if (!ReferenceEquals(go.transform.parent, null))
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                // Destroying a Transform removes its whole object here. Unity refuses to destroy a
                // Transform and logs an error instead.
                if (component is Transform)
                {
                    DestroyNow(component.gameObject);
                    return;
                }
                EndComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.ComponentList.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void EndComponent(Component component, bool active)
        {
            MonoBehaviour script = component as MonoBehaviour;
            if (script != null)
            {
                if (active && script.awoken && script.enabled)
                {
                    Send(script, "OnDisable");
                }
                if (script.awoken)
                {
                    Send(script, "OnDestroy");
                }
                StopAllCoroutines(script);
                CancelInvoke(script, null);
            }
            component.destroyed = true;
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation LoadScene(string sceneName)
        {
            pendingScene = sceneName;
            pendingSceneOperation = new AsyncOperation();
            return pendingSceneOperation;
        }

        private static void ProcessSceneLoad()
        {
            if (pendingScene == null)
            {
                return;
            }
            AsyncOperation operation = pendingSceneOperation;
            if (!operation.allowSceneActivation)
            {
                // Progress jumps from 0 straight to 0.9 on the first frame the load is held, then
                // to 1 on the frame activation is allowed. Unity raises it in stages as loading
                // goes on.
                operation.progressValue = 0.9f;
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            pendingSceneOperation = null;
            foreach (GameObject go in objects.Where(g => ReferenceEquals(g.transform.parent, null) && !kept.Contains(g)).ToArray())
            {
                DestroyNow(go);
            }
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Key.destroyed)
                {
                    destroyQueue.Remove(entry);
                }
            }
            SceneManager.SetActive(SceneManager.BuildIndexOf(sceneName));
            if (BuildScene != null)
            {
                BuildScene(sceneName);
            }
            // What the loaded scene's scripts destroyed as they woke is gone before the load is
            // announced and before their first frame, so it gets no OnLevelWasLoaded and no Start.
            ProcessDestroyQueue();
            SceneManager.RaiseLoaded();
            int index = SceneManager.GetActiveScene().buildIndex;
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.awoken && script.isActiveAndEnabled)
                {
                    Send(script, "OnLevelWasLoaded", index);
                }
            }
            operation.Complete();
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutine.methodName = methodName;
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine c)
        {
            c.lastStepFrame = PhaseMark();
            c.waitingOn = null;
            c.resumeTime = -1f;
            c.endOfFrame = false;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                Finish(c);
                return;
            }
            object yielded = c.routine.Current;
            c.resumeFrame = frameCount + 1;
            // WaitForFixedUpdate has no branch here, so it resumes like a null yield, in the next
            // frame's update phase. Unity resumes it after the next FixedUpdate.
            if (yielded is WaitForSeconds)
            {
                c.resumeTime = time + ((WaitForSeconds)yielded).seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                c.endOfFrame = true;
                c.resumeFrame = inEndPhase ? frameCount + 1 : frameCount;
            }
            else if (yielded is Coroutine || yielded is AsyncOperation || yielded is CustomYieldInstruction)
            {
                c.waitingOn = yielded;
            }
            else if (yielded is IEnumerator)
            {
                c.waitingOn = StartCoroutine(c.owner, (IEnumerator)yielded);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c, bool endOfFramePhase)
        {
            if (c.done || c.owner.destroyed || c.endOfFrame != endOfFramePhase || c.resumeFrame > frameCount)
            {
                return false;
            }
            if (c.resumeTime >= 0f && time + FrameStep / 2 < c.resumeTime)
            {
                return false;
            }
            object wait = c.waitingOn;
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).done;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            if (wait is CustomYieldInstruction)
            {
                try
                {
                    return !((CustomYieldInstruction)wait).keepWaiting;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return false;
                }
            }
            return true;
        }

        private static void RunCoroutines(bool endOfFramePhase)
        {
            inEndPhase = endOfFramePhase;
            for (int pass = 0; pass < 50; pass++)
            {
                bool stepped = false;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.lastStepFrame == PhaseMark() && !(c.waitingOn is Coroutine))
                    {
                        continue;
                    }
                    if (Ready(c, endOfFramePhase))
                    {
                        Step(c);
                        stepped = true;
                    }
                }
                if (!stepped)
                {
                    break;
                }
            }
            inEndPhase = false;
        }

        /// <summary>A number for this frame's update phase or end-of-frame phase.</summary>
        private static int PhaseMark()
        {
            return frameCount * 2 + (inEndPhase ? 1 : 0);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine, string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && (ReferenceEquals(c, coroutine) || (routine != null && ReferenceEquals(c.routine, routine)) || (methodName != null && c.methodName == methodName)))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invocations.Any(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        private static void RunInvocations()
        {
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.owner.destroyed)
                {
                    invocations.Remove(invocation);
                    continue;
                }
                if (invocation.at > time + FrameStep / 2 || !invocations.Contains(invocation))
                {
                    continue;
                }
                if (invocation.repeat > 0f)
                {
                    invocation.at += invocation.repeat;
                }
                else
                {
                    invocations.Remove(invocation);
                }
                if (invocation.owner.gameObject.activeInHierarchy)
                {
                    CallByName(invocation.owner, invocation.method, null);
                }
            }
        }

        // ---------------------------------------------------------------- messages

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Sends a script message if the script has it; an exception is logged.</summary>
        private static object Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = FindMethod(script.GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Calls a method by name with no argument or one, as SendMessage and Invoke do.</summary>
        internal static bool CallByName(MonoBehaviour script, string methodName, object value)
        {
            MethodInfo method = FindMethod(script.GetType(), methodName, 1);
            if (method == null || value == null && FindMethod(script.GetType(), methodName, 0) != null)
            {
                method = FindMethod(script.GetType(), methodName, 0);
            }
            if (method == null)
            {
                return false;
            }
            object result = Send(script, methodName, method.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            if (result is IEnumerator)
            {
                StartCoroutine(script, (IEnumerator)result, methodName);
            }
            return true;
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour script, string methodName, object value)
        {
            MethodInfo method = FindMethod(script.GetType(), methodName, value == null ? 0 : 1) ?? FindMethod(script.GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Send(script, methodName, method.GetParameters().Length == 1 ? new[] { value } : new object[0]) as IEnumerator;
        }

        // ---------------------------------------------------------------- serialized fields

        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    if (serialized && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized)
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// Gives the fields what Unity's serializer gives them: strings, lists, arrays and
        /// serializable classes are never null; object references are blank placeholders for
        /// scene content, else left empty.
        /// </summary>
        private static void FillSerialized(object target, GameObject owner, bool placeholders, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type t = field.FieldType;
                object value = field.GetValue(target);
                if (value != null)
                {
                    // Nested serializable classes are filled down to 7 levels here. Unity's
                    // serializer goes down to 10.
                    if (depth < 7 && IsSerializableClass(t) && !(target is Component && ReferenceEquals(value, target)))
                    {
                        FillSerialized(value, owner, placeholders, depth + 1);
                    }
                    continue;
                }
                object made = null;
                if (t == typeof(string))
                {
                    made = "";
                }
                else if (t.IsArray && t.GetArrayRank() == 1)
                {
                    // For scene content, an unset array gets BlankArrayLength entries. Unity gives
                    // an unassigned serialized array no entries.
                    made = placeholders ? BlankArray(t.GetElementType(), field.Name, owner) : Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (IsList(t))
                {
                    made = Activator.CreateInstance(t);
                }
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    made = placeholders ? FromScene(t) ?? Placeholder(t, field.Name, owner) : null;
                }
                else if (depth < 7 && IsSerializableClass(t))
                {
                    made = Activator.CreateInstance(t, true);
                    FillSerialized(made, owner, placeholders, depth + 1);
                }
                if (made != null)
                {
                    field.SetValue(target, made);
                }
            }
        }

        /// <summary>Missing art on an engine component of blank content is a blank placeholder too.</summary>
        private static void FillArt(Component component)
        {
            // Unity leaves an unassigned sprite, font, clip, mesh or texture on an engine
            // component null. Here each such public field of scene content gets a placeholder
            // named after the field.
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = field.FieldType;
                if ((t == typeof(Sprite) || t == typeof(Font) || t == typeof(AudioClip) || t == typeof(Mesh) || typeof(Texture).IsAssignableFrom(t)) && field.GetValue(component) == null)
                {
                    field.SetValue(component, Placeholder(t, field.Name, component.gameObject));
                }
            }
        }

        /// <summary>Entries a blank scene holds in a serialized array.</summary>
        public const int BlankArrayLength = 10;

        /// <summary>
        /// An array as missing scene content gives it: as many entries as a scene's array would
        /// need (see BlankArrayLength), blank placeholders for references, default values else.
        /// </summary>
        private static Array BlankArray(Type element, string name, GameObject owner)
        {
            Array array = Array.CreateInstance(element, BlankArrayLength);
            for (int i = 0; i < array.Length; i++)
            {
                if (typeof(Object).IsAssignableFrom(element))
                {
                    array.SetValue(FromScene(element) ?? Placeholder(element, name + i, owner), i);
                }
                else if (element == typeof(string))
                {
                    array.SetValue("", i);
                }
            }
            return array;
        }

        /// <summary>
        /// A blank stand-in for missing scene content or art, under the owning object. A script
        /// the scene does not hold (see FromScene) stands on an inactive object with its own
        /// references left empty, so it runs only once something shows it.
        /// </summary>
        private static Object Placeholder(Type t, string name, GameObject owner)
        {
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters)
            {
                return null;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = BlankChild(owner, name);
                if (t == typeof(GameObject))
                {
                    return go;
                }
                if (t.Assembly != typeof(Engine).Assembly)
                {
                    go.SetActiveFlag(false);
                }
                return AddComponent(go, t, false);
            }
            Object asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                Object copy = original.CopyWithNewIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, null, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly != typeof(Engine).Assembly, 0);
            }
            Transform t = clone.transform;
            if (position.HasValue)
            {
                t.SetParent(parent, false);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else
            {
                t.localPosition = source.transform.localPosition;
                t.localRotation = source.transform.localRotation;
                t.localScale = source.transform.localScale;
                if (!ReferenceEquals(parent, null))
                {
                    if (worldPositionStays)
                    {
                        Vector3 worldPosition = source.transform.position;
                        t.SetParent(parent, false);
                        t.position = worldPosition;
                    }
                    else
                    {
                        t.SetParent(parent, false);
                    }
                }
            }
            clone.SetActiveFlag(source.activeSelf);
            if (clone.activeInHierarchy)
            {
                foreach (GameObject go in Subtree(clone))
                {
                    if (go.activeInHierarchy)
                    {
                        Activated(go);
                    }
                }
            }
            return map[original];
        }

        private class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone.blank = source.blank;
            clone.SetActiveFlag(parent == null ? false : source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, clone.transform));
            if (!ReferenceEquals(parent, null))
            {
                clone.transform.SetParent(parent, false);
                clone.transform.localPosition = source.transform.localPosition;
                clone.transform.localRotation = source.transform.localRotation;
                clone.transform.localScale = source.transform.localScale;
            }
            foreach (Component c in source.ComponentList.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = AddRaw(clone, c.GetType());
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                {
                    ((Behaviour)copy).enabled = false;
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneTree(child.gameObject, clone.transform, map, pairs);
            }
            return clone;
        }

        /// <summary>
        /// Copies a component's data into its clone: a script's serialized fields, an engine
        /// component's state; references inside the copied hierarchy point at their copies.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool serializedOnly, int depth)
        {
            IEnumerable<FieldInfo> fields = serializedOnly ? SerializedFields(from.GetType()) : EngineFields(from.GetType());
            foreach (FieldInfo field in fields)
            {
                // An engine component's UnityEvent fields are not copied, so the clone keeps
                // whatever event its own construction gave it. Unity carries over the persistent
                // listeners set in the inspector.
                if (typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType) && !serializedOnly)
                {
                    continue;
                }
                field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
            }
        }

        private static IEnumerable<FieldInfo> EngineFields(Type type)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t == typeof(Transform))
                {
                    break;
                }
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly));
            }
            return list;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in source)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (depth < 7 && IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map, true, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
