// Stand-in for Unity's UnityEngine textures and sprites: real pixels, PNG through StbImageSharp/StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        public int width => _width;
        public int height => _height;
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = width;
            _height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        // Pixels bottom row first, as Unity keeps them; a new texture is white until written.
        private Color[] Pixels
        {
            get
            {
                if (_pixels == null)
                {
                    _pixels = new Color[_width * _height];
                    for (int i = 0; i < _pixels.Length; i++)
                    {
                        _pixels[i] = Color.white;
                    }
                }
                return _pixels;
            }
        }

        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)MemberwiseClone();
            copy._pixels = _pixels == null ? null : (Color[])_pixels.Clone();
            return copy;
        }

        // Unity's default wrap mode: repeat.
        private static int Wrap(int v, int size)
        {
            v %= size;
            return v < 0 ? v + size : v;
        }

        public Color GetPixel(int x, int y)
        {
            if (_width == 0 || _height == 0)
            {
                return Color.clear;
            }
            return Pixels[Wrap(y, _height) * _width + Wrap(x, _width)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (_width == 0 || _height == 0)
            {
                return Color.clear;
            }
            float x = u * _width - 0.5f;
            float y = v * _height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < _width && y < _height)
            {
                Pixels[y * _width + x] = color;
            }
        }

        public void Apply()
        {
        }

        // Blank pixels: there is no renderer to read from.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    SetPixel(destX + i, destY + j, Color.white);
                }
            }
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null)
            {
                return false;
            }
            _width = image.Width;
            _height = image.Height;
            _pixels = new Color[_width * _height];
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * _width * 4;
                for (int x = 0; x < _width; x++)
                {
                    int i = row + x * 4;
                    _pixels[y * _width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            return true;
        }

        private byte[] TopDownBytes()
        {
            byte[] bytes = new byte[_width * _height * 4];
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * _width * 4;
                for (int x = 0; x < _width; x++)
                {
                    Color32 c = Pixels[y * _width + x];
                    int i = row + x * 4;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                    bytes[i + 3] = c.a;
                }
            }
            return bytes;
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDownBytes(), _width, _height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
}
