// Stand-in for the Unity engine: art and audio assets. Nothing is drawn or played; each holds the
// values it is given.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureFormat
    {
        DXT1 = 10
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        /// <summary>A blank 2 by 2 texture, for art that does not ship.</summary>
        internal Texture2D()
            : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height)
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture()
            : this(2, 2, 0)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(2, 2);
        public Rect rect = new Rect(0, 0, 2, 2);

        /// <summary>The pivot in pixels from the rect's bottom left corner.</summary>
        public Vector2 pivot = new Vector2(1, 1);

        /// <summary>Pixels per world unit; Unity's default is 100.</summary>
        public float pixelsPerUnit = 100f;

        /// <summary>The pivot is given as a fraction of the rect, as in Unity, and held in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture == null ? "" : texture.name };
        }

        /// <summary>The sprite's extent in its own local space, in world units.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}

namespace UnityEngine
{
    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }
}
