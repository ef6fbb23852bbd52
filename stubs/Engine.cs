// Stand-in for the Unity engine's object model and player loop, not the engine: GameObjects and
// their components, the messages Awake, Start, Update and OnDestroy, coroutines, frame time,
// random numbers and the log. The host (the example, the tests) calls Engine.Frame with a time step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) Engine.doomed.Add(g);
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the root object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only Awake is sent on activation. This stub never calls OnEnable or OnDisable, which
        /// Unity sends when an object is activated or deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        /// <summary>Calls the method of that name on each of the GameObject's behaviours.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Send(behaviour, methodName);
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it sends no OnEnable or OnDisable, as Unity's enabled
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent. Unity's SetParent
        /// by default keeps the world position and changes the local one instead.
        /// </summary>
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        /// <summary>Turns in local space.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        float until;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Resumes once a frame after the one it yielded in, when its wait is over.</summary>
        internal void Resume()
        {
            // A coroutine stops here only when its owner is destroyed. Unity also stops it when
            // the owner's GameObject is deactivated.
            if (!owner) done = true;
            if (done || frame == Time.frameCount) return;
            if (wait is WaitForSeconds ? Time.time < until : wait is WaitUntil u && !Engine.Guard(u.predicate)) return;
            Advance();
        }

        internal void Advance()
        {
            done = !Engine.Guard(routine.MoveNext);
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    /// <summary>The player loop: the scene's objects and the frames that run them.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Drops every object and starts the clock, the input and the scene anew.</summary>
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            coroutines.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Input.axes.Clear();
            Input.buttons.Clear();
            Input.EndFrame();
            SceneManagement.SceneManager.active = 0;
        }

        /// <summary>Start, Update, coroutines, audio, then the destroys of the frame.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.enabled && b.awake && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.enabled && b.started && b && b.gameObject.activeInHierarchy)
                    Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
                c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
                source.Advance(deltaTime);
            for (int i = 0; i < doomed.Count; i++)
                Kill(doomed[i]);
            doomed.Clear();
            Input.EndFrame();
        }

        /// <summary>Awakes the behaviours of an active GameObject and its active children, once each.</summary>
        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awake)
                {
                    b.awake = true;
                    Send(b, "Awake");
                }
            }
            foreach (Transform child in g.transform.children.ToList())
                Wake(child.gameObject);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToList())
                Kill(child.gameObject);
            foreach (Component c in g.components)
            {
                if (c is MonoBehaviour b && b.awake) Send(b, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            objects.Remove(g);
        }

        /// <summary>
        /// Calls the message on the most derived class that declares it, public or private; an
        /// exception is logged, as the engine does, and the frame goes on.
        /// </summary>
        internal static bool Send(MonoBehaviour b, string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(message, flags, Type.EmptyTypes);
                if (method != null)
                {
                    Guard(() => { method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); return true; });
                    return true;
                }
            }
            return false;
        }

        internal static bool Guard(Func<bool> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so runs repeat even without InitState, unlike Unity, which seeds its
        /// generator differently at each start.
        /// </summary>
        static System.Random generator = new System.Random(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>Both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);

        /// <summary>The max left out.</summary>
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }
}
