// Stand-in for Unity's player loop, Time, Screen, Debug and Resources (UnityEngine).
// Engine is the stand-in's own: the host's part, which Unity's player does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Object> s_DestroyQueue = new List<Object>();

        /// <summary>
        /// One frame of the player loop: Start for behaviours not yet started, Update, LateUpdate,
        /// then the frame's Destroys.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (string message in new[] { "Start", "Update", "LateUpdate" })
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b == null || !b.isRunning || (message == "Start") == b.m_Started)
                        {
                            continue;
                        }
                        if (message == "Start")
                        {
                            b.m_Started = true;
                        }
                        Component.SendMessageTo(b, message, null);
                    }
                }
            }
            Object[] queue = s_DestroyQueue.ToArray();
            s_DestroyQueue.Clear();
            foreach (Object o in queue)
            {
                Object.DestroyImmediate(o);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;

        /// <summary>
        /// The new size shows in Screen.width and Screen.height at once and fullscreen is ignored,
        /// while Unity applies a resolution change only when the current frame ends. Unity's
        /// Screen.width and height are also read-only, where these fields can be set directly.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// The context is ignored here. In Unity it links the message to that object, which the
        /// Editor selects when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Resources
    {
        private static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Loads a prefab asset from Resources/path.json beside the program: a JSON object with
        /// "name", "components" (type names) and "children" (objects of the same form). Null when
        /// there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!s_Loaded.TryGetValue(path, out asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    asset = Build(doc.RootElement, null);
                }
                s_Loaded[path] = asset;
            }
            return asset as T;
        }

        private static GameObject Build(JsonElement e, Transform parent)
        {
            GameObject go = new GameObject(e.GetProperty("name").GetString());
            go.m_IsAsset = true;
            Engine.s_Objects.Remove(go);
            go.transform.SetParentRaw(parent);
            JsonElement list;
            if (e.TryGetProperty("components", out list))
            {
                foreach (JsonElement c in list.EnumerateArray())
                {
                    go.AddComponent(FindType(c.GetString()));
                }
            }
            if (e.TryGetProperty("children", out list))
            {
                foreach (JsonElement c in list.EnumerateArray())
                {
                    Build(c, go.transform);
                }
            }
            return go;
        }

        private static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in a.GetTypes())
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        return t;
                    }
                }
            }
            throw new ArgumentException("No component type " + name);
        }
    }
}
