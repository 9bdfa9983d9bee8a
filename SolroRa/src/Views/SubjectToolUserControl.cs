/*
 * Provides an Office task-pane control for browsing subject tool categories and inserting their
 * resources into the active PowerPoint or Word document. ProcInitPage resolves semester and
 * subject from a ribbon name, then shows either a lazily loaded tree with a paged resource tab or
 * an accordion of bands built by CreatePanel. GetResource fetches a page, and
 * AddResourceToListView fills a ListView from cached thumbnails, queuing the rest on a
 * SmartThreadPool group whose callbacks return to the UI thread through delegate fields. A
 * double-click queues DownLoadFile on a second group, which passes the file to useResource; editor
 * output comes back through pressFlashVars.
 */
using Amib.Threading;
using SolroRa.Controls;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Model;
using SolroRa.SqlLiteUtil;
using SolroRa.Utils;
using SolroRa.Utillity;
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
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace SolroRa.Views
{
    /// <summary>
    /// Most members run on the UI thread. WorkerInstallProc and ThreadDownFile run on pool threads,
    /// and so does everything they call. Most UI updates made from those paths go through the
    /// delegate fields below, whose target methods marshal themselves back to the UI thread.
    /// </summary>
    public class SubjectToolUserControl : UserControl
    {
        /// <summary>
        /// The delegate types below are the signatures used to hop from pool threads back to the UI
        /// thread. Each target method checks InvokeRequired. When it is true, the method calls
        /// Invoke with a new instance of its own delegate type, so the second call runs on the UI
        /// thread and does the actual work.
        /// </summary>
        public delegate void ChangeAllPicAndPro(ThumbObjectList thumbObjectList);

        public delegate void ChangePro(int maxValue, int currentValue, ToolStripProgressBar prog);

        public delegate bool DeleInitPage(string subject, string structure_name, string name);

        private delegate bool FileDialogDelFun(string fileter, string path, string title);

        public delegate void GetThumbnail(ThumbObjectList thumbList);

        private delegate void SetEnableUserControl(bool flag);

        private delegate void ShowMsg(string path);

        /// <summary>
        /// Re-entry guard for the paging buttons. Each handler calls Application.DoEvents and a
        /// network fetch while this is false, so a second click dispatched during that time is
        /// ignored instead of starting another load.
        /// </summary>
        private bool IsClick = true;
        /// <summary>
        /// The 1-based page shown in listView1 on the resource tab. The band lists created by
        /// CreatePanel keep their own page on their NewBindingNavigator instead.
        /// </summary>
        private int CurrentPage1 = 1;

        /// <summary>
        /// Structure ID that GetResource queries. Tree clicks, tree expansion, breadcrumb links and
        /// band expansion all overwrite it, so tree mode and band mode share it.
        /// </summary>
        private string _currentTreeNodeID = string.Empty;

        /// <summary>
        /// ID last loaded into listView1. tabControl1_SelectedIndexChanged compares it with
        /// _currentTreeNodeID and only refetches when the two differ.
        /// </summary>
        private string _TreeNodeID = string.Empty;

        private IContainer components;

        private SplitContainer splitContainer1;

        public Panel panel1;

        private StatusStrip statusStrip1;

        private ToolStripStatusLabel toolStripStatusLabel1;

        private ToolStripProgressBar toolStripProgressBar1;

        private TabControl tabControl1;

        private TabPage tabPage1;

        private TabPage tabPage2;

        private ToolTip toolTip1;

        private RichTextBox richTextBox1;

        private ImageList imageList2;

        private TableLayoutPanel tableLayoutPanel1;

        private ListView listView1;

        private TableLayoutPanel tableLayoutPanel2;

        private FlowLayoutPanel flowLayoutPanel1;

        private BindingNavigator bindingNavigator1;

        private ToolStripLabel labTotlaPage;

        private ToolStripButton gotoButton;

        private ToolStripButton MoveFirst;

        private ToolStripButton MovePrevious;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripLabel labCurrentPage;

        private ToolStripSeparator toolStripSeparator2;

        private ToolStripButton MoveNext;

        private ToolStripButton MoveLast;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripTextBox gotoTextBox;

        private SolroRa.Interfaces.DSTreeView treeView1;

        private SolroRa.Model.MyItemXpanelList myItemXpanelList1;

        private SetEnableUserControl setEnableUC;

        private ShowMsg showMsg;

        /// <summary>
        /// Public so other classes can report progress on the UI thread. The parameterless
        /// constructor assigns it to ChangeCurrentProgressBar.
        /// </summary>
        public ChangePro changePro;

        private ChangeAllPicAndPro changeAllPicAndPro;

        private GetThumbnail Getpicture;

        /// <summary>
        /// Entry point that callers use to load the control; the parameterless constructor assigns
        /// it to ProcInitPage. Its arguments are a structure id, a fallback structure name, and the
        /// ribbon name whose first four characters carry the semester and subject.
        /// </summary>
        public DeleInitPage InitPage;

        private FileDialogDelFun fileDialogDel;

        /// <summary>
        /// Replaced with a new ResourceData on every WorkerInstallProc call. After thumbnails load,
        /// it holds whichever worker's instance was assigned last.
        /// </summary>
        public ResourceData resData = new ResourceData();

        private Image pic;

        /// <summary>
        /// Scheme used for every resource query. ProcInitPage sets it to the first entry of
        /// ThisAddIn.lstSchemes, and GetResource fetches nothing while it is null.
        /// </summary>
        private Scheme _currentScheme;

        /// <summary>
        /// Total page count for listView1, taken from totalPage rather than a record count. The
        /// paging handlers clamp to it, and SetBtnEnabled derives the button states from it.
        /// </summary>
        private int RecordCount1 = 0;

        /// <summary>
        /// Total pixel width of the breadcrumb labels and separators added by AddLinkLable. It is
        /// reset to 0 on every rebuild.
        /// </summary>
        private int LinkLength;

        /// <summary>
        /// Tree node currently highlighted in LightSkyBlue. Handlers repaint the previous node
        /// white before replacing it. The expand and breadcrumb handlers dereference it without a
        /// null check, so it must already be set; ProcInitPage sets it in tree mode.
        /// </summary>
        private TreeNode tn;

        private XmlMsg _getMessage;

        private CalteDex calteDex;

        /// <summary>
        /// ResourceData used for file downloads. DownLoadFile copies the double-click's busy flag
        /// into its proFlag before each download.
        /// </summary>
        public ResourceData util11 = new ResourceData();

        public SqlLiteUtil.BLL sqllite_bll = new SqlLiteUtil.BLL();

        private bool isRealFile = false;

        /// <summary>
        /// Band header images: imageadd marks collapsed bands and imagedel marks the expanded one.
        /// ProcInitPage loads all three from resources, so CreatePanel must not run before it.
        /// </summary>
        private Image imageadd;

        private Image imagedel;

        private Image imagedi;

        private CustomTaskPane mainTaskPane;

        private CustomTaskPane secondTaskPane;

        private CustomTaskPane threeTaskPane;

        /// <summary>
        /// Pool created by InitialWorkItemCallBack. Both work groups below draw their threads from
        /// it, at most 10 at once.
        /// </summary>
        private SmartThreadPool _smartThreadPool;

        /// <summary>
        /// Thumbnail-loading group. AddResourceToListView cancels it before each refill.
        /// listView2_MouseDoubleClick treats it as busy while it is not idle.
        /// </summary>
        public IWorkItemsGroup _groupItemsWork;

        /// <summary>
        /// Download group. listView2_MouseDoubleClick only queues into it while it is idle, so this
        /// control runs at most one download at a time.
        /// </summary>
        public IWorkItemsGroup _groupDownResWork;

        /// <summary>
        /// Callback queued once per distinct thumbnail id; it points at WorkerInstallProc.
        /// </summary>
        public WorkItemCallback _cbWorkerInstallProc;

        /// <summary>
        /// Editor process started by loadEditTool. Because the field is static, all instances of
        /// the control share it and each launch overwrites it.
        /// </summary>
        public static Process proc;

        /// <summary>
        /// Path of the tool file that pressFlashVars embeds as the Flash object's source; its file
        /// name also becomes the id= value in the flash variables. loadEditTool sets it to the
        /// edited file, and useResource's template branch sets it to a .dws path under
        /// RibbonMain.materialPath.
        /// </summary>
        private string flashToolName = string.Empty;

        /// <summary>
        /// Disposes the designer container, which owns imageList2, toolTip1, myItemXpanelList1 and
        /// bindingNavigator1. The base class disposes the child controls through the Controls tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. The upper split panel stacks panel1 (the band accordion) and
        /// the initially hidden tabControl1 in the same fill area, and ProcInitPage decides which
        /// to show. The lower panel has a 22 px minimum and a fixed splitter and holds the status
        /// strip with the progress bar. Tab one holds the tree. Tab two holds a three-row table:
        /// breadcrumb (34 px), list (fill) and paging strip (28 px). The BindingNavigator gets no
        /// BindingSource and no PositionItem, so the click handlers below keep all page state by
        /// hand.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::SolroRa.Views.SubjectToolUserControl));
            this.imageList2 = new global::System.Windows.Forms.ImageList(this.components);
            this.richTextBox1 = new global::System.Windows.Forms.RichTextBox();
            this.toolTip1 = new global::System.Windows.Forms.ToolTip(this.components);
            this.splitContainer1 = new global::System.Windows.Forms.SplitContainer();
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.myItemXpanelList1 = new global::SolroRa.Model.MyItemXpanelList(this.components);
            this.tabControl1 = new global::System.Windows.Forms.TabControl();
            this.tabPage1 = new global::System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new global::System.Windows.Forms.TableLayoutPanel();
            this.treeView1 = new global::SolroRa.Interfaces.DSTreeView();
            this.tabPage2 = new global::System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
            this.listView1 = new global::System.Windows.Forms.ListView();
            this.bindingNavigator1 = new global::System.Windows.Forms.BindingNavigator(this.components);
            this.labTotlaPage = new global::System.Windows.Forms.ToolStripLabel();
            this.MoveFirst = new global::System.Windows.Forms.ToolStripButton();
            this.MovePrevious = new global::System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new global::System.Windows.Forms.ToolStripSeparator();
            this.labCurrentPage = new global::System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new global::System.Windows.Forms.ToolStripSeparator();
            this.MoveNext = new global::System.Windows.Forms.ToolStripButton();
            this.MoveLast = new global::System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new global::System.Windows.Forms.ToolStripSeparator();
            this.gotoTextBox = new global::System.Windows.Forms.ToolStripTextBox();
            this.gotoButton = new global::System.Windows.Forms.ToolStripButton();
            this.flowLayoutPanel1 = new global::System.Windows.Forms.FlowLayoutPanel();
            this.statusStrip1 = new global::System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new global::System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new global::System.Windows.Forms.ToolStripProgressBar();
            ((global::System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.bindingNavigator1.BeginInit();
            this.bindingNavigator1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            base.SuspendLayout();
            //
            // imageList2
            //
            this.imageList2.Images.AddRange(new global::System.Drawing.Image[] { global::SolroRa.Properties.Resources.empty, global::SolroRa.Properties.Resources.empty, global::SolroRa.Properties.Resources.empty }); // the designer's image stream (close/file/open) is not in the project
            this.imageList2.TransparentColor = global::System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "close.png");
            this.imageList2.Images.SetKeyName(1, "file.png");
            this.imageList2.Images.SetKeyName(2, "open.png");
            //
            // richTextBox1
            //
            this.richTextBox1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.EnableAutoDragDrop = true;
            this.richTextBox1.Location = new global::System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new global::System.Drawing.Size(290, 399);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            //
            // splitContainer1
            //
            this.splitContainer1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = global::System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new global::System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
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
            this.splitContainer1.Size = new global::System.Drawing.Size(357, 668);
            this.splitContainer1.SplitterDistance = 642;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            //
            // panel1
            //
            this.panel1.Controls.Add(this.myItemXpanelList1);
            this.panel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new global::System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new global::System.Drawing.Size(357, 642);
            this.panel1.TabIndex = 1;
            //
            // myItemXpanelList1
            //
            this.myItemXpanelList1.CaptionHeight = 18;
            this.myItemXpanelList1.CaptionStyle = global::WindowsListViewXpanelList.CaptionStyle.RoundedCorners;
            this.myItemXpanelList1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.myItemXpanelList1.GradientBackground = global::System.Drawing.Color.Empty;
            this.myItemXpanelList1.Location = new global::System.Drawing.Point(0, 0);
            this.myItemXpanelList1.Name = "myItemXpanelList1";
            this.myItemXpanelList1.PanelColors = null;
            this.myItemXpanelList1.PanelStyle = global::WindowsListViewXpanelList.PanelStyle.ListViewVS2008;
            this.myItemXpanelList1.ParentBand = null;
            this.myItemXpanelList1.ShowBorder = false;
            this.myItemXpanelList1.Size = new global::System.Drawing.Size(357, 642);
            this.myItemXpanelList1.TabIndex = 0;
            this.myItemXpanelList1.Text = "myItemXpanelList1";
            //
            // tabControl1
            //
            this.tabControl1.Appearance = global::System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Font = new global::System.Drawing.Font("宋体", 9.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabControl1.ItemSize = new global::System.Drawing.Size(60, 23);
            this.tabControl1.Location = new global::System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new global::System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new global::System.Drawing.Size(357, 642);
            this.tabControl1.SizeMode = global::System.Windows.Forms.TabSizeMode.FillToRight;
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Visible = false;
            this.tabControl1.SelectedIndexChanged += new global::System.EventHandler(this.tabControl1_SelectedIndexChanged);
            //
            // tabPage1
            //
            this.tabPage1.BackColor = global::System.Drawing.Color.WhiteSmoke;
            this.tabPage1.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Center;
            this.tabPage1.Controls.Add(this.tableLayoutPanel2);
            this.tabPage1.Cursor = global::System.Windows.Forms.Cursors.Default;
            this.tabPage1.Font = new global::System.Drawing.Font("宋体", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage1.Location = new global::System.Drawing.Point(4, 27);
            this.tabPage1.Margin = new global::System.Windows.Forms.Padding(0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new global::System.Drawing.Size(349, 611);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = " 目录";
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanel2
            //
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.treeView1, 0, 0);
            this.tableLayoutPanel2.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new global::System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new global::System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 608F));
            this.tableLayoutPanel2.Size = new global::System.Drawing.Size(349, 611);
            this.tableLayoutPanel2.TabIndex = 2;
            //
            // treeView1
            //
            this.treeView1.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView1.Cursor = global::System.Windows.Forms.Cursors.Default;
            this.treeView1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Font = new global::System.Drawing.Font("宋体", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList2;
            this.treeView1.Location = new global::System.Drawing.Point(0, 0);
            this.treeView1.Margin = new global::System.Windows.Forms.Padding(0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new global::System.Drawing.Size(349, 611);
            this.treeView1.TabIndex = 1;
            this.treeView1.AfterCollapse += new global::System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.AfterExpand += new global::System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            this.treeView1.MouseClick += new global::System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
            this.treeView1.MouseDoubleClick += new global::System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDoubleClick);
            //
            // tabPage2
            //
            this.tabPage2.BackColor = global::System.Drawing.Color.WhiteSmoke;
            this.tabPage2.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Center;
            this.tabPage2.Controls.Add(this.tableLayoutPanel1);
            this.tabPage2.Cursor = global::System.Windows.Forms.Cursors.Default;
            this.tabPage2.Font = new global::System.Drawing.Font("宋体", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage2.Location = new global::System.Drawing.Point(4, 27);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new global::System.Drawing.Size(349, 608);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = " 资源";
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.BackColor = global::System.Drawing.Color.WhiteSmoke;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.listView1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.bindingNavigator1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new global::System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new global::System.Drawing.Size(349, 608);
            this.tableLayoutPanel1.TabIndex = 0;
            //
            // listView1
            //
            this.listView1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new global::System.Drawing.Font("宋体", 9.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listView1.Location = new global::System.Drawing.Point(0, 34);
            this.listView1.Margin = new global::System.Windows.Forms.Padding(0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new global::System.Drawing.Size(349, 546);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.MouseDoubleClick += new global::System.Windows.Forms.MouseEventHandler(this.listView2_MouseDoubleClick);
            //
            // bindingNavigator1
            //
            this.bindingNavigator1.AddNewItem = null;
            this.bindingNavigator1.CountItem = this.labTotlaPage;
            this.bindingNavigator1.CountItemFormat = "/ 0";
            this.bindingNavigator1.DeleteItem = null;
            this.bindingNavigator1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.bindingNavigator1.GripStyle = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.bindingNavigator1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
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
            this.bindingNavigator1.Location = new global::System.Drawing.Point(0, 580);
            this.bindingNavigator1.MoveFirstItem = this.MoveFirst;
            this.bindingNavigator1.MoveLastItem = this.MoveLast;
            this.bindingNavigator1.MoveNextItem = this.MoveNext;
            this.bindingNavigator1.MovePreviousItem = this.MovePrevious;
            this.bindingNavigator1.Name = "bindingNavigator1";
            this.bindingNavigator1.PositionItem = null;
            this.bindingNavigator1.RenderMode = global::System.Windows.Forms.ToolStripRenderMode.System;
            this.bindingNavigator1.Size = new global::System.Drawing.Size(349, 28);
            this.bindingNavigator1.TabIndex = 4;
            this.bindingNavigator1.Text = "bindingNavigator1";
            //
            // labTotlaPage
            //
            this.labTotlaPage.Name = "labTotlaPage";
            this.labTotlaPage.Size = new global::System.Drawing.Size(24, 25);
            this.labTotlaPage.Text = "/ 0";
            this.labTotlaPage.ToolTipText = "总项数";
            //
            // MoveFirst
            //
            this.MoveFirst.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveFirst.Image = ((global::System.Drawing.Image)(resources.GetObject("MoveFirst.Image")));
            this.MoveFirst.Name = "MoveFirst";
            this.MoveFirst.RightToLeftAutoMirrorImage = true;
            this.MoveFirst.Size = new global::System.Drawing.Size(23, 25);
            this.MoveFirst.Text = "移到第一条记录";
            this.MoveFirst.Click += new global::System.EventHandler(this.MoveFirst_Click);
            //
            // MovePrevious
            //
            this.MovePrevious.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MovePrevious.Image = ((global::System.Drawing.Image)(resources.GetObject("MovePrevious.Image")));
            this.MovePrevious.Name = "MovePrevious";
            this.MovePrevious.RightToLeftAutoMirrorImage = true;
            this.MovePrevious.Size = new global::System.Drawing.Size(23, 25);
            this.MovePrevious.Text = "移到上一条记录";
            this.MovePrevious.Click += new global::System.EventHandler(this.MovePrevious_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new global::System.Drawing.Size(6, 28);
            //
            // labCurrentPage
            //
            this.labCurrentPage.Name = "labCurrentPage";
            this.labCurrentPage.Size = new global::System.Drawing.Size(15, 25);
            this.labCurrentPage.Text = "0";
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new global::System.Drawing.Size(6, 28);
            //
            // MoveNext
            //
            this.MoveNext.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveNext.Image = ((global::System.Drawing.Image)(resources.GetObject("MoveNext.Image")));
            this.MoveNext.Name = "MoveNext";
            this.MoveNext.RightToLeftAutoMirrorImage = true;
            this.MoveNext.Size = new global::System.Drawing.Size(23, 25);
            this.MoveNext.Text = "移到下一条记录";
            this.MoveNext.Click += new global::System.EventHandler(this.MoveNext_Click);
            //
            // MoveLast
            //
            this.MoveLast.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveLast.Image = ((global::System.Drawing.Image)(resources.GetObject("MoveLast.Image")));
            this.MoveLast.Name = "MoveLast";
            this.MoveLast.RightToLeftAutoMirrorImage = true;
            this.MoveLast.Size = new global::System.Drawing.Size(23, 25);
            this.MoveLast.Text = "移到最后一条记录";
            this.MoveLast.Click += new global::System.EventHandler(this.MoveLast_Click);
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new global::System.Drawing.Size(6, 28);
            //
            // gotoTextBox
            //
            this.gotoTextBox.Name = "gotoTextBox";
            this.gotoTextBox.Size = new global::System.Drawing.Size(50, 28);
            this.gotoTextBox.Text = "1";
            this.gotoTextBox.TextBoxTextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;
            this.gotoTextBox.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.gotoTextBox_KeyDown);
            this.gotoTextBox.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBox1_KeyPress);
            //
            // gotoButton
            //
            this.gotoButton.AutoSize = false;
            this.gotoButton.BackColor = global::System.Drawing.Color.LightGray;
            this.gotoButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.gotoButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.gotoButton.Name = "gotoButton";
            this.gotoButton.Size = new global::System.Drawing.Size(45, 25);
            this.gotoButton.Text = "跳转";
            this.gotoButton.Click += new global::System.EventHandler(this.gotoButton_Click);
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new global::System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new global::System.Drawing.Size(343, 28);
            this.flowLayoutPanel1.TabIndex = 5;
            //
            // statusStrip1
            //
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.statusStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new global::System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = global::System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip1.Size = new global::System.Drawing.Size(357, 25);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            //
            // toolStripStatusLabel1
            //
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new global::System.Drawing.Size(68, 20);
            this.toolStripStatusLabel1.Text = "下载进度：";
            //
            // toolStripProgressBar1
            //
            this.toolStripProgressBar1.AutoSize = false;
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new global::System.Drawing.Size(260, 19);
            this.toolStripProgressBar1.Style = global::System.Windows.Forms.ProgressBarStyle.Continuous;
            //
            // SubjectToolUserControl
            //
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.Font = new global::System.Drawing.Font("宋体", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "SubjectToolUserControl";
            this.Size = new global::System.Drawing.Size(357, 668);
            this.SizeChanged += new global::System.EventHandler(this.PageUserControl_SizeChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.bindingNavigator1.EndInit();
            this.bindingNavigator1.ResumeLayout(false);
            this.bindingNavigator1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Image indexes follow the keys set on imageList2: 0 (close.png) for collapsed nodes, 1
        /// (file.png) for leaves as set by InitTreeView, and 2 (open.png) for expanded nodes.
        /// </summary>
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
        }

        /// <summary>
        /// Loads children lazily. InitTreeView gives every parent node one dummy child so it can
        /// expand, and this handler replaces that dummy with the real children fetched for the
        /// node's ID. FindTreeNodeID, FindTreeNodeName and LastLoginTreeNode all call Expand, so
        /// they trigger this load too. That is how they can walk several levels deep in a single
        /// call.
        /// </summary>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 2;
            e.Node.SelectedImageIndex = 2;
            DSTreeView dSTreeView = (DSTreeView)sender;
            CalteDex calteDex = (CalteDex)e.Node.Tag;
            bool _update = true;
            // Nothing is fetched before a scheme is chosen, or for a node without a CalteDex Tag,
            // such as the dummy child.
            if (_currentScheme != null && calteDex != null && !string.IsNullOrEmpty(calteDex.ID))
            {
                // InitTreeView locates the parent through nodes[0].ParentID rather than e.Node, so
                // the server's ParentID must equal the expanded node's ID. If the list is empty,
                // nothing changes and the dummy child stays.
                List<CalteDex> nodes = Globals.ThisAddIn.dataInterface.GetStructures(_currentScheme, calteDex.ID);
                InitTreeView(treeView1, nodes, _update);
                if (e.Node.Nodes != null)
                {
                    // Moves the highlight to the expanded node and makes it the current category,
                    // so expanding a node also changes what the resource tab will load. tn must
                    // already be non-null here.
                    tn.BackColor = Color.White;
                    tn = e.Node;
                    tn.Checked = true;
                    tn.BackColor = Color.LightSkyBlue;
                    dSTreeView.SelectedNode = tn;
                    this.calteDex = (CalteDex)tn.Tag;
                    // Stores the node's full path (node texts joined by the tree's path separator)
                    // in the shared ThisAddIn.xmlTree.
                    ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                    _currentTreeNodeID = this.calteDex.ID;
                }
            }
        }

        /// <summary>
        /// Restores the checked node from ThisAddIn.lastLogin.xdkm_list. If element 6 equals "1",
        /// only the root is checked. Otherwise element 7 is a comma-separated ID path read from its
        /// end toward index 0, and element 5 is the ID of the child to check under the node whose
        /// ID is element 0.
        /// </summary>
        private void LastLoginTreeNode()
        {
            if (ThisAddIn.lastLogin.xdkm_list[6] == "1")
            {
                treeView1.Nodes[0].Checked = true;
            }
            else if (ThisAddIn.lastLogin != null)
            {
                // Walk example for "A,B,R": level 2 searches the root's children for B, and level
                // 1 searches B's children for A. Once the found node's ID equals element 0 (A),
                // its children are scanned for element 5 and the loop ends. The last element is
                // only tested for being non-empty; the walk always starts from the root node.
                string[] treepath = ThisAddIn.lastLogin.xdkm_list[7].Split(',');
                treeView1.Nodes[0].Expand();
                TreeNode fatherNode = null;
                for (int level = treepath.Length - 1; level > 0; level--)
                {
                    if (treepath[level] != "")
                    {
                        if (fatherNode == null)
                        {
                            fatherNode = treeView1.Nodes[0];
                        }
                        // FindTreeNodeID expands the match, which fires treeView1_AfterExpand and
                        // loads its children before the next level searches them. If no match is
                        // found, fatherNode becomes null and the next level starts again from the
                        // root.
                        fatherNode = FindTreeNodeID(fatherNode, treepath[level - 1]);
                        if (fatherNode != null && ((CalteDex)fatherNode.Tag).ID == treepath[0])
                        {
                            foreach (TreeNode item in fatherNode.Nodes)
                            {
                                if (((CalteDex)item.Tag).ID == ThisAddIn.lastLogin.xdkm_list[5])
                                {
                                    item.Checked = true;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches only the direct children of node and returns the first whose CalteDex ID equals
        /// id exactly, or null. A match that has children (the dummy child counts) is expanded, so
        /// lazy loading runs as a side effect.
        /// </summary>
        private TreeNode FindTreeNodeID(TreeNode node, string id)
        {
            TreeNode tnFind = null;
            foreach (TreeNode item in node.Nodes)
            {
                if (((CalteDex)item.Tag).ID == id)
                {
                    if (item.Nodes.Count > 0)
                    {
                        item.Expand();
                    }
                    tnFind = item;
                    break;
                }
            }
            return tnFind;
        }

        /// <summary>
        /// Same search as FindTreeNodeID, but by CalteDex.Name. Children without a Tag, such as the
        /// dummy child, are skipped.
        /// </summary>
        private TreeNode FindTreeNodeName(TreeNode node, string name)
        {
            TreeNode tnFind = null;
            foreach (TreeNode item in node.Nodes)
            {
                if (item.Tag != null && ((CalteDex)item.Tag).Name == name)
                {
                    if (item.Nodes.Count > 0)
                    {
                        item.Expand();
                    }
                    tnFind = item;
                    break;
                }
            }
            return tnFind;
        }

        /// <summary>
        /// Selects the node reached by a name path s. Step i searches the current node's children
        /// for s[i+1], starting from the root. The walk stops at the first node whose name equals
        /// the last entry, then collapses, checks and highlights it and makes it the current
        /// category. Example: ["Root","Unit1","Lesson2"] finds Unit1 under the root, then Lesson2
        /// under Unit1. Empty entries are skipped, and a failed step leaves fatherNode null, so the
        /// next step restarts from the root.
        /// </summary>
        private void FineNode(string[] s)
        {
            TreeNode fatherNode = null;
            int length = s.Length;
            for (int i = 0; i < length - 1; i++)
            {
                if (s[i] != "")
                {
                    if (fatherNode == null)
                    {
                        fatherNode = treeView1.Nodes[0];
                    }
                    fatherNode = FindTreeNodeName(fatherNode, s[i + 1]);
                    if (fatherNode != null && ((CalteDex)fatherNode.Tag).Name == s[length - 1])
                    {
                        // Collapses the target because FindTreeNodeName expanded it on the way.
                        fatherNode.Collapse(ignoreChildren: false);
                        fatherNode.Checked = true;
                        tn = fatherNode;
                        tn.BackColor = Color.LightSkyBlue;
                        CalteDex dsreetn = (CalteDex)tn.Tag;
                        _currentTreeNodeID = dsreetn.ID;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 递归找树的当前节点
        /// </summary>
        private TreeNode FindParentTreeNode(TreeView tv, string treeNodeParentID)
        {
            // Depth-first search of the whole tree for the node with the given ID; InitTreeView
            // uses it to decide where fetched children go. Returns null for a null tree, an empty
            // ID or an empty tree. Top-level nodes without a Tag are skipped, and the first match
            // in tree order wins.
            if (tv == null || string.IsNullOrEmpty(treeNodeParentID))
            {
                return null;
            }
            if (tv.Nodes.Count == 0)
            {
                return null;
            }
            TreeNode tnFind = null;
            foreach (TreeNode item in tv.Nodes)
            {
                if (item.Tag == null)
                {
                    continue;
                }
                if ((tnFind = FindParentTreeNode(item, treeNodeParentID)) != null)
                {
                    break;
                }
            }
            return tnFind;
        }

        /// <summary>
        /// Recursive step. A node can only match if it has at least one child. Every expandable
        /// node meets this because InitTreeView gives it a dummy child, so leaves are never
        /// returned. IDs are compared ignoring case.
        /// </summary>
        private TreeNode FindParentTreeNode(TreeNode tn, string treeNodeParentID)
        {
            if (tn == null)
            {
                return null;
            }
            if (tn.Nodes == null || tn.Nodes.Count == 0)
            {
                return null;
            }
            if (tn.Tag == null)
            {
                return null;
            }
            CalteDex dstn = (CalteDex)tn.Tag;
            if (string.Compare(dstn.ID, treeNodeParentID, ignoreCase: true) == 0)
            {
                return tn;
            }
            foreach (TreeNode item in tn.Nodes)
            {
                TreeNode tnFind;
                if ((tnFind = FindParentTreeNode(item, treeNodeParentID)) != null)
                {
                    return tnFind;
                }
            }
            return null;
        }

        /// <summary>
        /// 初始化学段目录树
        /// </summary>
        /// <param name="tv">treeView</param>
        /// <param name="nodes">树节点列表</param>
        private bool InitTreeView(TreeView tv, List<CalteDex> nodes, bool update = true)
        {
            // Adds a list of CalteDex entries as tree nodes. If an existing node has the ID in
            // nodes[0].ParentID, that node's children are replaced; this is the lazy-load case.
            // Otherwise the whole tree is cleared and the entries become roots, which is what
            // happens on the first load because an empty tree yields no parent. Only the first
            // entry's ParentID is read, so all entries are assumed to share one parent. Callers
            // ignore the bool result.
            bool result = false;
            if (nodes == null || tv == null || nodes.Count == 0)
            {
                return result;
            }
            TreeNode tnParent = null;
            if (update)
            {
                tnParent = FindParentTreeNode(tv, nodes[0].ParentID);
                if (tnParent != null)
                {
                    tnParent.Nodes.Clear();
                    foreach (CalteDex item in nodes)
                    {
                        TreeNode node = new TreeNode();
                        node.Text = item.Name;
                        node.Tag = item;
                        // IsParent is compared with the exact string "true". Such nodes get a
                        // dummy child so the tree draws an expand button and AfterExpand can load
                        // the real children; all other nodes get leaf image 1.
                        if (item.IsParent == "true")
                        {
                            TreeNode tn = new TreeNode();
                            tn.Text = "没有子节点";
                            node.Nodes.Add(tn);
                        }
                        else
                        {
                            node.ImageIndex = 1;
                            node.SelectedImageIndex = 1;
                        }
                        tnParent.Nodes.Add(node);
                    }
                }
                else
                {
                    tv.Nodes.Clear();
                    foreach (CalteDex item2 in nodes)
                    {
                        TreeNode node2 = new TreeNode();
                        node2.Text = item2.Name;
                        node2.Tag = item2;
                        if (item2.IsParent == "true")
                        {
                            TreeNode tn2 = new TreeNode();
                            tn2.Text = "没有子节点";
                            node2.Nodes.Add(tn2);
                        }
                        else
                        {
                            node2.ImageIndex = 1;
                            node2.SelectedImageIndex = 1;
                        }
                        tv.Nodes.Add(node2);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The setter also configures the pane: it stores the pane's Window in its control's Tag,
        /// sets the width to 340, and docks it left with horizontal docking disallowed. The value
        /// is dereferenced immediately, so null cannot be assigned.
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
                mainTaskPane.Control.Tag = mainTaskPane.Window;
                mainTaskPane.Width = 340;
                mainTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft;
                mainTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }

        /// <summary>
        /// Messages with id 0x0014 are dropped and never reach the base handler; every other
        /// message is processed normally.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0014)
            {
                return;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// CreateParams is read when the window handle is created, so the extended style added here
        /// takes effect from the handle's creation.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 33554432; //Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Works like MainTaskPane, but docks at the bottom with a height of 300 and vertical
        /// docking disallowed.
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
                secondTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoVertical;
            }
        }

        /// <summary>
        /// Works like MainTaskPane, but docks right with a width of 420 and horizontal docking
        /// disallowed.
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
                threeTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }

        /// <summary>
        /// Looks up the semester and subject IDs for a ribbon name and stores them in
        /// ThisAddIn._currentSemester and _currentSubject, which ProcInitPage and useResource read
        /// later. The name must have at least four characters: the first two become the semester
        /// name and the next two the subject name, so "ABCD" gives semester "AB" and subject "CD".
        /// A shorter name throws inside the try and returns false. A failed lookup also returns
        /// false and shows an error box.
        /// </summary>
        public bool RibbonButtonGaveMsg(string name)
        {
            try
            {
                _getMessage = GetWebMessage.FindCurrentID(name);
                if (_getMessage == null)
                {
                    InfoLog.write("使用学科名称获取学段与学科ID信息失败");
                    MessageBox.Show("错误代码GJ001:从服务器获取学段信息、学科信息失败！", "教学工具提示");
                    return false;
                }
                ThisAddIn._currentSemester = new Semester
                {
                    SemesterId = _getMessage.XdID,
                    SemesterName = name.Substring(0, 2)
                };
                ThisAddIn._currentSubject = new Subject
                {
                    SubjectId = _getMessage.XkID,
                    SubjectName = name.Substring(2, 2)
                };
                return true;
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message);
                return false;
            }
        }

        /// <summary>
        /// 教师空间调用
        /// </summary>
        public SubjectToolUserControl(string beike)
        {
            // Only showMsg is assigned. InitializeComponent and the thread-pool setup do not run,
            // so child controls, work groups and the other delegates stay null in instances built
            // this way.
            this.showMsg = new ShowMsg(Show_Msg);
        }

        /// <summary>
        /// 用于设置当前控件的可用状态
        /// </summary>
        /// <param name="a">这个参数无实际用处，只起标识作用</param>
        public SubjectToolUserControl(int a)
        {
            // Like the string constructor, this builds no controls and no pool. Only setEnableUC
            // is wired, so such an instance can only toggle its own Enabled state.
            setEnableUC = new SetEnableUserControl(SetEnableUserControlEvent);
        }

        /// <summary>
        /// Creates the pool suspended with 1 to 10 worker threads, then creates two work-item
        /// groups on it. Each group allows up to 100 concurrent items, so the effective limit is
        /// the pool's 10 threads. The WaitForIdle calls return as soon as the groups start because
        /// nothing is queued yet. A failure is only logged and leaves the groups null.
        /// </summary>
        public void InitialWorkItemCallBack()
        {
            try
            {
                STPStartInfo stp = new STPStartInfo
                {
                    StartSuspended = true,
                    MaxWorkerThreads = 10,
                    MinWorkerThreads = 1
                };
                _smartThreadPool = new SmartThreadPool(stp);
                WIGStartInfo wig = new WIGStartInfo();
                wig.FillStateWithArgs = true;
                _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(100, wig);
                _smartThreadPool.Start();
                _groupItemsWork.Start();
                _groupItemsWork.WaitForIdle();

                _groupDownResWork = _smartThreadPool.CreateWorkItemsGroup(100, wig);
                _groupDownResWork.Start();
                _groupDownResWork.WaitForIdle();
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message);
            }
        }

        /// <summary>
        /// 教学工具构造函数
        /// </summary>
        public SubjectToolUserControl()
        {
            // InitializeComponent must run first because the delegates below and the handlers it
            // wires refer to its controls. The pool must exist, and every delegate must be
            // assigned, before AddResourceToListView or DownLoadFile queues work that calls them
            // from pool threads.
            InitializeComponent();
            InitialWorkItemCallBack();
            //委托实例化方法声明
            this.Getpicture = new GetThumbnail(GetPictureFromURL);
            this.InitPage = new DeleInitPage(ProcInitPage);//右键初始化树
            this.changeAllPicAndPro = new ChangeAllPicAndPro(ChangeProAndPic);
            this.changePro = new ChangePro(ChangeCurrentProgressBar);//更改进度条样式
            this.showMsg = new ShowMsg(Show_Msg);//下载后文件处理
            this.setEnableUC = new SetEnableUserControl(SetEnableUserControlEvent);//显示与隐藏用户设置
            this.fileDialogDel = new FileDialogDelFun(SaveFileDialogFunc);
            this._cbWorkerInstallProc = new WorkItemCallback(WorkerInstallProc);
        }

        /// <summary>
        /// 打开保存文件对话框并保存文件
        /// </summary>
        public bool SaveFileDialogFunc(string filter, string path, string title)
        {

            // Reached from DownLoadFile on a download-group thread through fileDialogDel, so it
            // first re-invokes itself on the UI thread. It shows a save dialog prefilled with
            // title and filtered by extension; filter "zip" gives "zip文件(*.zip)|*.zip". It then
            // copies path over the chosen file. It returns true whether the user saves or cancels,
            // and a copy failure throws to the caller.
            if (this.InvokeRequired)
            {
                this.Invoke(new FileDialogDelFun(SaveFileDialogFunc), new object[] { filter, path, title });
            }
            else
            {
                SaveFileDialog objDlg = new SaveFileDialog();
                objDlg.RestoreDirectory = true;
                objDlg.Filter = filter + "文件(*." + filter + ")|*." + filter;
                objDlg.FileName = title;
                if (objDlg.ShowDialog() == DialogResult.OK)
                {
                    string saveFilePath = objDlg.FileName.ToString();
                    File.Copy(path, saveFilePath, true);
                }
            }
            return true;
        }


        /// <summary>
        /// 初始化教学工具页面
        /// </summary>
        private bool ProcInitPage(string id, string structure_name, string name)
        {
            // Loads the control for a structure id. It resolves semester and subject from name,
            // picks the first scheme for the subject, fetches the child structures of id and
            // chooses a layout. It returns false if the name lookup fails, no scheme exists (the
            // control is then disabled) or an exception occurs, and true once a layout is built.
            imageadd = SolroRa.Properties.Resources.add;
            imagedi = SolroRa.Properties.Resources.di;
            imagedel = SolroRa.Properties.Resources.del;
            // While tabPage1 is attached, both pages are re-parented to tabControl1.
            if (this.tabPage1.Parent != null)
            {
                tabPage1.Parent = tabControl1;
                tabPage2.Parent = tabControl1;
            }
            this.DoubleBuffered = true;

            //初始化目录树
            if (RibbonButtonGaveMsg(name))
            {
                ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemesTang(ThisAddIn._currentSubject, "1", "1");
                // With no schemes the whole control is disabled, and none of the loading below
                // runs.
                if (ThisAddIn.lstSchemes.Count < 1)
                {
                    InfoLog.write("返回版本为空，学科" + ThisAddIn._currentSubject);
                    Enabled = false;
                    MessageBox.Show("错误代码GJ007：当前学科无法获取版本信息，详情请查询日志！", "教学工具提示");
                    return false;
                }
                _currentScheme = (Scheme)ThisAddIn.lstSchemes[0];
                try
                {
                    ThisAddIn.xmlTree.Mode = "gongju";
                    tabControl1.SelectTab(0);
                    // Probes each top-level entry for children with one request per entry and
                    // stops at the first entry that has any; tflag records whether the tree goes
                    // deeper than one level. A null list throws into the catch and returns false.
                    List<CalteDex> nodes = Globals.ThisAddIn.dataInterface.GetToolStructures(id);
                    bool tflag = false;
                    foreach (CalteDex d in nodes)
                    {
                        List<CalteDex> mm = Globals.ThisAddIn.dataInterface.GetToolStructures(d.ID);
                        if (mm != null && mm.Count > 0)
                        {
                            tflag = true;
                            break;
                        }
                    }


                    // Layout rule: more than 7 entries, or any grandchild, gives the tree. One to
                    // 7 entries with none flagged IsParent gives one band per entry. No entries
                    // gives a single band for id itself. Example: 5 entries with no children and
                    // no parent flags produce 5 bands, and the last one is expanded.
                    if ((nodes.Count > 7) || tflag)//显示treeView
                    {
                        this.tabControl1.Visible = true;
                        this.panel1.Visible = false;
                        InfoLog.write("获取目录树信息成功添加到页面");
                        InitTreeView(treeView1, nodes);
                        // The list is non-empty here, so Nodes[0] exists; the first root becomes
                        // the highlighted current category.
                        tn = treeView1.Nodes[0];
                        treeView1.Nodes[0].Expand();
                        tn.BackColor = Color.LightSkyBlue;
                        CalteDex dsreetn = (CalteDex)tn.Tag;
                        _currentTreeNodeID = dsreetn.ID;
                       
                    }
                    else if (nodes.Count <= 7 && nodes.Count > 0)//显示资源列表, 树的节点小于或等于7
                    {
                        bool flag = true;
                        //判断是否有下级节点
                        foreach (CalteDex item in nodes)
                        {
                            // Any entry flagged as a parent switches to the tree, even if the
                            // probe above found no children for it.
                            if (item.IsParent.Equals("true"))
                                flag = false;
                        }
                        if (flag)
                        {
                            this.tabControl1.Visible = false;
                            this.panel1.Visible = false;
                            Application.DoEvents();
                            CreatePanel(nodes);
                        }
                        else
                        {
                            InfoLog.write("获取目录树信息成功添加到页面");
                            InitTreeView(treeView1, nodes);
                            tn = treeView1.Nodes[0];
                            treeView1.Nodes[0].Expand();
                            tn.BackColor = Color.LightSkyBlue;
                            CalteDex dsreetn = (CalteDex)tn.Tag;
                            _currentTreeNodeID = dsreetn.ID;

                        }
                    }
                    else
                    {
                        this.tabControl1.Visible = false;
                        this.panel1.Visible = false;
                        Application.DoEvents();
                        // With no child structures, a leaf entry carrying id and named
                        // structure_name is created, so the single band lists the resources of id
                        // itself.
                        CalteDex d = new CalteDex();
                        d.ID = id;
                        d.IsParent = "false";
                        d.Name = structure_name;
                        nodes.Add(d);
                        CreatePanel(nodes);
                    }
                    return true;
                }
                catch (Exception error)
                {
                    InfoLog.write(error.Message);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one collapsible band per entry in myItemXpanelList1. Each band owns a ListView
        /// with 100x75 icons and a NewBindingNavigator docked at its top, so bands page
        /// independently. band.Tag points to the navigator, and navigator.Tag holds [ListView,
        /// CalteDex]; band_ExpandClick relies on both links to recover the list and category. The
        /// last band is expanded and loaded immediately. panel1 is shown even when building fails.
        /// </summary>
        private void CreatePanel(List<CalteDex> node_list)
        {
            try
            {
                OutlookBarBandDs maxband = null;
                int j = 0;
                foreach (CalteDex item in node_list)
                {
                    OutlookBarBandDs band = new OutlookBarBandDs();
                    band.Image = imageadd;
                    band.Name = item.Name;
                    band.Text = item.Name;
                    ListView listview = new ListView();
                    listview.MouseDoubleClick += new MouseEventHandler(this.listView2_MouseDoubleClick);
                    listview.Dock = DockStyle.Fill;
                    listview.Scrollable = true;
                    listview.Visible = true;
                    ImageList il = new ImageList();
                    il.ImageSize = new Size(100, 75);
                    listview.LargeImageList = il;
                    band.Controls.Add(listview);
                    NewBindingNavigator navs = new NewBindingNavigator(item.Name, this, listview);
                    navs.Dock = DockStyle.Top;
                    navs.GripStyle = ToolStripGripStyle.Hidden;
                    band.Controls.Add(navs);
                    navs.Tag = new object[] { listview, item };
                    band.Tag = navs;
                    if (j == node_list.Count - 1)
                    {
                        maxband = band;
                    }
                    myItemXpanelList1.Controls.Add(band);
                    band.ExpandClick += new EventHandler<EventArgs>(this.band_ExpandClick);
                    j++;
                }
                if (maxband != null)
                {
                    maxband.Expand = true;
                    band_ExpandClick(maxband, null);
                }
                this.panel1.Visible = true;
            }
            catch (Exception err)
            {
                InfoLog.write("加载教学工具异常：" + err.Message);
                this.panel1.Visible = true;
            }
        }


        /// <summary>
        /// Runs when a band is expanded, and once from CreatePanel. It resets every sibling band to
        /// the collapsed image and marks this one expanded. It then recovers the ListView and
        /// CalteDex through band.Tag and navigator.Tag, makes the category current, and loads page
        /// 1 through GetResource with the navigator, so page counts go to the navigator rather than
        /// to this control. Any exception is swallowed.
        /// </summary>
        private void band_ExpandClick(object sender, EventArgs e)
        {
            try
            {
                OutlookBarBandDs band = sender as OutlookBarBandDs;
                if (band.Parent != null)
                {
                    MyItemXpanelList panelist = band.Parent as MyItemXpanelList;
                    foreach (Control c in panelist.Controls)
                    {
                        if (c is OutlookBarBandDs)
                        {
                            OutlookBarBandDs b = c as OutlookBarBandDs;
                            b.Image = imageadd;
                        }
                    }
                }
                band.Image = imagedel;
                NewBindingNavigator bind = (NewBindingNavigator)band.Tag;
                object[] obj = (object[])bind.Tag;
                ListView lv = (ListView)obj[0];
                CalteDex calteDex = (CalteDex)obj[1];
                bind.gotoTextBox.Visible = true;
                _currentTreeNodeID = calteDex.ID;
                this.GetResource("1", lv, bind);

            }
            catch (Exception error)
            {
                string msg = error.Message;
            }

        }

        /// <summary>
        /// 左键单击事件
        /// </summary>
        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            // A single click only picks the category. It unhighlights the previous node, takes the
            // node under the cursor and resets the page count. Clicking empty space leaves tn
            // null. The resource list is not loaded until the resource tab is selected.
            if (tn != null) tn.BackColor = Color.White;
            TreeView tv = (TreeView)sender;
            tn = tv.GetNodeAt(e.X, e.Y);
            RecordCount1 = 0;
            if (tn == null) return;
            CalteDex dst = (CalteDex)tn.Tag;
            if (e.X - tn.Bounds.Left > -20)//如果左键点击事件的Location.X < 节点的左侧，说明点击的是图标
            {
                // InitTreeView never sets Name, so the nodes it creates have an empty Name and
                // pass; only a node named noSubject, in any letter case, is excluded.
                if (tn.Name.ToLower().CompareTo("noSubject".ToLower()) != 0)
                {
                    CalteDex tag = (CalteDex)tn.Tag;
                    if (tag != null)
                    {
                        _currentTreeNodeID = dst.ID;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the same selection as a single click, then switches to the resource tab; selecting
        /// index 1 raises tabControl1_SelectedIndexChanged, which performs the load.
        /// </summary>
        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (tn != null) tn.BackColor = Color.White;
            TreeView tv = (TreeView)sender;
            tn = tv.GetNodeAt(e.X, e.Y);
            RecordCount1 = 0;
            if (tn == null) return;
            CalteDex dst = (CalteDex)tn.Tag;
            if (e.X - tn.Bounds.Left > -20)//如果左键点击事件的Location.X < 节点的左侧，说明点击的是图标
            {
                if (tn.Name.ToLower().CompareTo("noSubject".ToLower()) != 0)
                {
                    CalteDex tag = (CalteDex)tn.Tag;
                    if (tag != null)
                    {
                        _currentTreeNodeID = dst.ID;
                        this.tabControl1.SelectedIndex = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Loads listView1 only when the resource tab is shown and the current category differs
        /// from the one last loaded, so switching tabs back and forth does not refetch. GetResource
        /// fetches page 1 and records the page count. BindDataWithPage1(1) then resets the page
        /// labels, and AddLinkLable rebuilds the breadcrumb. Finally the ID is remembered.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (tn != null && tabControl1.SelectedTab == tabControl1.TabPages[1])
            {
                if (_TreeNodeID != _currentTreeNodeID)
                {
                    listView1.Clear();
                    GetResource("1", listView1);
                    BindDataWithPage1(1);
                    AddLinkLable(tn, true);
                    _TreeNodeID = _currentTreeNodeID;
                }
                tn.BackColor = Color.LightSkyBlue;
            }

        }

        /// <summary>
        /// 添加linklabel导航标题
        /// </summary>
        private void AddLinkLable(TreeNode _tn, bool IsLeftToRight = false)
        {
            // Rebuilds the breadcrumb above listView1 by splitting the node's FullPath on the
            // tree's backslash separator. A root node gets one label. Otherwise labels are built
            // from the deepest segment up to index 1, each tagged with the node at that depth
            // while _tn climbs through Parent, so the root segment is left out. The labels are
            // then added in reverse order with "》" between them. Example: path A\B\C shows B》C,
            // tagged with nodes B and C.
            LinkLength = 0;
            flowLayoutPanel1.Controls.Clear();
            if (_tn != null)
            {
                string[] path = _tn.FullPath.Split('\\');
                if (path.Length == 1)
                {
                    LinkLabel lc = new LinkLabel();
                    lc.Tag = _tn;
                    lc.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                    lc.Text = path[0];
                    lc.Font = new Font("宋体", 10);
                    // Each label's width is its measured text width plus 1 px, measured on a
                    // scratch 1x1 bitmap.
                    Bitmap bmp = new Bitmap(1, 1);
                    Graphics g = Graphics.FromImage(bmp);
                    SizeF size = g.MeasureString(lc.Text, lc.Font);
                    lc.Width = Convert.ToInt32(size.Width) + 1;
                    lc.Height = 13;
                    lc.LinkBehavior = LinkBehavior.NeverUnderline;
                    lc.Margin = new Padding(0, 0, 0, 0);
                    flowLayoutPanel1.Controls.Add(lc);
                }
                else
                {
                    List<LinkLabel> labels = new List<LinkLabel>();
                    for (int i = path.Length - 1; i > 0; i--)
                    {
                        LinkLabel lc = new LinkLabel();
                        lc.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
                        lc.Text = path[i];
                        lc.Font = new Font("宋体", 10);
                        Bitmap bmp = new Bitmap(1, 1);
                        Graphics g = Graphics.FromImage(bmp);
                        SizeF size = g.MeasureString(lc.Text, lc.Font);
                        lc.Width = Convert.ToInt32(size.Width) + 1;
                        lc.Height = 13;
                        lc.LinkBehavior = LinkBehavior.NeverUnderline;
                        lc.Margin = new Padding(0, 0, 0, 0);
                        try
                        {
                            lc.Tag = _tn;
                            _tn = _tn.Parent;
                        }
                        catch (Exception err)
                        {
                            InfoLog.write(err.Message);
                        }
                        labels.Add(lc);

                    }
                    for (int i = labels.Count - 1; i >= 0; i--)
                    {
                        flowLayoutPanel1.Controls.Add(labels[i]);
                        LinkLength += labels[i].Size.Width;
                        if (i != 0)
                        {
                            Label l = new Label();
                            l.Font = new Font("宋体", 10);
                            l.Text = "》";
                            l.Size = new Size(13, 13);
                            l.Margin = new Padding(0, 0, 0, 0);
                            flowLayoutPanel1.Controls.Add(l);
                            LinkLength += l.Size.Width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches one page of resources for _currentTreeNodeID under _currentScheme and shows it
        /// in listview. The page count from totalPage goes to RecordCount1 when bind is null, which
        /// means listView1, and to the band's navigator otherwise. A missing list sets the count to
        /// 0. With no scheme, nothing is fetched and the list is left unchanged. A non-numeric
        /// totalPage makes Int32.Parse throw to the caller.
        /// </summary>
        public void GetResource(string pageNumber, ListView listview, NewBindingNavigator bind = null)
        {
            InfoLog.write("GetResource方法开始获取资源信息");
            ZY_List resourceList = null;
            if (_currentScheme != null)
            {
                if (ThisAddIn.lstSchemes.Count > 0)
                {
                    InfoLog.write("_currentTreeNodeID=" + _currentTreeNodeID + ",pageNumber=" + pageNumber + ",SchemeId=" + _currentScheme.SchemeId);
                    //获取资源信息
                    resourceList = GetWebMessage.Tool_PrepareClass(_currentTreeNodeID, pageNumber, "0", _currentScheme.SchemeId);
                }
                //如果获取的资源不为空
                if (resourceList != null && resourceList.list != null)
                {
                    //将记录总数赋值给全局变量RecordCount
                    InfoLog.write("获取资源总页数为：" + resourceList.totalPage);
                    if (bind == null)
                    {
                        RecordCount1 = Int32.Parse(resourceList.totalPage);
                    }
                    else
                    {
                        bind.RecordCount1 = Int32.Parse(resourceList.totalPage);
                    }
                }
                else
                {
                    InfoLog.write("获取资源总页数为：0");
                    //将记录总数赋值给全局变量RecordCount1
                    if (bind == null)
                    {
                        RecordCount1 = 0;
                    }
                    else
                    {
                        bind.RecordCount1 = 0;
                    }
                }
                try
                {
                    if (toolStripProgressBar1 != null)
                    {
                        this.toolStripProgressBar1.Value = 0;
                    }
                }
                catch
                {
                }
            }
            //用于资源绑定控件
            if (bind == null)
            {
                // Refreshes listView1's page labels with the existing CurrentPage1; the paging
                // handlers have already set it to the requested page. For a band, the navigator's
                // page is set to 1 instead.
                BindDataWithPage1(CurrentPage1);
            }
            else
            {
                bind.CurrentPage1 = 1;
                bind.BindDataWithPage1(bind.CurrentPage1);
            }
            if (resourceList != null)
            {
                //添加资源到面板
                this.AddResourceToListView(listview, resourceList);
                
                // Forces a garbage collection after the previous page's image list has been
                // replaced.
                GC.Collect();
            }
        }

        /// <summary>
        /// Refills lv with one item per resource. Image 0 of the new ImageList is always a
        /// placeholder. Fresh cached thumbnails are added at once. Missing or stale ones are
        /// grouped by thumb_id, and one WorkerInstallProc is queued per distinct id. Example: 6
        /// resources, 3 cached and 3 others sharing two thumb ids, queue 2 work items and set the
        /// progress maximum to 2. Exceptions are logged and can leave the list partly filled.
        /// </summary>
        private void AddResourceToListView(ListView lv, ZY_List ResourceList)
        {
            try
            {
                bool resFlag = false;
                if (!_groupDownResWork.IsIdle)
                {
                    resFlag = false;
                }

                // Cancels thumbnail work still running for the previous page so it cannot write
                // images into the new list. Cancel(true) also aborts items that are already
                // executing, and DoEvents lets their pending UI updates run first.
                if (_groupItemsWork != null)
                {
                    _groupItemsWork.Cancel(true);
                    Application.DoEvents();
                }

                ImageList resourceImgList = null;
                ThumbObjectList thumObject = new ThumbObjectList();

                Dictionary<string, ThumbObjectList> dicThumbKeyobject = new Dictionary<string, ThumbObjectList>();
                Image img = null;

                lv.Clear();
                if (ResourceList != null)
                {
                    resourceImgList = new ImageList();
                    resourceImgList.ColorDepth = ColorDepth.Depth32Bit; //设置图片质量
                    // An empty page shows one placeholder item, whose text
                    // listView2_MouseDoubleClick recognises and ignores.
                    if (ResourceList.list.Count == 0)
                    {
                        this.toolStripProgressBar1.Value = 0;
                        InfoLog.write("资源库没有资源信息，资源库页面显示空");
                        resourceImgList.ImageSize = new Size(100, 75);
                        img = Properties.Resources.empty;
                        resourceImgList.Images.Add(img);
                        lv.LargeImageList = resourceImgList;

                        //添加没有图片
                        ListViewItem empitem = new ListViewItem();
                        empitem.ImageIndex = 0;
                        empitem.Text = "没有资源信息";
                        lv.Items.Add(empitem);
                    }
                    else
                    {
                        //使用线程进行加载
                        try
                        {
                            toolStripProgressBar1.Minimum = 0;
                            toolStripProgressBar1.Value = 0;
                        }
                        catch
                        { }

                        ThumbObject thumb = null;
                        resourceImgList.ImageSize = new Size(100, 75);
                        lv.LargeImageList = resourceImgList;
                        int i = 0;
                        ArrayList thumbIDAL = new ArrayList();
                        InfoLog.write("资源库创建ArrayList对象");
                        img = Properties.Resources.jiazai1;
                        resourceImgList.Images.Add(img);
                        FileStream fs = null;
                        byte[] n = null;
                        foreach (ZY r in ResourceList.list)
                        {
                            ListViewItem lvi = new ListViewItem();
                            // The cache path uses the first two characters of thumb_id as a
                            // subfolder, so id "ab12" maps to SaveFilePath\Thumbs\ab\ab12.thumb.
                            // An id shorter than two characters throws here.
                            string thumbpath = ThisAddIn.SaveFilePath + "\\Thumbs\\" + r.thumb_id.Substring(0, 2) + "\\" + r.thumb_id + ".thumb";
                            if (File.Exists(thumbpath))
                            {
                                InfoLog.write("文件=>" + thumbpath + "已经存在", true);
                                FileInfo ff = new FileInfo(thumbpath);

                                bool result = false;
                                Image image = null;
                                // The cache is used only when the file was written at or after the
                                // resource's create_time. A resource updated on the server after
                                // its thumbnail was saved is therefore downloaded again.
                                if (ff.LastWriteTime.CompareTo(Convert.ToDateTime(r.create_time)) != -1)
                                {
                                    try
                                    {
                                        fs = null;
                                        n = null;
                                        // The bytes are copied into a MemoryStream, so the image
                                        // does not hold the file once the FileStream is closed in
                                        // finally.
                                        fs = new FileStream(thumbpath, FileMode.Open);
                                        n = new byte[fs.Length];
                                        fs.Read(n, 0, int.Parse(fs.Length.ToString()));
                                        image = Image.FromStream(new MemoryStream(n));
                                        result = true;
                                    }
                                    catch (Exception f)
                                    {
                                        InfoLog.write("添加已经存在文件出现错误：" + f.Message);
                                        result = false;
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
                                if (result)
                                {
                                    // The index taken before the Add is the index of the image
                                    // being added.
                                    int thumbIndex = resourceImgList.Images.Count;
                                    resourceImgList.Images.Add(image);
                                    ListViewItem lvi2 = new ListViewItem();
                                    lvi2.ImageIndex = thumbIndex;
                                    lvi2.Tag = r;
                                    lvi2.Text = r.resource_title;
                                    lv.Items.Add(lvi2);
                                }
                                else
                                {
                                    // An unreadable or stale thumbnail is deleted. Its item falls
                                    // back to the placeholder and joins the download queue like a
                                    // missing one.
                                    try
                                    {
                                        //删除缩略图thumb文件
                                        File.Delete(thumbpath);
                                        InfoLog.write("删除已经存在的文件：" + thumbpath);
                                    }
                                    catch (Exception err)
                                    {
                                        InfoLog.write("删除已经存在的缩略图thumb文件出错：" + err.Message);
                                    }
                                    lvi.ImageIndex = 0;
                                    lvi.Text = r.resource_title;
                                    lvi.Tag = r;
                                    lv.Items.Add(lvi);
                                    thumb = new ThumbObject();
                                    thumb.IndexPosition = i;
                                    thumb.Item = lvi;
                                    thumb.ThumbID = r.thumb_id;

                                    // Grouping by thumb_id means a shared thumbnail is fetched
                                    // once and applied to all of its items.
                                    if (dicThumbKeyobject.ContainsKey(r.thumb_id))
                                    {
                                        ThumbObjectList lstObj = dicThumbKeyobject[r.thumb_id];
                                        lstObj.ObjList.Add(thumb);
                                    }
                                    else
                                    {
                                        ThumbObjectList lstObj = new ThumbObjectList();
                                        lstObj.ObjList.Add(thumb);
                                        dicThumbKeyobject.Add(r.thumb_id, lstObj);
                                    }
                                    InfoLog.write("原文件已经删除，将文件信息添加到异步下载中");
                                }
                            }
                            else
                            {
                                lvi.ImageIndex = 0;
                                lvi.Text = r.resource_title;
                                lvi.Tag = r;
                                lv.Items.Add(lvi);
                                thumb = new ThumbObject();
                                thumb.IndexPosition = i;
                                thumb.Item = lvi;
                                thumb.ThumbID = r.thumb_id;

                                if (dicThumbKeyobject.ContainsKey(r.thumb_id))
                                {
                                    ThumbObjectList lstObj = dicThumbKeyobject[r.thumb_id];
                                    lstObj.ObjList.Add(thumb);
                                }
                                else
                                {
                                    ThumbObjectList lstObj = new ThumbObjectList();
                                    lstObj.ObjList.Add(thumb);
                                    dicThumbKeyobject.Add(r.thumb_id, lstObj);
                                }
                                InfoLog.write("文件:" + thumbpath + "不存在，将文件信息添加到异步下载中");
                            }
                            i++;
                        }
                        lv.Refresh();
                        //重新开始加载图片
                        try
                        {
                            this.toolStripProgressBar1.Value = 0;
                            this.toolStripProgressBar1.Maximum = dicThumbKeyobject.Count;
                        }
                        catch
                        {
                        }
                        // Each group carries everything its worker and GetPictureFromURL need: the
                        // progress bar, the list, the shared ImageList, the distinct count used to
                        // reset the bar, and the thumb id as Keys.
                        foreach (string keys in dicThumbKeyobject.Keys)
                        {
                            ThumbObjectList thumbObj = dicThumbKeyobject[keys];
                            thumbObj.ProBar = toolStripProgressBar1;
                            thumbObj.Lv = lv;
                            thumbObj.TotalCount = dicThumbKeyobject.Count;
                            thumbObj.ImageList = resourceImgList;
                            thumbObj.Keys = keys;
                            thumbObj.ResFlag = resFlag;
                            this._groupItemsWork.QueueWorkItem(_cbWorkerInstallProc, thumbObj);
                        }

                    }
                }
                try
                {
                    this.toolStripProgressBar1.Value = 0;
                }
                catch
                {
                }
                lv.Focus();
            }
            catch (Exception error)
            {
                InfoLog.write("添加学科工具缩略图到ListView出现错入：" + error.Message);
            }
        }

        /// <summary>
        /// Jumps to an ancestor from the breadcrumb. It sets the shared DSUtillity.stopDown flag
        /// and lets pending messages run. It then moves the highlight to the node stored in the
        /// label's Tag, makes it current and loads its page 1. The breadcrumb and _TreeNodeID are
        /// left as they were.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DSUtillity.stopDown = true;
            Application.DoEvents();
            tn.BackColor = Color.White;
            LinkLabel lc = (LinkLabel)sender;
            if (!string.IsNullOrEmpty(lc.Text))
            {
                listView1.Clear();
                _currentTreeNodeID = ((CalteDex)((TreeNode)lc.Tag).Tag).ID;
                tn = (TreeNode)lc.Tag;
                tn.BackColor = Color.LightSkyBlue;
                GetResource("1", listView1);
                BindDataWithPage1(1);
            }
        }


        /// <summary>
        /// Runs on a pool thread once per distinct thumbnail id. It asks
        /// ResourceData.GetResourceUrl about the id. If the result is "no", every remaining
        /// placeholder image in the list is replaced with an empty one and the whole thumbnail
        /// group is cancelled. Afterwards GetPictureFromURL is invoked on the UI thread to read the
        /// thumbnail file and attach it.
        /// </summary>
        public object WorkerInstallProc(object objp)
        {
            ThumbObjectList thumbObjectList = objp as ThumbObjectList;
            string ThumbID = thumbObjectList.Keys;
            string filePath = string.Empty;
            try
            {
                resData = new ResourceData(); //key=ID  返回得到的是路径
                filePath = resData.GetResourceUrl(ThumbID);

                if (filePath.Equals("no"))
                {
                    if (!DownLoadFileMessage.Is_Show)
                    {
                        DownLoadFileMessage.Is_Show = false;
                    }
                    if (_groupItemsWork != null)
                    {
                        changeAllPicAndPro(thumbObjectList);//批量对组中线程的控制
                        _groupItemsWork.Cancel(true);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            // An abort from Cancel(true) is caught above, but the runtime raises
            // ThreadAbortException again at the end of that catch block, so an aborted item never
            // reaches this call.
            Getpicture(thumbObjectList);
            return null;
        }

        /// <summary>
        /// 绑定双击下载的逻辑
        /// </summary>
        private void listView2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Shared double-click handler for listView1 and every band's ListView. It finds the
            // item by hit-testing the click point and falls back to the focused item when the
            // point misses or e is null. When ThisAddIn.ResUseRecord is "true", the use is
            // recorded with the item text, its parent structure name and the ribbon tab label.
            // flag is false while thumbnails are still loading and is passed to DownLoadFile as
            // resFlag.
            SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 listView1_DoubleClick点击加入资源");
            ListView lstView = sender as ListView;
            ListViewItem LstItem = null;
            try
            {
                lstView = (ListView)sender;
                if (e == null)
                {
                    LstItem = lstView.FocusedItem;
                }
                else
                {
                    LstItem = lstView.GetItemAt(e.X, e.Y);
                    if (LstItem == null)
                    {
                        LstItem = lstView.FocusedItem;
                    }
                }
            }
            catch
            {
                LstItem = lstView.FocusedItem;
            }


            bool flag = true;
            if (ThisAddIn.ResUseRecord.Equals("true"))
            {
                try
                {
                    ZY resinfo = (ZY)LstItem.Tag;
                    DSUtillity.SaveResUseRecord(LstItem.Text, resinfo.parent_structure_name, RibbonMain.tmpTab.Label);
                }
                catch (Exception er)
                {
                    InfoLog.write(er.Message);
                }
            }

            if (!_groupItemsWork.IsIdle)
            {
                flag = false;
            }
            // Only one download is accepted at a time: while the download group is busy the click
            // is logged and dropped. The empty-page placeholder item is never queued.
            if (_groupDownResWork != null && _groupDownResWork.IsIdle)
            {
                if (LstItem.Text != "没有资源信息")
                {
                    _groupDownResWork.QueueWorkItem(new System.Action<object[]>(ThreadDownFile), new object[] { LstItem, flag });
                }
            }
            else
            {
                InfoLog.write("当前线程组正在下载，不接受其他任务。");
                return;
            }
        }

        /// <summary>
        /// Runs on a download-group thread and unpacks the [ListViewItem, bool] array queued by the
        /// double-click handler. The item's Tag must be the ZY set by AddResourceToListView.
        /// </summary>
        private void ThreadDownFile(object obj)
        {
            object[] items = obj as object[];
            ListViewItem LstItem = items[0] as ListViewItem;
            bool resFlag = (bool)items[1];
            ZY r = (ZY)LstItem.Tag;
            DownLoadFile(r, toolStripProgressBar1, resFlag);
        }

        /// <summary>
        /// Downloads a resource, or reuses the local copy, and then uses it. A GlobalDownLoadIP
        /// that contains "http" is used as a complete prefix; otherwise RibbonMain.protocol is
        /// prepended and a slash appended. The add-in flag chooses between the shorter
        /// down/Material path and the longer one. Example: host H without a scheme, flag set,
        /// file_id "ab12" and format swf give protocol +
        /// "H/down/Material/ab/ab12.swf?flag=download".
        /// </summary>
        public void DownLoadFile(ZY resource, ToolStripProgressBar prog, bool resFlag)
        {
            bool isContinu = false;

            string downLoadFileUrl;
            if (Globals.ThisAddIn.UseAliyunOss)
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    downLoadFileUrl = ThisAddIn.GlobalDownLoadIP + "down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                }
                else
                {
                    downLoadFileUrl = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/" + "down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                }
            }
            else
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    downLoadFileUrl = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                }
                else
                {
                    downLoadFileUrl = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/" + "evredor_yy/html/down/Material/" + resource.file_id.Substring(0, 2) + "/" + resource.file_id + "." + resource.resource_format + "?flag=download";
                }
            }

            InfoLog.write("下载文件地址：" + downLoadFileUrl);
            // Files are stored under cloudMaterialPath\<first two chars of file_id>\<file_id>. A
            // zip with material_type "102" is stored as <title>.zip and is expected to unpack to
            // <title>.exe in the same folder; that .exe is the path checked and used. Everything
            // else is stored as <file_id>.<format>.
            string saveDir = RibbonMain.cloudMaterialPath + "\\" + resource.file_id.Substring(0, 2) + "\\" + resource.file_id;
            string filePath;
            string downLoadZipPath = "";
            if (resource.resource_format.Equals("zip") && resource.material_type.Equals("102"))
            {
                downLoadZipPath = saveDir + "\\" + resource.resource_title + "." + resource.resource_format;
                filePath = saveDir + "\\" + resource.resource_title + ".exe";
            }
            else
            {
                filePath = saveDir + "\\" + resource.file_id + "." + resource.resource_format;
            }


            // FolderAndFile.CheckDownLoad decides whether the local copy can be reused for this
            // create_time. A reusable plain zip is offered through the save dialog, and other
            // reusable files go straight to useResource.
            if (FolderAndFile.CheckDownLoad(filePath, resource.create_time))
            {
                InfoLog.write("文件" + filePath + "不用重新下载，直接使用");
                if (resource.resource_format.Equals("zip") && !resource.material_type.Equals("102"))
                {
                    try
                    {
                        fileDialogDel("zip", filePath, resource.resource_title);
                    }
                    catch (Exception er)
                    {
                        InfoLog.write("下载zip文件弹出窗口出错" + er.Message);
                    }
                }

                else
                {
                    useResource(filePath, resource);
                    return;
                }
            }
            else
            {
                util11.proFlag = resFlag;
                string extractPath = "";

                // A "102" zip is downloaded and unpacked into its own folder, and the .exe is then
                // used. A plain zip is only offered for saving after a successful download. Any
                // other format is used as downloaded. A failed download shows an error box from
                // this pool thread.
                if (resource.resource_format.Equals("zip") && resource.material_type.Equals("102"))
                {
                    //判断是否存在课件
                    isContinu = util11.httpDownFile(downLoadFileUrl, downLoadZipPath, saveDir, prog, this, ManagerVarible.gongju);
                    DSUtillity.UnZipFile(downLoadZipPath, downLoadZipPath.Substring(0, downLoadZipPath.LastIndexOf('\\')), out extractPath);
                }
                else if (resource.resource_format.Equals("zip"))
                {
                    isContinu = util11.httpDownFile(downLoadFileUrl, filePath, saveDir, prog, this, ManagerVarible.gongju);
                    if (isContinu)
                    {
                        try
                        {
                            fileDialogDel("zip", filePath, resource.resource_title);
                        }
                        catch (Exception er)
                        {
                            InfoLog.write("下载zip文件弹出窗口出错" + er.Message);
                        }
                        return;
                    }
                }
                else
                {
                    isContinu = util11.httpDownFile(downLoadFileUrl, filePath, saveDir, prog, this, ManagerVarible.gongju);
                }

                if (isContinu)
                {
                    useResource(filePath, resource);
                }
                else
                {
                    MessageBox.Show("错误代码GJ002:文件下载失败，详细信息请参见日志！", "教学工具提示");
                }
            }
        }

        /// <summary>
        /// Wrapper for a single-object work callback. obj must be [save path, download URL, ZY],
        /// and the download runs without a progress dialog (Loading is null).
        /// </summary>
        public void DownFiles(object obj)
        {
            object[] objs = (object[])obj;
            string filePath = objs[0].ToString();
            string dowmloadpath = objs[1].ToString();
            ZY resource = (ZY)objs[2];
            UpdateDownFileInfoToUser(filePath, dowmloadpath, resource, null);
        }

        /// <summary>
        /// 异步调用，因为使用异步异常不会导致程序终止
        /// </summary>
        private void GetPictureFromURL(ThumbObjectList thumbList)
        {
            // Runs on the UI thread once per finished thumbnail group, re-invoking itself when
            // called from a worker. It advances the progress bar by 1 without exceeding Maximum;
            // when the value reaches the group count, it resets to 0 and repaints the list. It
            // then reads the cached .thumb file, falling back to the empty image. The image is
            // appended to the shared ImageList, and every item of the group is pointed at the new
            // last index. Running on the UI thread serializes the appends, so Count - 1 is that
            // image.
            if (InvokeRequired)
            {
                Invoke(new GetThumbnail(GetPictureFromURL), new object[] { thumbList });
                return;
            }
            try
            {
                FileStream fs = null;
                byte[] n = null;
                fs = null;
                n = null;
                ToolStripProgressBar prog = thumbList.ProBar;
                int Maximum = thumbList.TotalCount;
                ListView lv = thumbList.Lv;
                ImageList ilt = thumbList.ImageList;
                String ThumbID = thumbList.Keys;
                if (prog.Maximum >= (prog.Value + 1))
                {
                    prog.Value += 1;
                }
                InfoLog.write("异步方法将进度条加1");
                System.Windows.Forms.Application.DoEvents();//分布加入进度条的刷新
                if (prog.Value == Maximum)
                {
                    prog.Value = 0;
                    lv.Refresh();
                }
                string filepath_tfp = ThisAddIn.SaveFilePath + "\\Thumbs";
                string filepath_second_cur = filepath_tfp + "\\" + ThumbID.Substring(0, 2);
                string filePath = filepath_second_cur + "\\" + ThumbID + ".thumb";//获得

                Image imageFile = null;
                if (!string.IsNullOrEmpty(filePath))
                {
                    if (File.Exists(filePath))
                    {
                        fs = new FileStream(filePath, FileMode.Open);
                        n = new byte[fs.Length];
                        fs.Read(n, 0, int.Parse(fs.Length.ToString()));
                        if (fs != null)
                        {
                            imageFile = Image.FromStream(new MemoryStream(n));
                        }
                        else
                        {
                            imageFile = Properties.Resources.empty;
                        }
                        fs.Close();
                        fs.Dispose();
                    }
                    else
                    {
                        imageFile = Properties.Resources.empty;
                    }
                }
                else
                {
                    imageFile = Properties.Resources.empty;
                }
                thumbList.ImageList.Images.Add(imageFile);
                foreach (ThumbObject item in thumbList.ObjList)
                {
                    ListViewItem lstItemList = item.Item;
                    lstItemList.ImageIndex = thumbList.ImageList.Images.Count - 1;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("资源库加载图片出错：" + err.Message);
            }
        }

        /// <summary>
        /// 使用资源 
        /// </summary>
        public void useResource(string respath, ZY objj)
        {
            // Inserts or opens a local file according to its extension and the resource's
            // material_type. Checks run in this order: dws with 104 (editor), dat with 103
            // (template), zip with 102 (packaged program), picture, Flash, media, the ExName_Real
            // list, doc/docx into PowerPoint, doc/docx into Word, executables, and finally opening
            // with the shell. Owner 1 selects the PowerPoint calls; any other value selects Word.
            // A missing file returns silently, and every exception is logged.
            try
            {
                SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 资源准备添加到office中");
                string resourceid = objj.resource_id_char;
                string fileid = objj.file_id;
                string restype = objj.material_type;
                string title = objj.resource_title;
                string semesterID = ThisAddIn._currentSubject.SubjectId;
                string part = fileid.Substring(0, 2);
                bool flag = false;

                if (File.Exists(respath))
                {
                    flag = true;
                }
                if (!flag)
                {
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 没有检测到改文件在所述文件夹下");
                    return;
                }
                string filename = "";
                isRealFile = false;

                //因为某些原因会出现把默认的显示图标exe当请求的来解析的情况，因此这里要避免这种情况
                //添加资源路径修改
                filename = respath;
                if (filename == "")
                {
                    return;
                }
                // The extension is everything after the last dot, lower-cased, so "a.b.SWF" gives
                // "swf".
                string[] arrfn = filename.Split('.');
                string resourceformat = arrfn[arrfn.Length - 1];
                resourceformat = resourceformat.ToLower();

                SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 准备检测资源后缀名和类型");
                string realpath = "";
                bool isrFlag = false;
                try
                {
                    // When XpanelUserControl.getRealRes succeeds, several branches below switch
                    // filename to realpath. The picture, doc and fallback branches keep the
                    // original path.
                    if (XpanelUserControl.getRealRes(filename, ref realpath))
                    {
                        isrFlag = true;
                    }
                }
                catch (Exception er)
                {
                    SolroRa.Utillity.InfoLog.write("XpanelUserControl.getRealRes异常：" + er.Message + "  文件路径：" + filename);
                }
                string classId = "";
                if (resourceformat == "dws" && objj.material_type.Equals("104"))
                {
                    if (isrFlag)
                    {
                        filename = realpath;
                    }
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 资源为工具类型，启动工具editer");
                    string gentype;
                    // The generation type comes from the local SQLite cache when
                    // RibbonMain.isCacheFlag is set, and from the web service otherwise. "21" is
                    // passed on as "12". An empty answer shows a warning and falls back to "1".
                    if (RibbonMain.isCacheFlag)
                    {
                        gentype = sqllite_bll.Get_ToolType(objj.iid);
                    }
                    else
                    {
                        gentype = GetWebMessage.Get_ToolType(objj.iid);
                    }
                    if (string.IsNullOrEmpty(gentype))
                    {
                        if (!objj.resource_title.Equals(""))
                        {
                            MessageBox.Show("错误代码GJ003：获取\"" + objj.resource_title + "\"生成类型信息失败，暂时只支持生成图片类型资源！", "教学工具提示");
                        }
                        else
                        {
                            MessageBox.Show("错误代码GJ003：获取\"学科工具\"生成类型信息失败，暂时只支持生成图片类型资源！", "教学工具提示");
                        }
                        loadEditTool(filename, "", title, "1", false, resourceid, objj.iid);
                    }
                    else
                    {
                        if (gentype.Equals("21"))
                            gentype = "12";
                        loadEditTool(filename, "", title, gentype, false, resourceid, objj.iid);
                    }
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 启动editor工具完毕");
                }
                else if (resourceformat == "dat" && objj.material_type.Equals("103"))
                {
                    if (isrFlag)
                    {
                        filename = realpath;
                    }
                    try
                    {
                        SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 资源是模板类型");
                        DataRow dr = null;
                        //使用try/catch捕获工具模板为空的错误
                        SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 dr" + dr);

                        // The template is bound to a tool found by iid. flashToolName is pointed
                        // at that tool's .dws file under RibbonMain.materialPath. pressFlashVars
                        // with type 1 then reads the downloaded .dat file in place, without
                        // deleting it, and embeds that tool with the template's data. A template
                        // with no bound tool is only logged.
                        Toolres_List list = GetWebMessage.ToolRes_List(objj.iid);

                        if (list.res_info != null)
                        {
                            string bFileId = list.res_info.file_id;
                            string resouceid = list.res_info.resource_id_char;


                            string savedir = RibbonMain.materialPath;

                            string part2 = bFileId.Substring(0, 2);

                            string flashpath = savedir + "\\" + part2 + "\\" + bFileId + "\\" + bFileId + ".dws";
                            flashToolName = flashpath;

                            pressFlashVars(1, filename, false, resouceid, list.res_info.iid);
                            SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 模板资源插入完毕");
                        }
                        else
                        {
                            SolroRa.Utillity.InfoLog.write("案例和工具没有绑定,查询接口getCaseTool?case_id=" + objj.iid);
                        }
                    }
                    catch (Exception e)
                    {
                        SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 dat异常" + e.Message);
                        if (isRealFile)
                        {
                            FileInfo finfo = new FileInfo(filename);
                            DirectoryInfo directory = finfo.Directory;
                            finfo.Delete();
                            directory.Delete();
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(objj.resource_format) && objj.resource_format.Equals("zip") && !string.IsNullOrEmpty(objj.material_type) && objj.material_type.Equals("102"))
                {
                    // In Word, detected through the host process's main module name, the extracted
                    // program is started directly with a fixed argument. In other hosts it is
                    // embedded through OfficeEdit.addObjectFromEXE under the name <title>.exe.
                    string oleac = objj.resource_title + ".exe";
                    if (objj.resource_title.Equals(""))
                    {
                        MessageBox.Show("错误代码GJ004:未找到打包课件的名称，详细信息请参见日志！", "教学工具提示");
                        return;
                    }
                    string exePath = Process.GetCurrentProcess().MainModule.FileName.ToLower();
                    if (exePath.Contains("winword.exe"))
                    {
                        DsProcess.ProcessStart(respath, "PACKAGE_PASSWORD_PLACEHOLDER");
                    }
                    else
                    {
                        OfficeEdit.addObjectFromEXE(title, respath, resourceid, fileid, oleac);
                    }
                }
                else if (OfficeEdit.ExName_Picture.IndexOf(resourceformat) != -1)
                {
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 往ppt中插入图片资源");
                        OfficeEdit.SavePicToPpt(filename, "");
                    }
                    else
                    {
                        SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 往word中插入图片资源");
                        OfficeEdit.SavePicToWord(filename, "");
                    }
                }
                else if (OfficeEdit.ExName_Flash.IndexOf(resourceformat) != -1)
                {
                    if (isrFlag)
                    {
                        filename = realpath;
                    }
                    // The target area is the slide size in PowerPoint and the page size in Word,
                    // rounded to whole points.
                    float height, width;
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
                    int tWidth = Convert.ToInt32(width);
                    int tHeight = Convert.ToInt32(height);
                    classId = "D27CDB6E-AE6D-11cf-96B8-444553540000";

                    if (resourceformat.Equals("swf"))
                    {
                        FlashInfo finfo = null;
                        int inWidth = 0;
                        int inHeight = 0;
                        try
                        {
                            // The movie's own size is read from its header through FlashInfo;
                            // 640x480 is used if it cannot be read.
                            finfo = new FlashInfo(filename);
                            inWidth = finfo.Width;
                            inHeight = finfo.Height;
                        }
                        catch
                        {
                            inWidth = 640;
                            inHeight = 480;
                        }
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            int pptInWidth = inWidth;
                            int pptInHeight = inHeight;
                            // Scaling keeps the aspect ratio: the movie is first fitted to the
                            // width and, if still too tall, refitted to the height from the
                            // original size. Example on a 720x540 slide: a 1000x500 movie scales
                            // by 0.72 to 720x360, which already fits.
                            if (inWidth > tWidth)
                            {
                                double unit = Convert.ToDouble(tWidth) / inWidth;
                                pptInWidth = Convert.ToInt32(unit * inWidth);
                                pptInHeight = Convert.ToInt32(unit * inHeight);
                            }
                            if (pptInHeight > tHeight)
                            {
                                double unit = Convert.ToDouble(tHeight) / inHeight;
                                pptInWidth = Convert.ToInt32(unit * inWidth);
                                pptInHeight = Convert.ToInt32(unit * inHeight);
                            }
                            // material_type "101" makes the seventh addObject argument true; all
                            // other types pass false.
                            if (restype.Equals("101"))
                            {
                                OfficeEdit.addObject(classId, "Movie", filename, "", pptInWidth, pptInHeight, true, "swf", 0, 0);
                            }
                            else
                            {
                                OfficeEdit.addObject(classId, "Movie", filename, "", pptInWidth, pptInHeight, false, "swf", 0, 0);
                            }
                        }
                        else
                        {
                            int wordInWidth = inWidth;
                            int wordInHeight = inHeight;
                            int ri = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                            int le = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                            int to = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                            // In Word the usable width excludes the left and right margins, and
                            // the object is placed at the top and left margins. Example: a
                            // 595-point page with 90-point margins leaves 415, so a 640x480 movie
                            // becomes 415x311.
                            if (inWidth > tWidth - ri - le)
                            {
                                double unit = Convert.ToDouble(tWidth - ri - le) / inWidth;
                                wordInWidth = Convert.ToInt32(unit * inWidth);
                                wordInHeight = Convert.ToInt32(unit * inHeight);
                            }
                            if (wordInHeight > tHeight)
                            {
                                double unit = Convert.ToDouble(tHeight) / inHeight;
                                wordInWidth = Convert.ToInt32(unit * inWidth);
                                wordInHeight = Convert.ToInt32(unit * inHeight);
                            }
                            if (restype.Equals("101"))
                            {
                                OfficeEdit.addObject(classId, "Movie", filename, "", wordInWidth, wordInHeight, true, "swf", to, le);
                            }
                            else
                            {
                                OfficeEdit.addObject(classId, "Movie", filename, "", wordInWidth, wordInHeight, false, "swf", to, le);
                            }
                        }
                    }
                    else
                    {
                        // Other formats in the Flash list are inserted with a 0x0 size.
                        OfficeEdit.addObject(classId, "Movie", filename, "", 0, 0, false, "swf", 0, 0);
                    }
                }

                else if (OfficeEdit.ExName_Media.IndexOf(resourceformat) != -1)
                {
                    if (isrFlag)
                    {
                        filename = realpath;
                    }
                    // In PowerPoint the file is inserted as audio or video depending on which list
                    // holds the extension. In Word it is embedded as a media object with the given
                    // class id at offset 10,10.
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        if (OfficeEdit.ExName_Audio.IndexOf(resourceformat) > 0)
                        {
                            OfficeEdit.SaveMediaToPpt(filename, true);
                        }
                        else if (OfficeEdit.ExName_Video.IndexOf(resourceformat) > 0)
                        {
                            OfficeEdit.SaveMediaToPpt(filename, false);
                        }
                    }
                    else
                    {
                        OfficeEdit.addMediaObject("6BF52A52-394A-11D3-B153-00C04F79FAA6", string.Empty, filename, string.Empty, false, resourceformat, 10, 10);
                    }
                }
                else if (OfficeEdit.ExName_Real.IndexOf(resourceformat) != -1)
                {
                    if (isrFlag)
                    {
                        filename = realpath;
                    }
                    classId = "CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA";
                    // The size comes from the resource record's width and height; non-numeric
                    // values throw into the outer catch.
                    OfficeEdit.addObject(classId, "Movie", filename, "", int.Parse(objj.width), int.Parse(objj.height), true, "swf", 0, 0);
                }
                else if (1 == Globals.ThisAddIn.Owner && (resourceformat.Equals("docx") || resourceformat.Equals("doc")))
                {
                    classId = "D27CDB6E-AE6D-11cf-96B8-444553540000";
                    this.Cursor = Cursors.WaitCursor;
                    OfficeEdit.addObjectFromDocx(classId, "Movie", filename, "", 0, 0);
                }
                else if (resourceformat.Equals("docx") || resourceformat.Equals("doc"))
                {
                    try
                    {
                        object missing = System.Reflection.Missing.Value;
                        Microsoft.Office.Interop.Word.Application wordapplication = Globals.ThisAddIn.WordApplication;
                        Microsoft.Office.Interop.Word.Selection sel = wordapplication.Selection;
                        // In Word the document's contents are inserted at the current selection.
                        sel.InsertFile(filename, ref missing, ref missing, ref missing, ref missing);
                    }
                    catch (Exception er)
                    {
                        SolroRa.Utillity.InfoLog.write("向Word中添加试题错误：" + er.Message);
                    }
                }
                else if (OfficeEdit.ExName_exe.IndexOf(resourceformat) > 0)
                {
                    if (isrFlag)
                    {
                        filename = realpath;
                    }
                    try
                    {
                        System.Diagnostics.Process.Start(filename);
                    }
                    catch (Exception er)
                    {
                        SolroRa.Utillity.InfoLog.write(er.Message);
                    }
                }
                else
                {
                    // Anything unmatched is opened with its associated program through showMsg,
                    // which runs Process.Start on the UI thread.
                    showMsg(filename);
                }
            }
            catch (Exception e)
            {
                SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 useResource 异常：" + e.Message);
            }
        }

        /// <summary>
        /// 使用链接去资源
        /// </summary>
        public int AddTextHyperTWord(Microsoft.Office.Interop.Word.Selection sel, string url, string display)
        {
            // Turns the current Word selection into a hyperlink to url, with display as its
            // visible text. Returns -1 for a null selection, an empty url, or any failure inside
            // Hyperlinks.Add, and 0 on success.
            if (sel == null || string.IsNullOrEmpty(url))
            {
                return -1;
            }

            object missing = System.Reflection.Missing.Value;
            object address = url;
            object subAddress = display;

            int result = -1;
            try
            {
                object linkAddress = address;
                object linkSubAddress = missing;
                object linkScreenTip = missing;
                object linkText = subAddress;
                object addHyperMissing = System.Reflection.Missing.Value;
                sel.Range.Hyperlinks.Add(sel.Range, ref linkAddress, ref linkSubAddress, ref linkScreenTip, ref linkText, ref addHyperMissing);
                result = 0;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 如果存在图词分离情况，添加到ppt中 图片问题
        /// </summary>
        /// <param name="type">0只有文字超链接1添加图片</param>
        public int AddHyperToPPT(Microsoft.Office.Interop.PowerPoint.Selection sel, string picpath, string text,
            Microsoft.Office.Core.MsoTriState linkToFile, Microsoft.Office.Core.MsoTriState saveWithDocument, Microsoft.Office.Core.MsoTextOrientation mto, int left, int top, int width, int height, string url, int type = 0)
        {
            // Adds either a text box (type 0) or a picture (type 1) to the selected slide, set to
            // follow url when clicked. Returns -2 for any other type. Returns -1 when the
            // selection, url, text (type 0) or picture path (type 1) is missing, or when
            // PowerPoint throws, and 0 on success. mto is used only for the text box; linkToFile
            // and saveWithDocument only for the picture.
            if ((type != 0) && (type != 1))
            {
                return -2;
            }
            if (0 == type)
            {
                if (sel == null || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(url))
                {
                    return -1;
                }
            }
            if (1 == type)
            {
                if (sel == null || string.IsNullOrEmpty(picpath) || string.IsNullOrEmpty(url))
                {
                    return -1;
                }
            }
            int result = -1;
            Microsoft.Office.Interop.PowerPoint.Shape tx = null;
            Microsoft.Office.Interop.PowerPoint.TextRange tr = null;
            try
            {
                if (0 == type)
                {
                    tx = sel.SlideRange.Shapes.AddTextbox(mto, left, top, width, height);
                    tr = tx.TextFrame.TextRange.InsertAfter(text);
                    tr.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionHyperlink;
                    tr.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address = url;
                }
                if (1 == type)
                {
                    tx = sel.SlideRange.Shapes.AddPicture(picpath, linkToFile, saveWithDocument, left, top, width, height);
                    tx.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionHyperlink;
                    tx.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address = url;
                }
                result = 0;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 消息提示，采用打开的方式 
        /// </summary>
        /// <param name="path">文件路径</param>
        private void Show_Msg(string path)
        {
            // Opens path with its associated program on the UI thread. A Process.Start failure
            // propagates back through Invoke to the caller; in useResource it is caught and
            // logged.
            if (InvokeRequired)
            {
                Invoke(new ShowMsg(Show_Msg), new object[] { path });
                return;
            }
            Process.Start(path);
            return;
        }

        /// <summary>
        /// 改变进度条的进度值
        /// </summary>
        /// <param name="maxValue">总值</param>
        /// <param name="currentValue">当前进度值</param>
        /// <param name="prog">进度条控件</param>
        public void ChangeCurrentProgressBar(int maxValue, int currentValue, ToolStripProgressBar prog)
        {
            // Sets a progress bar to currentValue out of maxValue on the UI thread. When the
            // maximum changes, Value is reset to 0 before the new value is applied. Example: with
            // Maximum 100, a call with (200, 50) sets Maximum to 200, Value to 0, then Value to
            // 50. A value outside the range throws and is logged.
            if (InvokeRequired)
            {
                Invoke(new ChangePro(ChangeCurrentProgressBar), new object[] { maxValue, currentValue, prog });
                return;
            }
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
            catch (Exception er)
            {
                InfoLog.write("工具资源下载更改进度条出错：" + er.Message);
            }
        }

        /// <summary>
        /// Used when a thumbnail source is unavailable. On the UI thread it resets the progress
        /// bar, appends one empty image to the shared ImageList, and moves every item still on
        /// placeholder index 0 to it, so all remaining thumbnails show empty at once.
        /// </summary>
        private void ChangeProAndPic(ThumbObjectList thumbObjectList)
        {
            if (InvokeRequired)
            {
                Invoke(new ChangeAllPicAndPro(ChangeProAndPic), new object[] { thumbObjectList });
                return;
            }
            ListView lv = thumbObjectList.Lv;
            ToolStripProgressBar prog = thumbObjectList.ProBar;
            prog.Value = 0;
            ImageList il = thumbObjectList.ImageList;
            il.Images.Add(SolroRa.Properties.Resources.empty);
            foreach (ListViewItem item in lv.Items)
            {
                if (item.ImageIndex == 0)
                {
                    item.ImageIndex = il.Images.Count - 1;
                }
            }
        }

        /// <summary>
        /// Downloads dowmloadpath to filePath, creating the target folder first and showing a
        /// percentage on load, which may be null. For a dat resource, the bound tool is downloaded
        /// first through DownTools. A zip is unpacked next to itself after downloading. Returns
        /// false when the download or any other step fails, and true otherwise, after a 500 ms
        /// pause.
        /// </summary>
        public bool UpdateDownFileInfoToUser(string filePath, string dowmloadpath, ZY item, Loading load)
        {
            try
            {
                if ("dat" == item.resource_format)
                {
                    DownTools(item.resource_id_int);
                }
                DSUtillity du = new DSUtillity();

                InfoLog.write("SubjectToolUserControl类 UpdateDownFileInfoToUser 资源文件准备下载");
                string downloadurl = dowmloadpath;
                string savepath = filePath;
                // The folder is everything before the last backslash, so filePath must contain
                // one.
                string p = savepath.Substring(0, savepath.LastIndexOf('\\'));
                if (!Directory.Exists(p))
                {
                    Directory.CreateDirectory(p);
                }
                string extractPath = string.Empty;
                if (Directory.Exists(extractPath) && File.Exists(filePath))
                {
                    return false;
                }
                if (!du.httpDownFileShowPercentage(downloadurl, savepath, load))
                {
                    InfoLog.write("SubjectToolUserControl类 UpdateDownFileInfoToUser 资源文件下载失败");
                    return false;
                }
                InfoLog.write("SubjectToolUserControl类 UpdateDownFileInfoToUser 资源文件下载完毕");
                System.Windows.Forms.Application.DoEvents();
                string localpath = "";
                if (filePath.EndsWith(".zip"))
                {
                    DSUtillity.UnZipFile(filePath, filePath.Substring(0, filePath.LastIndexOf('\\')), out localpath);
                    InfoLog.write("SubjectToolUserControl类 UpdateDownFileInfoToUser 资源文件下载和解压完毕");
                    filePath = filePath.Substring(0, filePath.LastIndexOf(".")) + "\\" + item.resource_title + ".exe";
                }

                System.Threading.Thread.Sleep(500);
                InfoLog.write("SubjectToolUserControl类 UpdateDownFileInfoToUser 资源添加到office完毕");

            }
            catch (Exception e)
            {
                InfoLog.write("SubjectToolUserControl类 UpdateDownFileInfoToUser 异常error" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the external EditFlash.exe on path and inserts its result. While it runs, the
        /// control is disabled and RibbonMain.threadflag is false; the finally block restores both
        /// on every path, including the early return when the editor is missing. The arguments are
        /// written to %TEMP%\evredor.txt through DSUtillity.CompressString2File, and only that
        /// file's path goes on the command line. WaitForExit blocks the calling thread until the
        /// editor closes.
        /// </summary>
        public void loadEditTool(string path, string flashVars, string title = "编辑工具", string genertype = "1", bool delflag = false, string resourceid = "", string iid = "1")
        {
            RibbonMain.threadflag = false;
            setEnableUC(false);

            try
            {
                try
                {
                    flashToolName = path;

                    InfoLog.write("SubjectToolUserControl类 loadEditTool 进入");

                    string exeStr = RibbonMain.installPath + "\\EditFlash.exe";

                    if (!File.Exists(exeStr))
                    {
                        MessageBox.Show("错误代码GJ005:未找到编辑工具：" + exeStr, "教学工具提示");
                        return;
                    }

                    InfoLog.write("SubjectToolUserControl类 loadEditTool 工具路径正确");
                    float height, width;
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
                    int tWidth = Convert.ToInt32(width);
                    int tHeight = Convert.ToInt32(height);

                    System.Windows.Forms.Application.DoEvents();
                    ProcessStartInfo pinfo = new ProcessStartInfo(exeStr);
                    pinfo.FileName = exeStr;
                    InfoLog.write("SubjectToolUserControl类 loadEditTool 准备赋值");

                    genertype = "/u:" + genertype;
                    // Argument layout: /i:evredor, /w and /h for the target slide or page size in
                    // points, /u for the generation type, /t for the title, /d for a fixed value,
                    // /f for the quoted file path, and /p for the flash variables. Example: a
                    // 720x540 slide with type "12" gives "/i:evredor /w:720 /h:540 /u:12 /t:...".
                    string lastStr = "/i:evredor /w:" + tWidth.ToString() + " /h:" + tHeight.ToString() + " " + genertype + " /t:" + title + " /d:" + "5" + "2" + "5" + "3" + "5" + "2" + " /f:" + "\"" + path + "\"" + " /p:" + flashVars;

                    //根据系统环境变量获取文件存放位置
                    string temPath = System.Environment.GetEnvironmentVariable("TEMP");

                    string tTxtPath = temPath + "\\evredor.txt";

                    pinfo.Arguments = tTxtPath;

                    // A directory left at the argument file's path is removed first so the file
                    // can be written. Directory.Delete fails on a non-empty directory, and that
                    // failure ends in the silent catch.
                    if (Directory.Exists(tTxtPath))
                    {
                        Directory.Delete(tTxtPath);
                        InfoLog.write("删除目录: " + tTxtPath);

                    }

                    DSUtillity.CompressString2File(lastStr, tTxtPath);

                    InfoLog.write("SubjectToolUserControl类 loadEditTool 准备启动");
                    proc = new Process { StartInfo = pinfo };
                    proc.Start();
                    proc.WaitForExit();
                    InfoLog.write("SubjectToolUserControl类 loadEditTool 准备完毕,准备嵌入");



                    // type 0 makes pressFlashVars read dstoolvars.dat from TEMP and delete it
                    // after reading.
                    pressFlashVars(0, "dstoolvars.dat",delflag, resourceid, iid);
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
                }
                catch
                {
                }
            }
            finally
            {
                RibbonMain.threadflag = true;
                setEnableUC(true);
            }
        }

        /// <summary>
        /// Reads the editor's XML result and inserts it into the active document. type 0 reads
        /// datname from TEMP and deletes it after reading; type 1 reads the path as given and keeps
        /// it. The XML holds a tool element with type and optional cFlag attributes, a data element
        /// whose text is itself XML, a base64 image element, and tool/fream/swf with width and
        /// height. With delflag, the current selection is deleted first so the new object replaces
        /// it. A missing file does nothing.
        /// </summary>
        public void pressFlashVars(int type, string datname, bool delflag = false, string resourceid = "", string iid = "1")
        {
            string temPath = System.Environment.GetEnvironmentVariable("TEMP");

            string path = "";
            if (type == 0)
            {
                path = temPath + "\\" + datname;
            }
            else
            {
                path = datname;
            }

            if (File.Exists(path))
            {
                SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 工具生成或者模板类型资源参数初始化");
                if (delflag)
                {
                    if (Globals.ThisAddIn.Owner == 0)
                    {
                        Microsoft.Office.Interop.Word.Selection sel = Globals.ThisAddIn.WordApplication.Selection;
                        object missing = System.Reflection.Missing.Value;
                        sel.Delete(ref missing, ref missing);
                    }
                    else
                    {
                        Microsoft.Office.Interop.PowerPoint.Selection sel = Globals.ThisAddIn.PptApplication.ActiveWindow.Selection;
                        sel.Delete();
                    }
                }
                FileStream test123 = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                StreamReader test1 = new StreamReader(test123, System.Text.Encoding.UTF8);
                var result = test1.ReadToEnd();
                test1.Close();
                test123.Close();
                if (type == 0)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                XmlDocument nameSpace = new XmlDocument();
                nameSpace.XmlResolver = null;

                XmlDocument xmldd = new XmlDocument();
                xmldd.XmlResolver = null;
                xmldd.LoadXml(result);
                XmlNode xmlNode = xmldd.SelectSingleNode("//tool");
                string type2 = xmlNode.Attributes["type"].Value;
                string conType = string.Empty;
                if (xmlNode.Attributes["cFlag"] != null)
                {
                    conType = xmlNode.Attributes["cFlag"].Value;
                }
                type2 = type2.ToLower();
                xmlNode = xmldd.SelectSingleNode("//data");
                string Head_Str = xmlNode.InnerText;
                nameSpace.LoadXml(Head_Str);
                xmlNode = xmldd.SelectSingleNode("//image");
                string imgStr = xmlNode.InnerText;

                //新增加的属性---是否在ppt中重新编辑属性
                xmlNode = xmldd.SelectSingleNode("//tool/fream/swf");
                int wordWidth = Convert.ToInt32(xmlNode.Attributes["width"].Value);
                int wordHeight = Convert.ToInt32(xmlNode.Attributes["height"].Value);
                xmlNode = nameSpace.SelectSingleNode("//PPTXml");
                bool editorAgain = false;
                float editorTop = 0;
                float editorLeft = 0;
                // Re-edit handling, used when the data XML's PPTXml element has editorAgain set to
                // true. For flashtoflash, twoEditorW/H replace the swf size. Sizes are capped at
                // 720x540, and the saved editorTop/editorLeft are read. imagetoflash and
                // flashtoimage skip that block and start at 0,0. In Word, imagetoflash then adds
                // the top and left margins and flashtoimage subtracts them; with 72-point margins,
                // imagetoflash lands at 72,72.
                if (xmlNode!=null && xmlNode.Attributes["editorAgain"]!=null)
                {
                     editorAgain = Convert.ToBoolean(xmlNode.Attributes["editorAgain"].Value);
                    if (editorAgain)
                    {
                        if (!conType.Equals("imagetoflash") && !conType.Equals("flashtoimage"))
                        {
                            if (conType.Equals("flashtoflash"))
                            {

                                wordWidth = Convert.ToInt32(Convert.ToDouble(xmlNode.Attributes["twoEditorW"].Value));
                                wordHeight = Convert.ToInt32(Convert.ToDouble(xmlNode.Attributes["twoEditorH"].Value));
                            }

                            if (wordHeight > 540)
                                wordHeight = 540;
                            if (wordWidth > 720)
                                wordWidth = 720;
                            editorTop = Convert.ToInt32(Convert.ToDouble(xmlNode.Attributes["editorTop"].Value));
                            editorLeft = Convert.ToInt32(Convert.ToDouble(xmlNode.Attributes["editorLeft"].Value));
                        }
                        if (Globals.ThisAddIn.Owner == 0)
                        {
                            int editorRight = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                            int editorBottom = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                            if (conType.Equals("imagetoflash"))
                            {
                                editorTop = editorTop + editorBottom;
                                editorLeft = editorLeft + editorRight;
                            }
                            else if (conType.Equals("flashtoimage"))
                            {
                                editorTop = editorTop - editorBottom;
                                editorLeft = editorLeft - editorRight;
                            }
                        }

                    }
                }

                // The data XML is base64-encoded from its bytes in the system default ANSI code
                // page and wrapped as data=...&evredor, followed by fixed options. editorAgain is
                // always sent as false, and id is the file-name part of flashToolName. toolType is
                // 2 only for type flash and 1 otherwise.
                string flashVars = Convert.ToBase64String(Encoding.Default.GetBytes(Head_Str));
                string gentype = "";
                // iid "1", the default, means generation type "12" without a lookup. Otherwise the
                // web result is used, with "21" mapped to "12" and an empty result to "1".
                if (iid.Equals("1"))
                {
                    gentype = "12";
                }
                else
                {
                    gentype = GetWebMessage.Get_ToolType(iid);
                    try
                    {
                        if (!string.IsNullOrEmpty(gentype))
                        {
                            if (gentype.Equals("21"))
                                gentype = "12";
                        }
                        else
                        {
                            gentype = "1";
                        }
                    }
                    catch { }
                }
                string toolType = "1";
                //1 是图片 2是flash
                if (type2 == "image")
                    toolType = "1";
                else if (type2 == "flash")
                    toolType = "2";
                flashVars = "data=" + flashVars + "&evredor";
                flashVars += "&closePropWnd=true&typeStr=" + toolType + "&snapPropWnd=true&editorAgain=false&generationtype=" + gentype + "&tempresouceid=" + resourceid + "&id=" + flashToolName.Substring(flashToolName.LastIndexOf('\\') + 1);
                float height, width;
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
                int tWidth = Convert.ToInt32(width);
                int tHeight = Convert.ToInt32(height);
                SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 资源参数获取完毕，准备按照其类型匹配插入office");

                if (type2 == "image")                                               //jpg
                {
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 资源为工具生成图片类型");
                    // "HaveNoContents" in the image element means the editor produced nothing to
                    // draw, so nothing is inserted.
                    if (imgStr.Equals("HaveNoContents"))
                    {
                        MessageBox.Show("错误代码GJ006：当前编辑工具未检测到任何图形元素，无法生成图片！", "教学工具提示");
                        return;
                    }
                    string imgFile = getPictureFile(imgStr);

                    // The image is opened only to read its size and is disposed at once, releasing
                    // the lock Image.FromFile keeps on the file before OfficeEdit uses it.
                    Image img = Image.FromFile(imgFile);
                    int imgWidth = img.Width;
                    int imgHeight = img.Height;
                    img.Dispose();
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        // PowerPoint fitting scales to the slide width, then to its height,
                        // keeping the aspect ratio, as useResource does for movies.
                        int pptWidth = imgWidth;
                        int pptHeight = imgHeight;
                        if (imgWidth > tWidth)
                        {
                            double unit = Convert.ToDouble(tWidth) / imgWidth;
                            pptWidth = Convert.ToInt32(unit * imgWidth);
                            pptHeight = Convert.ToInt32(unit * imgHeight);
                        }
                        if (pptHeight > tHeight)
                        {
                            double unit = Convert.ToDouble(tHeight) / imgHeight;
                            pptWidth = Convert.ToInt32(unit * imgWidth);
                            pptHeight = Convert.ToInt32(unit * imgHeight);
                        }

                        OfficeEdit.SavePicToPpt(imgFile, flashVars, pptHeight, pptWidth, editorTop, editorLeft);
                    }
                    else
                    {
                        int wordWidth1 = imgWidth;
                        int wordHeight1 = imgHeight;
                        int ri = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                        int le = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                        if (imgWidth > tWidth - ri - le)
                        {
                            double unit = Convert.ToDouble(tWidth - ri - le) / imgWidth;
                            wordWidth1 = Convert.ToInt32(unit * imgWidth);
                            wordHeight1 = Convert.ToInt32(unit * imgHeight);
                        }
                        // In Word only the width is fitted to the area between the margins. A
                        // flashtoimage re-edit is placed at 0,0 instead of at the shifted
                        // position.
                        if (editorAgain && conType.Equals("flashtoimage"))
                        {
                            editorTop = 0;
                            editorLeft = 0;

                        }
                        OfficeEdit.SavePicToWord(imgFile, flashVars, wordHeight1, wordWidth1, editorTop, editorLeft);
                    }
                }
                else if (type2 == "flashandimage")
                {
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 资源为模板生成类型，直接插入带数据的图片，可在编辑");
                    string imgFile = getPictureFilePng(imgStr);

                    Image img = Image.FromStream(new MemoryStream(File.ReadAllBytes(imgFile))); // read through managed IO: Mono maps the Windows path there, not in GDI+
                    int imgWidth = img.Width;
                    int imgHeight = img.Height;
                    img.Dispose();
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        int pptInWidth = imgWidth;
                        int pptInHeight = imgHeight;
                        if (imgWidth > tWidth)
                        {
                            double unit = Convert.ToDouble(tWidth) / imgWidth;
                            pptInWidth = Convert.ToInt32(unit * imgWidth);
                            pptInHeight = Convert.ToInt32(unit * imgHeight);
                        }
                        if (pptInHeight > tHeight)
                        {
                            double unit = Convert.ToDouble(tHeight) / imgHeight;
                            pptInWidth = Convert.ToInt32(unit * imgWidth);
                            pptInHeight = Convert.ToInt32(unit * imgHeight);
                        }
                        // An imagetoimage re-edit keeps the swf element's width and height, capped
                        // at 720x540, instead of the fitted size.
                        if (editorAgain && conType.Equals("imagetoimage"))
                        {
                            pptInWidth = wordWidth;
                            pptInHeight = wordHeight;
                        }
                        OfficeEdit.SavePicToPpt(imgFile, flashVars, pptInHeight, pptInWidth, editorTop, editorLeft);
                    }
                    else
                    {

                        int wordWidth1 = imgWidth;
                        int wordHeight1 = imgHeight;
                        int ri = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                        int le = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                        if (imgWidth > tWidth - ri - le)
                        {
                            double unit = Convert.ToDouble(tWidth - ri - le) / imgWidth;
                            wordWidth1 = Convert.ToInt32(unit * imgWidth);
                            wordHeight1 = Convert.ToInt32(unit * imgHeight);
                        }
                        if (editorAgain && conType.Equals("imagetoimage"))
                        {
                            wordWidth1 = wordWidth;
                            wordHeight1 = wordHeight;
                        }
                        OfficeEdit.SavePicToWord(imgFile, flashVars, wordHeight1, wordWidth1, editorTop, editorLeft);

                    }

                    // The temporary PNG is deleted after insertion.
                    if (File.Exists(imgFile))
                    {
                        FileInfo finfo = new FileInfo(imgFile);
                        DirectoryInfo directory = finfo.Directory;

                        finfo.Delete();
                    }
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 模板图片资源插入完毕");
                }
                else                                                                //dws
                {
                    // Any other type embeds flashToolName as a Flash object with the flash
                    // variables. In Word, a flashtoflash re-edit keeps its re-edit size and
                    // position; otherwise the object is fitted to the width between the margins
                    // and placed at the top and left margins.
                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 资源为工具生成swf类型");
                    string classId = "D27CDB6E-AE6D-11cf-96B8-444553540000";
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        int pptWidth = wordWidth;
                        int pptHeight = wordHeight;
                        if (wordWidth > tWidth)
                        {
                            double unit = Convert.ToDouble(tWidth) / wordWidth;
                            pptWidth = Convert.ToInt32(unit * wordWidth);
                            pptHeight = Convert.ToInt32(unit * wordHeight);
                        }
                        if (pptHeight > tHeight)
                        {
                            double unit = Convert.ToDouble(tHeight) / wordHeight;
                            pptWidth = Convert.ToInt32(unit * wordWidth);
                            pptHeight = Convert.ToInt32(unit * wordHeight);
                        }
                        OfficeEdit.addObject(classId, "Movie", flashToolName, "FlashVars:" + flashVars, pptWidth, pptHeight, false, "dws", editorTop, editorLeft);
                    }
                    else
                    {
                        int wordWidth1 = wordWidth;
                        int wordHeight1 = wordHeight;
                        int ri = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                        int le = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                        int to = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                        if (wordWidth > tWidth - ri - le)
                        {
                            double unit = Convert.ToDouble(tWidth - ri - le) / Convert.ToDouble(wordWidth);
                            wordWidth1 = Convert.ToInt32(unit * wordWidth);
                            wordHeight1 = Convert.ToInt32(unit * wordHeight);
                        }
                        if (editorAgain && conType.Equals("flashtoflash"))
                        {
                            wordWidth1 = wordWidth;
                            wordHeight1 = wordHeight;
                        }
                        else
                        {
                            editorTop = to;
                            editorLeft = le;
                        }
                        OfficeEdit.addObject(classId, "Movie", flashToolName, "FlashVars:" + flashVars, wordWidth1, wordHeight1, false, "dws", editorTop, editorLeft);
                    }

                    SolroRa.Utillity.InfoLog.write("SubjectToolUserControl类 pressFlashVars 工具生成的swf资源插入完毕");

                }
            }

        }

        //将生成的缩略图数据 转化为图片格式
        private string getPictureFile(string imgStr)
        {
            // Removes literal backslash-n pairs (two characters, not newlines) from the base64
            // text, decodes it, writes the bytes to a new %TEMP%\<guid>.jpg and returns that path.
            // Invalid base64 throws FormatException to the caller. FileMode.CreateNew would throw
            // on an existing file, which the fresh GUID makes unlikely.
            string replaceImg = imgStr.Replace("\\n", "");
            byte[] result = Convert.FromBase64String(replaceImg);
            string temPath = System.Environment.GetEnvironmentVariable("TEMP");
            string imgfile = temPath + "\\" + Guid.NewGuid().ToString() + ".jpg";
            FileStream stream2 = new FileStream(imgfile, FileMode.CreateNew);
            BinaryWriter writer2 = new BinaryWriter(stream2);
            writer2.Write(result);
            writer2.Flush();
            writer2.Close();
            stream2.Close();
            return imgfile;
        }

        //获取模板文件的图片路径，插入模板的缩略图嵌入文档中
        private string getPictureFilePng(string imgStr)
        {
            // Same as getPictureFile, but writes a .png.
            string replaceImg = imgStr.Replace("\\n", "");
            byte[] result = Convert.FromBase64String(replaceImg);

            string temPath = System.Environment.GetEnvironmentVariable("TEMP");
            string imgfile = temPath + "\\" + Guid.NewGuid().ToString() + ".png";
            FileStream stream2 = new FileStream(imgfile, FileMode.CreateNew);
            BinaryWriter writer2 = new BinaryWriter(stream2);
            writer2.Write(result);
            writer2.Flush();
            writer2.Close();
            stream2.Close();
            return imgfile;
        }

        /// <summary>
        /// Downloads the tool bound to case_id to RibbonMain.materialPath\&lt;first two chars of
        /// file_id&gt;\&lt;file_id&gt;.&lt;format&gt;, reporting progress on the status strip. A
        /// null lookup result does nothing; a missing res_info or a download error is logged.
        /// </summary>
        private void DownTools(string case_id)
        {
            //下载模板信息
            Toolres_List toolres = GetWebMessage.ToolRes_List(case_id);
            if (toolres != null)
            {
                try
                {
                    string downloadurl = toolres.res_info.for_urlencoder_url;
                    string fileId = toolres.res_info.file_id;
                    string part2 = fileId.Substring(0, 2);
                    string bbSavePath = RibbonMain.materialPath + "\\" + part2 + "\\" + fileId + "." + toolres.res_info.resource_format;
                    DSUtillity du = new DSUtillity();
                    du.httpDownFile(downloadurl, bbSavePath, toolStripProgressBar1, toolStripStatusLabel1);
                    System.Windows.Forms.Application.DoEvents();
                }
                catch (Exception er)
                {
                    InfoLog.write(er.Message);
                }
            }
        }

        /// <summary>
        /// Sets listView1's current page and refreshes the labels and button states; it fetches
        /// nothing.
        /// </summary>
        private void BindDataWithPage1(int Index1)
        {
            CurrentPage1 = Index1;
            SetBtnEnabled();
        }

        /// <summary>
        /// The paging handlers share one pattern. A click is ignored while IsClick is false.
        /// Otherwise the handler sets DSUtillity.stopDown so a running download stops and lets
        /// pending messages run. It then computes the target page, refreshes labels and buttons,
        /// fetches the page, and clears the guard again, also on exceptions.
        /// </summary>
        private void MoveFirst_Click(object sender, EventArgs e)
        {
            if (IsClick == true)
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
                catch (Exception er)
                {
                    IsClick = true;
                    InfoLog.write(er.Message);
                }
            }
        }

        /// <summary>
        /// Steps back one page, never below 1, so page 1 stays on 1.
        /// </summary>
        private void MovePrevious_Click(object sender, EventArgs e)
        {
            if (IsClick == true)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string page = CurrentPage1.ToString();
                    try
                    {
                        int index = Convert.ToInt32(page) - 1;
                        if (index <= 0)
                        {
                            index = 1;
                        }
                        CurrentPage1 = index;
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
                    catch (Exception)
                    {

                    }
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception er)
                {
                    IsClick = true;
                    InfoLog.write(er.Message);
                }
            }
        }

        /// <summary>
        /// Steps forward one page, never past RecordCount1, so page 3 of 3 stays on 3.
        /// </summary>
        private void MoveNext_Click(object sender, EventArgs e)
        {
            if (IsClick == true)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string page = CurrentPage1.ToString();
                    try
                    {
                        int index = Convert.ToInt32(page) + 1;
                        if (index >= RecordCount1)
                        {
                            index = RecordCount1;
                        }
                        CurrentPage1 = index;
                        SetBtnEnabled();
                        if (CurrentPage1 <= RecordCount1)
                        {
                            labCurrentPage.Text = CurrentPage1.ToString();
                        }
                        else
                        {
                            labCurrentPage.Text = (RecordCount1).ToString();
                        }
                    }
                    catch (Exception)
                    {

                    }
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception er)
                {
                    IsClick = true;
                    InfoLog.write(er.Message);
                }
            }
        }

        /// <summary>
        /// Jumps to page RecordCount1.
        /// </summary>
        private void MoveLast_Click(object sender, EventArgs e)
        {
            if (IsClick == true)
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
                catch (Exception er)
                {
                    IsClick = true;
                    InfoLog.write(er.Message);
                }
            }
        }

        /// <summary>
        /// Reads the typed page: empty or "0" means 1, and values above RecordCount1 are clamped to
        /// it. A value Convert.ToInt32 cannot parse, such as "_" or a number too large for int,
        /// ends in the catch with the guard cleared and nothing loaded. The text box is rewritten
        /// with the page actually used.
        /// </summary>
        private void gotoButton_Click(object sender, EventArgs e)
        {
            if (IsClick == true)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string str = gotoTextBox.Text;
                    int bb = CurrentPage1;
                    if (string.IsNullOrEmpty(str) || str == "0")
                    {
                        bb = 1;
                        labCurrentPage.Text = "1";
                    }
                    else
                    {
                        bb = Convert.ToInt32(str);
                        if (bb > RecordCount1)
                        {
                            bb = RecordCount1;
                        }
                    }
                    SetBtnEnabled();
                    CurrentPage1 = bb;
                    labCurrentPage.Text = CurrentPage1.ToString();
                    gotoTextBox.Text = labCurrentPage.Text;
                    GetResource(labCurrentPage.Text, listView1);
                    IsClick = true;
                }
                catch (Exception er)
                {
                    IsClick = true;
                    InfoLog.write(er.Message);
                }
            }
        }

        private void gotoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the page box does the same as the go button; that handler ignores
            // its sender and event arguments.
            if (e.KeyCode == Keys.Enter)
            {
                gotoButton_Click(null, null);
            }
        }

        private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts only characters matching [0-9_], checked one key at a time, plus backspace
            // (character code 8) so the box stays editable.
            string str1 = @"^[0-9_]*$";
            e.Handled = !Regex.IsMatch(e.KeyChar.ToString(), str1);
            if ((byte)e.KeyChar == 8)//处理点击BackSpace删除的情况
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Writes "/ total" and the current page to the strip and enables buttons by position. With
        /// 0 or 1 pages, all four are off. On page 1, only next and last are on. Between page 1 and
        /// the total, all four are on. On the last page, only first and previous are on. Example:
        /// page 3 of 5 enables all. A page outside 1..total matches no case and keeps the previous
        /// states.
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
            else if (CurrentPage1 == 1)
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

        private void PageUserControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the progress bar 73 px narrower than the control so it fits beside the status
            // label; a 357-wide control gives 284.
            toolStripProgressBar1.Width = this.Width - 73;
        }


        /// <summary>
        /// 设置当前界面的可用状态
        /// </summary>
        /// <param name="flag"></param>
        public void SetEnableUserControlEvent(bool flag)
        {
            // Enables or disables the whole control on the UI thread, re-invoking itself from
            // worker threads. loadEditTool uses it through setEnableUC around the editor run.
            // Errors are ignored.
            if (this.InvokeRequired)
            {
                this.Invoke(new SetEnableUserControl(SetEnableUserControlEvent), new object[] { flag });
                return;
            }
            try
            {
                if (this != null)
                {
                    this.Enabled = flag;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
