// Stand-in for UnityEngine Input, Screen, Application, Handheld and Debug: the host sets the input; logs go to standard output (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        F = 102,
        P = 112,
        W = 119,
    }

    /// <summary>Unity's getters, plus setters for the host and the tests; presses and releases show in the next Step.</summary>
    public static class Input
    {
        sealed class ButtonState
        {
            public bool held;
            public bool pendingDown;
            public bool pendingUp;
            public bool down;
            public bool up;
        }

        static readonly Dictionary<int, ButtonState> mouse = new Dictionary<int, ButtonState>();
        static readonly Dictionary<KeyCode, ButtonState> keys = new Dictionary<KeyCode, ButtonState>();

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool held) => Set(State(mouse, button), held);

        public static void SetKey(KeyCode key, bool held) => Set(State(keys, key), held);

        public static bool GetMouseButton(int button) => State(mouse, button).held;
        public static bool GetMouseButtonDown(int button) => State(mouse, button).down;
        public static bool GetMouseButtonUp(int button) => State(mouse, button).up;

        public static bool GetKeyDown(KeyCode key) => State(keys, key).down;
        public static bool GetKeyUp(KeyCode key) => State(keys, key).up;

        static ButtonState State<TKey>(Dictionary<TKey, ButtonState> map, TKey key)
        {
            if (!map.TryGetValue(key, out ButtonState s))
            {
                s = new ButtonState();
                map[key] = s;
            }
            return s;
        }

        static void Set(ButtonState s, bool held)
        {
            if (s.held == held)
            {
                return;
            }
            s.held = held;
            if (held)
            {
                s.pendingDown = true;
            }
            else
            {
                s.pendingUp = true;
            }
        }

        internal static void NewFrame()
        {
            foreach (ButtonState s in mouse.Values)
            {
                Advance(s);
            }
            foreach (ButtonState s in keys.Values)
            {
                Advance(s);
            }
        }

        static void Advance(ButtonState s)
        {
            s.down = s.pendingDown;
            s.up = s.pendingUp;
            s.pendingDown = false;
            s.pendingUp = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the current screen or
        /// window size in pixels.
        /// </summary>
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    public static class Application
    {
        /// <summary>$GAME_DATA_DIR if set, else ~/.local/share/carmerge; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    dir = Path.Combine(home, ".local", "share", "carmerge");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which vibrates a handheld device that supports
        /// it.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    /// <summary>
    /// These calls print to standard output in this stub, unlike Unity, which sends them to its
    /// Console and player log.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");

        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("ERROR: " + exception);
    }
}
