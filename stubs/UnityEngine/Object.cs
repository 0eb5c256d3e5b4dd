// Stand-in for the Unity engine: objects, components and the scene that holds them, written from
// what the game's scripts and the host program call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the original's GameObject with all its components and returns the clone's component
        /// of the original's type.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
        {
            var clone = original.gameObject.Clone(position, rotation, null);
            return (T)clone.components[original.gameObject.components.IndexOf(original)];
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Component
        {
            var clone = original.gameObject.Clone(original.transform.position, original.transform.rotation, parent);
            return (T)clone.components[original.gameObject.components.IndexOf(original)];
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            Engine.destroyQueue.Add(gameObject);
        }

        public static void DontDestroyOnLoad(GameObject gameObject)
        {
            gameObject.kept = true;
        }

        /// <summary>
        /// The components of type T on every active object of the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            return GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Every object of the loaded scene; a prefab is not in it.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool destroyed;
        private readonly bool isPrefab;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, false)
        {
        }

        private GameObject(string name, bool isPrefab)
        {
            this.name = name;
            this.isPrefab = isPrefab;
            transform = AddComponent<Transform>();
            if (!isPrefab)
            {
                scene.Add(this);
            }
        }

        /// <summary>
        /// For the host: an object that belongs to no scene and is only there to be cloned.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>
        /// For the host: the active object of that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (value != activeSelf)
            {
                activeSelf = value;
                Engine.Print(name + (value ? " shown" : " hidden"));
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (!isPrefab)
            {
                Engine.Send(component, "Awake");
            }
            return component;
        }

        internal GameObject Clone(Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = new GameObject(name + "(Clone)", true) { activeSelf = activeSelf };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = transform.localScale;
            clone.transform.parent = parent;
            foreach (var component in components.Skip(1))
            {
                var copy = (Component)component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            scene.Add(clone);
            foreach (var component in clone.components)
            {
                Engine.Send(component, "Awake");
            }
            if (clone.GetComponent<SpriteRenderer>() != null)
            {
                Engine.Print(clone.name + " appears at " + position);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public sealed class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Transform parent { get; set; }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value != isEnabled)
                {
                    Engine.Print(name + ": " + GetType().Name + (value ? " enabled" : " disabled"));
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield at once; the engine resumes it later.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Coroutine { owner = this, routine = routine });
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Animator : Behaviour
    {
    }
}
