// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with only the members the game and the host call.
// Nothing is drawn; EngineLoop runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model over lists kept by EngineLoop: objects and behaviours are
    /// registered when created or made live, destruction is queued, and a clone is built as an
    /// asset tree, given its fields, then made live.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                EngineLoop.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.persistent = true;
        }

        /// <summary>
        /// Copies the object with its children: the clone's components get the serialized fields of
        /// the original, and references inside the copied tree point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.AsAsset(() => CloneTree(source, null, map));
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            copy.MakeLive();
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The root of a clone keeps the original's name here, where Unity appends "(Clone)" to
            // it.
            GameObject copy = new GameObject(source.name);
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
                copy.transform.SetParent(parent, false);
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                    map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Game scripts keep only their public fields, as Unity serializes them.
                    bool serialized = field.IsPublic || type.Assembly == typeof(Object).Assembly;
                    // Private fields of game scripts are skipped even when marked SerializeField,
                    // unlike Unity, which serializes such fields.
                    if (serialized && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                        field.SetValue(to, MapValue(field.GetValue(from), map));
                }
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        // While above zero, new objects are assets (prefabs or clones being built): outside the
        // world, with no Awake until they are made live.
        private static int creatingAsset;

        /// <summary>Runs build with every object it creates made an asset.</summary>
        internal static T AsAsset<T>(Func<T> build)
        {
            creatingAsset++;
            try
            {
                return build();
            }
            finally
            {
                creatingAsset--;
            }
        }

        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool persistent;
        [NonSerialized] private bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            isAsset = creatingAsset > 0;
            // Every object gets a RectTransform here, where Unity gives objects outside a UI a
            // plain Transform.
            Attach(new RectTransform());
            if (!isAsset)
                EngineLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (!components.Exists(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            }
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (!isAsset && component is Behaviour behaviour)
                EngineLoop.behaviours.Add(behaviour);
            if (activeInHierarchy)
                EngineLoop.Wake(component);
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component component in components)
            {
                if (component is T item)
                    found.Add(item);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                ForTree(go => go.activeSelf, component => EngineLoop.Wake(component));
            else if (wasActive && !activeInHierarchy)
                ForTree(go => true, component => EngineLoop.StopRoutines(component));
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        /// <summary>Brings an asset tree into the world, waking what is active.</summary>
        internal void MakeLive()
        {
            ForTree(go => true, component =>
            {
                if (component is Behaviour behaviour)
                    EngineLoop.behaviours.Add(behaviour);
            }, go =>
            {
                go.isAsset = false;
                EngineLoop.objects.Add(go);
            });
            if (activeInHierarchy)
                ForTree(go => go.activeSelf, component => EngineLoop.Wake(component));
        }

        internal void ForTree(Predicate<GameObject> enter, Action<Component> action, Action<GameObject> onObject = null)
        {
            if (onObject != null)
                onObject(this);
            foreach (Component component in components.ToArray())
                action(component);
            foreach (Transform child in transform.children.ToArray())
            {
                if (enter(child.gameObject))
                    child.gameObject.ForTree(enter, action, onObject);
            }
        }

        /// <summary>Finds an active object by name, or by a path "A/B" from an object named A.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.name == path[0] && !go.destroyed && go.activeInHierarchy)
                {
                    if (path.Length == 1)
                        return go;
                    Transform child = go.transform.Find(path[1]);
                    if (child != null && child.gameObject.activeInHierarchy)
                        return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>Calls the method on every script of this object; a text argument is converted
        /// to the parameter's type.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = EngineLoop.FindMethod(component.GetType(), methodName);
                if (method == null || !(component is MonoBehaviour))
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(value, parameters[0].ParameterType) };
                method.Invoke(component, args);
                received = true;
            }
            // A message with no receiver throws here, where Unity by default logs an error and
            // goes on.
            if (!received)
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopRoutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Timer { owner = this, method = methodName, due = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Timer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }
    }

    /// <summary>
    /// Position and scale through the parents (rotation is kept as angles and does not move
    /// children).
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set { localPosition = parentTransform == null ? value : Vector3.Divide(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public Vector3 eulerAngles
        {
            get { return parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            // Only position and scale are kept; unlike Unity, world rotation is not, since
            // localEulerAngles stays as it was.
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        /// <summary>A child by name, or a path "A/B" below this transform.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.Find(child => child.name == part && !child.destroyed);
                if (found == null)
                    return null;
            }
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta;

        /// <summary>
        /// Equal to localPosition here; in Unity it is measured from the anchors, which this stub
        /// does not have.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>
        /// Writes sizeDelta directly; in Unity sizeDelta equals the size only when the anchors
        /// meet.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                sizeDelta.x = size;
            else
                sizeDelta.y = size;
        }
    }
}
