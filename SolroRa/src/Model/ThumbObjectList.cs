/*
 * Shared state for a batch of thumbnail downloads: two queues of assembled objects, the ListView
 * and ImageList being filled, a progress bar, the expected file count, a per-key record of
 * download details and the picture and teacher views involved. It only stores references, and
 * every member is a plain get/set. Whoever fills it decides the order in which members are set and
 * what the collections contain.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using SolroRa.Views;

namespace SolroRa.Model
{
    public class ThumbObjectList
    {
        /// <summary>
        /// Both queues and Dic start as empty collections, while the ListView, progress bar,
        /// ImageList and both views stay null until set, so check those before use.
        /// </summary>
        private ArrayList objList = new ArrayList();
        /// <summary>
        /// 资源组装的对象队列
        /// </summary>
        public ArrayList ObjList
        {
            get { return objList; }
            set { objList = value; }
        }

        private ArrayList objListSame = new ArrayList();
        /// <summary>
        /// 相同资源组装的对象队列
        /// </summary>
        public ArrayList ObjListSame
        {
            get { return objListSame; }
            set { objListSame = value; }
        }
        

        private ListView lv;
        /// <summary>
        /// 资源目录
        /// </summary>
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
        private int totalCount;
        /// <summary>
        /// 需要下载文件数量
        /// </summary>
        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }

        /// <summary>
        /// Keys are strings and each value is an untyped ArrayList. Dictionary.Add throws on a
        /// repeated key, while the indexer overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, ArrayList> dic = new Dictionary<string, ArrayList>();
        /// <summary>
        /// 下载信息记录
        /// </summary>
        public Dictionary<string, ArrayList> Dic
        {
            get { return dic; }
            set { dic = value; }
        }
        private string keys = "";
        /// <summary>
        /// 下载资源内容目录
        /// </summary>
        public string Keys
        {
            get { return keys; }
            set { keys = value; }
        }
        private ImageList imageList;
        /// <summary>
        /// 存储图片资源的封装队列
        /// </summary>
        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        private bool resFlag;
        public bool ResFlag
        {
            get { return resFlag; }
            set { resFlag = value; }
        }

        private ShowPicture showPic;

        public ShowPicture ShowPic
        {
            get { return showPic; }
            set { showPic = value; }
        }
        
        private ShowFormatTeacher showFTeacher;
        
        public ShowFormatTeacher ShowFTeacher
        {
            get { return showFTeacher; }
            set { showFTeacher = value; }
        }

          
    }
}       
