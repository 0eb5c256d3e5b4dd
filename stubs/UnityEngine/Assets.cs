// Stand-in for the Unity engine: resources, audio, art placeholders, logging, the application and
// the attributes that the game's scripts use. Nothing is rendered or heard: changes are printed.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public byte[] bytes { get; }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The file of that name, any extension, in the Resources folder beside the program; null
        /// when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(folder) ? Directory.EnumerateFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path) : null;
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = path };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Component
    {
        private float currentVolume = 1;
        private double endTime;

        public AudioClip clip { get; set; }
        public bool isPlaying => Time.time < endTime;

        public float volume
        {
            get => currentVolume;
            set
            {
                if (value != currentVolume)
                {
                    Engine.Print(name + ": volume " + value);
                }
                currentVolume = value;
            }
        }

        public void Play()
        {
            endTime = Time.time + clip.length;
            Engine.Print(name + " plays " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Engine.Print(name + " stops " + clip.name);
            }
            endTime = 0;
        }
    }

    /// <summary>
    /// A blank placeholder for missing art.
    /// </summary>
    public sealed class Texture2D : Object
    {
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; }

        public Sprite(Texture2D texture)
        {
            this.texture = texture;
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message.ToString());
        }
    }

    public static class Application
    {
        /// <summary>
        /// For the host: set once Quit is called; the run ends there.
        /// </summary>
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
            Engine.Print("quit");
        }
    }

    public enum KeyCode
    {
        None
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
