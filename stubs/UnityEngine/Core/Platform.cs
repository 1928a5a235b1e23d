// Stand-in for Unity's Application, Screen, Resolution, Cursor, Debug, Input, RuntimePlatform and SystemLanguage (UnityEngine.CoreModule).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, PS4 = 25, Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        /// <summary>
        /// This is always true here, while Unity gives false when code runs in the Editor outside
        /// play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Unlike Unity, this stub lets an environment variable override the path, and it always
        /// ends in the same fixed folder, while Unity's Linux path ends in the project's company
        /// and product names.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
            }
        }
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            PlayerPrefs.Save();
            EngineLoop.Quit = true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static int w = 1920, h = 1080;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    // A monitor's modes as the engine lists them: sorted by size, then refresh rate.
                    new Resolution { width = 640, height = 480, refreshRate = 60 },
                    new Resolution { width = 800, height = 600, refreshRate = 60 },
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1280, height = 720, refreshRate = 144 },
                    new Resolution { width = 1366, height = 768, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 144 },
                };
            }
        }
        /// <summary>
        /// Width and height change at once here, so Screen.width and Screen.height read the new
        /// size straight away; Unity applies the switch only when the current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width > 0) w = width;
            if (height > 0) h = height;
            fullScreen = fullscreen;
        }
        internal static void Reset() { w = 1920; h = 1080; fullScreen = true; }
    }

    public static class Cursor
    {
        /// <summary>
        /// Here this is only a stored flag, while Unity shows or hides the system cursor.
        /// </summary>
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message?.ToString() ?? "Null"); }
        /// <summary>
        /// Warnings and errors print exactly as Log does, with no severity marker, unlike Unity,
        /// which records each message under its own log type.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void LogException(Exception exception)
        {
            var lines = new System.Collections.Generic.List<string>();
            foreach (var line in (exception.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains("InvokeStub_") || line.Contains("System.Reflection.")) break;
                lines.Add(line.TrimEnd());
            }
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + (lines.Count > 0 ? "\n" + string.Join("\n", lines) : ""));
        }
    }

    /// <summary>
    /// These are plain settable properties with no devices behind them, unlike Unity's read-only
    /// ones that report the real mouse and keyboard.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool anyKeyDown { get; set; }
        public static bool anyKey { get; set; }
        internal static void Reset() { mousePosition = Vector3.zero; anyKeyDown = anyKey = false; }
    }
}
