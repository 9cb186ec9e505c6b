// A plain stand-in for the Unity engine: time, input, logging, resources, audio and the components
// that only hold what a renderer would draw. The audio lines printed here stand for the speakers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32
    }

    /// <summary>
    /// The host sets the state of each frame: the arrow keys' axes, the left mouse button and one key
    /// pressed in that frame.
    /// </summary>
    public static class Input
    {
        internal static Vector2 axes;
        internal static bool mouse;
        internal static KeyCode key;

        public static float GetAxis(string axisName)
        {
            return axisName == "Horizontal" ? axes.x : axisName == "Vertical" ? axes.y : 0;
        }

        public static bool GetKeyDown(KeyCode keyCode)
        {
            return keyCode != KeyCode.None && keyCode == key;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouse;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouse;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Draws nothing: there is no renderer.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The file Assets/Resources/path.(any extension), as a Sprite or an AudioClip; null when there
        /// is no such file.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine("Assets", "Resources", Path.GetDirectoryName(path));
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0)
            {
                return null;
            }
            if (typeof(T) == typeof(AudioClip))
            {
                return new AudioClip(files[0]) as T;
            }
            return new Sprite { name = Path.GetFileName(path) } as T;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Map" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layers, layerName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Seconds, from the WAV header: the data chunk's size over the bytes per second.
        /// </summary>
        public readonly float length;

        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] wav = File.ReadAllBytes(file);
            length = BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28);
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        private float playingUntil;

        public bool isPlaying => Time.time < playingUntil;

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            playingUntil = Time.time + delay + (clip == null ? 0 : clip.length);
            Console.WriteLine("[audio] " + name + ": " + clip?.name + (delay > 0 ? " in " + delay.ToString("0.##", CultureInfo.InvariantCulture) + " s" : ""));
        }

        public void Stop()
        {
            playingUntil = 0;
            Console.WriteLine("[audio] " + name + ": stop");
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string parameter, float value)
        {
            floats[parameter] = value;
        }

        public float GetFloat(string parameter)
        {
            return floats.GetValueOrDefault(parameter);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
