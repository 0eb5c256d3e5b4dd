// Stand-in for the Unity engine: the UI elements, the pointer events that reach them, scene loading
// and the Playables namespace, as the game's scripts name them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public sealed class Text : Component
    {
        private string currentText = "";

        public Color color { get; set; } = new Color(1, 1, 1, 1);

        public string text
        {
            get => currentText;
            set
            {
                if (value != currentText)
                {
                    Engine.Print(name + ": \"" + value + "\"");
                }
                currentText = value;
            }
        }
    }

    public sealed class RawImage : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Texture2D texture { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>
    /// For the host: sends a pointer event to the handlers of an active object.
    /// </summary>
    public static class ExecuteEvents
    {
        public static void Click(GameObject target)
        {
            Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(new PointerEventData()));
        }

        public static void Enter(GameObject target)
        {
            Send<IPointerEnterHandler>(target, handler => handler.OnPointerEnter(new PointerEventData()));
        }

        public static void Exit(GameObject target)
        {
            Send<IPointerExitHandler>(target, handler => handler.OnPointerExit(new PointerEventData()));
        }

        private static void Send<T>(GameObject target, Action<T> send)
        {
            if (target.activeInHierarchy)
            {
                target.components.OfType<T>().ToList().ForEach(send);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;

        /// <summary>
        /// For the host: what builds the scene of that name.
        /// </summary>
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            pending = name;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            var name = pending;
            pending = null;
            Engine.building = true;
            try
            {
                foreach (var gameObject in GameObject.scene.Where(o => !o.kept).ToList())
                {
                    Engine.Remove(gameObject);
                }
                builders[name]();
            }
            finally
            {
                Engine.building = false;
            }
            Engine.Print("scene " + name + " loaded");
        }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>
    /// SongManager names this namespace and uses nothing in it; a namespace needs a type to exist.
    /// </summary>
    internal static class Placeholder
    {
    }
}
