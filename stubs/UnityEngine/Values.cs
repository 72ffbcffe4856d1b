// Stand-in for the Unity engine, which is not rebuilt here: its value types and the components
// that only hold state (sound, animation, material, camera), since nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
            : this(x, y, 0)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    /// <summary>
    /// Holds Euler angles only: nothing here rotates anything that is drawn.
    /// </summary>
    public struct Quaternion
    {
        internal Vector3 Angles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { Angles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Unity turns isPlaying back to false when the clip ends and leaves it false when
            // there is no clip, but here it stays true until Stop is called.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Nothing is drawn, so playing an animation shows nothing.
    /// </summary>
    public class Animation : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Material : Object
    {
        public Color color { get; set; }
    }

    public class Camera : Component
    {
        public float orthographicSize { get; set; }
    }
}
