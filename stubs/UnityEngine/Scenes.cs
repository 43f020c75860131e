// Stand-in for the Unity engine's scene loading and Resources folder (SceneManager, AsyncOperation,
// Resources, TextAsset): scenes and prefabs are build functions that the host registers, text and
// art come from the Resources folder beside the program. See README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();

        /// <summary>Host: a prefab that Load gives and Instantiate builds afresh.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return prefabs.TryGetValue(path, out var build) ? new GameObject(Path.GetFileName(path), build) as T : null;
            }
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            return file == null ? null : Asset<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(folder, path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).Select(Asset<T>).ToArray() : new T[0];
        }

        private static T Asset<T>(string file) where T : Object
        {
            if (!loaded.TryGetValue(file, out var asset) || !(asset is T))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (typeof(T) == typeof(TextAsset)) asset = new TextAsset { name = name, text = File.ReadAllText(file) };
                else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip(name);
                else if (typeof(T) == typeof(Sprite)) asset = new Sprite { name = name };
                else throw new NotImplementedException($"Resources of type {typeof(T).Name}");
                loaded[file] = asset;
            }
            return (T)asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        /// <summary>Host: the scene that loaded last.</summary>
        public static string activeScene { get; private set; }

        /// <summary>Host: raised after a scene is built, with its name.</summary>
        public static event Action<string> sceneLoaded;

        /// <summary>Host: the function that builds a scene's objects.</summary>
        public static void Register(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' is not in the build.");
            Runtime.sceneToLoad = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' is not in the build.");
            var operation = new AsyncOperation { scene = sceneName };
            operations.Add(operation);
            return operation;
        }

        /// <summary>Host: builds a scene now, as the first scene of the game is.</summary>
        public static void Build(string sceneName)
        {
            operations.Clear();
            activeScene = sceneName;
            Runtime.Build(() =>
            {
                scenes[sceneName]();
                return null;
            });
            sceneLoaded?.Invoke(sceneName);
        }

        // Progress climbs by 0.1 a frame to 0.9 and holds there until activation is allowed.
        internal static void Advance()
        {
            foreach (var operation in operations.ToArray())
            {
                operation.progress = Math.Min(0.9f, operation.progress + 0.1f);
                if (operation.progress >= 0.9f && operation.allowSceneActivation)
                {
                    operations.Remove(operation);
                    operation.progress = 1f;
                    operation.isDone = true;
                    Runtime.sceneToLoad = operation.scene;
                }
            }
        }
    }
}
