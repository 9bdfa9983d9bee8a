using System.Drawing;

namespace SolroRa.Interfaces
{
    public class ImageSnapInfo
    {

        public string ImagePath
        {
            get;
            set;
        }

        /// <summary>
        /// 图片全宽度
        /// </summary>
        public int ImageWidth;
        /// <summary>
        /// 图片全高度
        /// </summary>
        public int ImageHeight;
        /// <summary>
        /// 图片顶部留白高度
        /// </summary>
        public int ImageBlankTopHeight;
        /// <summary>
        /// 图片底部留白高度
        /// </summary>
        public int ImageBlankBottomHeight;



        public Bitmap Bmp;
    }
}
