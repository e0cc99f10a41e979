// Stand-in for Unity's Debug, Application, Resources, TextAsset and the inspector attributes.
// Resources.Load reads the Resources folder beside the program (the README gives the prefab text).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Each message goes to standard output with the level as a text prefix and any context
    /// appended to the text, unlike Unity, which writes to its own console and log and keeps level
    /// and context apart from the message.
    /// </summary>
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

        public static void LogError(object message, Object context)
        {
            Console.WriteLine("Error: " + message + " (" + context + ")");
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        /// <summary>A writable folder for the game's files; the host may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "battle-persistent");
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset(string text)
        {
            m_Bytes = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_Bytes); }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        /// <summary>The text, as Unity gives it (LevelConfigData parses it so).</summary>
        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".json", ".txt", ".xml", ".lua", ".bytes" };
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            // The type is checked only against the first file found by name, so an asset of the
            // same name and the wanted type is missed, unlike Unity, which filters by type while
            // searching.
            return type.IsInstanceOfType(o) ? o : null;
        }

        /// <summary>
        /// A text file gives a TextAsset, a .prefab file a prefab GameObject, a .wav file a blank
        /// AudioClip, no file null.
        /// </summary>
        public static Object Load(string path)
        {
            if (s_Cache.TryGetValue(path, out Object cached) && cached)
            {
                return cached;
            }
            string basePath = Path.Combine(folder, path.Replace('\\', '/'));
            Object result = null;
            if (File.Exists(basePath + ".prefab"))
            {
                result = Prefab.Parse(File.ReadAllLines(basePath + ".prefab"));
            }
            else if (File.Exists(basePath + ".wav"))
            {
                // This gives an AudioClip with no sound data, unlike Unity, which loads the audio.
                result = new AudioClip();
            }
            else
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = basePath + ext;
                    if (!File.Exists(file))
                    {
                        // A path ending in a text extension still loads here, unlike Unity, where
                        // the path must leave the extension out.
                        file = Path.GetExtension(basePath) == ext && File.Exists(basePath) ? basePath : null;
                    }
                    if (file != null)
                    {
                        result = new TextAsset(File.ReadAllBytes(file));
                        break;
                    }
                }
            }
            if (result != null)
            {
                result.name = Path.GetFileNameWithoutExtension(basePath);
                s_Cache[path] = result;
            }
            return result;
        }
    }

    /// <summary>
    /// Reads the plain-text prefab format: one line per GameObject, root first, "path: Component ...".
    /// </summary>
    internal static class Prefab
    {
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Parse(string[] lines)
        {
            GameObject root = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                string[] names = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string[] parts = path.Split('/');
                GameObject go = new GameObject(parts[parts.Length - 1], true);
                if (root == null)
                {
                    root = go;
                }
                else
                {
                    Transform parent = parts.Length == 2 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 2));
                    go.transform.m_Parent = parent;
                    parent.m_Children.Add(go.transform);
                }
                foreach (string n in names)
                {
                    go.AddComponent(FindType(n));
                }
            }
            return root;
        }

        private static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found))
            {
                return found;
            }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in a.GetTypes())
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            if (found == null)
            {
                throw new InvalidOperationException("Prefab component type not found: " + name);
            }
            s_Types[name] = found;
            return found;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity, which keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, unlike Unity, which keeps them in min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        /// <summary>
        /// Only the one-type constructor exists here; Unity also takes two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
