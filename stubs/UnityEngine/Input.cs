/*
 * A plain stand-in for the Unity engine's input, time, cursor, saved preferences and log, not the
 * engine. The keys come from the start, frame by frame; the virtual buttons and axes that the
 * scripts read are named in the game's input settings, InputSettings.txt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, W, A, S, D, R, X, Z, Space, LeftShift, LeftControl, Escape, Mouse0, Mouse1,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8
    }

    public static class Input
    {
        /// <summary>Each virtual button or axis with its positive key and, for an axis, its negative one.</summary>
        static readonly Dictionary<string, string[]> settings = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "InputSettings.txt"))
            .Where(line => line.Contains('=') && !line.StartsWith("#"))
            .ToDictionary(line => line.Split('=')[0].Trim(), line => line.Split('=')[1].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> motion = new Dictionary<string, float>();

        /// <summary>The start tells what is held and how the mouse moves in the coming frame.</summary>
        public static void Set(IEnumerable<KeyCode> keys, float mouseX, float mouseY, float scroll)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
            motion["MouseX"] = mouseX;
            motion["MouseY"] = mouseY;
            motion["Scroll"] = scroll;
        }

        static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetButton(string button) => GetKey(Key(settings[button][0]));
        public static bool GetButtonDown(string button) => GetKeyDown(Key(settings[button][0]));

        /// <summary>Mouse movement as typed; a key axis reads 1, -1 or 0.</summary>
        public static float GetAxis(string axis)
        {
            string[] keys = settings[axis];
            if (motion.TryGetValue(keys[0], out float moved))
                return moved;
            return (GetKey(Key(keys[0])) ? 1 : 0) - (GetKey(Key(keys[1])) ? 1 : 0);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class PlayerPrefs
    {
        /// <summary>The plain prefs file: one key=value a line.</summary>
        public static string file = "playerprefs.txt";

        public static int GetInt(string key)
        {
            if (!File.Exists(file))
                return 0;
            foreach (string[] pair in File.ReadLines(file).Select(line => line.Split('=')))
                if (pair.Length == 2 && pair[0].Trim() == key && int.TryParse(pair[1].Trim(), out int value))
                    return value;
            return 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture));
    }
}
