// Stand-in for the Unity engine, which no registry serves: the engine's other types that the scripts
// call. Bodies, wheels, sounds and animations only keep the values set on them; the host's part plays
// the physics and the player.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>While not kinematic, the frame loop moves its object by its velocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public bool isKinematic { get; set; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Unity's WheelCollider.rpm is read-only and computed by physics, but here it has a plain
        /// setter, which Scenes.Run fills from the jeep's speed.
        /// </summary>
        public float rpm { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
    }

    public class Collision
    {
        public Collision(Transform other) => transform = other;
        public Transform transform { get; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public class RenderTexture : Object
    {
    }

    public class AnimationState
    {
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        /// <summary>
        /// Any name gives a state, made on first use, unlike Unity, which gives null for a name
        /// with no clip.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) => playing == name;
    }

    /// <summary>Kept in memory for the run; a missing key reads 0.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var value) && value is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The scene last asked for; the host's part builds it.</summary>
        public static int loadedLevel { get; private set; }
        public static void LoadLevel(int index) => loadedLevel = index;
        /// <summary>
        /// Only prints the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Round(float f) => (float)Math.Round(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>min up to max, max excluded.</summary>
        public static int Range(int min, int max) => min < max ? source.Next(min, max) : min;

        /// <summary>min up to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (source.Next(0x1000001) / (float)0x1000000);
    }

    /// <summary>The host's part sets the axes and the tilt.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration { get; set; }
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color blue => new Color(0, 0, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
    }

    /// <summary>Keeps what was drawn, with its colour, so that it can be read.</summary>
    public static class Gizmos
    {
        public static readonly List<(string shape, Vector3 from, Vector3 to, Color color)> drawn = new List<(string, Vector3, Vector3, Color)>();
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(("line", from, to, color));
        public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add(("wire cube", center, size, color));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, whereas Unity adds the required component when the script is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }
}
