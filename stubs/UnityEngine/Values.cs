// Stand-in for the Unity engine's value types and static services (Vector3, Color, Mathf, Debug,
// Input, Screen, Time, Application): not the engine itself. Input, Screen and Time are set by the
// Player for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        /// <summary>
        /// Exact comparison of the four floats; Unity's Color equality allows a small tolerance.
        /// </summary>
        public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object o) { return o is Color c && c == this; }
        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
        public override string ToString() { return "RGBA(" + r.ToString("0.00") + ", " + g.ToString("0.00") + ", " + b.ToString("0.00") + ", " + a.ToString("0.00") + ")"; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the Player may set it, tests leave it quiet.</summary>
        public static Action<string> sink;
        /// <summary>
        /// With no sink set the message is dropped, where Unity writes it to the console and log.
        /// </summary>
        public static void Log(object message) { sink?.Invoke(message == null ? "Null" : message.ToString()); }
    }

    public enum KeyCode { None, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        /// <summary>Keys held this frame, and keys pressed down this frame, by name.</summary>
        public static HashSet<string> held = new HashSet<string>();
        public static HashSet<string> down = new HashSet<string>();
        public static bool[] mouseButtons = new bool[3];
        public static Vector3 mousePosition;

        static string key(KeyCode k)
        {
            switch (k)
            {
                case KeyCode.Backspace: return "backspace";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
            }
            return "";
        }

        /// <summary>
        /// A name outside the sets gives false; Unity throws for a key name it doesn't know.
        /// </summary>
        public static bool GetKey(string name) { return held.Contains(name) || down.Contains(name); }
        public static bool GetKey(KeyCode k) { return GetKey(key(k)); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyDown(KeyCode k) { return GetKeyDown(key(k)); }
        public static bool GetMouseButton(int b) { return mouseButtons[b]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields with fixed starting values; in Unity these are read-only and follow the
        /// window.
        /// </summary>
        public static int width = 1366;
        public static int height = 768;
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60f;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool quitRequested;
        /// <summary>
        /// Only sets a flag the tests read; Unity closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }
}
