/*
 * Groups references and collections that several callers share through one object: a ListView, an
 * ImageList, a toolbar progress bar, two view objects, a count, a flag, a string-keyed dictionary
 * of ArrayLists and two ArrayLists. There is no logic here, and every member is a plain get/set
 * pair, so how the members relate depends entirely on what callers put in them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections;
using AlvaVo.Views;

namespace AlvaVo.Model
{
    public class ThumbObjectList
    {
        private ListView lv;
        public ListView Lv
        {
            get { return lv; }
            set { lv = value; }
        }

        private ToolStripProgressBar proBar;
        public ToolStripProgressBar ProBar
        {
            get { return proBar; }
            set { proBar = value; }
        }

        /// <summary>
        /// Not derived from Dic or the lists. It keeps whatever a caller assigns and starts at 0.
        /// </summary>
        private int totalCount;
        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }

        /// <summary>
        /// Starts as an empty dictionary rather than null, so entries can be added at once. The
        /// setter swaps the whole instance, so anyone still holding the old reference keeps the old
        /// contents.
        /// </summary>
        private Dictionary<string, ArrayList> dic = new Dictionary<string, ArrayList>();
        public Dictionary<string, ArrayList> Dic
        {
            get { return dic; }
            set { dic = value; }
        }

        private string keys="";
        public string Keys
        {
            get { return keys; }
            set { keys = value; }
        }

        private ImageList imageList;
        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        private ShowPicture showPic;
        public ShowPicture ShowPic
        {
            get { return showPic; }
            set { showPic = value; }
        }

        private bool resFlag;
        public bool ResFlag
        {
            get { return resFlag; }
            set { resFlag = value; }
        }

        private ShowFormatTeacher showFTeacher;
        public ShowFormatTeacher ShowFTeacher
        {
            get { return showFTeacher; }
            set { showFTeacher = value; }
        }

        /// <summary>
        /// 资源及文件的关键字之间的对应表
        /// </summary>
        private ArrayList objList = new ArrayList();

        /// <summary>
        /// Returns the same ArrayList the field holds, so callers who add to it change this object
        /// directly. ArrayList is untyped, so element types are not checked when items go in.
        /// </summary>
        public ArrayList ObjList
        {
            get { return objList; }
            set { objList = value; }
        }

        /// <summary>
        /// 资源及文件一一对应的对应表，如果两个资源下载的是同一个文件，会出现这样的情况
        /// </summary>
        private ArrayList objListSame = new ArrayList();

        /// <summary>
        /// 针对相同的资源的记录
        /// </summary>
        public ArrayList ObjListSame
        {
            get { return objListSame; }
            set { objListSame = value; }
        }
    }
}
