// Stand-in for the engine's Texture, RenderTexture and Texture2D (UnityEngine): one colour per render target, pixels read back.
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        // What was last rendered into it (a camera clears it to its background colour).
        internal Color color = Color.clear;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly bool hasAlpha;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
            hasAlpha = textureFormat != TextureFormat.RGB24;
        }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        // Copies the source rectangle of the active render target (or the screen: the main camera's background).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Color c;
            if (RenderTexture.active != null) c = RenderTexture.active.color;
            else { var cam = Camera.main; c = cam != null ? cam.backgroundColor : Color.black; }
            if (!hasAlpha) c.a = 1f;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px >= 0 && py >= 0 && px < width && py < height) pixels[py * width + px] = c;
                }
        }

        public Color GetPixel(int x, int y) =>
            pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }
}
