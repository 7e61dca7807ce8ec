// Plain stand-in for the engine's scene objects and player loop, not the real engine: only what the
// project's scripts and its example call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destroys at once and calls only OnDisable; Unity delays destruction until after the
        /// current Update loop and also calls OnDestroy.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            foreach (var component in gameObject.components)
            {
                if (component is MonoBehaviour { isEnabled: true } behaviour)
                {
                    EngineLoop.Call(behaviour, "OnDisable");
                }
                component.destroyed = true;
            }
            foreach (var child in gameObject.transform.children)
            {
                Destroy(child.gameObject);
            }
            gameObject.destroyed = true;
            EngineLoop.scene.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.scene.Add(this);
        }

        public static GameObject Find(string name) => EngineLoop.scene.FirstOrDefault(g => g.name == name);

        // Awake and OnEnable run at once, as in the engine.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Call(behaviour, "Awake");
                if (!behaviour.destroyed)
                {
                    behaviour.isEnabled = true;
                    EngineLoop.Call(behaviour, "OnEnable");
                }
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool isEnabled, started;

        // Runs the routine to its first yield at once; the loop resumes it each frame after Update.
        public void StartCoroutine(IEnumerator routine)
        {
            // What the routine yields is ignored, so it resumes every frame; Unity waits on a
            // yielded WaitForSeconds or nested routine.
            if (routine.MoveNext())
            {
                EngineLoop.coroutines.Add((this, routine));
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            // Keeps the local pose, so the world position moves with the new parent, and null
            // throws; Unity's setter keeps the world pose and takes null as unparenting.
            set { parentTransform = value; value.children.Add(this); }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        // Turns in local space.
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        /// <summary>
        /// Looks only at direct children by exact name; Unity's also takes a slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class Camera : Component
    {
        public static Camera main => EngineLoop.scene.FirstOrDefault(g => g.CompareTag("MainCamera"))?.GetComponent<Camera>();
    }

    /// <summary>
    /// The engine's player loop over the loaded scene; lifecycle methods are found by name.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        // Destroys all that the scene holds, as loading a new scene does, and starts the input devices anew.
        public static void LoadScene()
        {
            foreach (var gameObject in scene.ToArray())
            {
                Object.Destroy(gameObject);
            }
            coroutines.Clear();
            InputControls.Clear();
        }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // A coroutine started during Update is first resumed in the next frame.
            var running = coroutines.ToArray();
            behaviours.ForEach(b => Call(b, "Update"));
            foreach (var coroutine in running)
            {
                if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
            behaviours.ForEach(b => Call(b, "LateUpdate"));
            InputControls.EndFrame();
        }

        internal static void Call(MonoBehaviour behaviour, string method)
        {
            if (!behaviour.destroyed)
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
        }
    }
}
