// Stand-in for Unity's Time, Input, KeyCode, PlayerPrefs, Application, Cursor and Debug
// (UnityEngine), written for this project: input comes from the example (Input.Press, SetAxis),
// settings are kept in a file, the log goes to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s, so deltaTime never changes and time counts whole
        /// frames, unlike Unity, where both follow real time.
        /// </summary>
        public static float deltaTime => Engine.FrameLength;
        public static float time => Engine.FrameCount * Engine.FrameLength;
    }

    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        P = 112,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        KeypadEnter = 271,
    }

    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static HashSet<string> buttons = new HashSet<string>(), nextButtons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Stand-in only: down during the next frame.
        public static void Press(KeyCode key) => nextKeys.Add(key);
        public static void Press(string button) => nextButtons.Add(button);

        // Stand-in only: held until changed.
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// A button is down only for the one frame after Press, so nothing is ever held and
        /// GetButton answers as GetButtonDown does, unlike Unity.
        /// </summary>
        public static bool GetButton(string name) => buttons.Contains(name);
        public static bool GetButtonDown(string name) => buttons.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        /// <summary>
        /// No smoothing is applied, so GetAxis and GetAxisRaw give the same value here.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);

        internal static void NextFrame()
        {
            (keys, nextKeys) = (nextKeys, keys);
            (buttons, nextButtons) = (nextButtons, buttons);
            nextKeys.Clear();
            nextButtons.Clear();
        }
    }

    // Floats kept in the file named by PLAYERPREFS_PATH (else one in the local application data folder).
    public static class PlayerPrefs
    {
        static Dictionary<string, float> values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FlyingShips", "playerprefs.txt")
                    : path;
            }
        }

        static Dictionary<string, float> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, float>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.LastIndexOf('\t');
                            if (tab > 0 && float.TryParse(line.Substring(tab + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                            {
                                values[line.Substring(0, tab)] = v;
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out float v) ? v : defaultValue;

        /// <summary>
        /// Each call rewrites the whole file, unlike Unity, which writes on quit or on
        /// PlayerPrefs.Save.
        /// </summary>
        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            var lines = new List<string>();
            foreach (KeyValuePair<string, float> kv in values)
            {
                lines.Add(kv.Key + "\t" + kv.Value.ToString("R", CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("warning: " + Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("error: " + Text(message));

        static string Text(object message) => message?.ToString() ?? "Null";
    }
}
