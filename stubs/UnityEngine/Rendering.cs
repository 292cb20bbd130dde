// Stand-in for the game engine's renderer, camera, audio, animation and particles: plain state, and
// what changes on screen is noted in ScreenPrint for the host to print (texts, sprites, Animator and
// Animation states played, objects shown or hidden, sounds played). Art is blank: names only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Not an engine API: the stand-in renderer's list of what changed since the host last
    /// asked. A value that changes back before then is not listed.</summary>
    public static class ScreenPrint
    {
        static List<string> order = new List<string>();
        static Dictionary<string, (object first, string line, object last)> states = new Dictionary<string, (object, string, object)>();

        internal static void Changed(string key, object before, string line, object after = null)
        {
            after = after ?? !(before is bool b && b);
            if (!states.ContainsKey(key)) { order.Add(key); states[key] = (before, line, after); }
            else states[key] = (states[key].first, line, after);
        }

        internal static void Set(Object owner, string what, object before, object after, string shown)
        {
            if (Equals(before, after)) return;
            var path = owner is Component c ? Engine.PathOf(c.gameObject) : owner?.name;
            Changed(what + ":" + owner.id, before, what + " " + path + " = " + shown?.Replace("\n", "\\n"), after);
        }

        internal static void Event(string line) { var key = "event:" + order.Count; order.Add(key); states[key] = (null, line, line); }

        /// <summary>The lines since the last call, in the order they first changed.</summary>
        public static List<string> Take()
        {
            var lines = order.Where(k => !Equals(states[k].first, states[k].last)).Select(k => states[k].line).ToList();
            order.Clear(); states.Clear();
            return lines;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 and writable, where the engine reports the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Always orthographic, and it ignores the camera's rotation, where the engine also
            // handles perspective and turned cameras.
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) * Screen.width + Screen.width / 2f,
                (p.y - c.y) / (2 * orthographicSize) * Screen.height + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3(c.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + s.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>A blank image.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { name = "Texture2D " + width + "x" + height; }
        /// <summary>
        /// Does nothing here, where the engine copies screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        Sprite current;
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite { get => current; set { ScreenPrint.Set(this, "sprite", current?.name, value?.name, value?.name); current = value; } }
    }

    public class TextMesh : Component
    {
        string current = "";
        public string text { get => current; set { ScreenPrint.Set(this, "text", current, value, "\"" + value + "\""); current = value; } }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; } = "";
        /// <summary>A state that is already playing goes on; another one starts.</summary>
        public void Play(string stateName) { if (stateName != state) Play(stateName, -1, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            ScreenPrint.Event("play " + Engine.PathOf(gameObject) + " " + stateName);
        }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState playing { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name makes a new state here, where the engine gives null.
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        /// <summary>
        /// Returns true for any name, where the engine returns false when no such clip exists.
        /// </summary>
        public bool Play(string name) { playing = this[name]; ScreenPrint.Event("play " + Engine.PathOf(gameObject) + " " + name); return true; }
        public void Stop() => playing = null;

        /// <summary>The state's time moves on while it plays, within its length.</summary>
        internal void Advance()
        {
            if (playing != null) playing.time = Mathf.Clamp(playing.time + Time.deltaTime * playing.speed, 0, playing.length);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Fixed at half a second for every clip, where the engine gives the clip's real duration.
        /// </summary>
        public float length = 0.5f;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, where the engine clears it when a clip that does not
        /// loop ends.
        /// </summary>
        public void Play() { isPlaying = true; ScreenPrint.Event("sound " + (clip?.name ?? name)); }
        public void Stop() => isPlaying = false;
    }
}
