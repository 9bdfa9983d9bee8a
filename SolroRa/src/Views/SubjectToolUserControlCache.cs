using SolroRa.Controls;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Model;
using SolroRa.SqlLiteUtil;
using SolroRa.Utillity;
using SolroRa.Utils;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using WindowsLoadingControls;

namespace SolroRa.Views
{
    /// <summary>
    /// Holds the shared selection and paging state plus a set of delegates that let worker threads
    /// and callers re-enter methods on the UI thread. Only the parameterless constructor builds the
    /// designer controls and wires those delegates.
    /// </summary>
    public class SubjectToolUserControlCache : UserControl
    {
        /// <summary>
        /// Delegate that SetEnableUserControlEvent uses to re-invoke itself on the UI thread.
        /// loadEditTool calls it to disable every task pane while the external editor runs and to
        /// re-enable them afterwards.
        /// </summary>
        private SetEnableUserControl setEnableUC;
        #region 全局变量
        /// <summary>
        /// Re-entrancy guard for the pager buttons. Each paging handler clears it while it fetches
        /// a page and sets it back on both the success path and the catch path, so a second click
        /// that arrives during Application.DoEvents is ignored instead of starting a nested load.
        /// </summary>
        private bool IsClick = true;//导航栏事件未执行完成不可点击
        /// <summary>
        /// Replaced with a new instance on every WorkerInstallProc call, and those calls run on
        /// thread-pool threads. After a batch of thumbnails, the field holds whichever worker
        /// assigned it last.
        /// </summary>
        public SolroRa.Interface.ResourceData resData=new SolroRa.Interface.ResourceData();
        private int CurrentPage1 = 1;
        /// <summary>
        /// Lets Show_Msg marshal itself onto the UI thread before it starts a process.
        /// </summary>
        private delegate void ShowMsg(string path);
        ShowMsg showMsg;
        /// <summary>
        /// Public entry point that the parameterless constructor binds to ProcInitPage.
        /// ProcInitPage treats the first argument as the structure id whose children form the
        /// catalogue, passes the third to RibbonButtonGaveMsg, and uses the fourth to load the
        /// scheme list.
        /// </summary>
        public delegate bool DeleInitPage(string subject, string structure_name, string name, string scheme_id);
        public DeleInitPage InitPage;
        /// <summary>
        /// Bound to ChangeCurrentProgressBar, which re-invokes itself through this delegate when it
        /// is called off the UI thread.
        /// </summary>
        public delegate void ChangePro(int maxValue, int currentValue,
            ToolStripProgressBar prog);
        public ChangePro changePro;
        /// <summary>
        /// Bound to ChangeProAndPic, which re-invokes itself through this field when it is called
        /// from a non-UI thread.
        /// </summary>
        public delegate void ChangeAllPicAndPro(ThumbObjectList thumbObjectList);
        ChangeAllPicAndPro changeAllPicAndPro;//异步加载缩略图结束后改变进度条的状态
        /// <summary>
        /// Called from the thread-pool worker WorkerInstallProc and bound to GetPictureFromURL.
        /// That method detects the foreign thread and Invokes back onto the UI thread before
        /// touching the ListView.
        /// </summary>
        public delegate void GetThumbnail(ThumbObjectList thumbList);//调用资源库缩略图的接口
        GetThumbnail Getpicture;//从资源库接口获取资源的链接地址
        /// <summary>
        /// Last thumbnail image produced by GetPictureFromURL; it is only written on the UI thread,
        /// just before being added to the group's ImageList.
        /// </summary>
        private Image pic;
        /// <summary>
        /// First scheme of ThisAddIn.lstSchemes, chosen in ProcInitPage. GetResource skips the
        /// database query entirely while this is null, and treeView1_AfterExpand does not load
        /// children while it is null.
        /// </summary>
        Scheme _currentScheme;//当前教材版本
        string _currentTreeNodeID = string.Empty;//当前选择的目录ID,在每次选择目录后赋值，用来获取当前目录下的资源
        /// <summary>
        /// tabControl1_SelectedIndexChanged compares this with _currentTreeNodeID so the resource
        /// tab reloads only when the chosen directory differs from the one loaded last time.
        /// </summary>
        string _TreeNodeID = string.Empty;//前一个目录ID
        /// <summary>
        /// Filled from ResourceList.totalPage, so the pager uses it as the last page number:
        /// MoveLast jumps to it, and MoveNext and goto clamp to it.
        /// </summary>
        private int RecordCount1; //总记录数
        /// <summary>
        /// Sum of the widths of the breadcrumb links and separators that AddLinkLable placed in
        /// flowLayoutPanel1; it is reset to 0 on every rebuild.
        /// </summary>
        private int LinkLength = 0;
        /// <summary>
        /// Currently highlighted tree node. Handlers paint the previous one white before replacing
        /// it. linkLabel1_LinkClicked and treeView1_AfterExpand dereference it directly, so they
        /// rely on ProcInitPage having set it to the first root.
        /// </summary>
        TreeNode tn = null;
        /// <summary>
        /// Holds the result of GetWebMessage.FindCurrentID from the last RibbonButtonGaveMsg call;
        /// its XdID and XkID become the semester and subject ids.
        /// </summary>
        XmlMsg _getMessage;
        /// <summary>
        /// Node data of the node that treeView1_AfterExpand last made current.
        /// </summary>
        CalteDex calteDex;
        /// <summary>
        /// useResource resets it to false before dispatching; the catch block of the dat branch
        /// deletes the file and its folder only while this is true.
        /// </summary>
        bool isRealFile = false;//用户在od保存该文件
        /// <summary>
        /// Data-access object for the local SQLite cache, created by the constructor and again by
        /// ProcInitPage if it is still null. Every structure, resource-page and tool-type lookup in
        /// this control goes through it.
        /// </summary>
        public SolroRa.SqlLiteUtil.BLL sqllite_bll;
        /// <summary>
        /// Static, so it is shared by all instances; it holds the editor process started by
        /// loadEditTool, which closes and disposes it after WaitForExit returns.
        /// </summary>
        public static Process proc;
        /// <summary>
        /// Path of the tool file being inserted, set by loadEditTool or by the dat branch of
        /// useResource. pressFlashVars passes the whole path to addObject and uses the part after
        /// the last backslash as the id flash variable, so it must be set before pressFlashVars
        /// runs.
        /// </summary>
        private string flashToolName;
        //图片
        Image imageadd = null;
        /// <summary>
        /// Band header icons loaded in ProcInitPage. band_ExpandClick resets every band to imageadd
        /// and gives the band that was just opened imagedel.
        /// </summary>
        Image imagedel = null;
        Image imagedi = null;
        /// <summary>
        /// Only wires showMsg and does not call InitializeComponent, so none of the designer
        /// controls, the BLL or the other delegates exist on an instance built this way.
        /// </summary>
        public SubjectToolUserControlCache(string beike)
        {
            showMsg = new ShowMsg(Show_Msg);
        }
        /// <summary>
        /// Builds the controls and binds every delegate field. InitPage, Getpicture and setEnableUC
        /// are invoked by callers and worker threads, so they must be assigned here before any of
        /// those paths run.
        /// </summary>
        public SubjectToolUserControlCache()
        {
            InitializeComponent();
            if (sqllite_bll == null)
            {
                sqllite_bll = new SolroRa.SqlLiteUtil.BLL();
            }
            // Getpicture must be set before AddResourceToListView queues work items, because
            // WorkerInstallProc calls it unconditionally.
            Getpicture = new GetThumbnail(GetPictureFromURL);
            InitPage = new DeleInitPage(ProcInitPage);
            changeAllPicAndPro = new ChangeAllPicAndPro(ChangeProAndPic);
            changePro = new ChangePro(ChangeCurrentProgressBar);
            showMsg = new ShowMsg(Show_Msg);
            setEnableUC = new SetEnableUserControl(SetEnableUserControlEvent);
        }
        #endregion
         #region main TaskPane
        private CustomTaskPane mainTaskPane;
        /// <summary>
        /// Setter that also docks the pane on the left at 340 wide and stores the pane's Window in
        /// its control's Tag. Assigning null throws at the first dereference, before the field is
        /// used.
        /// </summary>
        public CustomTaskPane MainTaskPane
        {
            get
            {
                return mainTaskPane;
            }
            set
            {
                mainTaskPane = value;
                // The pane window is kept on the hosted control's Tag so code that only holds the
                // control can reach the window it lives in.
                mainTaskPane.Control.Tag = mainTaskPane.Window;
                mainTaskPane.Width = 340;
                mainTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft;
                // NoHorizontal keeps the pane out of the top and bottom docking positions,
                // matching its fixed width.
                mainTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;//禁止停靠的方向
            }
        }
        #endregion
        #region second TaskPane
        private CustomTaskPane secondTaskPane;
        /// <summary>
        /// Same pattern as MainTaskPane, but docked at the bottom with a height of 300; vertical
        /// (left and right) docking is forbidden because only the height is fixed.
        /// </summary>
        public CustomTaskPane SecondTaskPane
        {
            get
            {
                return secondTaskPane;
            }
            set
            {
                secondTaskPane = value;
                secondTaskPane.Control.Tag = secondTaskPane.Window;
                secondTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionBottom;
                secondTaskPane.Height = 300;
                secondTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoVertical;  //禁止停靠的方向
            }
        }

        #endregion
        #region three TaskPane
        private CustomTaskPane threeTaskPane;
        /// <summary>
        /// Same pattern, docked on the right at 420 wide, with top and bottom docking forbidden.
        /// </summary>
        public CustomTaskPane ThreeTaskPane
        {
            get
            {
                return threeTaskPane;
            }
            set
            {
                threeTaskPane = value;
                threeTaskPane.Control.Tag = threeTaskPane.Window;
                threeTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                threeTaskPane.Width = 420;
                threeTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;  //禁止停靠的方向
            }
        }
        #endregion
        
        #region 自定义方法
        /// <summary>
        /// 根据学科名称获取学段与学科ID
        /// </summary>
        public bool RibbonButtonGaveMsg(string name)
        {
            try
            {
                _getMessage = SolroRa.Interface.GetWebMessage.FindCurrentID(name);
                if (_getMessage != null)
                {
                    // The name is split by position: characters 0-1 become the semester name and
                    // characters 2-3 the subject name, so a four-character name "ABCD" gives "AB"
                    // and "CD". Names shorter than four characters make Substring throw, which the
                    // catch turns into false.
                    ThisAddIn._currentSemester = new SolroRa.Interface.Semester() { SemesterId = _getMessage.XdID, SemesterName = name.Substring(0, 2) };
                    ThisAddIn._currentSubject = new SolroRa.Interface.Subject() { SubjectId = _getMessage.XkID, SubjectName = name.Substring(2, 2) };
                    return true;
                }
                InfoLog.write("使用学科名称获取学段与学科ID信息失败");
                MessageBox.Show("错误代码GJ001:从服务器获取信息失败！");
                return false;
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message);
                return false;
            }
        }

        //页面加载后调用这个方法
        private bool ProcInitPage(string id, string structure_name, string name, string scheme_id)
        {
            if (sqllite_bll == null)
            {
                sqllite_bll = new SolroRa.SqlLiteUtil.BLL();
            }
            imageadd = Properties.Resources.add;
            imagedi = Properties.Resources.di;
            imagedel = Properties.Resources.del;
            // Both pages are re-attached to tabControl1 only when tabPage1 already has a parent; a
            // page that was detached earlier stays detached.
            if (tabPage1.Parent != null)
            {

                tabPage1.Parent = tabControl1;
                tabPage2.Parent = tabControl1;
            }
            //处理界面加载比较慢的问题
            DoubleBuffered = true;
            if (RibbonButtonGaveMsg(name))
            {
                // lstSchemes is static and shared. If the query returns no schemes, _currentScheme
                // keeps its previous value, which may still be null; GetResource then loads
                // nothing.
                ThisAddIn.lstSchemes = sqllite_bll.GetSchemesTang(scheme_id);//获取该科下的教材列表
                if (ThisAddIn.lstSchemes.Count > 0)
                    _currentScheme = ThisAddIn.lstSchemes[0];//默认第一本教材      
                try
                {
                    // Sets the mode on the shared static xmlTree before the structure is read.
                    ThisAddIn.xmlTree.Mode = "gongju";
                    tabControl1.SelectTab(0);
                    // Roots of the structure. Every branch below reads node_list, and the
                    // zero-root branch appends a synthetic node to it.
                    List<CalteDex> node_list = sqllite_bll.GetToolStructures(id);
                    bool jianjiao = false;
                    // Probes the children of each root with one extra query per root and stops at
                    // the first root that has any. For 10 roots where only the 4th has children, 4
                    // queries run after the root query.
                    foreach (CalteDex node in node_list)
                    {
                        List<CalteDex> child_node_list = sqllite_bll.GetToolStructures(node.ID);
                        if (child_node_list != null && child_node_list.Count > 0)
                        {
                            jianjiao = true;
                            break;
                        }
                    }
                    // A real second level in the database always gets the tree, whatever the root
                    // count. The IsParent flag is consulted only when no root returned children.
                    if (jianjiao)
                    {
                        tabControl1.Visible = true;
                        panel1.Visible = false;
                        InfoLog.write("获取目录树信息成功添加到页面");
                        // With update left at true, InitTreeView first looks for an existing node
                        // whose ID matches the first root's ParentID; when none matches, for
                        // example on an empty tree, it clears the tree and adds these roots.
                        InitTreeView(treeView1, node_list);
                        tn = treeView1.Nodes[0];
                        treeView1.Nodes[0].Expand();
                        tn.BackColor = Color.LightSkyBlue;
                        // Every node built by InitTreeView carries its CalteDex in Tag; taking the
                        // first root's ID makes the first resource load target that root.
                        CalteDex temp_node = (CalteDex)tn.Tag;
                        _currentTreeNodeID = temp_node.ID;//获取第一个目录下的资源
                        return true;
                    }
                    else
                    {
                        // More than seven roots always get the tree even when none has children: 8
                        // roots show a tree, and 7 childless roots show bands.
                        if (node_list.Count > 7)
                        {
                            tabControl1.Visible = true;
                            panel1.Visible = false;
                            InfoLog.write("获取目录树信息成功添加到页面");
                            InitTreeView(treeView1, node_list);
                            tn = treeView1.Nodes[0];
                            treeView1.Nodes[0].Expand();
                            tn.BackColor = Color.LightSkyBlue;
                            CalteDex temp_node = (CalteDex)tn.Tag;
                            _currentTreeNodeID = temp_node.ID;//获取第一个目录下的资源
                            return true;
                        }
                        else
                        {
                            if (node_list.Count <= 7 && node_list.Count > 0)   //如果一级节点小于8时，如果其一级节点下没有二级节点，直接展示，不打开目录树，if判断是true的情况
                            {
                                bool tag = true;
                                foreach (CalteDex node in node_list)
                                {
                                    // IsParent is a string compared exactly with "true"; any other
                                    // value, including "True" or null, counts as a leaf here.
                                    if (node.IsParent.Equals("true"))
                                    {
                                        tag = false;
                                    }
                                }
                                if (tag)   //一级节点下没有二级节点，直接采取的方式是打开资源
                                {
                                    tabControl1.Visible = false;
                                    panel1.Visible = true;
                                    // Band mode: each root becomes its own band. Returning false
                                    // tells the caller that no tree node is selected.
                                    CreatePanel(node_list);
                                    return false;
                                }
                                else //一级节点下有二级节点
                                {
                                    InfoLog.write("获取目录树信息成功添加到页面");
                                    InitTreeView(treeView1, node_list);
                                    tn = treeView1.Nodes[0];
                                    treeView1.Nodes[0].Expand();
                                    tn.BackColor = Color.LightSkyBlue;
                                    CalteDex temp_node = (CalteDex)tn.Tag;
                                    _currentTreeNodeID = temp_node.ID;//获取第一个目录下的资源
                                    return true;
                                }
                            }
                            else  //如果学段学科下没有根目录，以当前结构作为唯一节点展示
                            {
                                // Zero roots: the structure itself becomes the only band, with its
                                // id and name, so its resources are listed directly.
                                tabControl1.Visible = false;
                                panel1.Visible = true;
                                CalteDex common_node = new CalteDex();
                                common_node.ID = id;
                                common_node.IsParent = "false";
                                common_node.Name = structure_name;
                                node_list.Add(common_node);
                                CreatePanel(node_list);
                                return false;
                            }
                            
                        } 
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search over every root that has a Tag, returning the first node whose ID
        /// matches. It returns null for a null tree, an empty id or an empty tree.
        /// </summary>
        private TreeNode FindParentTreeNode(TreeView tv, string treeNodeParentID)
        {
            if (tv == null || string.IsNullOrEmpty(treeNodeParentID))
                return null;
            if (tv.Nodes.Count == 0)
                return null;
            TreeNode foundNode = null;
            foreach (TreeNode tn in tv.Nodes)
            {
                if (tn.Tag != null)
                {
                    foundNode = FindParentTreeNode(tn, treeNodeParentID);
                    if (foundNode != null)
                        break;
                }
            }
            return foundNode;
        }

        /// <summary>
        /// The ID match is case-insensitive. A node without children is never returned, even when
        /// its ID matches, because the child-count test runs first. A node with a null Tag ends the
        /// search of its subtree, so placeholder children are never visited.
        /// </summary>
        private TreeNode FindParentTreeNode(TreeNode tn, string treeNodeParentID)
        {
            if (tn == null)
                return null;
            if (tn.Nodes == null || tn.Nodes.Count == 0)
                return null;
            if (tn.Tag == null)
                return null;

            CalteDex treenode = (CalteDex)tn.Tag;
            if (string.Compare(treenode.ID, treeNodeParentID, true) == 0)
                return tn;

            foreach (TreeNode node in tn.Nodes)
            {
                TreeNode foundNode = FindParentTreeNode(node, treeNodeParentID);
                if (foundNode != null)
                    return foundNode;
            }
            return null;
        }
        /// <summary>
        /// 添加展开节点
        /// </summary>
        private bool InitTreeView(TreeView tv, List<CalteDex> nodes, bool update = true)
        {
            bool expanded = false;
            if (nodes == null || tv == null || nodes.Count == 0)
                return expanded;
            TreeNode foundTreeNode = null;
            if (update)     //数据更新
            {
                // Only the first row's ParentID is used to locate the parent, so every row in the
                // list must share that parent.
                foundTreeNode = FindParentTreeNode(tv, nodes[0].ParentID);
                if (foundTreeNode != null)
                {
                    // The clear also removes the "没有子节点" placeholder that was added when the
                    // parent was first created.
                    foundTreeNode.Nodes.Clear();
                    foreach (CalteDex node in nodes)
                    {
                        TreeNode tmpnode = new TreeNode();
                        tmpnode.Text = node.Name;
                        tmpnode.Tag = node;
                        // Parents get a dummy child so the TreeView draws an expand glyph.
                        // treeView1_AfterExpand then queries the real children and replaces the
                        // dummy through the update path above.
                        if (node.IsParent == "true")
                        {                        //增加一个子节点
                            TreeNode childNode = new TreeNode();
                            childNode.Text = "没有子节点";
                            tmpnode.Nodes.Add(childNode);
                        }
                        else
                        {
                            // Leaf rows use image index 1 (file.png in imageList2). AfterCollapse
                            // switches a node to 0 and AfterExpand switches it to 2, so a node's
                            // icon follows its state.
                            tmpnode.ImageIndex = 1;
                            tmpnode.SelectedImageIndex = 1;
                        }
                        foundTreeNode.Nodes.Add(tmpnode);
                    }
                }
                else
                {
                    // No node matches the parent id, so the list is treated as a new set of roots
                    // and the whole tree is replaced.
                    tv.Nodes.Clear();
                    foreach (CalteDex node in nodes)
                    {
                        TreeNode tmpnode = new TreeNode();
                        tmpnode.Text = node.Name;
                        tmpnode.Tag = node;
                        if (node.IsParent == "true")
                        {                        //增加一个子节点
                            TreeNode childNode = new TreeNode();
                            childNode.Text = "没有子节点";
                            tmpnode.Nodes.Add(childNode);
                        }
                        else
                        {
                            tmpnode.ImageIndex = 1;
                            tmpnode.SelectedImageIndex = 1;
                        }
                        tv.Nodes.Add(tmpnode);
                    }
                }
            }
            return expanded;
        }
        //将每个节点创建为一个工具条，并展开最后一个
        private void CreatePanel( List<CalteDex> node_list)
        {
            OutlookBarBandDs expandedBand = null;

            int i = 0;
            foreach (CalteDex temp_tree in node_list)
            {
                OutlookBarBandDs outlookBand = new OutlookBarBandDs();
                outlookBand.Image = imageadd;
                outlookBand.Name = temp_tree.Name;
                outlookBand.Text = temp_tree.Name;

                ListView lv = new ListView();
                lv.MouseDoubleClick += listView2_MouseDoubleClick;
                lv.Dock = DockStyle.Fill;
                lv.Scrollable = true;
                // Placeholder ImageList with the same 100x75 size; AddResourceToListView replaces
                // it with a 32-bit list when the band loads.
                ImageList largeImageList2 = new ImageList();
                largeImageList2.ImageSize = new Size(100, 75);
                lv.LargeImageList = largeImageList2;

                outlookBand.Controls.Add(lv);//将listview添加到了每个band(每个具体工具条)中
                //分页控件与listview进行绑定
                NewBindingNavigatorCache ucPage = new NewBindingNavigatorCache(temp_tree.Name,this,lv);
                ucPage.Dock = DockStyle.Top;
                outlookBand.Controls.Add(ucPage);

                ucPage.Tag = new object[] { lv, temp_tree };
                outlookBand.Tag = ucPage;

                // Only the last band in list order is remembered, so for 3 rows the third one
                // opens. An empty list leaves expandedBand null and nothing loads.
                if (i == node_list.Count - 1)
                    expandedBand = outlookBand;

                this.myItemXpanelList1.Controls.Add(outlookBand);
                outlookBand.ExpandClick += band_ExpandClick;

                i++;
            }

            if (expandedBand  != null)
            {
                expandedBand .Expand = true;
                // The handler is invoked directly with the band as sender so the opened band loads
                // its first page without a user click; e is not used.
                band_ExpandClick(expandedBand , null);
            }
        }
        /// <summary>
        /// 当点击标题栏时获取当前工具条的资源，并将第一个工具条展开
        /// </summary>
        private void band_ExpandClick(object sender, EventArgs e)
        {
            try
            {
                OutlookBarBandDs selectedBand = sender as OutlookBarBandDs;
                if (selectedBand.Parent != null)
                {
                    MyItemXpanelList postItemList = selectedBand.Parent as MyItemXpanelList;

                    foreach (Control cal in postItemList.Controls)
                    {
                        if (cal is OutlookBarBandDs)
                        {
                            OutlookBarBandDs band = cal as OutlookBarBandDs;
                            band.Image = imageadd;
                        }
                    }
                }

                selectedBand.Image = imagedel;
                // Unpacks the tag chain built in CreatePanel; a band created anywhere else without
                // that chain throws here and the catch ends the call.
                NewBindingNavigatorCache uc = (NewBindingNavigatorCache)selectedBand.Tag;
                object[] obj = (object[])uc.Tag;
                ListView lv = (ListView)obj[0];
                CalteDex temp_treeNode = (CalteDex)obj[1];
                uc.gotoTextBox.Visible = true;
                _currentTreeNodeID = temp_treeNode.ID;
                // Passing the pager makes GetResource record the total page count on the band's
                // pager rather than on this control's RecordCount1.
                GetResource("1", lv, uc);
            }
            catch (Exception e1)
            {
                string st = e1.Message;
            }
        }
        #endregion

        #region UI事件
        //选择节点后变色     
        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (tn != null)
            {
                tn.BackColor = Color.White;
            }
            TreeView tv = (TreeView)sender;
            tn = tv.GetNodeAt(e.X, e.Y);
            if (tn == null)
                return;
            // Clearing the page count makes the pager show zero pages until GetResource fills it
            // again.
            RecordCount1 = 0;
            CalteDex _calteDex = ((CalteDex)tn.Tag);
            // A node named "noSubject" is never made current. Placeholder children have a null
            // Tag, so the null check below skips them as well.
            if (e.X - tn.Bounds.Left > -20 && string.Compare(tn.Name, "noSubject", true) != 0)
            {
                CalteDex node = (CalteDex)(tn.Tag);
                if (node != null)
                {
                    _currentTreeNodeID = _calteDex.ID;
                }
            }
        }
        //选择节点后双击跳到资源库页面
        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (tn != null)
            {
                tn.BackColor = Color.White;
            }
            TreeView tv = (TreeView)sender;
            tn = tv.GetNodeAt(e.X, e.Y);
            if (tn == null)
                return;
            RecordCount1 = 0;
            CalteDex _calteDex = ((CalteDex)tn.Tag);
            if (e.X - tn.Bounds.Left > -20 && string.Compare(tn.Name, "noSubject", true) != 0)
            {
                CalteDex node = (CalteDex)(tn.Tag);
                if (node != null)
                {
                    _currentTreeNodeID = _calteDex.ID;
                    tabControl1.SelectedIndex = 1;
                }
            }
        }
        #region 节点展开与收缩
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Index 0 is close.png in imageList2; both image indexes are set so a selected node
            // shows the same icon.
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
        }
        /// <summary>
        /// Re-queries the expanded node's children on every expand and rebuilds them through
        /// InitTreeView. The node with the placeholder has children, so FindParentTreeNode can find
        /// it. Afterwards the expanded node becomes the highlighted, selected and current node.
        /// Nothing is loaded while _currentScheme is null.
        /// </summary>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 2;
            e.Node.SelectedImageIndex = 2;
            TreeView tv = (TreeView)sender;
            CalteDex _calteDex = ((CalteDex)e.Node.Tag);
            if (_currentScheme != null && _calteDex != null && !string.IsNullOrEmpty(_calteDex.ID))
            {
                // An empty child list makes InitTreeView return early, so the "没有子节点" placeholder
                // stays under the node.
                List<CalteDex> node_list = sqllite_bll.GetToolStructures(_calteDex.ID);
                InitTreeView(treeView1, node_list);
                //选中节点
                if (e.Node.Nodes != null)
                {
                    // tn is dereferenced without a null check, so this relies on a previous node
                    // being highlighted, as ProcInitPage ensures in tree mode.
                    tn.BackColor = Color.White;
                    tn = e.Node;
                    tn.Checked = true;
                    tn.BackColor = Color.LightSkyBlue;
                    tv.SelectedNode = tn;
                    calteDex = (CalteDex)(tn.Tag);
                    // Publishes the backslash-separated path of the new current node on the shared
                    // xmlTree.
                    ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                    _currentTreeNodeID = calteDex.ID;
                }
            }
        }
        #endregion
        /// <summary>
        /// Restores check marks from the last-login list. If index 6 is "1", the first root is
        /// checked. Otherwise index 7 holds a comma-separated id path stored leaf first. For
        /// "A,B,C" the walk starts at the first root: it finds B among the root's children, then A
        /// among B's children, and since A equals tml[0] it checks A's child whose id equals index
        /// 5.
        /// </summary>
        private void LastLoginTreeNode()
        {
            if (ThisAddIn.lastLogin.xdkm_list[6] == "1")
            {
                treeView1.Nodes[0].Checked = true;
            }
            else if (ThisAddIn.lastLogin != null)
            {
                string[] tml = ThisAddIn.lastLogin.xdkm_list[7].Split(',');//第1个beginid=0开始，第2个接着上一个，第3个第2个的子节点
                treeView1.Nodes[0].Expand();
                TreeNode child_child = null;
                // The loop stops at i = 1 because each step looks up tml[i - 1]; empty entries are
                // skipped without moving down a level.
                for (int i = (int)tml.LongLength - 1; i > 0; i--)
                {
                    if (tml[i] != "")
                    {
                        if (child_child == null)
                        {
                            child_child = treeView1.Nodes[0];
                        }
                        child_child = FindTreeNodeID(child_child, tml[i - 1]);
                        if (child_child != null && ((CalteDex)child_child.Tag).ID == tml[0])
                        {
                            foreach (TreeNode childnode in child_child.Nodes)
                            {
                                if (((CalteDex)childnode.Tag).ID == ThisAddIn.lastLogin.xdkm_list[5])
                                {
                                    childnode.Checked = true;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks among the direct children only and returns the first whose id matches. Expanding a
        /// match that has children fires treeView1_AfterExpand, which reloads them from the
        /// database. Every child must carry a CalteDex Tag, because the cast here does not check
        /// for null.
        /// </summary>
        private TreeNode FindTreeNodeID(TreeNode node, string id)
        {
            TreeNode foundNode = null;
            foreach (TreeNode tn in node.Nodes)
            {
                if (((CalteDex)tn.Tag).ID == id)
                {
                    if (tn.Nodes.Count > 0)
                    {
                        tn.Expand();
                    }
                    foundNode = tn;
                    break;
                }
            }
            return foundNode;
        }
        /// <summary>
        /// Same as FindTreeNodeID but matches on Name and skips children without a Tag; with
        /// duplicate names the first sibling in order wins.
        /// </summary>
        private TreeNode FindTreeNodeName(TreeNode node, string name)
        {
            TreeNode foundNode = null;
            foreach (TreeNode tn in node.Nodes)
            {
                if (tn.Tag != null && ((CalteDex)tn.Tag).Name == name)
                {
                    if (tn.Nodes.Count > 0)
                    {
                        tn.Expand();
                    }
                    foundNode = tn;
                    break;
                }
            }
            return foundNode;
        }
        /// <summary>
        /// Selects a node from a name path whose first entry stands for the first root and is not
        /// itself looked up. For {"Root","A","B"}, j=0 finds "A" under Nodes[0], which is not the
        /// target "B", and j=1 finds "B" under "A", which is collapsed, checked, highlighted and
        /// made current.
        /// </summary>
        private void FineNode(string[] s)
        {
            TreeNode tmp_child_node = null;
            for (int i = (int)s.LongLength - 1, j = 0; j < i; j++)
            {
                if (s[j] != "")
                {
                    if (tmp_child_node == null)
                    {
                        tmp_child_node = treeView1.Nodes[0];
                    }
                    tmp_child_node = FindTreeNodeName(tmp_child_node, s[j + 1]);
                    // The stop test compares against the last entry only, so with duplicate names
                    // the first node on the path that carries the target name is the one selected.
                    if (tmp_child_node != null && ((CalteDex)tmp_child_node.Tag).Name == s[i])
                    {
                        tmp_child_node.Collapse(false);//收缩节点
                        tmp_child_node.Checked = true;
                        tn = tmp_child_node;
                        tn.BackColor = Color.LightSkyBlue;
                        CalteDex _treeNode = (CalteDex)tn.Tag;
                        _currentTreeNodeID = _treeNode.ID;
                        break;
                    }
                }
            }
        }
        //新建选项卡
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tn != null)
            {
                if (tabControl1.SelectedTab == tabControl1.TabPages[1])
                {
                    //每次切换到资源库时都重置状态
                    if (_TreeNodeID != _currentTreeNodeID)
                    {
                        listView1.Clear();
                        GetResource("1", listView1);
                        BindDataWithPage1(1);
                        AddLinkLable(tn, true);
                        _TreeNodeID = _currentTreeNodeID;
                    }
                    // The highlight is re-applied on every switch to the resource tab, because a
                    // single click changes tn without painting it.
                    tn.BackColor = Color.LightSkyBlue;
                }
            }
        }

        /// <summary>
        /// 动态创建LinkLable
        /// </summary>
        private void AddLinkLable(TreeNode _tn, bool IsLeftToRight = false)
        {
            LinkLength = 0;
            flowLayoutPanel1.Controls.Clear();
            if (_tn != null)
            {
                string[] linkpath = _tn.FullPath.Split('\\');//将路径用‘\\’分割开
                // A 1x1 bitmap exists only to get a Graphics for MeasureString; each link is set
                // to the measured width plus one pixel.
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics graphicsObj = Graphics.FromImage(bitmap);
                if (linkpath.Length == 1)
                {
                    //创建linklable控件
                    LinkLabel LinkLabel1 = new LinkLabel();
                    LinkLabel1.Tag = _tn;
                    LinkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                    LinkLabel1.Text = linkpath[0] + "";
                    LinkLabel1.Font = new Font("宋体", 10);
                    SizeF sizeF = graphicsObj.MeasureString(LinkLabel1.Text, LinkLabel1.Font);//求文字的宽度,根据宽度设置LinkLable的宽度
                    LinkLabel1.Width = Convert.ToInt32(sizeF.Width) + 1;
                    LinkLabel1.Height = 13;
                    LinkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
                    LinkLabel1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);//设置各部件前、后和上、下方的内部像素数
                    flowLayoutPanel1.Controls.Add(LinkLabel1);
                }
                else
                {
                    List<LinkLabel> linklableList = new List<LinkLabel>();
                    // Walks from the leaf upward and tags each link with the current node before
                    // stepping to its parent. Segment 0 (the root) never gets a link: for
                    // "Ch1\Sec2\Item3" links are made for Item3 and Sec2 only.
                    for (int i = linkpath.Length - 1; i > 0; i--)
                    {
                        //创建linklable控件
                        LinkLabel LinkLabel1 = new LinkLabel();
                        LinkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                        LinkLabel1.Text = linkpath[i];
                        LinkLabel1.Font = new Font("宋体", 10);
                        SizeF sizeF = graphicsObj.MeasureString(LinkLabel1.Text, LinkLabel1.Font);//求文字的宽度,根据宽度设置LinkLable的宽度
                        LinkLabel1.Width = Convert.ToInt32(sizeF.Width) + 1;
                        LinkLabel1.Height = 13;
                        LinkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
                        LinkLabel1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                        try
                        {
                            LinkLabel1.Tag = _tn;
                            _tn = _tn.Parent;
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write(ex.Message);
                        }
                        linklableList.Add(LinkLabel1);
                    }
                    // The list was built leaf first, so adding it in reverse shows the order top
                    // to bottom, such as "Sec2 》 Item3". A "》" separator goes between links but
                    // not after the last one.
                    for (int i = linklableList.Count - 1; i >= 0; i--)
                    {
                        flowLayoutPanel1.Controls.Add(linklableList[i]);
                        LinkLength += linklableList[i].Size.Width;
                        if (i != 0)
                        {
                            Label lab = new Label();  //创建Lable控件
                            lab.Font = new Font("宋体", 10);
                            lab.Text = "》";
                            lab.Size = new Size(13, 13);
                            lab.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);//设置各部件前、后和上、下方的内部像素数
                            flowLayoutPanel1.Controls.Add(lab);
                            LinkLength += lab.Size.Width;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 获取学科工具资源的列表
        /// </summary>
        public void GetResource(string pageNumber, ListView listview, NewBindingNavigatorCache bind = null)
        {
            InfoLog.write("GetResource方法开始获取资源信息");
            ZY_List ResourceList = null;
            if (_currentScheme != null)
            {
                if (ThisAddIn.lstSchemes.Count > 0)
                {
                    InfoLog.write("_currentTreeNodeID=" + _currentTreeNodeID + ",pageNumber=" + pageNumber + ",SchemeId=" + _currentScheme.SchemeId);
                    // The third argument is passed as "0". Existing comment notes the tree node
                    // takes precedence over the subject id in the query.
                    ResourceList = sqllite_bll.Tool_PrepareClass(_currentTreeNodeID, pageNumber, "0", _currentScheme.SchemeId);//当TreeNode有值时，学科ID无效
                }
                // A null result or a null inner list counts as zero pages. That keeps the pager
                // buttons disabled, because SetBtnEnabled turns all of them off when the count is
                // 0.
                if (ResourceList != null && ResourceList.list != null)
                {
                    InfoLog.write("获取资源总页数为：" + ResourceList.totalPage);
                    if (bind == null)
                    {
                        RecordCount1 = int.Parse(ResourceList.totalPage);
                    }
                    else
                    {
                        bind.RecordCount1 = int.Parse(ResourceList.totalPage);
                    }
                }
                else
                {
                    InfoLog.write("获取资源总页数为：0");
                    if (bind == null)
                    {
                        RecordCount1 = 0;
                    }
                    else
                    {
                        bind.RecordCount1 = 0;
                    }
                }
                // The status bar progress is cleared before new thumbnails are queued, because
                // each finished worker adds one to it.
                toolStripProgressBar1.Value = 0;
            }

            //翻页时第一页显示资源，其他页显示拷贝图片
            if (bind == null)
            {
                // Refreshes this control's labels and button states for CurrentPage1. A band pager
                // is instead forced back to its first page.
                BindDataWithPage1(CurrentPage1);
            }
            else
            {
                bind.CurrentPage1 = 1;
                bind.BindDataWithPage1(bind.CurrentPage1);
            }
            // When the query was skipped or returned null, the ListView keeps whatever it showed
            // before.
            if (ResourceList != null)
            {
                AddResourceToListView(listview, ResourceList);
            }
        }

        /// <summary>
        /// 添加学科工具缩略图到ListView控件,所有得文件名同时在一个控件出现没有时间差
        /// </summary>
        private void AddResourceToListView(ListView lv, ZY_List ResourceList)
        {
            try
            {
                bool ResFlag = false;
                ImageList largeImageList2 = null;
                ThumbObjectList list = new ThumbObjectList();
                // Entries are keyed by thumb_id, so resources that share a thumbnail share one
                // entry and one work item: 5 items with 3 distinct uncached thumbnails queue 3
                // work items and set the progress maximum to 3.
                Dictionary<string, ThumbObjectList> thumbDic = new Dictionary<string, ThumbObjectList>();//文件名字未经过碰撞处理
                Image image = null;
                lv.Clear();
                if (ResourceList != null)
                {
                    largeImageList2 = new ImageList();
                    largeImageList2.ColorDepth = ColorDepth.Depth32Bit;
                    if (ResourceList.list.Count == 0)
                    {
                        toolStripProgressBar1.Value = 0;
                        InfoLog.write("资源库没有资源信息，资源库页面显示空");
                        largeImageList2.ImageSize = new Size(100, 75);
                        image = Properties.Resources.empty;
                        largeImageList2.Images.Add(image);
                        lv.LargeImageList = largeImageList2;
                        ListViewItem lvi = new ListViewItem();
                        lvi.ImageIndex = 0;
                        lvi.Text = "没有资源信息";
                        lv.Items.Add(lvi);
                    }
                    else
                    {
                        toolStripProgressBar1.Minimum = 0;
                        toolStripProgressBar1.Value = 0;
                        ThumbObject obj = null;
                        largeImageList2.ImageSize = new Size(100, 75);
                        lv.LargeImageList = largeImageList2;
                        int position = 0;//默认加载第1张封面图片
                        ArrayList pathList = new ArrayList();//文件路径
                        InfoLog.write("资源库创建ArrayList对象");
                        image = Properties.Resources.jiazai1;
                        largeImageList2.Images.Add(image);
                        FileStream fs = null;
                        byte[] by1 = null;
                        foreach (ZY r in ResourceList.list)//先显示文字图标
                        {
                            ListViewItem lvi = new ListViewItem();
                            // Cache layout is SaveFilePath\Thumbs\<first two characters of
                            // thumb_id>\<thumb_id>.thumb; a thumb_id shorter than two characters
                            // throws and ends the whole page through the outer catch.
                            string thumb = ThisAddIn.SaveFilePath + "\\Thumbs\\" + r.thumb_id.Substring(0, 2) + "\\" + r.thumb_id + ".thumb";
                            if (File.Exists(thumb))
                            {
                                InfoLog.write("文件=>" + thumb + "已经存在");
                                FileInfo info = new FileInfo(thumb);
                                bool successflag = false;   //此处一般是图片文件损坏导致
                                Image tmpImage = null;
                                try
                                {
                                    fs = null;
                                    by1 = null;
                                    // The file is read fully into a byte array and decoded from a
                                    // MemoryStream, so the finally block can close the file while
                                    // the Image stays usable.
                                    fs = new FileStream(thumb, FileMode.Open);
                                    by1 = new byte[fs.Length];
                                    fs.Read(by1, 0, int.Parse(fs.Length.ToString()));
                                    tmpImage = Image.FromStream(new MemoryStream(by1));
                                    successflag = true;
                                    // In cache mode, a thumbnail is greyed when its resource's
                                    // file is not in the cloud material folder; DownLoadFile
                                    // returns silently for the same missing file, so greyed items
                                    // are the ones a double-click cannot insert.
                                    if (RibbonMain.isCacheFlag)
                                    {
                                        string tmpPath = RibbonMain.cloudMaterialPath + "\\" + r.file_id.Substring(0, 2) + "\\" + r.file_id + "\\" + r.file_id + "." + r.resource_format;
                                        if (!File.Exists(tmpPath))
                                        {
                                            tmpImage = ToGray((Bitmap)tmpImage);
                                        }
                                    }
                                }
                                catch (Exception eee)
                                {
                                    InfoLog.write("添加已经存在文件出现错误：" + eee.Message);
                                    successflag = false;
                                }
                                finally{
                                    if (fs != null)
                                    {
                                        fs.Close();
                                        fs.Dispose();
                                    }
                                }
                                // The new image's index equals the list count before the add,
                                // because images are only ever appended.
                                if (successflag)
                                {
                                    int index = largeImageList2.Images.Count;
                                    largeImageList2.Images.Add(tmpImage);
                                    ListViewItem lvi2 = new ListViewItem();
                                    lvi2.ImageIndex = index;
                                    lvi2.Tag = r;
                                    lvi2.Text = r.resource_title;
                                    lv.Items.Add(lvi2);
                                }
                                else
                                {
                                    // A thumbnail that fails to read or decode is deleted and then
                                    // treated like a missing one, so it is queued for the
                                    // background pass.
                                    try
                                    {
                                        File.Delete(thumb);
                                        InfoLog.write("删除已经存在的文件：" + thumb);
                                    }
                                    catch (Exception eee)
                                    {
                                        InfoLog.write("删除已经存在的缩略图thumb文件出错：" + eee.Message);
                                    }
                                    lvi.ImageIndex = 0;
                                    lvi.Text = r.resource_title;
                                    lvi.Tag = r;
                                    lv.Items.Add(lvi);
                                    //如果原文件已经存在，但是是已经损坏或者受到破坏，此时需要将原先文件删除，然后进去资源加载队列
                                    obj = new ThumbObject();
                                    // IndexPosition records the item's position within the current
                                    // page, counted in resource order and including items that
                                    // loaded at once.
                                    obj.IndexPosition = position;
                                    obj.Item = lvi;
                                    obj.ThumbID = r.thumb_id;
                                    if (thumbDic.ContainsKey(r.thumb_id))
                                    {
                                        ThumbObjectList ThumbObjectList = thumbDic[r.thumb_id];
                                        ThumbObjectList.ObjList.Add(obj);
                                    }
                                    else
                                    {
                                        ThumbObjectList ThumbObjectList = new ThumbObjectList();
                                        ThumbObjectList.ObjList.Add(obj);
                                        thumbDic.Add(r.thumb_id, ThumbObjectList);
                                    }
                                    InfoLog.write("原文件已经删除，将文件信息添加到异步下载中");
                                }
                            }
                            else
                            {
                                //加载默认的图片文件
                                lvi.ImageIndex = 0;
                                lvi.Text = r.resource_title;
                                lvi.Tag = r;
                                lv.Items.Add(lvi);
                                obj = new ThumbObject();
                                obj.IndexPosition = position;
                                obj.Item = lvi;
                                obj.ThumbID = r.thumb_id;
                                if (thumbDic.ContainsKey(r.thumb_id))
                                {
                                    ThumbObjectList ThumbObjectList = thumbDic[r.thumb_id];
                                    ThumbObjectList.ObjList.Add(obj);
                                }
                                else
                                {
                                    ThumbObjectList ThumbObjectList = new ThumbObjectList();
                                    ThumbObjectList.ObjList.Add(obj);
                                    thumbDic.Add(r.thumb_id, ThumbObjectList);
                                }
                                InfoLog.write("文件:" + thumb + "不存在，将文件信息添加到异步下载中");
                            }
                            position++;
                        }
                        // Refreshing here shows every title with its current image before any
                        // background work runs.
                        lv.Refresh();
                        toolStripProgressBar1.Value = 0;
                        // The progress maximum is the number of distinct thumbnails queued, which
                        // is also each group's TotalCount, so GetPictureFromURL resets the bar
                        // when the last one reports back.
                        toolStripProgressBar1.Maximum = thumbDic.Count;
                        foreach (string key in thumbDic.Keys)
                        {
                            ThumbObjectList thumb = thumbDic[key];
                            thumb.ProBar = toolStripProgressBar1;
                            thumb.Lv = lv;
                            thumb.TotalCount = thumbDic.Count;
                            thumb.ImageList = largeImageList2;
                            thumb.Keys = key;
                            thumb.ResFlag = ResFlag;
                            // Each queued call is wrapped in its own try/catch that logs, because
                            // an unhandled exception on a thread-pool thread ends the whole
                            // process.
                            ThreadPool.QueueUserWorkItem(delegate(object o) { try { WorkerInstallProc(o); } catch (Exception ex) { InfoLog.write(ex.Message); } }, thumb);
                        }
                    }
                }
                toolStripProgressBar1.Value = 0;
                lv.Focus();
            }
            catch (Exception ex)
            {
                InfoLog.write("添加学科工具缩略图到ListView出现错入：" + ex.Message);
            }
        }
        #region 各类事件

        /// <summary>
        /// 动态创建LinkLable控件的单击事件
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DSUtillity.stopDown = true;
            Application.DoEvents();
            tn.BackColor = Color.White;
            LinkLabel temp_LinkLabel = (LinkLabel)sender;
            if (!string.IsNullOrEmpty(temp_LinkLabel.Text))
            {
                listView1.Clear();
                //此处tag的意思是点击linklable后定位到了那个节点，防止重名
                _currentTreeNodeID = ((CalteDex)((TreeNode)temp_LinkLabel.Tag).Tag).ID;
                tn = (TreeNode)temp_LinkLabel.Tag;
                tn.BackColor = Color.LightSkyBlue;
                GetResource("1", listView1);
                BindDataWithPage1(1);
            }
        }


        /// <summary>
        /// 工具下载资源和缩略图开启线程
        /// </summary>
        public object WorkerInstallProc(object objp)
        {
            ThumbObjectList objs = objp as ThumbObjectList;
            string guid = objs.Keys;
            string thumbUrl = "";
            try
            {
                resData = new ResourceData();
                thumbUrl = resData.GetResourceUrl(guid);
                if (thumbUrl.Equals("nothumb") && !DownLoadFileMessage.Is_Show)
                {
                    DownLoadFileMessage.Is_Show = false;//无url的连接，导致加入消息提示为False（功能：防止出现中间Message窗口）
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            Getpicture(objs);//资源库获取图片接口

            return null;
        }
        //向OWord中添加资源
        private void listView2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            InfoLog.write("SubjectToolUserControlCache类 listView1_DoubleClick点击加入资源");

            ListView lv = sender as ListView;
            ListViewItem item = lv.GetItemAt(e.X, e.Y);
            if (item != null && item.Text != "没有资源信息")
                ThreadDownFile(new object[] { item, true });
        }

        /// <summary>
        /// 开启线程下载资源文件
        /// </summary>
        /// <param name="obj">下载所需参数</param>
        private void ThreadDownFile(object obj)
        {
            object[] objs = obj as object[];
            ListViewItem item = objs[0] as ListViewItem;
            bool resFlag = (bool)objs[1];
            ZY res = (ZY)item.Tag;
            DownLoadFile(res, toolStripProgressBar1, resFlag);
        }

        #endregion
        /// <summary>
        /// 下载资源文件
        /// </summary>
        /// <param name="resource">资源文件信息</param>
        /// <param name="prog">下载状态条</param>
        public void DownLoadFile(ZY resource, ToolStripProgressBar prog, bool resFlag)
        {
            //构建下载地址
            string downUrl = "";
            // A GlobalDownLoadIP value that contains "http" is used as a complete prefix and must
            // end with a slash. Otherwise the protocol and a slash are added: host "h" gives
            // protocol + "h/down/Material/ab/ab12.png?flag=download".
            if (Globals.ThisAddIn.UseAliyunOss)
            {
                if(ThisAddIn.GlobalDownLoadIP.Contains("http")){
                    downUrl = ThisAddIn.GlobalDownLoadIP + "down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                } else {
                    downUrl = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                }
            }
            else
            {
                if(ThisAddIn.GlobalDownLoadIP.Contains("http")){
                    downUrl = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                } else {
                    downUrl = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/evredor_yy/html/down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                }
            }
            InfoLog.write("下载文件地址：" + downUrl);
            //本地路径构建
            string localPath = RibbonMain.cloudMaterialPath + "\\" + resource.file_id.Substring(0, 2) + "\\" + resource.file_id;
            string saveFileName;
            string itlFile = "";
            // Format "zip" with material type "102" resolves to <title>.exe in the same folder. If
            // that exe is missing but the archive is present, the archive is extracted in place
            // first.
            if (resource.resource_format.Equals("zip") && resource.material_type.Equals("102"))   //如果资源是课件
            {
                saveFileName = localPath + @"\" + resource.resource_title + ".exe";
                if (!File.Exists(saveFileName))
                {
                    string fileName = localPath + @"\" + resource.file_id + "." + resource.resource_format;
                    if (File.Exists(fileName))
                    {
                        DSUtillity.UnZipFile(fileName, fileName.Substring(0, fileName.LastIndexOf(@"\")), out itlFile);
                    }
                }
                saveFileName = localPath + @"\" + resource.resource_title + ".exe";
            }
            else
            {
                saveFileName = localPath + @"\" + resource.file_id + "." + resource.resource_format;
            }
            // In cache mode a missing file ends the call silently, without the "本地资源丢失" message
            // shown below.
            if (RibbonMain.isCacheFlag)
            {
                if (!File.Exists(saveFileName))
                {
                    return;
                }
            }
            if (FolderAndFile.CheckDownLoad(saveFileName, resource.create_time))
            {
                InfoLog.write("文件" + saveFileName + "不用重新下载，直接使用");
                useResource(saveFileName, resource);
            }
            else
            {
                InfoLog.write("文件" + saveFileName + "丢失");
                MessageBox.Show("本地资源丢失！");
            }
        }

        /// <summary>
        /// Takes an object[] of {local path, download URL, ZY} and downloads without a Loading
        /// display.
        /// </summary>
        public void DownFiles(object obj)
        {
            object[] objArray = (object[])obj;
            string filePath = objArray[0].ToString();
            string dowmloadpath = objArray[1].ToString();
            ZY item = (ZY)objArray[2];
            //下载资源
            UpdateDownFileInfoToUser(filePath, dowmloadpath, item, null);
        }

        /// <summary>
        /// 图片变为黑白色
        /// </summary>
        public static Bitmap ToGray(Bitmap bmp)
        {
            for (int i = 0; i < bmp.Width; i++)
                for (int j = 0; j < bmp.Height; j++)
                {
                    //C=0.299*R+0.587*G+0.114*B
                    Color pixel = bmp.GetPixel(i, j);
                    int nPixel = (int)(pixel.R * 0.299 + pixel.G * 0.587 + pixel.B * 0.114);
                    Color ncolor = Color.FromArgb(nPixel, nPixel, nPixel);
                    bmp.SetPixel(i, j, ncolor);
                }
            return bmp;
        }
        /// <summary>
        /// 从本地缩略图缓存读取图片并显示到ListView上
        /// </summary>
        private void GetPictureFromURL(ThumbObjectList thumbList)
        {
            //将当前方法加函数指针添加到队列中方便下次跨线程操作
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the worker thread waits until the UI thread has
                // applied the image.
                this.Invoke(new GetThumbnail(GetPictureFromURL), new object[] { thumbList });
            }
            else
            {
                try
                {
                    FileStream fs = null;
                    byte[] by1 = null;
                    fs = null;
                    by1 = null;
                    //更改进度条
                    ToolStripProgressBar prog = thumbList.ProBar;
                    int MaxValue = thumbList.TotalCount;
                    //更改ListView中的图标
                    ListView lv = thumbList.Lv;
                    ImageList largeImageList2 = thumbList.ImageList;
                    string keys = thumbList.Keys;
                    prog.Value += 1;
                    InfoLog.write("异步方法将进度条加1");
                    //异步更改全部图片改变
                    if (prog.Value == MaxValue)
                    {
                        prog.Value = 0;
                        lv.Refresh();
                    }
                    //本地文件路径
                    string baseUrl = ThisAddIn.SaveFilePath + "\\Thumbs";
                    string targetPath = baseUrl + "\\" + keys.Substring(0, 2);
                    string filename = targetPath + "\\" + keys + ".thumb";
                    if (!string.IsNullOrEmpty(filename))
                    {
                        if (File.Exists(filename))
                        {
                            fs = new FileStream(filename, FileMode.Open);
                            by1 = new byte[fs.Length];
                            fs.Read(by1, 0, int.Parse(fs.Length.ToString()));
                            Image tmpImage = Image.FromStream(new MemoryStream(by1));
                            if (RibbonMain.isCacheFlag)
                            {
                                // Unlike the first pass in AddResourceToListView, every
                                // late-loaded thumbnail is greyed in cache mode, whether or not
                                // its material file exists.
                                tmpImage = ToGray((Bitmap)tmpImage);
                            }
                            if (fs != null)
                            {
                                pic = tmpImage;
                            }
                            else
                            {
                                pic = Properties.Resources.empty;
                            }
                            fs.Close();
                            fs.Dispose();
                        }
                        else
                        {
                            pic = Properties.Resources.empty;
                        }
                    }
                    else
                    {
                        pic = Properties.Resources.empty;
                    }
                    //给ImageList添加图片//为了防止分页操作时出现空白
                    largeImageList2.Images.Add(pic);
                    foreach (ThumbObject item in thumbList.ObjList)
                    {
                        ListViewItem lvi = item.Item;
                        lvi.ImageIndex = largeImageList2.Images.Count - 1;
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("资源库加载图片出错：" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 点击学科工具资源，插入到office中
        /// </summary>
        /// <param name="respath">资源的本地路径</param>
        /// <param name="objj">点击的资源信息</param>
        public void useResource(string respath, ZY objj)
        {
            Application.DoEvents();

            try
            {
                InfoLog.write("SubjectToolUserControlCache类 useResource 资源准备添加到office中");
                string resourceid = objj.resource_id_char;
                string file_id = objj.file_id;
                string resourTitle = objj.resource_title;
                string subjectId = ThisAddIn._currentSubject.SubjectId;
                string pathTmp = file_id.Substring(0, 2);////此路径中间目录是ID取的前2位，为了避免单目录下下载正在使用资源影响其他使用者
                bool ErrorFlag = false;
                if (File.Exists(respath))
                {
                    ErrorFlag = true;
                }
                if (!ErrorFlag)
                {
                    InfoLog.write("SubjectToolUserControlCache类 useResource 没有检测到改文件在所述文件夹下");
                    return;
                }
                #region//区分资源类型
                string path = "";
                isRealFile = false;//用户在od保存该文件
                path = respath;
                if (path == "")
                {
                    return;
                }
                // The extension is the text after the last dot; a path with no dot yields the
                // whole path, which then falls through to Show_Msg.
                string[] str = path.Split('.');
                string exName = str[str.Length - 1];
                exName = exName.ToLower();
                InfoLog.write("SubjectToolUserControlCache类 useResource 准备检测资源后缀名和类型");
                string integradPath = "";
                bool withInit = false;
                // getRealRes may supply an alternate path. Only the dws, dat, flash, media,
                // ExName_Real and exe branches switch to it; pictures, packages and documents keep
                // respath.
                if (XpanelUserControl.getRealRes(path, ref integradPath))
                    withInit = true;
                if (exName == "dws" && objj.material_type.Equals("104"))
                {  //使用这个工具是因为有独立的模块，可以设置固定大小
                    if (withInit)
                        path = integradPath;
                    InfoLog.write("SubjectToolUserControlCache类 useResource 资源为工具类型，启动工具editer");
                    // The tool's generation type is read from the local cache; "21" is passed to
                    // the editor as "12", and an empty result warns the user and falls back to
                    // "1".
                    string toolType = sqllite_bll.Get_ToolType(objj.iid);
                    if (string.IsNullOrEmpty(toolType))
                    {
                        MessageBox.Show("错误代码GJ003:由于获取资源格式信息失败，目前只能生成图片格式资源！");
                        loadEditTool(path, "", resourTitle, "1", false, resourceid, objj.iid);
                    }
                    else
                    {
                        if (toolType.Equals("21"))
                        {
                            toolType = "12";
                        }
                        loadEditTool(path, "", resourTitle, toolType, false, resourceid, objj.iid);
                    }
                    InfoLog.write("SubjectToolUserControlCache类 useResource 启动editor工具完毕");
                    return;
                }
                else if (exName == "dat" && objj.material_type.Equals("103"))
                {
                    if (withInit)
                        path = integradPath;
                    try
                    {
                        InfoLog.write("SubjectToolUserControlCache类 useResource 资源是模板类型");
                        DataRow dr = null;//服务器接口无扩张字段数据
                        InfoLog.write("SubjectToolUserControlCache类 dr" + dr);
                        // Looks up the tool bound to this template. Its file path under
                        // materialPath\<two characters>\<file_id>\<file_id>.dws is stored in
                        // flashToolName before pressFlashVars reads the dat file in place (type 1,
                        // so the file is not deleted).
                        Toolres_List res = sqllite_bll.ToolRes_List(objj.iid);
                        if (res.res_info != null)
                        {
                            string file_Id = res.res_info.file_id;
                            string resource_id_char = res.res_info.resource_id_char;
                            string materialFile = RibbonMain.materialPath;
                            string pathTmp2 = file_Id.Substring(0, 2);
                            string toolPath = materialFile + @"\" + pathTmp2 + @"\" + file_Id + @"\" + file_Id + @".dws";
                            flashToolName = toolPath;
                            pressFlashVars(1, path, false, resource_id_char, res.res_info.iid);
                            InfoLog.write("SubjectToolUserControlCache类 useResource 模板资源插入完毕");
                        }
                        else
                        {
                            InfoLog.write("案例和工具没有绑定,查询接口getCaseTool?case_id=" + objj.iid);

                        }
                    }
                    catch (Exception exp)
                    {
                        InfoLog.write("SubjectToolUserControlCache类 dat异常" + exp.Message);
                        if (isRealFile)
                        {
                            FileInfo file = new FileInfo(path);
                            DirectoryInfo dir = file.Directory;
                            file.Delete();
                            dir.Delete();
                        }
                    }
                    return;
                }
                else if (!string.IsNullOrEmpty(objj.resource_format) && objj.resource_format.Equals("zip") && !string.IsNullOrEmpty(objj.material_type) && objj.material_type.Equals("102"))
                {   //不能使用swf插入，因为表情符号等媒体资源在flash下面显示不能演示
                    #region 插入为EXE方式
                    string certificateExename = objj.resource_title + ".exe";
                    if (objj.resource_title.Equals(""))
                    {
                        MessageBox.Show("错误代码GJ004:未找到打包课件的名称！");
                        return;
                    }
                    // Inside a Word host process the package is started as a separate process; in
                    // any other host it is embedded by addObjectFromEXE.
                    string currentPath = Process.GetCurrentProcess().MainModule.FileName.ToLower();
                    if (currentPath.Contains("winword.exe"))//插入flash
                    {
                        DsProcess.ProcessStart(respath, "<process-start-key>");
                    }
                    else
                    {
                        OfficeEdit.addObjectFromEXE(resourTitle, respath, resourceid, file_id, certificateExename);
                    }
#endregion
                }
                else if (OfficeEdit.ExName_Picture.IndexOf(exName) != -1)
                {
                    // Owner 1 is the PowerPoint host, as the log text shows; every other value
                    // takes the Word path.
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        InfoLog.write("SubjectToolUserControlCache类 useResource 往ppt中插入图片资源");
                        OfficeEdit.SavePicToPpt(path, "");
                    }
                    else
                    {
                        InfoLog.write("SubjectToolUserControlCache类 useResource 往word中插入图片资源");
                        OfficeEdit.SavePicToWord(path, "");
                    }
                }
                else
                {
                    string progid = "";
                    if (OfficeEdit.ExName_Flash.IndexOf(exName) != -1)
                    {
                        if (withInit) path = integradPath;
                        float height;
                        float width;
                        // Page size in points, read from the slide setup in PowerPoint or the
                        // document page setup in Word; the Word branch also reads the margins.
                        if (1 == Globals.ThisAddIn.Owner)
                        {
                            height = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;
                            width = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
                        }
                        else
                        {
                            width = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageWidth;
                            height = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageHeight;
                        }
                        int wide = Convert.ToInt32(width);
                        int high = Convert.ToInt32(height);
                        progid = "D27CDB6E-AE6D-11cf-96B8-444553540000";
                        if (exName.Equals("swf"))
                        {
                            FlashInfo info = null;
                            int wide2 = 0;
                            int high2 = 0;
                            // FlashInfo reads the native size from the swf; if it cannot be read,
                            // the insert assumes 640x480.
                            try
                            {
                                info = new FlashInfo(path);
                                wide2 = info.Width;
                                high2 = info.Height;
                            }
                            catch
                            {
                                wide2 = 640;
                                high2 = 480;
                            }
                            if (Globals.ThisAddIn.Owner == 1)//ppt
                            {
                                // Fit to the slide: scale by width first, then, if the height
                                // still overflows, rescale the original by height. On a 720x540
                                // slide, 1000x800 becomes 720x576 at 0.72, and 576 exceeds 540, so
                                // the final size is 675x540 at 0.675.
                                int realWide = wide2;
                                int realHigh = high2;
                                if (wide2 > wide)
                                {
                                    double tmp = Convert.ToDouble(wide) / wide2; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                                    realWide = Convert.ToInt32(tmp * wide2);
                                    realHigh = Convert.ToInt32(tmp * high2);
                                }
                                if (realHigh > high)
                                {
                                    double tmp = Convert.ToDouble(high) / high2; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                                    realWide = Convert.ToInt32(tmp * wide2);
                                    realHigh = Convert.ToInt32(tmp * high2);
                                }
                                // Material type "101" passes true as addObject's seventh argument,
                                // and every other type passes false.
                                if (objj.material_type.Equals("101"))
                                {
                                    OfficeEdit.addObject(progid, "Movie", path, "", realWide, realHigh, true, "swf", 0, 0);
                                }
                                else
                                {
                                    OfficeEdit.addObject(progid, "Movie", path, "", realWide, realHigh, false, "swf", 0, 0);
                                }
                            }
                            else//word
                            {
                                int realWide = wide2;
                                int realHigh = high2;
                                double tmp;
                                int rightIndex = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                                int leftIndex = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                                int topIndex = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                                // Word fits the width between the margins: a 612-point page with
                                // 90-point side margins leaves 432, so 640x480 becomes 432x324.
                                // The height is compared with the full page height, and the top
                                // and left margins are passed as the last two arguments.
                                if (wide2 > (wide - rightIndex - leftIndex))    //将flash设置的比word的大小还大，执行
                                {
                                    tmp = Convert.ToDouble(wide - rightIndex - leftIndex) / Convert.ToDouble(wide2);       //将flash的大小等比例设置为word文档的大小
                                    realWide = Convert.ToInt32(tmp * wide2);
                                    realHigh = Convert.ToInt32(tmp * high2);
                                }
                                if (realHigh > high)
                                {
                                    tmp = Convert.ToDouble(high) / high2;
                                    realWide = Convert.ToInt32(tmp * wide2);
                                    realHigh = Convert.ToInt32(tmp * high2);
                                }
                                if (objj.material_type.Equals("101"))
                                {
                                    OfficeEdit.addObject(progid, "Movie", path, "", realWide, realHigh, true, "swf", topIndex, leftIndex);
                                }
                                else
                                {
                                    OfficeEdit.addObject(progid, "Movie", path, "", realWide, realHigh, false, "swf", topIndex, leftIndex);
                                }
                            }
                        }
                        else
                        {
                            // Flash-family files other than swf are inserted with zero width and
                            // height.
                            OfficeEdit.addObject(progid, "Movie", path, "", 0, 0, false, "swf", 0, 0);

                        }
                    }
                    else if (OfficeEdit.ExName_Media.IndexOf(exName) != -1)
                    {
                        if (withInit)
                            path = integradPath;
                        OfficeEdit.SaveMediaToPpt(path, false);
                    }
                    else if (OfficeEdit.ExName_Real.IndexOf(exName) != -1)
                    {
                        if (withInit)
                            path = integradPath;
                        progid = "CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA";
                        // The size comes from the resource row; non-numeric width or height makes
                        // int.Parse throw into the outer catch.
                        OfficeEdit.addObject(progid, "Movie", path, "", int.Parse(objj.width), int.Parse(objj.height), true, "swf", 0, 0);
                    }
                    else
                    {
                        // In PowerPoint a Word document is embedded through addObjectFromDocx with
                        // the wait cursor shown; in Word it is merged at the selection by
                        // InsertFile.
                        if (1 == Globals.ThisAddIn.Owner && (exName.Equals("docx") || exName.Equals("doc")))
                        {
                            progid = "D27CDB6E-AE6D-11cf-96B8-444553540000";
                            Cursor = Cursors.WaitCursor;
                            OfficeEdit.addObjectFromDocx(progid, "Movie", path, "", 0, 0);
                        }
                        else if (exName.Equals("docx") || exName.Equals("doc"))
                        {
                            try
                            {
                                object oMissing = System.Reflection.Missing.Value;
                                Microsoft.Office.Interop.Word.Application WordApp = Globals.ThisAddIn.WordApplication;
                                Microsoft.Office.Interop.Word.Selection Sel = WordApp.Selection;
                                Sel.InsertFile(path, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("向Word中添加试题错误：" + ex.Message);
                            }
                        }
                        else if (OfficeEdit.ExName_exe.IndexOf(exName) > 0)
                        {
                            if (withInit)
                                path = integradPath;
                            try
                            {
                                Process.Start(path);
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write(ex.Message);
                            }
                        }
                        else
                        {
                            // Everything unrecognised is opened with its associated application
                            // through Show_Msg.
                            showMsg(path);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("SubjectToolUserControlCache类 useResource 异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 在Word选区中添加文字超链接
        /// </summary>
        /// <returns>操作成功返回0，操作出错返回-1</returns>
        public int AddTextHyperTWord(Microsoft.Office.Interop.Word.Selection sel, string url, string display)
        {
            if (sel == null || string.IsNullOrEmpty(url))
                return -1;
            object Missing = System.Reflection.Missing.Value;    //object类型的missing参数
            object oAddress = url;
            object oSubAddress = display;
            int result = -1;
            try
            {
                object oTargetFrameName = oAddress;
                object oAnchor = Missing;
                object oScreenTip = Missing;
                object oTextToDisplay = oSubAddress;
                object oNewWindow = Missing;
                sel.Range.Hyperlinks.Add(sel.Range, ref oTargetFrameName, ref oAnchor, ref oScreenTip, ref oTextToDisplay, ref oNewWindow);
                result = 0;
            }
            catch (Exception ex)
            {
            }
            return result;
        }
        /// <summary>
        /// 在ppt中添加超连接，目前支持纯文字的超连接和图片超链接
        /// </summary>
        /// <param name="sel">要添加到的幻灯片</param>
        /// <param name="picpath">当type为1时需要填写图片路径，其他可以为null</param>
        /// <param name="text">当type为0时需要填写文位内容，其他可以为null</param>
        /// <param name="mto">当type为0时需要填写文本方向</param>
        /// <param name="type">0为添加文本超链接，1为添加图片超连接</param>
        /// <returns>操作成功返回0，操作出错返回其他数据</returns>
        public int AddHyperToPPT(Microsoft.Office.Interop.PowerPoint.Selection sel, string picpath, string text, MsoTriState linkToFile, MsoTriState saveWithDocument, MsoTextOrientation mto, int left, int top, int width, int height, string url, int type = 0)
        {
            if (type != 0 && type != 1)
                return -2;
            if (type == 0)
            {
                if (sel == null || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(url))
                    return -1;
            }
            if (type == 1)
            {
                if (sel == null || string.IsNullOrEmpty(picpath) || string.IsNullOrEmpty(url))
                    return -1;
            }
            int result = -1;
            Microsoft.Office.Interop.PowerPoint.Shape shape = null;
            Microsoft.Office.Interop.PowerPoint.TextRange txtrange = null;
            try
            {
                if (type == 0)
                {
                    shape = sel.SlideRange.Shapes.AddTextbox(mto, left, top, width, height);
                    txtrange = shape.TextFrame.TextRange.InsertAfter(text);
                    txtrange.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionHyperlink;
                    txtrange.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address=url;
                }
                if (type == 1)
                {
                    shape = sel.SlideRange.Shapes.AddPicture(picpath, linkToFile, saveWithDocument, left, top, width, height);
                    shape.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionHyperlink;
                    shape.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address = url;
                }
                result = 0;
            }
            catch (Exception ex)
            {

            }
            return result;
        }
        /// <summary>
        /// Opens the path with its associated program, re-invoking itself on the UI thread first
        /// when called from elsewhere.
        /// </summary>
        private void Show_Msg(string path)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(showMsg, path);
            }
            else
            {
                Process.Start(path);
            }
        }
        /// <summary>
        /// 对主控件下的元素赋值
        /// </summary>
        private delegate void SetEnableUserControl(bool flag);
        /// <summary>
        /// 设置是否可用
        /// </summary>
        public void SetEnableUserControlEvent(bool flag)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(setEnableUC, flag);
            }
            else
            {
                for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                {
                    if (Globals.ThisAddIn.CustomTaskPanes[i] != null)
                    {
                        Globals.ThisAddIn.CustomTaskPanes[i].Control.Enabled = flag;
                    }
                }
            }
        }
        /// <summary>
        /// 修改进度条
        /// </summary>
        public void ChangeCurrentProgressBar(int maxValue, int currentValue,
            ToolStripProgressBar prog)
        {
            //异步访问跨线程界面元素
            if (this.InvokeRequired)
            {
                this.Invoke(changePro, maxValue, currentValue, prog);
            }
            else
            {
                try
                {
                    if (prog.Maximum != maxValue)
                    {
                        prog.Maximum = maxValue;
                        prog.Value = 0;
                    }
                    if (prog.Maximum >= maxValue)
                    {
                        prog.Value = currentValue;
                    }
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    InfoLog.write("工具资源下载更改进度条出错：" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 异步加载图片以后修改加载条
        /// </summary>
        private void ChangeProAndPic(ThumbObjectList thumbObjectList)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(changeAllPicAndPro, thumbObjectList);
            }
            else
            {
                ListView lv = thumbObjectList.Lv;
                ToolStripProgressBar prog = thumbObjectList.ProBar;
                prog.Value = 0;
                ImageList largeImageList2 = thumbObjectList.ImageList;
                //最后一个图片时将图标加入到Imagelist中
                largeImageList2.Images.Add(Properties.Resources.empty);
                foreach (ListViewItem item in lv.Items)
                {
                    if (item.ImageIndex == 0)
                    {
                        item.ImageIndex = largeImageList2.Images.Count - 1;
                    }
                }
            }
        }
        /// <summary>
        /// 将文件信息返回给用户,返回下载文件是否完成
        /// </summary>
        /// <param name="filePath">文件的本地地址</param>
        /// <returns>文件是否下载成功</returns>
        public bool UpdateDownFileInfoToUser(string filePath, string dowmloadpath, ZY item, Loading load)
        {
            try
            {
                if ("dat" == item.resource_format)
                {
                    DownTools(item.resource_id_int);
                }
                DSUtillity httpdownfile = new DSUtillity();
                InfoLog.write("SubjectToolUserControlCache类 UpdateDownFileInfoToUser 资源文件准备下载");
                //创建指定的目录
                string pathDir = filePath.Substring(0, filePath.LastIndexOf(@"\"));
                if (!Directory.Exists(pathDir))
                {
                    Directory.CreateDirectory(pathDir);
                }
                string path = string.Empty;
                if (Directory.Exists(path) && File.Exists(filePath))//如果文件已经存在就直接返回
                {
                    return false;
                }
                if (!httpdownfile.httpDownFileShowPercentage(dowmloadpath, filePath, load))
                {
                    InfoLog.write("SubjectToolUserControlCache类 UpdateDownFileInfoToUser 资源文件下载失败");
                    return false;
                }

                InfoLog.write("SubjectToolUserControlCache类 UpdateDownFileInfoToUser 资源文件下载完毕");
                Application.DoEvents();
                if (filePath.EndsWith(".zip"))//下载的是课件
                {
                    string itlFile = "";
                    DSUtillity.UnZipFile(filePath, filePath.Substring(0, filePath.LastIndexOf(@"\")), out itlFile);
                    InfoLog.write("SubjectToolUserControlCache类 UpdateDownFileInfoToUser 资源文件下载和解压完毕");
                    filePath = filePath.Substring(0, filePath.LastIndexOf(".")) + @"\" + item.resource_title + ".exe";//将插入Office中的文件路径进行替换
                }
                Thread.Sleep(500);
                InfoLog.write("SubjectToolUserControlCache类 UpdateDownFileInfoToUser 资源添加到office完毕");
            }
            catch (Exception ex)
            {
                InfoLog.write("SubjectToolUserControlCache类 UpdateDownFileInfoToUser 异常error" + ex.Message);
                return false;
            }
            return true;
        }

        #region 工具编辑与插入
        /// <summary>
        /// 工具编辑器
        /// </summary>
        /// <param name="path">工具的路径，可能是swf或者是dws</param>
        /// <param name="flashVars">传递给工具的参数</param>
        public void loadEditTool(string path, string flashVars, string title = "编辑工具", string genertype = "1", bool delflag = false, string resourceid = "", string iid = "1")
        {
            // 工具打开之前，不再检查客户端版本信息
            RibbonMain.threadflag = false;

            setEnableUC(false);
            try
            {
                flashToolName = path;
                InfoLog.write("SubjectToolUserControl类 loadEditTool 进入");
                string editToolPath = RibbonMain.installPath + "\\EditFlash.exe";
                if (!File.Exists(editToolPath))
                {
                    MessageBox.Show("错误代码GJ005:未找到编辑工具：" + editToolPath);
                    return;
                }
                InfoLog.write("SubjectToolUserControlCache类 loadEditTool 工具路径正确");
                float height;
                float width;
                if (1 == Globals.ThisAddIn.Owner)
                {
                    height = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;
                    width = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
                }
                else
                {
                    width = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageWidth;
                    height = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageHeight;
                }
                int wide = Convert.ToInt32(width);
                int high = Convert.ToInt32(height);
                //强制重绘界面
                Application.DoEvents();
                ProcessStartInfo p = new ProcessStartInfo(editToolPath);
                p.FileName = editToolPath;
                InfoLog.write("SubjectToolUserControlCache类 loadEditTool 准备赋值");

                //将传递给工具的参数写到临时目录的文件里
                string varsFilePath = System.Environment.GetEnvironmentVariable("TEMP") + @"\evredor.txt";
                // Argument string of /i, /w and /h (page width and height in points), /u
                // (genertype), /t (title), /d, /f (the tool path, quoted) and /p (flashVars),
                // separated by spaces: a 720x540 slide gives "/w:720 /h:540".
                string flashVarss = "/i:evredor" + " " + "/w:" + wide.ToString() + " " + "/h:" + high.ToString() + " " + "/u:" + genertype + " " + "/t:" + title + " " + "/d:" + "525352" + " /f:" + "\"" + path + "\"" + " /p:" + flashVars;
                p.Arguments = varsFilePath;
                if (Directory.Exists(varsFilePath))
                {
                    Directory.Delete(varsFilePath);
                    InfoLog.write("删除目录: " + varsFilePath);
                }
                DSUtillity.CompressString2File(flashVarss, varsFilePath);
                
                InfoLog.write("SubjectToolUserControlCache类 loadEditTool 准备启动");
                //不开子线程的原因是当点击工具后弹出工具开启界面要等工具加载入内存中后该界面才能消失，点击任务栏中的PPT或者WORD才能会重新出现（）
                proc = new Process();
                proc.StartInfo = p;
                proc.Start();
                // Blocks the UI thread until the editor exits; the panes are already disabled, so
                // the user can only work in the editor meanwhile.
                proc.WaitForExit();
                InfoLog.write("SubjectToolUserControlCache类 loadEditTool 准备完毕,准备嵌入");
                // The editor leaves its result as dstoolvars.dat in TEMP. If that file is absent,
                // pressFlashVars returns without inserting anything, and the file is deleted after
                // it is read.
                pressFlashVars(0, "dstoolvars.dat", delflag, resourceid, iid);
                #region     关闭工具进程
                try
                {
                    if (proc != null)
                    {
                        proc.Close();
                        proc.Dispose();
                    }
                }
                catch
                {
                    RibbonMain.threadflag = true;
                    setEnableUC(true);
                }
                #endregion
            }
            catch
            {
            }
            finally
            {
                RibbonMain.threadflag = true;
                setEnableUC(true);
            }
            
        }
        /// <summary>
        /// 将模板类型得dws文件添加到office插入大小依据dws中的swf节点的宽度和高度
        /// </summary>
        /// <param name="type">类型，为0时，datname为xml路径，为1时，datname为dws的路径</param>
        /// <param name="datname">需要写入的xml路径</param>
        /// <param name="delflag">true：完成案例上传，false或者未设置此参数：完成其他的操作</param>
        public void pressFlashVars(int type, string datname, bool delflag = false, string resourceid = "", string iid = "1")
        {
            string temPath = System.Environment.GetEnvironmentVariable("TEMP");
            string datPath = "";
            if (type == 0)
            {
                datPath = temPath + @"\" + datname;
            }
            else
            {
                datPath = datname;
            }
            if (!File.Exists(datPath))
            {
                return;
            }

            InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 工具生成或者模板类型资源参数初始化");
            // delflag deletes the current selection first, so the new object replaces the one
            // being edited.
            if (delflag)
            {
                if (Globals.ThisAddIn.Owner == 0)
                {
                    Microsoft.Office.Interop.Word.Selection sel = Globals.ThisAddIn.WordApplication.Selection;
                    object o1 = System.Reflection.Missing.Value;
                    object o2 = System.Reflection.Missing.Value;
                    sel.Delete(ref o1, ref o2);
                }
                else
                {
                    Microsoft.Office.Interop.PowerPoint.Selection sel = Globals.ThisAddIn.PptApplication.ActiveWindow.Selection;
                    sel.Delete();
                }
            }
            FileStream fs = new FileStream(datPath, FileMode.Open, FileAccess.ReadWrite);
            StreamReader sr = new StreamReader(fs, Encoding.UTF8);
            string str = sr.ReadToEnd();
            sr.Close();
            fs.Close();
            if (type == 0)//如果时路径则删掉，若是字段不用删除
            {
                if (File.Exists(datPath))
                {
                    File.Delete(datPath);
                }
            }

            XmlDocument flashvarsdoc = new XmlDocument();
            XmlDocument toolDoc = new XmlDocument();
            flashvarsdoc.LoadXml(str);
            // Expected layout: //tool with a type attribute and an optional cFlag, //data holding
            // an inner XML document, //image holding base64 picture data, and //tool/fream/swf
            // with width and height.
            XmlNode node = flashvarsdoc.SelectSingleNode("//tool");
            string toolType = node.Attributes["type"].Value;//数据类型
            string compositeType = "";
            if (node.Attributes["cFlag"] != null)
            {
                compositeType = node.Attributes["cFlag"].Value;//工具数据转换类型如image2flash，flash2image
            }
            toolType = toolType.ToLower();
            node = flashvarsdoc.SelectSingleNode("//data");
            string toolData = node.InnerText;//xml数据
            toolDoc.LoadXml(toolData);
            node = flashvarsdoc.SelectSingleNode("//image");
            string base64Str = node.InnerText;//图片base64字符
            node = flashvarsdoc.SelectSingleNode("//tool/fream/swf");
            int flashWidth = Convert.ToInt32(node.Attributes["width"].Value);
            int flashHeight = Convert.ToInt32(node.Attributes["height"].Value);
            //校验工具数据
            node = toolDoc.SelectSingleNode("//PPTXml");
            bool isTooledit = false;
            float top = 0;
            float left = 0;
            // Only a PPTXml with editorAgain=true counts as a re-edit. Otherwise top and left stay
            // 0, and later size overrides that depend on isTooledit are skipped.
            if (node != null)
            {
                if (node.Attributes["editorAgain"] != null)
                {
                    isTooledit = Convert.ToBoolean(node.Attributes["editorAgain"].Value);//编辑工具后的数据
                    if (isTooledit)
                    {
                        #region word偏移轨迹值
                        // Conversions other than imagetoflash and flashtoimage take the editor's
                        // position. flashtoflash also takes twoEditorW/H as the size, and the size
                        // is capped at 720x540, so 900x600 becomes 720x540.
                        if (!compositeType.Equals("imagetoflash") && !compositeType.Equals("flashtoimage"))
                        {
                            if (compositeType.Equals("flashtoflash"))//flash编辑器打开dws的工具大小
                            {
                                flashWidth = Convert.ToInt32(Convert.ToDouble(node.Attributes["twoEditorW"].Value));
                                flashHeight = Convert.ToInt32(Convert.ToDouble(node.Attributes["twoEditorH"].Value));
                            }
                            //根据工具最大尺寸进行处理
                            if (flashHeight > 540)
                                flashHeight = 540;
                            if (flashWidth > 720)
                                flashWidth = 720;
                            top = Convert.ToInt32(Convert.ToDouble(node.Attributes["editorTop"].Value));
                            left = Convert.ToInt32(Convert.ToDouble(node.Attributes["editorLeft"].Value));
                        }
                        // In Word, imagetoflash adds the page margins to the position and
                        // flashtoimage subtracts them: with 72-point margins, imagetoflash ends at
                        // top 72 and left 72, because top and left were not read from the editor
                        // for it.
                        if (Globals.ThisAddIn.Owner == 0)
                        {
                            int leftIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                            int topIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                            if (compositeType.Equals("imagetoflash"))
                            {
                                top = top + topIndex;
                                left = left + leftIndex;
                            }
                            else if (compositeType.Equals("flashtoimage"))
                            {
                                top = top - topIndex;
                                left = left - leftIndex;
                            }
                        }
                        #endregion
                    }
                }
            }
            // The inner tool XML is converted to bytes with Encoding.Default, the system code
            // page, and then to base64 for the data flash variable.
            string xmlStr = Convert.ToBase64String(Encoding.Default.GetBytes(toolData));
            string generatorType;
            // The default iid "1" always uses generation type "12". Any other iid is looked up,
            // with "21" mapped to "12" and an empty result mapped to "1".
            if (iid.Equals("1"))
            {
                generatorType = "12";
            }
            else
            {
                generatorType = sqllite_bll.Get_ToolType(iid);
                try
                {
                    if (!string.IsNullOrEmpty(generatorType))
                    {
                        if (generatorType.Equals("21"))
                        {
                            generatorType = "12";
                        }
                    }
                    else
                    {
                        generatorType = "1";
                    }
                }
                catch
                {
                }
            }
            //区分编辑器方向的值
            string editDirect = "1";
            if (toolType.Equals("image"))
            {
                editDirect = "1";
            }
            else if (toolType.Equals("flash"))
            {
                editDirect = "2";
            }
            // Query-style variable string embedded with the inserted object. The id is the file
            // name part of flashToolName, so flashToolName must already be set; if it is null,
            // Substring throws.
            string flashVars = "data=" + xmlStr + "&evredor&closePropWnd=true"
                + "&typeStr=" + editDirect
                + "&snapPropWnd=true"
                + "&editorAgain=false" + "&generationtype=" + generatorType
                + "&tempresouceid=" + resourceid + "&id=" + flashToolName.Substring(flashToolName.LastIndexOf('\\') + 1);
            float height;
            float width;
            if (1 == Globals.ThisAddIn.Owner)
            {
                height = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;
                width = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
            }
            else
            {
                width = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageWidth;
                height = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageHeight;
            }
            int wide = Convert.ToInt32(width);
            int high = Convert.ToInt32(height);
            InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 资源参数获取完毕，准备按照其类型匹配插入office");
            if (toolType == "image")
            {
                InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 资源为工具生成图片类型");
                // "HaveNoContents" is the editor's marker for an empty picture; nothing is
                // inserted in that case.
                if (base64Str.Equals("HaveNoContents"))
                {
                    MessageBox.Show("生成的图片不能为空！");
                    return;
                }
                //此处修改生产的图片设置打开器大小按照资源库大小等比例调整
                string pictureName = getPictureFile(base64Str);
                Image picTleanUp = Image.FromStream(new MemoryStream(File.ReadAllBytes(pictureName)));
                int imgWide = picTleanUp.Width;
                int imgHigh = picTleanUp.Height;
                picTleanUp.Dispose();
                if (Globals.ThisAddIn.Owner == 1)//ppt
                {
                    int realWide = imgWide;
                    int realHigh = imgHigh;
                    // Same width-then-height fit as the swf case in useResource, applied to the
                    // picture's pixel size against the slide's point size.
                    if (imgWide > wide)
                    {
                        double tmp = Convert.ToDouble(wide) / imgWide; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                        realWide = Convert.ToInt32(tmp * imgWide);
                        realHigh = Convert.ToInt32(tmp * imgHigh);
                    }
                    if (realHigh > high)
                    {
                        double tmp = Convert.ToDouble(high) / imgHigh; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                        realWide = Convert.ToInt32(tmp * imgWide);
                        realHigh = Convert.ToInt32(tmp * imgHigh);
                    }
                    OfficeEdit.SavePicToPpt(pictureName, flashVars, realHigh, realWide, top, left);
                }
                else//word
                {
                    int realWide = imgWide;
                    int realHigh = imgHigh;
                    int rightIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                    int leftIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                    if (imgWide > (wide - rightIndex - leftIndex))//将flash设置的比word的大小还大，执行
                    {
                        double tmp = Convert.ToDouble(wide - rightIndex - leftIndex) / Convert.ToDouble(imgWide);//将flash的大小等比例设置为word文档的大小
                        realWide = Convert.ToInt32(tmp * imgWide);
                        realHigh = Convert.ToInt32(tmp * imgHigh);
                    }
                    // A picture converted from flash is placed at 0,0 in Word, whatever offsets
                    // were computed above.
                    if (isTooledit && compositeType.Equals("flashtoimage"))//图片由flash转得，默认在word中的偏移值为0
                    {
                        top = 0;
                        left = 0;
                    }
                    OfficeEdit.SavePicToWord(pictureName, flashVars, realHigh, realWide, top, left);
                }
            }
            else if (toolType == "flashandimage")
            {
                InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 资源为模板生成类型，直接插入带数据的图片，可在编辑");
                // Templates produce a png instead of a jpg; unlike the image branch, the temporary
                // file is deleted after insertion.
                string pictureName = getPictureFilePng(base64Str);
                Image picTleanUp = Image.FromStream(new MemoryStream(File.ReadAllBytes(pictureName)));
                int imgWide = picTleanUp.Width;
                int imgHigh = picTleanUp.Height;
                picTleanUp.Dispose();
                if (Globals.ThisAddIn.Owner == 1)//ppt
                {
                    int realWide = imgWide;
                    int realHigh = imgHigh;
                    if (imgWide > wide)
                    {
                        double tmp = Convert.ToDouble(wide) / imgWide; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                        realWide = Convert.ToInt32(tmp * imgWide);
                        realHigh = Convert.ToInt32(tmp * imgHigh);
                    }
                    if (realHigh > high)
                    {
                        double tmp = Convert.ToDouble(high) / imgHigh; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                        realWide = Convert.ToInt32(tmp * imgWide);
                        realHigh = Convert.ToInt32(tmp * imgHigh);
                    }
                    // A re-edited imagetoimage result keeps the flash size from the XML instead of
                    // the fitted picture size.
                    if (isTooledit && compositeType.Equals("imagetoimage"))
                    {
                        realWide = flashWidth;
                        realHigh = flashHeight;
                    }
                    OfficeEdit.SavePicToPpt(pictureName, flashVars, realHigh, realWide, top, left);
                }
                else//word
                {
                    int realWide = imgWide;
                    int realHigh = imgHigh;
                    int rightIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                    int leftIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                    if (imgWide > (wide - rightIndex - leftIndex))//将flash设置的比word的大小还大，执行
                    {
                        double tmp = Convert.ToDouble(wide - rightIndex - leftIndex) / imgWide;//将flash的大小等比例设置为word文档的大小
                        realWide = Convert.ToInt32(tmp * imgWide);
                        realHigh = Convert.ToInt32(tmp * imgHigh);
                    }
                    if (isTooledit && compositeType.Equals("imagetoimage"))
                    {
                        realWide = flashWidth;
                        realHigh = flashHeight;
                    }
                    OfficeEdit.SavePicToWord(pictureName, flashVars, realHigh, realWide, top, left);
                }
                if (File.Exists(pictureName))
                {
                    FileInfo file = new FileInfo(pictureName);
                    DirectoryInfo dir = file.Directory;
                    file.Delete();
                }

                InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 模板图片资源插入完毕");
            }
            else
            {
                InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 资源为工具生成swf类型");
                // The tool file itself is embedded, with the variables passed after the
                // "FlashVars:" prefix, so the embedded object gets the edited data.
                string progid = "D27CDB6E-AE6D-11cf-96B8-444553540000";
                if (Globals.ThisAddIn.Owner == 1)//ppt
                {
                    int realWide = flashWidth;
                    int realHigh = flashHeight;
                    if (flashWidth > wide)
                    {
                        double tmp = Convert.ToDouble(wide) / flashWidth; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                        realWide = Convert.ToInt32(tmp * flashWidth);
                        realHigh = Convert.ToInt32(tmp * flashHeight);
                    }
                    if (realHigh > high)
                    {
                        double tmp = Convert.ToDouble(high) / flashHeight; //    1/8=0.125                    获取一个缩放比率，将宽高会给office中共同的比例
                        realWide = Convert.ToInt32(tmp * flashWidth);
                        realHigh = Convert.ToInt32(tmp * flashHeight);
                    }
                    OfficeEdit.addObject(progid, "Movie", flashToolName, "FlashVars:" + flashVars, realWide, realHigh, false, "dws", top, left);
                }
                else//word
                {
                    int realWide = flashWidth;
                    int realHigh = flashHeight;
                    int rightIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                    int leftIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                    int topIndex = (int)Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                    //flashWidth可能少于0            >                                    某些可能小于0
                    if (flashWidth > wide - rightIndex - leftIndex)//将flash设置的比word的大小还大，执行
                    {
                        double tmp = Convert.ToDouble(wide - rightIndex - leftIndex) / Convert.ToDouble(flashWidth);//将flash的大小等比例设置为word文档的大小
                        realWide = Convert.ToInt32(tmp * flashWidth);
                        realHigh = Convert.ToInt32(tmp * flashHeight);
                    }
                    // A re-edited flashtoflash keeps the editor's size and position; every other
                    // case is placed at the top and left margins.
                    if (isTooledit && compositeType.Equals("flashtoflash"))
                    {
                        realWide = flashWidth;
                        realHigh = flashHeight;
                    }
                    else
                    {
                        top = topIndex;
                        left = leftIndex;
                    }
                    OfficeEdit.addObject(progid, "Movie", flashToolName, "FlashVars:" + flashVars, realWide, realHigh, false, "dws", top, left);
                }
                InfoLog.write("SubjectToolUserControlCache类 pressFlashVars 工具生成的swf资源插入完毕");
            }
        }
       
        // base64字符串解码为二进制数据，将二进制数据生成图片文件并返回图片的绝对路径
        private string getPictureFile(string imgStr)
        {

            string picString = imgStr.Replace(@"\n", "");
            byte[] picByte = Convert.FromBase64String(picString);
            string tempPath = System.Environment.GetEnvironmentVariable("TEMP");
            string picPath = tempPath + @"\" + Guid.NewGuid().ToString() + ".jpg";
            FileStream pictureFile = new FileStream(picPath, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(pictureFile);
            writer.Write(picByte);
            writer.Flush();
            writer.Close();
            pictureFile.Close();
            return picPath;
        }
        // base64字符串解码为二进制数据，将二进制数据生成图片文件并返回图片的绝对路径
        private string getPictureFilePng(string imgStr)
        {

            string picString = imgStr.Replace(@"\n", "");
            byte[] picByte = Convert.FromBase64String(picString);
            string tempPath = System.Environment.GetEnvironmentVariable("TEMP");
            string picPath = tempPath + @"\" + Guid.NewGuid().ToString() + ".png";
            FileStream pictureFile = new FileStream(picPath, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(pictureFile);
            writer.Write(picByte);
            writer.Flush();
            writer.Close();
            pictureFile.Close();
            return picPath;
        }
        /// <summary>
        /// Fetches the tool bound to a case from the server and downloads it under
        /// materialPath\&lt;first two characters of file_id&gt;\&lt;file_id&gt;.&lt;format&gt;,
        /// reporting to this control's status strip. A null res_info throws inside the try and is
        /// logged.
        /// </summary>
        private void DownTools(string case_id)
        {
            Toolres_List toolRes = SolroRa.Interface.GetWebMessage.ToolRes_List(case_id);
            if (toolRes != null)
            {
                try
                {
                    string downUrl = toolRes.res_info.for_urlencoder_url;
                    string file_id = toolRes.res_info.file_id;
                    string pathTmp = file_id.Substring(0, 2);//此路径中间目录是ID取的前2位，为了避免单目录下下载正在使用资源影响其他使用者
                    string saveFileName = RibbonMain.materialPath + @"\" + pathTmp + @"\" + file_id + "." + toolRes.res_info.resource_format;
                    DSUtillity httpdownfile = new DSUtillity();
                    httpdownfile.httpDownFile(downUrl, saveFileName, this.toolStripProgressBar1, this.toolStripStatusLabel1);
                    //更新UI界面强制重绘
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message);
                }
            }
        }
        #endregion 

        #region 换页

        /// <summary>
        /// 获得记录数据
        /// </summary>
        private void BindDataWithPage1(int Index1)
        {
            CurrentPage1 = Index1;//当前页设置为给定的数据
            SetBtnEnabled();
        }

        /// <summary>
        /// 点击首页
        /// </summary>
        private void MoveFirst_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();

                    IsClick = false;
                    CurrentPage1 = 1;
                    SetBtnEnabled();
                    labCurrentPage.Text = "1";
                    GetResource("1", listView1);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Steps back one page but never below 1: page 1 gives 0, which is clamped to 1.
        /// </summary>
        private void MovePrevious_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();

                    IsClick = false;
                    int a = CurrentPage1;
                    try
                    {
                        int i = Convert.ToInt32(a) - 1;
                        if (i <= 0)
                        {
                            i = 1;
                        }
                        CurrentPage1 = i;
                        SetBtnEnabled();
                        if (CurrentPage1 >= 1)
                        {
                            labCurrentPage.Text = CurrentPage1.ToString();
                        }
                        else
                        {
                            labCurrentPage.Text = "1";
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Steps forward but never past RecordCount1: with 3 pages, page 3 gives 4, which is
        /// clamped to 3. With zero pages the result is 0, but SetBtnEnabled keeps Next disabled in
        /// that case.
        /// </summary>
        private void MoveNext_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();

                    IsClick = false;
                    int a = CurrentPage1;
                    try
                    {
                        int i = Convert.ToInt32(a) + 1;
                        if (i >= this.RecordCount1)
                        {
                            i = this.RecordCount1;
                        }
                        CurrentPage1 = i;
                        SetBtnEnabled();
                        if (CurrentPage1 <= RecordCount1)
                        {
                            labCurrentPage.Text = CurrentPage1.ToString();
                        }
                        else
                        {
                            labCurrentPage.Text = RecordCount1.ToString();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Jumps to RecordCount1, the total page count from the last GetResource.
        /// </summary>
        private void MoveLast_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();

                    IsClick = false;
                    CurrentPage1 = RecordCount1;
                    SetBtnEnabled();
                    labCurrentPage.Text = RecordCount1.ToString();
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Parses the typed page: empty or "0" means 1, and a larger number is clamped to the last
        /// page, so "9" with 5 pages shows page 5. Text that cannot be converted throws; the catch
        /// logs it and releases the guard.
        /// </summary>
        private void gotoButton_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();

                    IsClick = false;
                    string strIndex = gotoTextBox.Text;
                    int Index1 = CurrentPage1;
                    if (string.IsNullOrEmpty(strIndex) || strIndex == "0")
                    {
                        Index1 = 1;
                        labCurrentPage.Text = "1";
                    }
                    else
                    {
                        Index1 = Convert.ToInt32(strIndex);
                        if (Index1 > RecordCount1)
                        {
                            Index1 = RecordCount1;
                        }
                    }
                    SetBtnEnabled();
                    CurrentPage1 = Index1;
                    labCurrentPage.Text = CurrentPage1.ToString();
                    gotoTextBox.Text = labCurrentPage.Text;
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Enter in the page box acts like the goto button; the handler does not read its
        /// arguments.
        /// </summary>
        private void gotoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                gotoButton_Click(null, null);
            }
        }

        /// <summary>
        /// The regex admits digits and underscore; character code 8 (backspace) is always let
        /// through so the box stays editable.
        /// </summary>
        private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            //只允许数字键和退格键
            string regstring = "^[0-9_]*$";//定义正则表达式
            e.Handled = !Regex.IsMatch(e.KeyChar.ToString(), regstring);
            if ((byte)e.KeyChar == 8)//如果按下了退格键,忽略正则表达式的规则
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// 控制导航栏按钮的可用性
        /// </summary>
        public void SetBtnEnabled()
        {
            labTotlaPage.Text = "/ " + RecordCount1.ToString();
            labCurrentPage.Text = CurrentPage1.ToString();
            if (RecordCount1 == 0 || RecordCount1 == 1)
            {
                MoveFirst.Enabled = false;
                MovePrevious.Enabled = false;
                MoveNext.Enabled = false;
                MoveLast.Enabled = false;
            }
            else
            {
                if (CurrentPage1 == 1)
                {
                    MoveFirst.Enabled = false;
                    MovePrevious.Enabled = false;
                    MoveNext.Enabled = true;
                    MoveLast.Enabled = true;
                }
                else if (CurrentPage1 > 1 && CurrentPage1 < RecordCount1)
                {
                    MoveFirst.Enabled = true;
                    MovePrevious.Enabled = true;
                    MoveNext.Enabled = true;
                    MoveLast.Enabled = true;
                }
                else if (CurrentPage1 == RecordCount1)
                {
                    MoveFirst.Enabled = true;
                    MovePrevious.Enabled = true;
                    MoveNext.Enabled = false;
                    MoveLast.Enabled = false;
                }
            }
        }
        #endregion

        #region UI事件
        /// <summary>
        /// 改变面板大小时改变加载条大小，使其铺满面板
        /// </summary>
        private void PageUserControl_SizeChanged(object sender, EventArgs e)
        {
            toolStripProgressBar1.Width = this.Width - (70);
        }

        #endregion

        #region 组件设计器生成的代码
        /// <summary>
        /// Container for components that need disposing, such as imageList2, toolTip1 and
        /// bindingNavigator1; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.BindingNavigator bindingNavigator1;
        private System.Windows.Forms.ToolStripLabel labTotlaPage;
        private System.Windows.Forms.ToolStripButton gotoButton;
        private System.Windows.Forms.ToolStripButton MoveFirst;
        private System.Windows.Forms.ToolStripButton MovePrevious;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel labCurrentPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton MoveNext;
        private System.Windows.Forms.ToolStripButton MoveLast;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripTextBox gotoTextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private SolroRa.Interfaces.DSTreeView treeView1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private SolroRa.Model.MyItemXpanelList myItemXpanelList1;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. A split container holds content on top and the status strip
        /// below, with Panel2 fixed and at least 22 high. panel1 (the band list) and tabControl1
        /// both fill the top, and ProcInitPage shows only one of them. Tab 1 holds the tree and tab
        /// 2 a 34/100%/28 table of breadcrumb, list and pager. The navigator's Move items are these
        /// buttons, and each is wired to its own handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubjectToolUserControlCache));
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.myItemXpanelList1 = new SolroRa.Model.MyItemXpanelList(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.treeView1 = new SolroRa.Interfaces.DSTreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.bindingNavigator1 = new System.Windows.Forms.BindingNavigator(this.components);
            this.labTotlaPage = new System.Windows.Forms.ToolStripLabel();
            this.MoveFirst = new System.Windows.Forms.ToolStripButton();
            this.MovePrevious = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.labCurrentPage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MoveNext = new System.Windows.Forms.ToolStripButton();
            this.MoveLast = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.gotoTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.gotoButton = new System.Windows.Forms.ToolStripButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).BeginInit();
            this.bindingNavigator1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.Images.AddRange(new System.Drawing.Image[] { global::SolroRa.Properties.Resources.empty, global::SolroRa.Properties.Resources.empty, global::SolroRa.Properties.Resources.empty }); // the designer's image stream (close/file/open) is not in the project
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "close.png");
            this.imageList2.Images.SetKeyName(1, "file.png");
            this.imageList2.Images.SetKeyName(2, "open.png");
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.EnableAutoDragDrop = true;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(290, 399);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.statusStrip1);
            this.splitContainer1.Panel2MinSize = 22;
            this.splitContainer1.Size = new System.Drawing.Size(357, 668);
            this.splitContainer1.SplitterDistance = 642;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.myItemXpanelList1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(357, 642);
            this.panel1.TabIndex = 1;
            // 
            // myItemXpanelList1
            // 
            this.myItemXpanelList1.CaptionHeight = 18;
            this.myItemXpanelList1.CaptionStyle = WindowsListViewXpanelList.CaptionStyle.Flat;
            this.myItemXpanelList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myItemXpanelList1.GradientBackground = System.Drawing.Color.Empty;
            this.myItemXpanelList1.Location = new System.Drawing.Point(0, 0);
            this.myItemXpanelList1.Name = "myItemXpanelList1";
            this.myItemXpanelList1.PanelColors = null;
            this.myItemXpanelList1.PanelStyle = WindowsListViewXpanelList.PanelStyle.Office2007;
            this.myItemXpanelList1.ParentBand = null;
            this.myItemXpanelList1.ShowBorder = false;
            this.myItemXpanelList1.Size = new System.Drawing.Size(357, 642);
            this.myItemXpanelList1.TabIndex = 0;
            this.myItemXpanelList1.Text = "myItemXpanelList1";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabControl1.ItemSize = new System.Drawing.Size(60, 23);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(357, 642);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tabPage1.Controls.Add(this.tableLayoutPanel2);
            this.tabPage1.Cursor = System.Windows.Forms.Cursors.Default;
            this.tabPage1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage1.Location = new System.Drawing.Point(4, 27);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(349, 611);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "目录";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.treeView1, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 602F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(343, 605);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList2;
            this.treeView1.Location = new System.Drawing.Point(0, 3);
            this.treeView1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(343, 602);
            this.treeView1.TabIndex = 1;
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
            this.treeView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDoubleClick);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tabPage2.Controls.Add(this.tableLayoutPanel1);
            this.tabPage2.Cursor = System.Windows.Forms.Cursors.Default;
            this.tabPage2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage2.Location = new System.Drawing.Point(4, 27);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(349, 611);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "资源";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.listView1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.bindingNavigator1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(349, 611);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listView1.Location = new System.Drawing.Point(0, 34);
            this.listView1.Margin = new System.Windows.Forms.Padding(0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(349, 549);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView2_MouseDoubleClick);
            // 
            // bindingNavigator1
            // 
            this.bindingNavigator1.AddNewItem = null;
            this.bindingNavigator1.CountItem = this.labTotlaPage;
            this.bindingNavigator1.CountItemFormat = "/ 0";
            this.bindingNavigator1.DeleteItem = null;
            this.bindingNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bindingNavigator1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MoveFirst,
            this.MovePrevious,
            this.toolStripSeparator1,
            this.labCurrentPage,
            this.labTotlaPage,
            this.toolStripSeparator2,
            this.MoveNext,
            this.MoveLast,
            this.toolStripSeparator3,
            this.gotoTextBox,
            this.gotoButton});
            this.bindingNavigator1.Location = new System.Drawing.Point(0, 583);
            this.bindingNavigator1.MoveFirstItem = this.MoveFirst;
            this.bindingNavigator1.MoveLastItem = this.MoveLast;
            this.bindingNavigator1.MoveNextItem = this.MoveNext;
            this.bindingNavigator1.MovePreviousItem = this.MovePrevious;
            this.bindingNavigator1.Name = "bindingNavigator1";
            this.bindingNavigator1.PositionItem = null;
            this.bindingNavigator1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.bindingNavigator1.Size = new System.Drawing.Size(349, 28);
            this.bindingNavigator1.TabIndex = 4;
            this.bindingNavigator1.Text = "bindingNavigator1";
            // 
            // labTotlaPage
            // 
            this.labTotlaPage.Name = "labTotlaPage";
            this.labTotlaPage.Size = new System.Drawing.Size(24, 25);
            this.labTotlaPage.Text = "/ 0";
            this.labTotlaPage.ToolTipText = "总项数";
            // 
            // MoveFirst
            // 
            this.MoveFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveFirst.Image = ((System.Drawing.Image)(resources.GetObject("MoveFirst.Image")));
            this.MoveFirst.Name = "MoveFirst";
            this.MoveFirst.RightToLeftAutoMirrorImage = true;
            this.MoveFirst.Size = new System.Drawing.Size(23, 25);
            this.MoveFirst.Text = "移到第一条记录";
            this.MoveFirst.Click += new System.EventHandler(this.MoveFirst_Click);
            // 
            // MovePrevious
            // 
            this.MovePrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MovePrevious.Image = ((System.Drawing.Image)(resources.GetObject("MovePrevious.Image")));
            this.MovePrevious.Name = "MovePrevious";
            this.MovePrevious.RightToLeftAutoMirrorImage = true;
            this.MovePrevious.Size = new System.Drawing.Size(23, 25);
            this.MovePrevious.Text = "移到上一条记录";
            this.MovePrevious.Click += new System.EventHandler(this.MovePrevious_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
            // 
            // labCurrentPage
            // 
            this.labCurrentPage.Name = "labCurrentPage";
            this.labCurrentPage.Size = new System.Drawing.Size(15, 25);
            this.labCurrentPage.Text = "0";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 28);
            // 
            // MoveNext
            // 
            this.MoveNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveNext.Image = ((System.Drawing.Image)(resources.GetObject("MoveNext.Image")));
            this.MoveNext.Name = "MoveNext";
            this.MoveNext.RightToLeftAutoMirrorImage = true;
            this.MoveNext.Size = new System.Drawing.Size(23, 25);
            this.MoveNext.Text = "移到下一条记录";
            this.MoveNext.Click += new System.EventHandler(this.MoveNext_Click);
            // 
            // MoveLast
            // 
            this.MoveLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveLast.Image = ((System.Drawing.Image)(resources.GetObject("MoveLast.Image")));
            this.MoveLast.Name = "MoveLast";
            this.MoveLast.RightToLeftAutoMirrorImage = true;
            this.MoveLast.Size = new System.Drawing.Size(23, 25);
            this.MoveLast.Text = "移到最后一条记录";
            this.MoveLast.Click += new System.EventHandler(this.MoveLast_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 28);
            // 
            // gotoTextBox
            // 
            this.gotoTextBox.Name = "gotoTextBox";
            this.gotoTextBox.Size = new System.Drawing.Size(50, 28);
            this.gotoTextBox.Text = "1";
            this.gotoTextBox.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.gotoTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gotoTextBox_KeyDown);
            this.gotoTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBox1_KeyPress);
            // 
            // gotoButton
            // 
            this.gotoButton.AutoSize = false;
            this.gotoButton.BackColor = System.Drawing.Color.LightGray;
            this.gotoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.gotoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.gotoButton.Name = "gotoButton";
            this.gotoButton.Size = new System.Drawing.Size(45, 25);
            this.gotoButton.Text = "跳转";
            this.gotoButton.Click += new System.EventHandler(this.gotoButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(343, 28);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(357, 25);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(56, 20);
            this.toolStripStatusLabel1.Text = "已下载：";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.AutoSize = false;
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(265, 19);
            // 
            // SubjectToolUserControlCache
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "SubjectToolUserControlCache";
            this.Size = new System.Drawing.Size(357, 668);
            this.SizeChanged += new System.EventHandler(this.PageUserControl_SizeChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).EndInit();
            this.bindingNavigator1.ResumeLayout(false);
            this.bindingNavigator1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        
    }
}
