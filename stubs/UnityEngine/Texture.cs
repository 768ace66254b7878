// Stand-in for Unity's textures (Texture, Texture2D, RenderTexture), Sprite and Rect: pixels are kept in memory
// as Color32, row 0 at the bottom as in Unity; the renderer is not rebuilt.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }

    public class Texture : Object
    {
        internal Color32[] pixels;

        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }

        internal static Color32 ToColor32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            // The mipmap argument is ignored and only one level of pixels is kept, whereas Unity
            // gives a texture created with mipmap true a chain of smaller levels.
            pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }

        bool HasAlpha
        {
            get { return format != TextureFormat.RGB24; }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels32 needs " + pixels.Length + " colors for a " + width + "x" + height + " texture");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                pixels[i] = Store(colors[i]);
            }
        }

        /// <summary>Uploads to the GPU in Unity; the pixels here are already where reads find them.</summary>
        public void Apply()
        {
        }

        /// <summary>Copies the source rectangle of the active render target (RenderTexture.active, else the
        /// screen, which reads black) to (destX, destY) of this texture; parts outside either are skipped.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int srcWidth = rt != null ? rt.width : Screen.width;
            int srcHeight = rt != null ? rt.height : Screen.height;
            var black = new Color32(0, 0, 0, 255);
            int x0 = (int)source.x;
            int y0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= srcWidth || sy >= srcHeight || dx < 0 || dy < 0 || dx >= width || dy >= height)
                    {
                        continue;
                    }
                    pixels[dy * width + dx] = Store(rt != null ? rt.pixels[sy * srcWidth + sx] : black);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(pixels, width, height, HasAlpha);
        }

        Color32 Store(Color32 c)
        {
            if (!HasAlpha)
            {
                c.a = 255;
            }
            return c;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            pixels = new Color32[width * height];
        }

        public int depth { get; set; }

        /// <summary>The render target that ReadPixels reads; null is the screen.</summary>
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is dropped, since this Sprite keeps no pivot, whereas Unity's sprite
        /// reports it through its pivot property.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }
}
