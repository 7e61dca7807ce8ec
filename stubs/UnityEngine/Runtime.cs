// Plain stand-in for the engine's time, log, cursor, random numbers, inspector attributes and audio,
// not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The upper bound is left out.
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class SerializeField : System.Attribute { }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : System.Attribute { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        // A speaker is a device: the clips played are recorded, not heard.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}

// The scripts import it; nothing in it is used.
namespace UnityEngine.Rendering { }
