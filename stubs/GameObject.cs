// Stand-in of the Unity engine (GameObject, Component, Behaviour, MonoBehaviour): components,
// activation with its messages, tags, SendMessage, coroutines and Invoke. Own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool activeSelfValue = true;
        /// <summary>Set on a root by DontDestroyOnLoad: it survives scene loads.</summary>
        internal bool persistent;

        public Transform transform { get; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
            => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool asRoot)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            if (asRoot) Engine.roots.Add(this);
        }

        internal Component Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            if (activeInHierarchy) Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            return default;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public bool CompareTag(string tagName) => tag == tagName;

        /// <summary>
        /// An undefined tag just gives an empty array in this stub, unlike Unity, which throws for
        /// a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tagName)
            => Engine.AllObjects().Where(go => go.activeInHierarchy && go.tag == tagName).ToArray();

        /// <summary>Calls the named method, private too, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && !c.destroyed) Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public bool CompareTag(string tagName) => owner.CompareTag(tagName);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || !owner.activeInHierarchy) return;
                if (value) Engine.Call(this, "OnEnable");
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive, while Unity refuses to start
            // one on an inactive object and logs an error.
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void Invoke(string methodName, float time)
            => Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time));
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        internal object waiting;
        internal int frame;
        internal float due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Advance()
        {
            if (done) return;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Report(e, owner, "coroutine");
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            waiting = routine.Current;
            frame = Engine.frame;
            if (waiting is WaitForSeconds wait) due = Time.time + wait.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waiting is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waiting is WaitForSeconds) return Time.time >= due;
            // Any other yielded value, such as null, a nested IEnumerator or a Coroutine, resumes
            // on the next frame here, whereas Unity waits for a nested routine to finish or a
            // custom yield instruction to complete.
            return Engine.frame > frame;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
