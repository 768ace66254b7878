// Stand-in for ZXing.Net's Unity binding (zxing.unity.dll): BarcodeWriter and BarcodeReader over Color32[] pixels, handing the barcode work to the ZXing.Net package.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    /// <summary>Writes a barcode as Color32[] pixels of the matrix's size (Options' width x height), in Unity's order: row 0 at the bottom.</summary>
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    /// <summary>Reads a barcode from Color32[] pixels in Unity's order (row 0 at the bottom).</summary>
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            return Decode(new Color32LuminanceSource(rawColor32, width, height));
        }
    }

    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        private static readonly Color32 Foreground = new Color32(0, 0, 0, 255);
        private static readonly Color32 Background = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var result = new Color32[matrix.Width * matrix.Height];
            int offset = matrix.Height - 1;
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    result[matrix.Width * (offset - y) + x] = matrix[x, y] ? Foreground : Background;
                }
            }
            return result;
        }
    }

    public class Color32LuminanceSource : BaseLuminanceSource
    {
        public Color32LuminanceSource(Color32[] color32s, int width, int height)
            : base(width, height)
        {
            int z = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = color32s[y * width + x];
                    luminances[z++] = (byte)((c.r * RChannelWeight + c.g * GChannelWeight + c.b * BChannelWeight) >> ChannelWeight);
                }
            }
        }

        protected Color32LuminanceSource(byte[] luminances, int width, int height)
            : base(luminances, width, height)
        {
        }

        protected override LuminanceSource CreateLuminanceSource(byte[] newLuminances, int width, int height)
        {
            return new Color32LuminanceSource(newLuminances, width, height);
        }
    }
}
