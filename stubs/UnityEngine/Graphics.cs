// Stand-in for UnityEngine's graphics types that src uses: Sprite, Texture, Texture2D, TextureFormat, ImageConversion,
// Renderer, SpriteRenderer, MeshRenderer, ParticleRenderer, ParticleSystem and Animator are plain stand-ins (nothing is
// drawn or animated; values are stored). Camera is a working replacement of the orthographic screen-to-world mapping.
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

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) { }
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
