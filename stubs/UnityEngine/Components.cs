// Stand-in for the Unity engine, not Unity: the components the scripts use, as plain values.
// What a windowless engine can't show (a clip played) is printed.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class Collider2D : Behaviour { }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public double time { get; private set; }

        public void SetTime(double t) => time = t;

        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        /// <summary>
        /// Does nothing here, while Unity's Stop halts the clip the source is playing.
        /// </summary>
        public void Stop() { }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute) Console.WriteLine("sound: " + clip?.name);
        }
    }

    /// <summary>An orthographic camera looking down z.</summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor;
        public float orthographicSize = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float vx = (p.x - rect.x * Screen.width) / w * 2f - 1f, vy = (p.y - rect.y * Screen.height) / h * 2f - 1f;
            Vector3 c = transform.position;
            return new Vector3(c.x + vx * orthographicSize * w / h, c.y + vy * orthographicSize, c.z + p.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class GraphicRaycaster : Behaviour { }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
