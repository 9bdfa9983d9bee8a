/*
 * Builds the breadcrumb link bar for the selected category node, loads one page of resources for
 * that category into one of two list views, and queues a download when a resource is
 * double-clicked. A breadcrumb click sets the shared fields tn, _currentTreeNodeID and
 * _is_rootNode. It then calls GetResource1 or GetResource2, depending on which flow panel holds
 * the link. Those query Globals.ThisAddIn.dataInterface and pass the result to
 * AddResourceToCloudListView or AddResourceToListView2. Those show cached thumbnails from disk and
 * queue one _groupItemsWork item per missing thumbnail id. A double-click queues ThreadDownFile on
 * _groupDownResWork, which calls DownLoadFileN; the three task pane properties set each pane's
 * docking when it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using SolroRa.Utillity;
using System.IO;
using SolroRa.Interface;
using SolroRa.Model;
using SolroRa.Interfaces;
using Amib.Threading;
using SolroRa.Properties;

namespace SolroRa.Views
{
    public partial class PageUserControl : UserControl
    {
        #region TaskPane pro

        /// <summary>
        /// Setting the pane stores it, docks it on the left at 340 pixels wide, and applies the
        /// NoHorizontal restriction, so the user cannot dock it at the top or bottom of the window.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane MainTaskPane
        {
            get { return mainTaskPane; }
            set
            {
                // The value must not be null, because every following line of the setter
                // dereferences the stored field.
                mainTaskPane = value;
                // The hosted control's Tag receives the pane's Window object, so code that holds
                // only the control can reach the host window.
                mainTaskPane.Control.Tag = mainTaskPane.Window;
                mainTaskPane.Width = 340;
                mainTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft;
                mainTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }
        /// <summary>
        /// Docks the second pane at the bottom, 300 pixels high; NoVertical keeps the user from
        /// moving it to the left or right edge.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane SecondTaskPane
        {
            get { return secondTaskPane; }
            set
            {
                secondTaskPane = value;
                secondTaskPane.Control.Tag = secondTaskPane.Window;
                secondTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionBottom;
                secondTaskPane.Height = 300;
                secondTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoVertical;
            }
        }
        /// <summary>
        /// Docks the third pane on the right at 420 pixels wide; like the main pane, it cannot be
        /// docked at the top or bottom.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane ThreeTaskPane
        {
            get { return threeTaskPane; }
            set
            {
                threeTaskPane = value;
                threeTaskPane.Control.Tag = threeTaskPane.Window;
                threeTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                threeTaskPane.Width = 420;
                threeTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }

        #endregion


        #region 创建标签行

        /// <summary>
        /// 创建标签层目录List
        /// </summary>
        /// <param name="_tn"></param>
        private void AddLinkLable(TreeNode _tn)
        {
            // LinkLength accumulates the pixel width of every link and separator added in the
            // multi-level branch; it stays 0 for a root node. AddLinkLable2 resets and fills the
            // same field, so it holds the width of whichever bar was built last.
            LinkLength = 0;
            // The bar is rebuilt from scratch on each call, so links from the previous selection
            // are removed first.
            flowLayoutPanel1.Controls.Clear();

            
            //清空搜索记录
            if (keyword1 != "")
            {
                // Clears the search text for panel 1, because GetResource1 sends keyword1 as a
                // filter and a new category would otherwise inherit the old search.
                keyword1 = "";
                textBox1.Text = "";
            }
            if (_tn != null)
            {
                // FullPath joins node texts with the tree's path separator, and the split uses a
                // backslash. For root A, child B, grandchild C it yields ["A","B","C"].
                string[] names = _tn.FullPath.Split('\\');
                // A single element means _tn is a top-level node; it gets one link with its own
                // node as Tag and no separator, and LinkLength stays 0.
                if (names.Length == 1)
                {
                    LinkLabel ll = new LinkLabel();
                    ll.Tag = _tn;
                    ll.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                    ll.Text = names[0];
                    ll.Font = new Font("宋体", 10);
                    // Text width is measured on a throwaway 1x1 bitmap's Graphics. Convert.ToInt32
                    // rounds the float width to the nearest integer, and one pixel is added so the
                    // text fits. For example, a width of 37.6 gives 38 + 1 = 39.
                    Graphics g = Graphics.FromImage(new Bitmap(1, 1));
                    SizeF size = g.MeasureString(ll.Text, ll.Font);
                    ll.Width = Convert.ToInt32(size.Width) + 1;
                    ll.Height = 13;
                    ll.LinkBehavior = LinkBehavior.NeverUnderline;
                    ll.Margin = new Padding(0);
                    flowLayoutPanel1.Controls.Add(ll);
                    return;
                }
                else
                {
                    List<LinkLabel> ControlArray = new List<LinkLabel>();
                    // Walks from the deepest name back to index 1, moving _tn up one Parent per
                    // step, so each link gets the node that owns its text. Index 0, the top-level
                    // node, gets no link. For ["A","B","C"] it creates C (Tag = node C), then B
                    // (Tag = node B).
                    for (int i = names.Length - 1; i > 0; i--)
                    {
                        LinkLabel ll = new LinkLabel();
                        ll.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                        ll.Text = names[i];
                        ll.Font = new Font("宋体", 10);
                        Graphics g = Graphics.FromImage(new Bitmap(1, 1));
                        SizeF size = g.MeasureString(ll.Text, ll.Font);
                        ll.Width = Convert.ToInt32(size.Width) + 1;
                        ll.Height = 13;
                        ll.LinkBehavior = LinkBehavior.NeverUnderline;
                        ll.Margin = new Padding(0);
                        // The first link created is the current node. It is highlighted and
                        // recorded in _lastCheckLinkLable, which linkLabel1_LinkClicked later
                        // updates.
                        if (i == (names.Length - 1))
                        {
                            ll.BackColor = Color.LightBlue;
                            _lastCheckLinkLable = ll;
                        }
                        try
                        {
                            // The Tag must be set before _tn moves to its parent; reversing the
                            // two lines would give each link its parent's node.
                            ll.Tag = _tn;
                            _tn = _tn.Parent;
                        }
                        catch (System.Exception ex)
                        {
                            InfoLog.write(ex.Message, true);
                        }
                        ControlArray.Add(ll);
                    }
                    // ControlArray holds the deepest link first, so walking it backwards adds the
                    // shallowest level first and the bar reads left to right. The separator is
                    // skipped after j == 0, the current node. For [C,B] the panel gets B, a
                    // separator, C, and LinkLength = width(B) + 13 + width(C).
                    for (int j = ControlArray.Count - 1; j >= 0; j--)
                    {
                        flowLayoutPanel1.Controls.Add(ControlArray[j]);
                        LinkLength = LinkLength + ControlArray[j].Size.Width;
                        if (j != 0)
                        {
                            Label lt = new Label();
                            lt.Font = new Font("宋体", 10);
                            lt.Text = "》";
                            lt.Size = new Size(13, 13);
                            lt.Margin = new Padding(0);
                            flowLayoutPanel1.Controls.Add(lt);
                            LinkLength = LinkLength + lt.Size.Width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 创建第二个标签栏
        /// </summary>
        /// <param name="_tn"></param>
        private void AddLinkLable2(TreeNode _tn)
        {
            // Same as AddLinkLable, but it fills flowLayoutPanel2 and clears keyword2 and
            // textBox2. Its links use the same click handler, which tells the two bars apart by
            // the link's Parent panel.
            LinkLength = 0;
            flowLayoutPanel2.Controls.Clear();


            //清空搜索记录
            if (keyword2 != "")
            {
                keyword2 = "";
                textBox2.Text = "";
            }
            if (_tn != null)
            {
                // Same split as the first bar. For example, a node path "A\B" yields one link, B;
                // the top-level name A gets none.
                string[] names = _tn.FullPath.Split('\\');
                if (names.Length == 1)
                {
                    LinkLabel ll = new LinkLabel();
                    ll.Tag = _tn;
                    ll.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                    ll.Text = names[0];
                    ll.Font = new Font("宋体", 10);
                    Graphics g = Graphics.FromImage(new Bitmap(1, 1));
                    SizeF size = g.MeasureString(ll.Text, ll.Font);
                    ll.Width = Convert.ToInt32(size.Width) + 1;
                    ll.Height = 13;
                    ll.LinkBehavior = LinkBehavior.NeverUnderline;
                    ll.Margin = new Padding(0);
                    flowLayoutPanel2.Controls.Add(ll);
                    return;
                }
                else
                {
                    List<LinkLabel> ControlArray = new List<LinkLabel>();
                    // Same bottom-up walk: each iteration tags the link with the current _tn and
                    // then moves _tn to its parent.
                    for (int i = names.Length - 1; i > 0; i--)
                    {
                        LinkLabel ll = new LinkLabel();
                        ll.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                        ll.Text = names[i];
                        ll.Font = new Font("宋体", 10);
                        Graphics g = Graphics.FromImage(new Bitmap(1, 1));
                        SizeF size = g.MeasureString(ll.Text, ll.Font);
                        ll.Width = Convert.ToInt32(size.Width) + 1;
                        ll.Height = 13;
                        ll.LinkBehavior = LinkBehavior.NeverUnderline;
                        ll.Margin = new Padding(0);
                        // Highlights the current-node link and stores it in the same
                        // _lastCheckLinkLable field that the first bar uses.
                        if (i == (names.Length - 1))
                        {
                            ll.BackColor = Color.LightBlue;
                            _lastCheckLinkLable = ll;
                        }
                        try
                        {
                            ll.Tag = _tn;
                            _tn = _tn.Parent;
                        }
                        catch (System.Exception ex)
                        {
                            InfoLog.write(ex.Message, true);
                        }
                        ControlArray.Add(ll);
                    }
                    // Adds the links shallowest first, with a 13-pixel separator between them, and
                    // adds each width to LinkLength.
                    for (int j = ControlArray.Count - 1; j >= 0; j--)
                    {
                        flowLayoutPanel2.Controls.Add(ControlArray[j]);
                        LinkLength = LinkLength + ControlArray[j].Size.Width;
                        if (j != 0)
                        {
                            Label lt = new Label();
                            lt.Font = new Font("宋体", 10);
                            lt.Text = "》";
                            lt.Size = new Size(13, 13);
                            lt.Margin = new Padding(0);
                            flowLayoutPanel2.Controls.Add(lt);
                            LinkLength = LinkLength + lt.Size.Width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// linklabel点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Sets the shared DSUtillity.stopDown flag and pumps pending messages with DoEvents
            // before reloading anything. Other UI handlers may therefore run inside this one at
            // this point.
            DSUtillity.stopDown = true;
            Application.DoEvents();
            //清空搜索记录
            if (keyword1 != "")
            {
                keyword1 = "";
                textBox1.Text = "";
            }
            //清空搜索记录
            if (keyword2 != "")
            {
                keyword2 = "";
                textBox2.Text = "";
            }
            // tn is the previously selected tree node. Its highlight is reset here and the new
            // node is set to LightSkyBlue below, so tn must already be assigned when a link is
            // clicked.
            tn.BackColor = Color.White;

            LinkLabel ll = (LinkLabel)sender;
            // Only LinkLabels in the clicked link's own panel lose their highlight; the separator
            // Labels and the other panel are left as they are.
            for (int i = 0; i < ll.Parent.Controls.Count; i++)
            {
                if (ll.Parent.Controls[i] is LinkLabel)
                {
                    ll.Parent.Controls[i].BackColor = Color.White;
                }
            }
            ll.BackColor = Color.LightBlue;
            // The recorded current link is replaced only after AddLinkLable or AddLinkLable2 has
            // recorded one.
            if (_lastCheckLinkLable != null)
            {
                _lastCheckLinkLable = ll;
            }
            if (!string.IsNullOrEmpty(ll.Text))
            {
                // A link's Tag is a TreeNode, and that node's Tag is a CalteDex whose ID selects
                // the category to query.
                _currentTreeNodeID = ((CalteDex)((TreeNode)ll.Tag).Tag).ID;
                // The link's node becomes the selected node. The tree's first top-level node is
                // also expanded, and the node's full path is stored in
                // ThisAddIn.xmlTree.TreeFullPath.
                tn = (TreeNode)ll.Tag;
                if (tn == treeView1.Nodes[0])
                {
                    tn.Expand();
                }
                tn.BackColor = Color.LightSkyBlue;
                ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;

                // The root is detected by comparing link text with the first top-level node's
                // text. _is_rootNode reaches the query only on the filtered path of GetResource1
                // or GetResource2, where it is the last argument.
                if (ll.Text == treeView1.Nodes[0].Text)
                {
                    _is_rootNode = "1";
                    if (ll.Parent == flowLayoutPanel1)
                    {
                        listView1.Clear();
                        // GetResource1 requests page "1" and already calls BindDataWithPage1
                        // before filling the list; this second call runs after the list view is
                        // populated.
                        GetResource1("1");
                        BindDataWithPage1(1);
                    }
                    else if (ll.Parent == flowLayoutPanel2)
                    {
                        listView2.Clear();
                        // Panel 2 reloads the page number shown in toolStripLabel2, so the second
                        // view stays on its current page instead of returning to page 1.
                        GetResource2(toolStripLabel2.Text);
                        BindDataWithPage2(1);
                    }
                }
                else
                {
                    _is_rootNode = "0";
                    if (ll.Parent == flowLayoutPanel1)
                    {
                        listView1.Clear();
                        GetResource1("1");
                        BindDataWithPage1(1);
                    }
                    else if (ll.Parent == flowLayoutPanel2)
                    {
                        listView2.Clear();
                        GetResource2(toolStripLabel2.Text);
                        BindDataWithPage2(1);
                    }
                }
            }
        }


        #region 获取资源库资源
        //获取列表
        private void GetResource1(string pageNumber1)
        {
            ZY_List list = new ZY_List();
            // With a useGroup set, the query uses the full filter: group, resource type, keyword,
            // both sort fields and the root flag. Without one, it sends no group, no type, an
            // empty keyword and the fixed values "1", "2", "0". RecordCount1 is updated through
            // ref.
            if (useGroup != null)
            {
                list = Globals.ThisAddIn.dataInterface.GetResources(ref RecordCount1, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, usingtype1.app_type_id, _includeSubNode1, useGroup, useResourceType1, keyword1, useSort1.sort.sort_type, useSort1.sort_type, _is_rootNode);
            }
            else
            {
                list = Globals.ThisAddIn.dataInterface.GetResources(ref RecordCount1, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, usingtype1.app_type_id, _includeSubNode1, null, null, "", "1", "2", "0");
            }
            // pageNumber1 must parse as an integer, or Convert.ToInt32 throws a FormatException to
            // the caller. list.totalPage must also parse.
            CurrentPage1 = Convert.ToInt32(pageNumber1);
            // A request for page 0 is shown as page 1 when at least one page exists. For example,
            // pageNumber1 "0" with totalPage "3" gives CurrentPage1 = 1; with totalPage "0" it
            // stays 0.
            if (Convert.ToInt32(list.totalPage) >= 1 && Convert.ToInt32(pageNumber1) == 0)
            {
                CurrentPage1 = 1;
            }
            // Paging is bound before the items are added. A null list still reaches
            // AddResourceToCloudListView, which then only clears the view.
            BindDataWithPage1(CurrentPage1);
            AddResourceToCloudListView(listView1, list);
        }

        private void GetResource2(string pageNumber1)
        {
            MyZY_List list = new MyZY_List();
            if (_currentResourceGroup != null)
            {
                // The filter for the second view is keyed on _currentResourceGroup. Compared with
                // GetResource1, the resource type comes before the group in the argument list.
                list = Globals.ThisAddIn.dataInterface.GetResources2(ref RecordCount2, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, usingtype2.app_type_id, _includeSubNode2, useResourceType2, _currentResourceGroup, keyword2, useSort2.sort.sort_type, useSort2.sort_type, _is_rootNode);
            }
            else
            {
                list = Globals.ThisAddIn.dataInterface.GetResources2(ref RecordCount2, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, usingtype2.app_type_id, _includeSubNode2, null, null, "", "1", "2", "0");
            }
            CurrentPage2 = Convert.ToInt32(pageNumber1);
            // Same page-0 rule as the first view: "0" becomes page 1 whenever totalPage is at
            // least 1.
            if (Convert.ToInt32(list.totalPage) >= 1 && Convert.ToInt32(pageNumber1) == 0)
            {
                CurrentPage2 = 1;
            }
            BindDataWithPage2(CurrentPage2);
            AddResourceToListView2(listView2, list);
        }

        /// <summary>
        /// 添加资源到资源库-本地缓存已经存在（创建时间未修改）的图片直接添加，并且不用激动下载
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="ResourceList"></param>
        private void AddResourceToCloudListView(ListView lv, ZY_List ResourceList)
        {
            try
            {
                // ResFlag is copied into every ThumbObjectList queued at the end of this method.
                bool ResFlag = false;
                if (!_groupDownResWork.IsIdle)
                {
                    ResFlag = false;
                }
                // Cancels thumbnail work queued by an earlier load, so old items do not update the
                // list view cleared below. Both list views share _groupItemsWork, so this also
                // cancels pending work for the other view.
                if (_groupItemsWork != null)
                {
                    _groupItemsWork.Cancel(true);
                    Application.DoEvents();
                }

                ImageList imageList = null;
                ThumbObjectList thumbObjList;
                Dictionary<string, ThumbObjectList> dict = new Dictionary<string, ThumbObjectList>();
                Image img = null;

                // Controls.Clear removes child controls hosted on the view, and Clear removes its
                // items and columns. The cloud view alone gets the Right context menu.
                lv.Controls.Clear();
                lv.Clear();
                lv.ContextMenuStrip = Right;
                // With a null list, the view stays empty, no ImageList is created, the dictionary
                // stays empty, and the progress bar maximum becomes 0.
                if (ResourceList != null)
                {
                    imageList = new ImageList();
                    imageList.ColorDepth = ColorDepth.Depth32Bit;
                    // An empty result shows one placeholder item with this fixed text. The
                    // double-click handler compares against the same text so it does not download
                    // the placeholder.
                    if (ResourceList.list.Count == 0) //没有信息的情况
                    {
                        toolStripProgressBar1.Value = 0;
                        InfoLog.write("资源库没有资源信息，资源库页面显示空", true);
                        imageList.ImageSize = new Size(100, 75);
                        img = Properties.Resources.empty;
                        imageList.Images.Add(img);
                        lv.LargeImageList = imageList;
                        ListViewItem item2 = new ListViewItem();
                        item2.ImageIndex = 0;
                        item2.Text = "没有资源信息";
                        lv.Items.Add(item2);
                    }
                    else
                    {
                        ThumbObject obj = null;
                        // Every image added is scaled to 100x75 by the ImageList.
                        imageList.ImageSize = new Size(100, 75);
                        lv.LargeImageList = imageList;

                        int Index = 0;
                        toolStripProgressBar1.Minimum = 0;
                        toolStripProgressBar1.Value = 0;

                        InfoLog.write("资源库创建ArrayList对象", true);

                        // Image index 0 is reserved for the loading placeholder. Cached thumbnails
                        // take indices 1 and up, and items waiting for a download point at 0 until
                        // their worker replaces the image.
                        img = Properties.Resources.jiazai1;
                        imageList.Images.Add(img);
                        FileStream fs = null;
                        byte[] ef = null;

                        #region 将图片添加到list中
                        foreach (ZY r in ResourceList.list)
                        {
                            ListViewItem item = new ListViewItem();
                            // Cache path is SaveFilePath\Thumbs\<first two characters of
                            // thumb_id>\<thumb_id>.thumb. For example, "ab12" maps to
                            // Thumbs\ab\ab12.thumb. A thumb_id shorter than two characters throws,
                            // and the outer catch ends the whole load.
                            string Filepath = ThisAddIn.SaveFilePath + "\\Thumbs\\" + r.thumb_id.Substring(0, 2) + "\\" + r.thumb_id + ".thumb";
                            if (File.Exists(Filepath))
                            {
                                InfoLog.write("文件=>" + Filepath + "已经存在", true);
                                FileInfo fileInfo = new FileInfo(Filepath);
                                bool istmp = false;
                                Image img2 = null;
                                // The cached file is used only if it was last written no earlier
                                // than the resource's create_time, because CompareTo returns -1
                                // only when it is earlier. For example, a file written at 10:00 is
                                // used for create_time 09:00 but is stale for 11:00. An unparsable
                                // create_time throws to the outer catch.
                                if (fileInfo.LastWriteTime.CompareTo(Convert.ToDateTime(r.create_time)) != -1)
                                {
                                    //2018-orign 文件被占用-使用完毕需要释放
                                    try
                                    {
                                        fs = null;
                                        ef = null;
                                        // The whole file is read into a byte array and the
                                        // FileStream is closed in finally. The decoded image
                                        // depends only on a MemoryStream, so the cache file is
                                        // released and can be deleted or rewritten.
                                        fs = new FileStream(Filepath, FileMode.Open);
                                        ef = new byte[fs.Length];
                                        fs.Read(ef, 0, int.Parse(fs.Length.ToString()));

                                        // Bytes that are not a valid image make Image.FromStream
                                        // throw. istmp then stays false, so the file is deleted
                                        // and queued for download like a missing one.
                                        img2 = Image.FromStream(new MemoryStream(ef));
                                        istmp = true;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        InfoLog.write("添加已经存在文件出现错误：" + ex.Message, true);
                                        istmp = false;
                                    }
                                    finally
                                    {
                                        if (fs != null)
                                        {
                                            fs.Close();
                                            fs.Dispose();
                                        }
                                    }


                                }
                                //删除原有文件
                                if (istmp)
                                {
                                    // The image count is read before Add, so it is the index the
                                    // new image takes. For example, with the placeholder and two
                                    // cached images already present, the next image gets index 3.
                                    int fff = imageList.Images.Count;
                                    imageList.Images.Add(img2);
                                    ListViewItem items = new ListViewItem();
                                    items.ImageIndex = fff;
                                    items.Tag = r;
                                    items.Text = r.resource_title;

                                    lv.Items.Add(items);
                                }
                                else
                                {
                                    try
                                    {
                                        // Deletes the stale or unreadable file. A failure is only
                                        // logged, and the item is still queued for download below.
                                        File.Delete(Filepath);
                                        InfoLog.write("删除已经存在的文件：" + Filepath, true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        InfoLog.write("删除已经存在的缩略图thumb文件出错：" + ex.Message, true);
                                    }
                                    item.ImageIndex = 0;
                                    item.Text = r.resource_title;
                                    item.Tag = r;
                                    lv.Items.Add(item);
                                    obj = new ThumbObject();
                                    // Index counts every resource, cached or not, and each
                                    // resource adds exactly one item. IndexPosition therefore
                                    // equals the item's position in lv.Items.
                                    obj.IndexPosition = Index;
                                    obj.Item = item;
                                    obj.ThumbID = r.thumb_id;
                                    // Resources are grouped by thumb_id, so a thumbnail shared by
                                    // several items is queued once and applied to all of them. For
                                    // example, three resources with the same id give one list of
                                    // three ThumbObjects and one work item.
                                    if (dict.ContainsKey(r.thumb_id))
                                    {
                                        thumbObjList = dict[r.thumb_id];
                                        thumbObjList.ObjList.Add(obj);
                                    }
                                    else
                                    {
                                        thumbObjList = new ThumbObjectList();
                                        thumbObjList.ObjList.Add(obj);
                                        dict.Add(r.thumb_id, thumbObjList);
                                    }
                                    InfoLog.write("原文件已经删除，将文件信息添加到异步下载中", true);
                                }
                            }
                            else
                            {
                                //不存在文件
                                item.ImageIndex = 0;
                                item.Text = r.resource_title;
                                item.Tag = r;
                                lv.Items.Add(item);
                                obj = new ThumbObject();
                                obj.IndexPosition = Index;
                                obj.Item = item;
                                obj.ThumbID = r.thumb_id;
                                if (dict.ContainsKey(r.thumb_id))
                                {
                                    thumbObjList = dict[r.thumb_id];
                                    thumbObjList.ObjList.Add(obj);
                                }
                                else
                                {
                                    thumbObjList = new ThumbObjectList();
                                    thumbObjList.ObjList.Add(obj);
                                    dict.Add(r.thumb_id, thumbObjList);
                                }
                                InfoLog.write("文件:" + Filepath + "不存在，将文件信息添加到异步下载中", true);
                            }
                            Index++;
                        }
                        lv.Refresh();
                        // Is_DoEvent is a one-shot flag. Messages are pumped after this fill, then
                        // the flag is cleared until other code sets it again.
                        if (Is_DoEvent)
                        {
                            Application.DoEvents();
                            Is_DoEvent = false;
                        }
                        #endregion
                    }
                }
                lv.Focus();
                toolStripProgressBar1.Value = 0;

                // The progress bar maximum is the number of distinct thumbnails to fetch, not the
                // number of items. For example, 20 resources with 12 cached and the rest sharing 5
                // ids give Maximum 5 and 5 work items.
                toolStripProgressBar1.Maximum = dict.Count;
                foreach (string ThumbId in dict.Keys)
                {
                    thumbObjList = dict[ThumbId];
                    // Every work item gets the same progress bar, list view, ImageList and total.
                    // _cbWorkerInstallProc receives the group and its dictionary key, so it can
                    // place the downloaded image on each item in the group.
                    thumbObjList.ProBar = toolStripProgressBar1;
                    thumbObjList.Lv = lv;
                    thumbObjList.TotalCount = dict.Count;
                    thumbObjList.ImageList = imageList;
                    thumbObjList.Keys = ThumbId;
                    thumbObjList.ResFlag = ResFlag;
                    _groupItemsWork.QueueWorkItem(_cbWorkerInstallProc, thumbObjList);
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("添加图片到ListView出现错入：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Same flow as AddResourceToCloudListView, but for MyZY items, and it assigns no context
        /// menu. It cancels the same shared _groupItemsWork group before filling the view.
        /// </summary>
        private void AddResourceToListView2(ListView lv, MyZY_List ResourceList)
        {
            try
            {
                bool ResFlag = false;
                if (!_groupDownResWork.IsIdle)
                {
                    ResFlag = false;
                }
                if (_groupItemsWork != null)
                {
                    _groupItemsWork.Cancel(true);
                    Application.DoEvents();
                }

                ImageList imageList = null;
                ThumbObjectList thumbObjList;
                Dictionary<string, ThumbObjectList> dict = new Dictionary<string, ThumbObjectList>();
                Image img = null;

                lv.Controls.Clear();
                lv.Clear();
                if (ResourceList != null)
                {
                    imageList = new ImageList();
                    imageList.ColorDepth = ColorDepth.Depth32Bit;
                    // An empty result shows the single placeholder item that the double-click
                    // handler skips.
                    if (ResourceList.list.Count == 0) //没有信息的情况
                    {
                        toolStripProgressBar1.Value = 0;
                        InfoLog.write("没有资源信息，资源库页面显示空", true);
                        imageList.ImageSize = new Size(100, 75);
                        img = Properties.Resources.empty;
                        imageList.Images.Add(img);
                        lv.LargeImageList = imageList;
                        ListViewItem item2 = new ListViewItem();
                        item2.ImageIndex = 0;
                        item2.Text = "没有资源信息";
                        lv.Items.Add(item2);
                    }
                    else
                    {
                        ThumbObject obj = null;
                        imageList.ImageSize = new Size(100, 75);
                        lv.LargeImageList = imageList;

                        int Index = 0;
                        toolStripProgressBar1.Minimum = 0;
                        toolStripProgressBar1.Value = 0;

                        InfoLog.write("资源库创建ArrayList对象", true);

                        img = Properties.Resources.jiazai1;
                        imageList.Images.Add(img);
                        FileStream fs = null;
                        byte[] ef = null;

                        #region 将图片添加到list中
                        foreach (MyZY r in ResourceList.list)
                        {
                            ListViewItem item = new ListViewItem();
                            // Uses the same two-character cache subfolder layout as the cloud
                            // view, so both views read and write the same thumbnail files.
                            string Filepath = ThisAddIn.SaveFilePath + "\\Thumbs\\" + r.thumb_id.Substring(0, 2) + "\\" + r.thumb_id + ".thumb";
                            if (File.Exists(Filepath))
                            {
                                InfoLog.write("文件=>" + Filepath + "已经存在", true);
                                FileInfo fileInfo = new FileInfo(Filepath);
                                bool istmp = false;
                                Image img2 = null;
                                // Same freshness rule: a cache file written before create_time is
                                // treated as stale.
                                if (fileInfo.LastWriteTime.CompareTo(Convert.ToDateTime(r.create_time)) != -1)
                                {
                                    //2018-orign 文件被占用-使用完毕需要释放
                                    try
                                    {
                                        fs = null;
                                        ef = null;
                                        fs = new FileStream(Filepath, FileMode.Open);
                                        ef = new byte[fs.Length];
                                        fs.Read(ef, 0, int.Parse(fs.Length.ToString()));

                                        img2 = Image.FromStream(new MemoryStream(ef));
                                        istmp = true;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        InfoLog.write("添加已经存在文件出现错误：" + ex.Message, true);
                                        istmp = false;
                                    }
                                    finally
                                    {
                                        if (fs != null)
                                        {
                                            fs.Close();
                                            fs.Dispose();
                                        }
                                    }


                                }
                                //删除原有文件
                                if (istmp)
                                {
                                    // The index is read before Add, so the item points at the
                                    // image just appended.
                                    int fff = imageList.Images.Count;
                                    imageList.Images.Add(img2);
                                    ListViewItem items = new ListViewItem();
                                    items.ImageIndex = fff;
                                    items.Tag = r;
                                    items.Text = r.resource_title;

                                    lv.Items.Add(items);
                                }
                                else
                                {
                                    try
                                    {
                                        File.Delete(Filepath);
                                        InfoLog.write("删除已经存在的文件：" + Filepath, true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        InfoLog.write("删除已经存在的缩略图thumb文件出错：" + ex.Message, true);
                                    }
                                    item.ImageIndex = 0;
                                    item.Text = r.resource_title;
                                    item.Tag = r;
                                    lv.Items.Add(item);
                                    obj = new ThumbObject();
                                    obj.IndexPosition = Index;
                                    obj.Item = item;
                                    obj.ThumbID = r.thumb_id;
                                    // Duplicate thumb_ids share one ThumbObjectList, so each
                                    // distinct thumbnail is downloaded only once.
                                    if (dict.ContainsKey(r.thumb_id))
                                    {
                                        thumbObjList = dict[r.thumb_id];
                                        thumbObjList.ObjList.Add(obj);
                                    }
                                    else
                                    {
                                        thumbObjList = new ThumbObjectList();
                                        thumbObjList.ObjList.Add(obj);
                                        dict.Add(r.thumb_id, thumbObjList);
                                    }
                                    InfoLog.write("原文件已经删除，将文件信息添加到异步下载中", true);
                                }
                            }
                            else
                            {
                                //不存在文件
                                item.ImageIndex = 0;
                                item.Text = r.resource_title;
                                item.Tag = r;
                                lv.Items.Add(item);
                                obj = new ThumbObject();
                                obj.IndexPosition = Index;
                                obj.Item = item;
                                obj.ThumbID = r.thumb_id;
                                if (dict.ContainsKey(r.thumb_id))
                                {
                                    thumbObjList = dict[r.thumb_id];
                                    thumbObjList.ObjList.Add(obj);
                                }
                                else
                                {
                                    thumbObjList = new ThumbObjectList();
                                    thumbObjList.ObjList.Add(obj);
                                    dict.Add(r.thumb_id, thumbObjList);
                                }
                                InfoLog.write("文件:" + Filepath + "不存在，将文件信息添加到异步下载中", true);
                            }
                            Index++;
                        }
                        lv.Refresh();
                        if (Is_DoEvent)
                        {
                            Application.DoEvents();
                            Is_DoEvent = false;
                        }
                        #endregion
                    }
                }
                lv.Focus();
                toolStripProgressBar1.Value = 0;

                // One work item is queued per distinct thumbnail id, and the progress bar counts
                // those work items.
                toolStripProgressBar1.Maximum = dict.Count;
                foreach (string ThumbId in dict.Keys)
                {
                    thumbObjList = dict[ThumbId];
                    thumbObjList.ProBar = toolStripProgressBar1;
                    thumbObjList.Lv = lv;
                    thumbObjList.TotalCount = dict.Count;
                    thumbObjList.ImageList = imageList;
                    thumbObjList.Keys = ThumbId;
                    thumbObjList.ResFlag = ResFlag;
                    _groupItemsWork.QueueWorkItem(_cbWorkerInstallProc, thumbObjList);
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("添加图片到ListView出现错入：" + ex.Message, true);
            }
        }
        #endregion
        #endregion

        #region 资源二开始

        private void listView2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                ListView lv = null;
                ListViewItem selectItem = null;
                try
                {
                    lv = (ListView)sender;
                    // A null e selects the focused item; otherwise the item under the pointer is
                    // used, falling back to the focused item.
                    if (e == null)
                    {
                        selectItem = lv.FocusedItem;
                    }
                    else
                    {
                        selectItem = lv.GetItemAt(e.X, e.Y);
                        if (selectItem == null)
                        {
                            selectItem = lv.FocusedItem;
                        }
                    }
                }
                catch
                {
                    selectItem = lv.FocusedItem;
                }




                // The flag passed to DownLoadFileN is false while thumbnail work in
                // _groupItemsWork is still pending or running.
                bool _is_DownLoad = true;
                if (!_groupItemsWork.IsIdle)
                {
                    _is_DownLoad = false;
                }
                //添加资源使用浏览记录记录
                if (ThisAddIn.ResUseRecord.Equals("true"))
                {
                    try
                    {
                        ZY r = (ZY)selectItem.Tag;
                        DSUtillity.SaveResUseRecord(selectItem.Text, r.parent_structure_name, RibbonMain.tmpTab.Label);
                    }
                    catch (System.Exception ex)
                    {
                        InfoLog.write(ex.Message, true);
                    }
                }
                // The placeholder item shown for an empty result is skipped. If no item was found,
                // selectItem is null and the outer catch ends the handler silently.
                if (selectItem.Text != "没有资源信息")
                {
                    // The download runs on a _groupDownResWork thread; the item and the flag are
                    // packed into an object[] for ThreadDownFile to unpack.
                    _groupDownResWork.QueueWorkItem(new Action<object[]>(ThreadDownFile), new object[] { selectItem, _is_DownLoad });
                }
            }
            catch { }
        }

        private void ThreadDownFile(Object obj)
        {
            // The object[] holds exactly the item and the flag, in the order queued by the
            // double-click handler. This method runs off the UI thread and reads the item's Tag
            // from there.
            object[] objs = obj as object[];
            ListViewItem selectItem = objs[0] as ListViewItem;
            bool _is_DownLoad = (bool)objs[1];
            ZY r = (ZY)selectItem.Tag;

            string for_urlencoder_url = "";
            string resource_title = r.resource_title;
            // The encoded URL is used only when cloud upload is the string "true" and the field is
            // non-empty. It is Base64-decoded and read as text in the system default code page. If
            // decoding fails, the error is logged and an empty URL is passed on.
            if (ThisAddIn.isCloudUpload.Equals("true") && !string.IsNullOrEmpty(r.for_urlencoder_url))
            {
                try
                {
                    byte[] bt = Convert.FromBase64String(r.for_urlencoder_url);
                    for_urlencoder_url = Encoding.Default.GetString(bt);
                }
                catch (System.Exception)
                {
                    InfoLog.write("双击资源库中资源，转化资源for_urlencoder_url属性出错", true);
                }
            }
            // Passes toolStripProgressBar1 and the flag captured on the UI thread to
            // DownLoadFileN, along with the resource's file id, format, create time, title, id and
            // material type.
            DownLoadFileN(r.file_id, r.resource_format, r.create_time, toolStripProgressBar1, _is_DownLoad, for_urlencoder_url, resource_title, r.resource_id_char, r.material_type);
        }
        #endregion


    }
}
