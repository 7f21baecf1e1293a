// Stand-in for the outside GenCode128 library, which NuGet does not serve: only the member that
// 002 (Document.cs) calls. The Code 128 symbol is encoded by ZXing.Net and drawn here.
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace GenCode128
{
    public static class Code128Rendering
    {
        private const int BarHeight = 30;
        private const int QuietZoneModules = 10;

        // weight: width in pixels of the narrowest bar; addQuietZone: blank margin on both sides.
        public static Image MakeBarcodeImage(string inputData, int weight, bool addQuietZone)
        {
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
            hints[EncodeHintType.MARGIN] = addQuietZone ? QuietZoneModules : 0;
            BitMatrix modules = new MultiFormatWriter().encode(inputData, BarcodeFormat.CODE_128, 1, 1, hints);

            Bitmap image = new Bitmap(modules.Width * weight, BarHeight * weight);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                for (int x = 0; x < modules.Width; x++)
                {
                    if (modules[x, 0])
                        g.FillRectangle(Brushes.Black, x * weight, 0, weight, image.Height);
                }
            }
            return image;
        }
    }
}
