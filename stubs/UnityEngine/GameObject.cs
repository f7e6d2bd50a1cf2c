// Stand-in for the Unity engine: GameObject, a named holder of components with an active state
// and a place in the Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();

        /// <summary>Blank stand-in for missing scene or prefab content (see Engine.Placeholder).</summary>
        internal bool blank;

        /// <summary>False for a prefab and its children: they are copied, not run.</summary>
        internal bool inScene = true;
        private bool activeSelfFlag = true;
        private RectTransform ownTransform;

        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new RectTransform();
            ownTransform.Attach(this);
            ComponentList.Add(ownTransform);
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>Every object holds a RectTransform, so UI and plain objects share one type.</summary>
        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Always the active scene in this stub, while in Unity this is the scene the object
        /// belongs to, which can differ when several scenes are loaded.
        /// </summary>
        public Scene scene
        {
            get { return SceneManager.GetActiveScene(); }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        /// <summary>
        /// Objects whose activeInHierarchy changes get OnEnable (and Awake the first time) or
        /// OnDisable, as in Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed)
            {
                return;
            }
            List<GameObject> subtree = Engine.Subtree(this);
            Dictionary<GameObject, bool> before = subtree.ToDictionary(g => g, g => g.activeInHierarchy);
            activeSelfFlag = value;
            Engine.ActiveChanged(subtree, before);
        }

        /// <summary>Sets the flag alone, with no messages; used while a copy is being built.</summary>
        internal void SetActiveFlag(bool value)
        {
            activeSelfFlag = value;
        }

        public bool CompareTag(string otherTag)
        {
            return tag == otherTag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType, false);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>
        /// On blank stand-in content a script the code looks for is supplied, as the missing scene
        /// or prefab would have held it.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return blank && Engine.CanStandIn(type) ? Engine.AddComponent(this, type, true) : null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            return found == null && blank ? GetComponent<T>() : found;
        }

        public Component GetComponentInChildren(Type type)
        {
            return Engine.Subtree(this).Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !found.Equals(null))
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Collects from every ancestor whatever its active state, whereas Unity's parameterless
        /// overload skips inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
            {
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the named method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in ComponentList.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    received |= Engine.CallByName((MonoBehaviour)c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The options argument is ignored here, so a missing receiver is never reported; Unity
        /// logs an error under RequireReceiver when no script in the subtree has the method.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject go in Engine.Subtree(this).Where(g => g.activeInHierarchy))
            {
                go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy && go.name == path[path.Length - 1] && MatchesPath(go, path))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject go, string[] path)
        {
            Transform t = go.transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(t, null) || t.name != path[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, while Unity throws a
        /// UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}
