// Stand-in for the engine's Application, Screen, Cursor, Debug and platform enums.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WSAPlayerX64 = 19 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Debug
    {
        /// <summary>
        /// Writes the exception to standard error, while the engine sends it to its own console and
        /// log.
        /// </summary>
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        /// <summary>The environment variable that moves saves and PlayerPrefs.</summary>
        public const string DataPathVariable = "GAME_DATA_PATH";

        public static int targetFrameRate = -1;
        /// <summary>
        /// This field is settable and set to LinuxPlayer whatever machine runs it, while the
        /// engine's platform is read-only and reports the real player.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>From the machine's culture; the host may set another.</summary>
        public static SystemLanguage systemLanguage = FromCulture(CultureInfo.CurrentUICulture);
        /// <summary>The last URL the game asked to open (nothing is opened here).</summary>
        public static string openedURL;

        /// <summary>GAME_DATA_PATH when set, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MiniGolf");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { openedURL = url; }

        private static SystemLanguage FromCulture(CultureInfo culture)
        {
            if (culture.Name.StartsWith("zh")) { return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified; }
            string english = culture.TwoLetterISOLanguageName == "iv" ? "English" : new CultureInfo(culture.TwoLetterISOLanguageName).EnglishName.Split(' ')[0];
            return Enum.TryParse(english, out SystemLanguage language) ? language : SystemLanguage.English;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable sizes, while the engine's Screen.width and height are
        /// read-only and give the real screen.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        /// <summary>0: the screen reports no dpi.</summary>
        public static float dpi;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}
