// Stand-in for the outside C1.Win.C1BarCode control, which NuGet does not serve: only the members
// that 008 (DAL/Impressao.cs) calls. The symbol is encoded by ZXing.Net and drawn at Width x Height.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;

namespace C1.Win.C1BarCode
{
    public enum CodeTypeEnum
    {
        EAN13
    }

    public class C1BarCode : IDisposable
    {
        private Image image;

        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public CodeTypeEnum CodeType { get; set; }
        public string Text { get; set; }

        public Image Image
        {
            get { return image ?? (image = Draw()); }
        }

        public Image GetImage(ImageFormat format)
        {
            return Image;
        }

        private Image Draw()
        {
            BitMatrix modules = new MultiFormatWriter().encode(Text, BarcodeFormat.EAN_13, Width, Height);
            Bitmap bitmap = new Bitmap(modules.Width, modules.Height);
            for (int y = 0; y < modules.Height; y++)
                for (int x = 0; x < modules.Width; x++)
                    bitmap.SetPixel(x, y, modules[x, y] ? Color.Black : Color.White);
            return bitmap;
        }

        public void Dispose()
        {
            if (image != null) image.Dispose();
            image = null;
        }
    }
}
