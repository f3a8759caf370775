// Stand-in for ZXing.Net's Unity binding: BarcodeWriter renders the real encoder's BitMatrix as black and white Color32 pixels.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Unity.Color32Renderer();
        }
    }
}

namespace ZXing.Unity
{
    // Pixels run row by row from the matrix's bottom row up, the order Texture2D.SetPixels32 takes, so the code shows upright.
    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        static readonly Color32 black = new Color32(0, 0, 0, 255);
        static readonly Color32 white = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var pixels = new Color32[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    pixels[y * matrix.Width + x] = matrix[x, matrix.Height - 1 - y] ? black : white;
                }
            }
            return pixels;
        }
    }
}
