/*
 * Produces resized image files with GDI+. GetThumbImage crops from a start point and scales the
 * crop to fit a fixed box, keeping its aspect ratio. It centers the result on a white background
 * and saves it in a format picked from the source file's extension. MakeThumbnail reloads a whole
 * image through convertImg from an in-memory copy, then fits it centered into a box of the given
 * size through GetThumbnailImage. Both take the smaller of the width and height ratios as the
 * scale, so the result fits inside the box and any leftover space is split evenly on both sides.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SolroRa.Utillity
{
    public static class ImageDeal
    {
        /// <summary>
        /// Frees a GDI object handle; here it releases the bitmap handle that GetHbitmap creates.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        public enum IFFormat
        {
            IFFormat_PNG = 0,
            IFFormat_JPG =1,
            IFFormat_GIF=2,
            IFFormat_BMP=3,
            IFFormat_EMF=4,
            IFFormat_MMP=5,
            IFFormat_ICN=6,
        };
        /// <summary>
        /// 按指定大小从图片文件截取图片
        /// </summary>
        /// <param name="strImageFilePath">图片文件路径名称</param>
        /// <param name="strDstFilePath">目标文件路径名称</param>
        /// <param name="nX">截取矩形起始x坐标</param>
        /// <param name="nY">截取矩形起始y坐标</param>
        /// <param name="nWidth">截取矩形宽</param>
        /// <param name="nHeight">截取矩形高</param>
        public static bool GetThumbImage(string strImageFilePath, string strDstFilePath, int nX, int nY, int nWidth, int nHeight, PixelFormat pf = PixelFormat.Format24bppRgb)
        {
            // Returns false only when the source file is missing; any other failure is thrown to
            // the caller after the finally block disposes what exists.
            bool bRet = false;
            if (!System.IO.File.Exists(strImageFilePath))
            {
                return bRet;
            }
            String strImgExt = "";
            Bitmap dstImg = null;
            Image img0 = null;
            Image img = null;
            Graphics grp = null;
            try
            {
                // The extension of the source path, not of strDstFilePath, picks the save format
                // below; with no dot, LastIndexOf gives -1 and the whole lower-cased path is used.
                strImgExt = strImageFilePath.Substring(strImageFilePath.LastIndexOf('.') + 1).ToLower();
                img  = Image.FromFile(strImageFilePath);
                // The scale is the smaller ratio so both dimensions fit. For example, a 400x200
                // source into a 100x100 box gives w=0.25 and h=0.5, so f=0.25 and the image
                // becomes 100x50.
                float w = nWidth / (float)img.Width;
                float h = nHeight / (float)img.Height;
                float f = w;
                if (w > h)
                {
                    f = h;
                }
                // The casts truncate, so a dimension can come out one pixel short of the box.
                int newWidth = (int)(img.Width * f);
                int newHeight = (int)(img.Height * f);

                dstImg = new Bitmap(nWidth, nHeight, pf);
                dstImg.MakeTransparent();

                // Drawing happens on a copy made from a GDI bitmap handle, not on dstImg itself;
                // that handle is released once the copy is made.
                IntPtr hBmp = dstImg.GetHbitmap();
                img0 = Image.FromHbitmap(hBmp);
                DeleteObject(hBmp);
                Graphics grp0 = Graphics.FromImage(img0);
                // Clearing to transparent and then filling white leaves an opaque white
                // background, which shows in the margins around the scaled image.
                grp0.Clear(Color.Transparent);

                System.Drawing.SolidBrush sBrush = new SolidBrush(Color.White);
                grp0.FillRectangle(sBrush, 0, 0, nWidth, nHeight);
                grp0.Dispose();
                sBrush.Dispose();

                grp = Graphics.FromImage(img0);
                Rectangle rect;
                int left=0;
                int top=0;
                // These are centering offsets. For the 100x50 example, top=(100-50)/2=25 and
                // left=0; an odd leftover rounds down, so the extra pixel goes below or to the
                // right.
                if (nHeight-newHeight==0)
                {
                    top=0;
                }
                else
                {
                    top=(int)((nHeight - newHeight)/2);
                }
                if(nWidth-newWidth==0)
                {
                    left=0;
                }
                else
                {
                    left=(int)((nWidth - newWidth)/2);
                }
                
                rect = new Rectangle(left, top, newWidth, newHeight);
                grp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                grp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                GraphicsUnit unit = GraphicsUnit.Pixel;
                // The source rectangle starts at nX,nY and runs to the image's right and bottom edges.
                grp.DrawImage(img, rect, nX, nY, img.Width - nX, img.Height - nY, unit);

                // The source is disposed before saving, since only img0 is written out.
                img.Dispose();
                // An extension matching no case saves nothing, yet the method still returns true;
                // "jpeg" and "ico" are handled with "jpg" and "icon".
                switch (strImgExt)
                {
                    case "png":
                        img0.Save(strDstFilePath, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                    case "bmp":
                        img0.Save(strDstFilePath, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    case "jpg":
                    case "jpeg":
                        img0.Save(strDstFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case "emf":
                        img0.Save(strDstFilePath, System.Drawing.Imaging.ImageFormat.Emf);
                        break;
                    case "icon":
                    case "ico":
                        img0.Save(strDstFilePath, System.Drawing.Imaging.ImageFormat.Icon);
                        break;
                    case "gif":
                        img0.Save(strDstFilePath, System.Drawing.Imaging.ImageFormat.Gif);
                        break;
                    // The "thumb" extension saves with no format argument, leaving the encoder
                    // choice to Image.Save.
                    case "thumb":
                        img0.Save(strDstFilePath);
                        break;
                }
                bRet = true;
            }
            finally
            {
                // dstImg, img0 and grp are disposed whether the method returns or throws; grp0 and
                // sBrush were already disposed above.
                if (dstImg != null)
                {
                    dstImg.Dispose();
                }
                if (img0 != null)
                {
                    img0.Dispose();
                }
                if (grp != null)
                {
                    grp.Dispose();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Decodes the bytes into an image, using the stream's embedded color management. It copies
        /// the result into a new Bitmap so the returned image no longer depends on the stream,
        /// which is closed afterwards. The caller owns the returned image.
        /// </summary>
        private static Image convertImg(byte[] datas)
        {
            MemoryStream mstream = new MemoryStream(datas);
            Image img;
            using (Image tmp = Image.FromStream(mstream, true))
            {
                img = new Bitmap(tmp);
            }
            mstream.Close();
            return img;
        }
        /// <summary>
        /// Shared delegate passed to GetThumbnailImage, which requires an abort callback.
        /// </summary>
        public static Image.GetThumbnailImageAbort myCallback =new
    Image.GetThumbnailImageAbort(ThumbnailCallback);

        /// <summary>
        /// Returns false, so thumbnail creation is never asked to stop early.
        /// </summary>
        public static bool ThumbnailCallback()
        {
            return false;
        }
        /// <summary>  
        /// 等比例缩放图片,文件较大的图片建议采用  
        /// </summary>  
        /// <param name="originalImagePath">原图地址</param>  
        /// <param name="thumbnailPath">缩略图地址</param>  
        /// <param name="thumbWidth">指定宽度</param>  
        /// <param name="thumbHeight">指定高度</param>
        public static void MakeThumbnail(string originalImagePath, string thumbnailPath, int thumbWidth, int thumbHeight)
        {
            //从文件取得图片对象，并使用流中嵌入的颜色管理信息    
            Image originalImage;
            // The file image is redrawn into a Bitmap, encoded to memory in the file's own format
            // and decoded again by convertImg. As a result originalImage comes from the in-memory
            // bytes, and the file image is disposed when this block ends.
            using (Image tempImage = Image.FromFile(originalImagePath))
            {
                using (var ms = new MemoryStream())
                {
                    Bitmap img = new Bitmap(tempImage);
                    img.Save(ms, tempImage.RawFormat);
                    originalImage = convertImg(ms.ToArray());
                    img.Dispose();
                }
            }
            float thumbnailPercent;
            {
                // Uses the same fit rule as GetThumbImage. For example, an 800x600 original into a
                // 200x200 box gives ratios of 0.25 and 0.333, picks 0.25, and yields a 200x150
                // thumbnail.
                float widthPercent = (float)thumbWidth / (float)originalImage.Width;
                float heightPercent = (float)thumbHeight / (float)originalImage.Height;
                thumbnailPercent = widthPercent;
                //缩略图宽、高计算    
                if (widthPercent > heightPercent)
                    thumbnailPercent = heightPercent;
                int newWidth = (int)(originalImage.Width * thumbnailPercent);
                int newHeight = (int)(originalImage.Height * thumbnailPercent);
                //生成缩略图    
                using (Image tempThumbnailGraph = new Bitmap(thumbWidth, thumbHeight))
                {
                    using (Graphics graphics = Graphics.FromImage(tempThumbnailGraph))
                    {
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        try
                        {
                            // GetThumbnailImage makes the scaled copy at newWidth by newHeight,
                            // and DrawImage then places it at that same size.
                            Image thumbnailImage = originalImage.GetThumbnailImage(newWidth, newHeight, myCallback, IntPtr.Zero);
                            //Graphics.DrawImage方法    
                            //1 thumbnailImage:需要绘制的Image对象|2 (thumbWidth - newWidth) / 2 :(thumbWidth - newWidth) / 2为左上角    
                            //根据左上角坐标 绘制矩形区域宽度高度newWidth, newHeight内的thumbnailImage对象    
                            graphics.DrawImage(thumbnailImage, (thumbWidth - newWidth) / 2, (thumbHeight - newHeight) / 2, newWidth, newHeight);
                            // Saved with no format argument; a failure in this block reaches the
                            // caller, as one in reading the original does.
                            tempThumbnailGraph.Save(thumbnailPath);
                        }
                        catch (Exception e)
                        {
                            // Rethrows without changing the exception, so the caller sees the
                            // original stack trace.
                            throw;
                        }
                    }
                }
            }
        }

    }
}
