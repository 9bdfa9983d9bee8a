/*
 * Image helpers that stack a series of snapshots into one tall bitmap with the blank bands at the
 * seams trimmed, plus a plain record for OSS signature data. GetImageBlankInfo is called per image
 * with its position in the series and fills the blank top and bottom heights on the ImageSnapInfo.
 * CombineImageSnapInfo then reads those heights to size the canvas and copies each image's
 * non-blank band directly below the previous one. Both methods report failure through a numeric
 * return code and the errMsg string.
 */
namespace SolroRa.Interfaces
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;


    
    /// <summary>
    /// Plain holder for a question id, file name, OSS object key, signature and signature time,
    /// with no behaviour of its own.
    /// </summary>
    public class OssSignatureInfo
    {
        public string QuestionId;
        public string FileName; //文件名
        public string OssKey;       //对象管理系统的对象Key
        public string OssSignature;
        public string SignatureTime;
    }

    /// <summary>
    /// 图文处理工具集;
    /// </summary>
    public class ImageSnapUtil
    {                        
        /// <summary>
        /// 得到图片空白区域的信息;
        /// </summary>
        /// <param name="imageSnapInfo">要处理的图片信息;</param>
        /// <param name="errMsg">返回的错误信息;</param>
        /// <param name="nIndex">当前是第几张要合成图片;</param>
        /// <param name="nCount">要合成的图片总数;</param>
        /// <returns>-1：得到下部空白区域信息失败;
        /// <para>-2：得到上部空白区域信息失败;</para>
        /// <para>0：得到空白区域信息成功;</para>
        /// </returns>
        public static int GetImageBlankInfo(ref ImageSnapInfo imageSnapInfo,
                                            ref string errMsg,
                                            int nIndex,
                                            int nCount)
        {
            // Colours passed to every measurement: opaque white, fully transparent black, and grey
            // 194 at alpha 0 and at alpha 255.
            Color[] aryColor = { Color.FromArgb(255, 255, 255, 255),
                                 Color.FromArgb(0, 0, 0, 0),
                                 Color.FromArgb(0, 194, 194, 194),
                                 Color.FromArgb(255, 194, 194, 194)};

            int retCode = 0;

            // The body runs once. On success retCode stays 0 and the while test ends the loop; on
            // failure break leaves it, so break acts as an early exit that skips the remaining
            // measurements.
            do
            {
                // The first image has only its bottom band measured and the last only its top, so
                // the outer edges of the stack keep their blank space. With nCount 1 the image is
                // both first and last, so both bands are measured. Any height that is not measured
                // keeps whatever value the ImageSnapInfo already held.
                if (nIndex == 0)
                {
                    if (ImageUtil.GetPngBlankAreaHeight(imageSnapInfo.Bmp, aryColor,
                                                        ref imageSnapInfo.ImageBlankBottomHeight, ref errMsg,
                                                        12, PngBlankAreaDirection.BlankAreaDirectionBottom) != 0)
                    {
                        retCode = -1;
                        break;
                    }
                }

                if (nIndex == (nCount - 1))
                {
                    if (ImageUtil.GetPngBlankAreaHeight(imageSnapInfo.Bmp, aryColor,
                                                        ref imageSnapInfo.ImageBlankTopHeight, ref errMsg,
                                                        0, PngBlankAreaDirection.BlankAreaDirectionTop) != 0)
                    {
                        retCode = -2;
                        break;
                    }
                }

                // Middle images are joined on both sides, so both bands are measured, bottom
                // first; a bottom failure returns -1 without trying the top.
                if (nIndex != 0 && nIndex != (nCount - 1))
                {
                    if (ImageUtil.GetPngBlankAreaHeight(imageSnapInfo.Bmp, aryColor,
                                                        ref imageSnapInfo.ImageBlankBottomHeight, ref errMsg,
                                                        12, PngBlankAreaDirection.BlankAreaDirectionBottom) != 0)
                    {
                        retCode = -1;
                        break;
                    }

                    if (ImageUtil.GetPngBlankAreaHeight(imageSnapInfo.Bmp, aryColor,
                                                        ref imageSnapInfo.ImageBlankTopHeight, ref errMsg,
                                                        0, PngBlankAreaDirection.BlankAreaDirectionTop) != 0)
                    {
                        retCode = -2;
                        break;
                    }
                }

            } while (retCode != 0);

            return retCode;
        }


        /// <summary>
        /// 合成图片;
        /// </summary>
        /// <param name="lstImageSnapsInfos">要合成的图片</param>
        /// <param name="bmp">合成后的图片</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <param name="nHeight">要合成图片的高度</param>
        /// <returns>4：生成Image失败; 0：成功</returns>
        public static int CombineImageSnapInfo(List<ImageSnapInfo> lstImageSnapsInfos,
                                               ref Bitmap bmp, 
                                               ref string errMsg,
                                               int nHeight)
        {
            int retCode = 0;

            Int32 imageTotalWidth = 0, imageTotalHeight = 0;
            Rectangle rect;
            rect = new Rectangle();
            int imagesHeight = 0;
            Graphics g = null;

            try
            {
                // An empty list leaves width and height at 0, and the Bitmap constructor rejects a
                // zero size, so the catch returns 4.
                foreach (ImageSnapInfo imageSnapTemp in lstImageSnapsInfos)
                {
                    // The width is assigned, not accumulated, so the canvas ends up as wide as the
                    // last image. Every strip is drawn into that width, so an image of another
                    // width is scaled horizontally to fit.
                    imageTotalWidth = imageSnapTemp.ImageWidth;
                    // Canvas height is the sum of each image's height minus its two blank bands: a
                    // 100-tall image with a bottom band of 20 plus an 80-tall image with a top
                    // band of 10 gives 80 + 70 = 150.
                    imageTotalHeight += (imageSnapTemp.ImageHeight) - (imageSnapTemp.ImageBlankBottomHeight) - (imageSnapTemp.ImageBlankTopHeight);
                }

                // 创建作图区域
                bmp = new Bitmap(imageTotalWidth, imageTotalHeight);

                // 创建画布
                g = Graphics.FromImage(bmp);

                rect.X = 0;
                rect.Width = imageTotalWidth;

                foreach (ImageSnapInfo imageSnapTemp in lstImageSnapsInfos)
                {
                        // Continuing that example, the first strip lands at Y 0 with height 80
                        // copied from source row 0, and the second at Y 80 with height 70 copied
                        // from source row 10, which is its top blank height.
                        rect.Y = imagesHeight;
                        rect.Height = (imageSnapTemp.ImageHeight) - (imageSnapTemp.ImageBlankTopHeight) - (imageSnapTemp.ImageBlankBottomHeight);
                        // 将小图片画到背景图片里
                        g.DrawImage(imageSnapTemp.Bmp,
                                    rect,
                                    0,
                                    imageSnapTemp.ImageBlankTopHeight,
                                    imageSnapTemp.ImageWidth,
                                    rect.Height,
                                    GraphicsUnit.Pixel);

                        imagesHeight += ((imageSnapTemp.ImageHeight) - (imageSnapTemp.ImageBlankBottomHeight) - (imageSnapTemp.ImageBlankTopHeight));
                }
            }
            #region catch
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // On 4, bmp may already hold the new, partly drawn bitmap; on 0 the caller owns it
                // and must dispose it.
                retCode = 4;
            }
            #endregion
            finally
            {
                // The Graphics is released on every path, but the bitmap itself is not disposed
                // here.
                if (g != null)
                {
                    g.Dispose();
                }                
            }

            return retCode;
        }
    }    
}                
