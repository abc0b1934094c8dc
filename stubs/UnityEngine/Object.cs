// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): a scene of game objects with components, run by the player loop in
// Engine.cs. Only what the game's scripts and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.localRotation = rotation; }
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Texture2D tex) return (T)(Object)tex.Copy();
            GameObject source = original is GameObject go ? go : ((Component)(Object)original).gameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return (T)(Object)copy;
            int index = Array.IndexOf(source.components.ToArray(), original);
            return (T)(Object)copy.components[index];
        }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Destruction is immediate here: the object and its components count as null at once,
            // whereas Unity defers destruction to the end of the frame.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); c.destroyed = true; Engine.Forget(c); }
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool isPrefab;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformValue = new Transform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            Engine.sceneRoots.Add(this);
        }

        /// <summary>Host part: a detached object (a prefab) that is not in the scene and runs no script.</summary>
        internal GameObject(string name, bool prefab) : this(name)
        {
            Engine.sceneRoots.Remove(this);
            isPrefab = prefab;
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transformValue.parentValue == null || transformValue.parentValue.gameObject.activeInHierarchy); }
        }

        internal bool inScene { get { return !destroyed && Engine.sceneRoots.Contains(transformValue.root.gameObject); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!inScene) return;
            if (!wasActive && activeInHierarchy) Engine.Activated(this);
            else if (wasActive && !activeInHierarchy) Engine.Deactivated(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transformValue)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            components.Add(c);
            if (inScene && activeInHierarchy && !Engine.loading) Engine.Wake(c);
            return c;
        }

        /// <summary>Finds an active object of the scene by name, or by a path of names joined by '/'.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.sceneRoots.ToList())
            {
                GameObject found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeSelf) return null;
            if (go.name == name || (name.Contains("/") && go.transform.Path().EndsWith("/" + name))) return go;
            foreach (Transform child in go.transform)
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            bool wasActive = inScene && activeInHierarchy;
            if (wasActive) Engine.Deactivated(this);
            foreach (Transform child in transformValue.children.ToList()) child.gameObject.DestroyTree();
            if (transformValue.parentValue != null) transformValue.parentValue.children.Remove(transformValue);
            transformValue.parentValue = null;
            Engine.sceneRoots.Remove(this);
            foreach (Component c in components) { c.destroyed = true; Engine.Forget(c); }
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue?.transform; } }

        public override string name
        {
            get { return gameObjectValue != null ? gameObjectValue.name : base.name; }
            set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] public Vector3 localPosition;
        [SerializeField] public Vector3 localScale = Vector3.one;
        [SerializeField] public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent moves the object there, keeping its place in the world.</summary>
        public Transform parent
        {
            get { return parentValue; }
            set
            {
                if (parentValue == value) return;
                GameObject go = gameObject;
                bool wasInScene = go.inScene;
                bool wasActive = wasInScene && go.activeInHierarchy;
                Vector3 world = position;
                if (parentValue != null) parentValue.children.Remove(this);
                else Engine.sceneRoots.Remove(go);
                parentValue = value;
                if (value != null) value.children.Add(this);
                else Engine.sceneRoots.Add(go);
                position = world;
                bool isInScene = go.inScene;
                bool isActive = isInScene && go.activeInHierarchy;
                if (!wasActive && isActive) Engine.Activated(go);
                else if (wasActive && !isActive) Engine.Deactivated(go);
            }
        }

        public Vector3 position
        {
            // Only positions are summed, so a parent's rotation and scale never move a child here,
            // unlike Unity, where a rotated or scaled parent changes the child's world position.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        /// <summary>Finds a direct child by name (inactive ones too), or a path of names joined by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal string Path() { return parentValue == null ? name : parentValue.Path() + "/" + name; }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.inScene && gameObject.activeInHierarchy && mb.awoken)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == this) c.done = true;
        }
    }

    public class Collider : Component
    {
        [SerializeField] public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    /// <summary>
    /// Instantiate: a deep copy of a game object and its children, each component copied field by
    /// field as the engine's serializer would (public and [SerializeField] fields; references into
    /// the copied hierarchy point at the copy).
    /// </summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localRotation = source.transform.localRotation;
            // The copy goes through the parent setter, which keeps its world position, so its
            // local position ends up as the source's minus the parent's position; Unity's
            // Instantiate(original, parent) keeps the source's local position under the new parent
            // instead.
            if (parent != null) copy.transform.parent = parent;
            Engine.loading = wasLoading;
            if (!wasLoading && copy.inScene && copy.activeInHierarchy) Engine.Activated(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectValue = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                Engine.sceneRoots.Remove(childCopy);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localScale = child.localScale;
                childCopy.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                map[value] = copy;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            // A field holding a class without [Serializable] keeps pointing at the same instance
            // in the copy; Unity does not serialize such fields, so its clone keeps whatever its
            // own constructor set.
            return value;
        }
    }
}
