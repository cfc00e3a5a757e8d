// Stand-in for UnityEngine's graphics types that src uses: Sprite, Texture, Texture2D, TextureFormat, ImageConversion,
// Renderer, SpriteRenderer, MeshRenderer, ParticleRenderer, ParticleSystem and Animator are plain stand-ins (nothing is
// drawn or animated; values are stored; an Animator's trigger runs its clip's animation events on game time). Camera is a
// working replacement of the orthographic screen-to-world mapping.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
        // No frame is rendered here, so there are no pixels to read; the texture stays blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        // A blank texture has no image data: the stand-in gives an empty byte array.
        public static byte[] EncodeToPNG(this Texture2D tex) { return new byte[0]; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleRenderer : Renderer { }

    public class ParticleSystem : Component { }

    /// <summary>Nothing is animated; a trigger plays its clip's time on game time (scaled by speed, while the animator is
    /// active and enabled), and the clip's animation events call their method on the animator's object, as Unity's do.</summary>
    public class Animator : Behaviour
    {
        /// <summary>An animation event of the clip that a trigger starts: its time in the clip and the method it calls.</summary>
        [System.Serializable]
        public class ClipEvent
        {
            public string trigger, method;
            public float time;
        }

        public float speed { get; set; } = 1f;
        [SerializeField] List<ClipEvent> clipEvents = new List<ClipEvent>();
        string playing;
        float clipTime;
        static readonly List<Animator> running = new List<Animator>();

        static Animator()
        {
            EngineLoop.OnFrame += () =>
            {
                foreach (Animator a in running.ToList())
                {
                    if (a.destroyed) { running.Remove(a); continue; }
                    if (!a.isActiveAndEnabled) continue;
                    float from = a.clipTime;
                    a.clipTime += Time.deltaTime * a.speed;
                    List<ClipEvent> clip = a.clipEvents.Where(e => e.trigger == a.playing).ToList();
                    foreach (ClipEvent e in clip.Where(e => e.time > from && e.time <= a.clipTime))
                        foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>()) EngineLoop.Send(mb, e.method);
                    if (clip.All(e => e.time <= a.clipTime)) running.Remove(a);
                }
            };
            EngineLoop.OnReset += running.Clear;
        }

        /// <summary>Stand-in only: the host's table gives the clip of a trigger its animation event, as the clip file would.</summary>
        public void AddClipEvent(string trigger, float time, string method)
        {
            clipEvents.Add(new ClipEvent { trigger = trigger, time = time, method = method });
        }

        public void SetTrigger(string name)
        {
            playing = name;
            clipTime = 0f;
            if (!running.Contains(this)) running.Add(this);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }

        /// <summary>The first active enabled Camera tagged MainCamera; else the first active enabled Camera; else the
        /// first live Camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>(true);
                foreach (Camera c in all) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                foreach (Camera c in all) if (c.isActiveAndEnabled) return c;
                return all.Length > 0 ? all[0] : null;
            }
        }

        /// <summary>Orthographic projection over the whole screen: the screen's centre is the camera's position, its
        /// height spans 2 × orthographicSize world units, its width that times Screen.width / Screen.height;
        /// z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth, (position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
