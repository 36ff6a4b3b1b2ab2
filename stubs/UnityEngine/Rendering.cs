// Stand-in for the Unity engine's screen side: renderers, sprites, textures, canvas, camera, screen
// size and the physics ray that picks a BoxCollider under the pointer. Nothing is drawn; the values
// are kept for the game's code and the host's text screen.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the screen-side values Unity's classes would hold, with nothing drawn.
    /// </summary>
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot and the texture's pixels are dropped, while Unity keeps the pivot on the
            // sprite.
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        private byte[] bytes = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A texture from downloaded or cached bytes; a PNG header gives its size.</summary>
        internal static Texture2D FromBytes(byte[] data)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            Texture2D texture = new Texture2D(png ? BigEndian(data, 16) : 0, png ? BigEndian(data, 20) : 0);
            texture.bytes = data;
            return texture;
        }

        private static int BigEndian(byte[] data, int at)
        {
            return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
        }

        /// <summary>
        /// Returns the bytes it was made from, or an empty array, instead of encoding pixels as
        /// Unity does.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return bytes;
        }
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                // Any enabled camera on an active object qualifies here, while Unity picks one
                // tagged MainCamera.
                foreach (Behaviour behaviour in EngineLoop.behaviours)
                {
                    if (behaviour is Camera camera && !camera.destroyed && camera.enabled && camera.gameObject.activeInHierarchy)
                        return camera;
                }
                return null;
            }
        }

        private float UnitsPerPixel
        {
            get { return orthographicSize * 2 / Screen.height; }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f) * UnitsPerPixel;
            return new Ray { origin = origin, direction = new Vector3(0, 0, 1) };
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = (position - transform.position) * (1 / UnitsPerPixel);
            return new Vector3(offset.x + Screen.width / 2f, offset.y + Screen.height / 2f, position.z - transform.position.z);
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The front-most active BoxCollider whose world box holds the ray's x and y.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (GameObject go in EngineLoop.objects)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !go.activeInHierarchy)
                    continue;
                Vector3 scale = go.transform.lossyScale;
                Vector3 center = go.transform.position + Vector3.Scale(scale, box.center);
                Vector3 half = Vector3.Scale(scale, box.size) * 0.5f;
                // Unlike Unity, the ray's direction, length and the object's rotation are not
                // read.
                if (Math.Abs(ray.origin.x - center.x) <= Math.Abs(half.x) && Math.Abs(ray.origin.y - center.y) <= Math.Abs(half.y) && center.z < nearest)
                {
                    nearest = center.z;
                    hit.transform = go.transform;
                }
            }
            return hit.transform != null;
        }
    }
}
