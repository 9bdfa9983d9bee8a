using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SolroRa.Interfaces
{
    public class ImageUtil
    {
        // Pixels per point of the snapshot pages (rendered at 150 dpi).
        public static float PixelsPerDot = 150f / 72f;
        // Page margins of the document being recognised, in snapshot pixels (set per run).
        public static int nMarginTop, nMarginBottom, nMarginLeft, nMarginRight;

        // Scales the image down to fit maxWidth x maxHeight, keeping its proportions.
        public static Bitmap KiResizeImages(Bitmap bmp, int maxWidth, int maxHeight)
        {
            double scale = Math.Min(1.0, Math.Min((double)maxWidth / bmp.Width, (double)maxHeight / bmp.Height));
            Bitmap result = new Bitmap(Math.Max(1, (int)(bmp.Width * scale)), Math.Max(1, (int)(bmp.Height * scale)), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, 0, 0, result.Width, result.Height);
            }
            bmp.Dispose();
            return result;
        }

        // Cuts away the border rows and columns whose pixels all have one of the blank colours.
        public static Bitmap ClearBlankAreaExWithLock(Bitmap bmp, Color[] blank)
        {
            int w = bmp.Width, h = bmp.Height;
            int[] px = Pixels(bmp);
            int top = 0, bottom = h - 1, left = 0, right = w - 1;
            while (top <= bottom && RowBlank(px, w, top, blank)) top++;
            if (top > bottom) return (Bitmap)bmp.Clone();
            while (RowBlank(px, w, bottom, blank)) bottom--;
            while (ColumnBlank(px, w, left, top, bottom, blank)) left++;
            while (ColumnBlank(px, w, right, top, bottom, blank)) right--;
            return bmp.Clone(new Rectangle(left, top, right - left + 1, bottom - top + 1), PixelFormat.Format32bppArgb);
        }

        // Number of blank rows (top/bottom) or columns (left/right) at that edge, less keep; 0 on success.
        public static int GetPngBlankAreaHeight(Bitmap bmp, Color[] blank, ref int height, ref string errMsg, int keep, PngBlankAreaDirection direction)
        {
            try
            {
                int w = bmp.Width, h = bmp.Height, n = 0;
                int[] px = Pixels(bmp);
                switch (direction)
                {
                    case PngBlankAreaDirection.BlankAreaDirectionTop: while (n < h && RowBlank(px, w, n, blank)) n++; break;
                    case PngBlankAreaDirection.BlankAreaDirectionBottom: while (n < h && RowBlank(px, w, h - 1 - n, blank)) n++; break;
                    case PngBlankAreaDirection.BlankAreaDirectionLeft: while (n < w && ColumnBlank(px, w, n, 0, h - 1, blank)) n++; break;
                    default: while (n < w && ColumnBlank(px, w, w - 1 - n, 0, h - 1, blank)) n++; break;
                }
                height = Math.Max(0, n - keep);
                return 0;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return 1;
            }
        }

        private static int[] Pixels(Bitmap bmp)
        {
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                int[] px = new int[bmp.Width * bmp.Height];
                for (int y = 0; y < bmp.Height; y++) Marshal.Copy(data.Scan0 + y * data.Stride, px, y * bmp.Width, bmp.Width);
                return px;
            }
            finally { bmp.UnlockBits(data); }
        }

        private static bool IsBlank(int argb, Color[] blank)
        {
            foreach (Color c in blank) if (c.ToArgb() == argb) return true;
            return false;
        }

        private static bool RowBlank(int[] px, int w, int y, Color[] blank)
        {
            for (int x = 0; x < w; x++) if (!IsBlank(px[y * w + x], blank)) return false;
            return true;
        }

        private static bool ColumnBlank(int[] px, int w, int x, int top, int bottom, Color[] blank)
        {
            for (int y = top; y <= bottom; y++) if (!IsBlank(px[y * w + x], blank)) return false;
            return true;
        }
    }
}
