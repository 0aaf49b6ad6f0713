// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with Unity's find rules, Instantiate/Destroy and null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Moves the root's whole tree to the persistent scene; Unity keeps only root objects
            // and ignores the call for a child.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            Transform root = go.transform;
            while (root.parent is not null) root = root.parent;
            root.gameObject.SetScene(Engine.PersistentScene);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Returns the cloned GameObject cast to T, where Unity returns the matching component
            // on the clone when the original is a component.
            return (T)(Object)Engine.Clone(original as GameObject ?? (original as Component).gameObject, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject clone = Engine.Clone(original as GameObject ?? (original as Component).gameObject, parent);
            // The rotation argument is not used.
            clone.transform.position = position;
            return (T)(Object)clone;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Searches only registered MonoBehaviours, so other types such as Transform or Camera
            // are never found here, unlike Unity.
            return Engine.Behaviours.OfType<T>().Where(c => c && (c as Component).gameObject.activeInHierarchy).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string scene;
        private bool active = true;
        private readonly Transform rectTransform;

        /// <summary>
        /// Any string is accepted, where Unity throws when this is set to a tag that is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform => rectTransform;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, where Unity gives a plain Transform to
            // objects outside UI.
            rectTransform = new RectTransform();
            rectTransform.Attach(this);
            components.Add(rectTransform);
            scene = Engine.ActiveSceneName;
            Engine.Register(this);
        }

        public GameObject gameObject => this;

        internal void SetScene(string sceneName)
        {
            scene = sceneName;
            foreach (Transform child in transform.children) child.gameObject.SetScene(sceneName);
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            Component component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Behaviours.Add(behaviour);
                if (activeInHierarchy) Engine.Awake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject gameObject) => owner = gameObject;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public override string name { get => owner?.name; set => owner.name = value; }

        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.InvokeRepeating(this, methodName, time, repeatRate);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Vector3 position
        {
            // World position is the parent's position plus localPosition, without the parent
            // rotation and scale that Unity applies.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            // localPosition is kept, so the world position moves with the new parent, unlike
            // Unity's SetParent, which keeps the world position by default.
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent is not null) gameObject.SetScene(newParent.gameObject.scene);
            if (gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current?.children.FirstOrDefault(c => c.name == part);
            }
            return current;
        }

        public void Translate(Vector3 translation) => localPosition += translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        private Vector2 ParentSize => (parent as RectTransform)?.sizeDelta ?? new Vector2(0, 0);

        // Stretched anchors: the rect is the parent's rect moved in by offsetMin and out by offsetMax.
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * 0.5f + ParentSize * 0.5f;
            set => SetOffsets(value, offsetMax);
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f - ParentSize * 0.5f;
            set => SetOffsets(offsetMin, value);
        }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = ParentSize + max - min;
            anchoredPosition = (min + max) * 0.5f;
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 centre = position;
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            fourCornersArray[0] = new Vector3(centre.x - w, centre.y - h, centre.z);
            fourCornersArray[1] = new Vector3(centre.x - w, centre.y + h, centre.z);
            fourCornersArray[2] = new Vector3(centre.x + w, centre.y + h, centre.z);
            fourCornersArray[3] = new Vector3(centre.x + w, centre.y - h, centre.z);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }
}
