// Stand-in del motore Unity, che qui non gira: solo i membri che il gioco e l'esempio chiamano.
#pragma warning disable CS0660, CS0661
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// Destroys at once and drops the object from All, unlike Unity, which delays destruction
        /// until after the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                GameObject.All.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
        }

        // Nulla da fare: qui il cambio di scena non distrugge niente.
        public static void DontDestroyOnLoad(Object obj) { }

        /// <summary>
        /// Adds fresh components of the same types after the Transform, unlike Unity, which also
        /// copies their field values and the position.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject go = new GameObject();
            original.components.Skip(1).ToList().ForEach(c => go.AddComponent(c.GetType()));
            return go;
        }

        // Come in Unity, un oggetto distrutto è uguale a null.
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);

        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        public static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject()
        {
            All.Add(this);
            transform = AddComponent<Transform>();
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Call(c, "Awake");
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string name)
        {
            foreach (Component c in components.ToArray().Where(c => !destroyed))
            {
                Call(c, name);
            }
        }

        private static void Call(Component c, string name) =>
            c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component { public Vector3 position; }

    public class MonoBehaviour : Component { }

    public class Camera : Component
    {
        /// <summary>
        /// Returns the first object with any Camera, unlike Unity, which looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.All.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c is not null);
    }

    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public class TextAsset : Object { public string text; }

    public static class Resources
    {
        // path.xml è un TextAsset, path.prefab un GameObject con i componenti elencati, un tipo per riga.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".xml"))
            {
                return new TextAsset { text = File.ReadAllText(file + ".xml") };
            }
            GameObject prefab = new GameObject();
            // Un prefab non è in scena: non riceve i frame.
            GameObject.All.Remove(prefab);
            File.ReadAllLines(file + ".prefab").ToList().ForEach(t => prefab.AddComponent(typeof(Object).Assembly.GetType(t)));
            return prefab;
        }
    }

    // Tenute in memoria: Save non ha nulla da fare.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteKey(string key) => values.Remove(key);
        public static void Save() { }
    }

    public static class Time { public static float deltaTime; }

    public static class Input { public static string inputString = ""; }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    public class AsyncOperation
    {
        internal string scene;

        public bool allowSceneActivation { set { if (value) SceneManagement.SceneManager.LoadScene(scene); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        private static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Switches the active scene name and raises sceneLoaded right away, unlike Unity, which
        /// finishes loading in the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            active = new Scene { name = name };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string name) => new AsyncOperation { scene = name };
    }
}
