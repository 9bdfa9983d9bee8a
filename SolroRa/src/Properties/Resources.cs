using System.Drawing;

namespace SolroRa.Properties
{
    /// <summary>
    /// 加载项的图片资源。图片文件不在项目中：每个名称给出一张空白（透明）的占位图。
    /// </summary>
    internal class Resources
    {
        private static Bitmap Blank(int width, int height)
        {
            return new Bitmap(width, height);
        }

        internal static Bitmap xkgj { get { return Blank(32, 32); } }
        internal static Bitmap daixuan { get { return Blank(16, 16); } }
        internal static Bitmap xuanzhong { get { return Blank(16, 16); } }
        internal static Bitmap ziyuanku { get { return Blank(32, 32); } }
        internal static Bitmap shijuanku { get { return Blank(32, 32); } }
        internal static Bitmap shijuanshangchuan { get { return Blank(32, 32); } }
        internal static Bitmap yunbeike { get { return Blank(32, 32); } }
        internal static Bitmap kejianshangchuan { get { return Blank(32, 32); } }
        internal static Bitmap qhxk { get { return Blank(32, 32); } }
        internal static Bitmap resourceupload { get { return Blank(32, 32); } }
        internal static Bitmap userlogin { get { return Blank(32, 32); } }
        internal static Bitmap signin { get { return Blank(32, 32); } }
        internal static Bitmap signout { get { return Blank(32, 32); } }
        internal static Bitmap shiti { get { return Blank(32, 32); } }
        internal static Bitmap shitibianji { get { return Blank(32, 32); } }
        internal static Bitmap jiancha { get { return Blank(32, 32); } }
        internal static Bitmap shitishangchuan { get { return Blank(32, 32); } }
        internal static Bitmap flag { get { return Blank(16, 16); } }
        internal static Bitmap empty { get { return Blank(100, 75); } }
        internal static Bitmap jiazai1 { get { return Blank(32, 32); } }
        internal static Bitmap add { get { return Blank(16, 16); } }
        internal static Bitmap di { get { return Blank(16, 16); } }
        internal static Bitmap del { get { return Blank(16, 16); } }
        internal static Bitmap btn_close_disable { get { return Blank(16, 16); } }
        internal static Bitmap btn_close_down { get { return Blank(16, 16); } }
        internal static Bitmap btn_close_highlight { get { return Blank(16, 16); } }
    }
}
