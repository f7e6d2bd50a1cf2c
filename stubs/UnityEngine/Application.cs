// Stand-in for the Unity engine: Application, PlayerPrefs (kept in a file under
// persistentDataPath), Resources (text files from BriteVel/Resources, blank placeholders for
// art, audio and prefabs) and the device values the scripts read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        German = 15,
        Japanese = 22,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every log line, as Unity hands it to log viewers.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>Raised by Quit; the host ends the player when it sees it.</summary>
        public static event Action quitting;

        private static string dataFolder;

        public static int targetFrameRate = -1;
        public static bool runInBackground;
        /// <summary>
        /// These are fixed, settable values in this stub, unlike Unity, where systemLanguage and
        /// internetReachability are read-only and report the device's language and network.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Set by Quit.</summary>
        public static bool QuitRequested { get; private set; }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "" : "Error: ";
            Console.WriteLine(prefix + message + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
            if (logMessageReceived != null)
            {
                logMessageReceived(message, stackTrace, type);
            }
        }

        /// <summary>
        /// The folder for saved data: BRITEVEL_DATA when set, else the user's local application
        /// data; a host may point it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Environment.GetEnvironmentVariable("BRITEVEL_DATA")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BriteVel");
                }
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set
            {
                dataFolder = value;
                // Unity's persistentDataPath is read-only; here a host may set it, and the cached
                // settings are dropped so that the next PlayerPrefs read loads PlayerPrefs.txt
                // from the new folder.
                PlayerPrefs.Forget();
            }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(persistentDataPath, "Cache"); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            // This is always LinuxPlayer, whatever the host system is, while Unity reports the
            // platform the player actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string version
        {
            // This is a fixed string here, while Unity returns the version set in the project's
            // player settings.
            get { return "1.0"; }
        }

        public static int loadedLevel
        {
            get { return SceneManager.GetActiveScene().buildIndex; }
        }

        public static string loadedLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index);
        }

        public static void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return SceneManager.LoadSceneAsync(index);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return SceneManager.LoadSceneAsync(levelName);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
            if (quitting != null)
            {
                quitting();
            }
        }

        /// <summary>No browser here: the address is written to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    /// <summary>Key-value settings, written to PlayerPrefs.txt in persistentDataPath on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Forget()
        {
            values = null;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each change is written to the file at once, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            // Values are stored as untyped strings, so GetInt also parses a number saved with
            // SetString ("5" gives 5), whereas Unity gives the default for a key not set as an
            // int.
            return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class TextAsset : Object
    {
        private string content = "";
        private byte[] data = new byte[0];

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            content = text;
            data = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
            content = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The Resources folder copied beside the program; a host may point it elsewhere.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static string TextFile(string path)
        {
            foreach (string extension in TextExtensions)
            {
                string file = Path.Combine(Folder, path + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        public static Object Load(string path)
        {
            return Load(path, TextFile(path) != null ? typeof(TextAsset) : typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// A text asset from the folder (null when there is no such file), else a blank placeholder
        /// of the asked type: art, audio and prefabs do not ship.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = TextFile(path);
                asset = file == null ? null : new TextAsset(File.ReadAllBytes(file));
            }
            else if (systemTypeInstance == typeof(GameObject))
            {
                asset = Engine.Prefab(Path.GetFileName(path));
            }
            else if (!systemTypeInstance.IsAbstract && !typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            }
            if (!ReferenceEquals(asset, null))
            {
                asset.name = Path.GetFileName(path);
                loaded[key] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // This always returns an empty array in this stub, while Unity returns every asset of
            // that type found under the path.
            return new T[0];
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// This does nothing here, while Unity frees unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable fields with a fixed 720 by 1280 default here, while in Unity width
        /// and height are read-only and follow the window.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static float dpi = 96f;
        public static bool fullScreen;
        public static int sleepTimeout;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static int processorFrequency
        {
            get { return 0; }
        }

        public static int graphicsPixelFillrate
        {
            get { return -1; }
        }

        public static string deviceModel
        {
            get { return "Stand-in player"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }
    }
}
