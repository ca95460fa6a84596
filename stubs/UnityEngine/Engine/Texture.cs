// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite: textures hold real RGBA pixels, PNG in and out; render targets hold none.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_width = 2;
        internal int m_height = 2;

        internal Texture() { }

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private TextureFormat m_format;
        private Color32[] m_pixels;

        internal Texture2D() : this(2, 2) { }

        public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mip chain flag is ignored, so no mipmaps are made, while Unity makes them when it is
        /// true.
        /// </summary>
        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain)
        {
            m_format = _format;
            Resize(_width, _height);
        }

        private bool Opaque { get { return m_format == TextureFormat.RGB24; } }

        private void Resize(int _width, int _height)
        {
            m_width = _width;
            m_height = _height;
            m_pixels = new Color32[_width * _height];
            Array.Fill(m_pixels, new Color32(0, 0, 0, Opaque ? (byte)255 : (byte)0));
        }

        private int Wrap(int _v, int _size) { return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(_v, 0, _size - 1) : ((_v % _size) + _size) % _size; }

        public Color GetPixel(int _x, int _y) { return m_pixels[Wrap(_y, m_height) * m_width + Wrap(_x, m_width)]; }

        public void SetPixel(int _x, int _y, Color _color)
        {
            if (_x >= 0 && _y >= 0 && _x < m_width && _y < m_height)
            {
                Color32 c = _color;
                c.a = Opaque ? (byte)255 : c.a;
                m_pixels[_y * m_width + _x] = c;
            }
        }

        // The render target holds no pixels, so the region read is black.
        public void ReadPixels(Rect _source, int _destX, int _destY)
        {
            for (int y = 0; y < (int)_source.height; y++)
            {
                for (int x = 0; x < (int)_source.width; x++)
                {
                    SetPixel(_destX + x, _destY + y, Color.black);
                }
            }
        }

        // Pixels live on the CPU side only: there is nothing to upload.
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            int n = Opaque ? 3 : 4;
            byte[] data = new byte[m_width * m_height * n];
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    // Unity's rows run bottom to top, PNG's top to bottom.
                    Color32 c = m_pixels[(m_height - 1 - y) * m_width + x];
                    int i = (y * m_width + x) * n;
                    data[i] = c.r;
                    data[i + 1] = c.g;
                    data[i + 2] = c.b;
                    if (n == 4)
                    {
                        data[i + 3] = c.a;
                    }
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, m_width, m_height, Opaque ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public bool LoadImage(byte[] _data) { return LoadImage(_data, false); }

        // Takes the image's size; false (texture unchanged) when the bytes are not an image.
        public bool LoadImage(byte[] _data, bool _markNonReadable)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(_data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            m_format = TextureFormat.RGBA32;
            Resize(image.Width, image.Height);
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    int i = (y * m_width + x) * 4;
                    m_pixels[(m_height - 1 - y) * m_width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        internal RenderTexture() : this(2, 2, 0) { }

        /// <summary>
        /// The depth is ignored here, while Unity gives the target a depth buffer of that many
        /// bits.
        /// </summary>
        public RenderTexture(int _width, int _height, int _depth)
        {
            m_width = _width;
            m_height = _height;
        }

        // There is no GPU side: creating always succeeds and releasing frees nothing.
        public bool Create() { return true; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        private Texture2D m_texture = new Texture2D(2, 2);

        public Texture2D texture { get { return m_texture; } }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot)
        {
            // The rect and pivot are ignored, so the sprite always covers the whole texture, while
            // Unity cuts out the rect and places the pivot.
            return new Sprite { m_texture = _texture, name = _texture.name };
        }
    }
}
