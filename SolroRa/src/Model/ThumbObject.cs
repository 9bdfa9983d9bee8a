/*
 * Mutable state for one thumbnail entry: a list of resource id strings, its thumb id and position,
 * two local image paths, its ListView row and the teacher view it belongs to.
 */
using System.Collections;
using System.Windows.Forms;
using SolroRa.Views;

namespace SolroRa.Model
{
   public class ThumbObject
    {

        /// <summary>
        /// ArrayList is untyped, so items come out as object and need a cast; the list starts empty
        /// and is null only if a caller sets it so.
        /// </summary>
        private ArrayList thumbStrList = new ArrayList();
        /// <summary>
        /// 用于vsto读取更新word中的资源id
        /// </summary>
        public ArrayList ThumbStrList
        {
            get { return thumbStrList; }
            set { thumbStrList = value; }
        }
        /// <summary>
        /// String fields start empty rather than null, except localFilePath, which stays null until
        /// assigned.
        /// </summary>
        private string thumbID = "";

        public string ThumbID
        {
            get { return thumbID; }
            set { thumbID = value; }
        }
        private int indexPosition;

        public int IndexPosition
        {
            get { return indexPosition; }
            set { indexPosition = value; }
        }
        /// <summary>
        /// vsto资源图片的临时目录
        /// </summary>
        public string localFilePath { get; set; }
        
        
        private string imageLocalPath = "";
        /// <summary>
        /// listview对应的资源图片路径
        /// </summary>
        public string ImageLocalPath
        {
            get { return imageLocalPath; }
            set { imageLocalPath = value; }
        }
        
        
        private ListViewItem item;
        /// <summary>
        /// listview的行对象
        /// </summary>
        public ListViewItem Item
        {
            get { return item; }
            set { item = value; }
        }

        private ShowFormatTeacher sTeacher;

        public ShowFormatTeacher STeacher
        {
            get { return sTeacher; }
            set { sTeacher = value; }
        }
    }
}
