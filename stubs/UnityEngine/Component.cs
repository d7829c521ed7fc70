// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine), written for this
// project: the messages a script gets (sent by Engine) and its coroutines.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Components reach their name, tag and other components through their GameObject. Turning
    /// enabled on or off for a MonoBehaviour passes the change to Engine.Refresh. A coroutine
    /// started by name is invoked through Engine and stepped there, and StopCoroutine only marks
    /// matching coroutines done.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        // Called once the component sits on its object (added, or cloned with its fields copied).
        internal virtual void Attached()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (this is MonoBehaviour b)
                    {
                        Engine.Refresh(b);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;   // Awake sent; OnEnable sent (not yet OnDisable); Start sent

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)Engine.Invoke(this, methodName, value == null ? new object[0] : new[] { value });
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.Coroutines)
            {
                if (c.owner == this && c.name == methodName)
                {
                    c.done = true;
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal float wakeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
