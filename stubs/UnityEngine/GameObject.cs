// Stand-in for Unity's GameObject (UnityEngine), written for this project: components, activity,
// tags, and the searches Find and FindGameObjectsWithTag over the live (scene) objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool IsPrefab = Engine.BuildingPrefab;   // prefabs get no messages and are never found
        internal bool kept;                                        // DontDestroyOnLoad root
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (!IsPrefab)
            {
                Engine.Objects.Add(this);
            }
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf
        {
            get => active;
            internal set => active = value;
        }

        public bool activeInHierarchy => active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.RefreshTree(this);
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!IsPrefab && c is MonoBehaviour b)
            {
                Engine.Behaviours.Add(b);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)System.Activator.CreateInstance(typeof(T), true);
            Attach(c);
            c.Attached();
            if (c is MonoBehaviour b)
            {
                Engine.Refresh(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        // An active live object of that name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                // Tags are not checked against a defined list here, so an unknown tag gives an
                // empty array, unlike Unity, which throws.
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
