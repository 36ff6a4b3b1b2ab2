// Stand-in for the Unity engine's data and device side: PlayerPrefs kept in a file, Application,
// Resources (text files from the output's Resources folder, prefabs from the host), scene loading,
// WWW over HttpClient, and the devices and services that only print a line: speakers, the Android
// side of the app and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Values saved to PlayerPrefs.json under Application.persistentDataPath on every set.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reset()
        {
            values = null;
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out string value) ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PipeGame");

        // Two-letter codes in the order of SystemLanguage.
        private static readonly string[] languageCodes = { "ar", "zh", "nl", "en", "fr", "de", "id", "it", "ja", "ko", "pt", "ru", "es", "sv", "tr" };

        /// <summary>The folder for saved data; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>The language named by the LANG environment variable (e.g. es_ES.UTF-8).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                int index = Array.IndexOf(languageCodes, lang.Length >= 2 ? lang.Substring(0, 2) : lang);
                return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
            }
        }

        public static void OpenURL(string url)
        {
            EngineLoop.Print("url " + url);
        }

        public static void Quit()
        {
            EngineLoop.Print("quit");
            EngineLoop.quit = true;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Builds the prefab for a path (the host's part); objects it creates are assets.</summary>
        public static Func<string, Object> loader;

        internal static void Reset()
        {
            loaded.Clear();
            loader = null;
        }

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object found))
                return found;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length > 0)
            {
                found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(files[0]) };
            }
            else if (loader != null)
            {
                found = GameObject.AsAsset(() => loader(path));
            }
            loaded[path] = found;
            return found;
        }
    }

    /// <summary>A GET over HttpClient (which honours http_proxy) or a file:// read.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<byte[]> task;

        public WWW(string url)
        {
            task = url.StartsWith("file://")
                ? Task.Run(() => File.ReadAllBytes(url.Substring("file://".Length)))
                : client.GetByteArrayAsync(url);
        }

        internal void Wait()
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        public string error
        {
            get
            {
                Wait();
                return task.IsCompletedSuccessfully ? null : task.Exception.GetBaseException().Message;
            }
        }

        public byte[] bytes
        {
            get { return error == null ? task.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return Texture2D.FromBytes(bytes); }
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>A speaker: prints what it plays and at what volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;
        private float level = 1;
        private bool playing;

        public float volume
        {
            get { return level; }
            set
            {
                if (playing && value != level)
                    EngineLoop.Print("volume " + clip.name + " " + value);
                level = value;
            }
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        public void Play()
        {
            playing = true;
            EngineLoop.Print("play " + clip.name + " " + level + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            EngineLoop.Print("sound " + oneShot.name + " " + level * volumeScale);
        }
    }

    /// <summary>The Android side of the app: a call prints one line and nothing answers.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            EngineLoop.Print("android " + methodName + " " + string.Join(" ", args));
        }

        /// <summary>No Java reference is held here, so nothing is released.</summary>
        public void Dispose()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineLoop.Print("log " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        /// <summary>Raised after a load; the host builds the scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            sceneLoaded = null;
        }

        /// <summary>Destroys all but the objects kept across loads, then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.UnloadScene();
            if (sceneLoaded != null)
                sceneLoaded(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
