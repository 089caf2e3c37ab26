// Stand-in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour, YieldInstruction,
// WaitForSeconds, Coroutine and the script attributes (UnityEngine): only what the game's scripts
// call. The life cycle behind them (scene, messages, destruction, cloning, timers) is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        internal bool destroyed;          // destroyed at the end of a frame: compares equal to null
        internal bool markedForDestroy;

        /// <summary>
        /// Read-only in this stub, unlike Unity, where name can also be set.
        /// </summary>
        public string name
        {
            get
            {
                Component c = this as Component;
                return (object)c != null && (object)c._gameObject != null ? c._gameObject._name : _name;
            }
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, true, position, rotation);
        }

        // Marks the object; it goes at the end of the frame.
        public static void Destroy(Object obj) { Engine.MarkForDestroy(obj); }

        private static bool Dead(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            if (da || db) return da && db;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !Dead(o); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool _activeSelf = true;
        private Transform _transform;
        public int layer;

        public GameObject(string name)
        {
            _name = name;
            Engine.Register(this);
            _transform = (Transform)Engine.Create(this, typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        // The old (Unity 3) name: reads activeInHierarchy, writes SetActive.
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject g in Engine.Subtree(this)) g._activeSelf = state;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null,
                                SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Engine.SendMessage(this, methodName, value, options);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool awoken, started, live;  // live: OnEnable sent and no OnDisable since

        public Component() { _gameObject = Engine.constructingOwner; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
        public Collider collider { get { return _gameObject.collider; } }
        public Renderer renderer { get { return _gameObject.renderer; } }
        public AudioSource audio { get { return _gameObject.audio; } }
        public Light light { get { return _gameObject.light; } }
        public ParticleEmitter particleEmitter { get { return _gameObject.particleEmitter; } }
        public ConstantForce constantForce { get { return _gameObject.constantForce; } }

        // Called on a fresh clone after Instantiate copied the fields (runtime state Unity does not keep).
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, Math.Max(0f, repeatRate));
        }

        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal long waitFrame;     // resumes no earlier than this frame
        internal double waitUntil;   // and no earlier than this (scaled) time
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        /// <summary>
        /// Takes a single type here, where Unity also offers two- and three-type forms of this
        /// attribute.
        /// </summary>
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped in this stub, while Unity uses it to place the script in the
        /// editor's Component menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }
}
